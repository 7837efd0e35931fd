using System;
using System.IO;

using Vintasoft.Imaging.Codecs;
using Vintasoft.Imaging.ImageProcessing;
using Vintasoft.Imaging.Utils;

using ColorConversion;

namespace Vintasoft.Imaging.Codecs.ImageFiles.Pcx
{
    /// <summary>
    /// PCX file.
    /// </summary>
    public class PcxFile : SinglePageImageFile<PcxPage>
    {
        #region Constants

        private const int palleteSize = 768;
        
        #endregion




        #region Constructors



        /// <summary>
        /// Initializes a new instance of the <see cref="PcxFile"/> class.
        /// </summary>
        /// <param name="image">PCX image.</param>
        public PcxFile(VintasoftImage image)
        {
            // create command for processing image
            ProcessingCommandBase processingCommand = null;
            // pixel format
            PixelFormat pixelFormat = image.PixelFormat;
            switch (pixelFormat)
            {
                case PixelFormat.Bgr555:
                case PixelFormat.Bgr565:
                case PixelFormat.Bgr32:
                case PixelFormat.Bgra32:
                case PixelFormat.Bgr48:
                case PixelFormat.Bgra64:
                    processingCommand = new ChangePixelFormatToBgrCommand(PixelFormat.Bgr24);
                    break;

                case PixelFormat.Gray16:
                    processingCommand = new ChangePixelFormatToGrayscaleCommand(PixelFormat.Gray8);
                    break;
            }

            if (processingCommand != null)
                image = processingCommand.Execute(image);



            // create stream that keeps an image file
            _source = new ImageFileSource(new MemoryStream());

            // create page
            Page = new PcxPage(_source, image);

            // if image was processed
            if (processingCommand != null)
                // dispose processed image
                image.Dispose();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PcxFile"/> class.
        /// </summary>
        /// <param name="stream"><see cref="Stream"/> that contains an image file.</param>
        /// <exception cref="ArgumentNullException">
        /// The <paramref name="stream"/> is NULL.
        /// </exception>
        public PcxFile(Stream stream)
            : base(stream)
        {
            _source = new ImageFileSource(stream);

            try
            {
                Parse();
            }
            catch
            {
                _source.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PcxFile"/> class.
        /// </summary>
        /// <param name="filePath">File path to file.</param>
        /// <exception cref="ArgumentNullException">
        /// The <paramref name="filePath"/> is NULL.
        /// </exception>
        public PcxFile(string filePath)
            : this(filePath, FileMode.Open, FileAccess.ReadWrite)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PcxFile"/> class.
        /// </summary>
        /// <param name="filePath">File path to file.</param>
        /// <param name="mode">The mode that opens file.</param>
        /// <param name="access">The access that used to open file.</param>
        /// <exception cref="ArgumentNullException">
        /// The <paramref name="filePath"/> is NULL.
        /// </exception>
        public PcxFile(string filePath, FileMode mode, FileAccess access)
            : base(filePath, mode, access)
        {
            // create stream that keeps an image file
            _source = new ImageFileSource(filePath, mode, access);

            try
            {
                Parse();
            }
            catch
            {
                _source.Dispose();
                throw;
            }
        }

        #endregion



        #region Properties

        /// <summary>
        /// Returns source of file.
        /// </summary>
        protected override ImageFileSource Source
        {
            get
            {
                return _source;
            }
        }

        #endregion



        #region Methods

        #region PUBLIC
        /// <summary>
        /// Saves all changes in image file.
        /// </summary>
        /// <param name="progressController">
        /// An <see cref="IProgressController"/> instance that controls progress of the operation.
        /// </param>
        public override void SaveChanges(IProgressController progressController)
        {
            // lock stream that keeps image file
            lock (Source.Stream)
            {
                Source.Position = 0L;
                Page.Save(_source, progressController);
            }
        }

        /// <summary>
        /// Saves all changes in image file with different name.
        /// </summary>
        /// <param name="filename">Name of output file.</param>
        public override void SaveChanges(string filename, IProgressController progressController)
        {
            ImageFileSource newSource = new ImageFileSource(filename, FileMode.Create, FileAccess.Write);
            newSource.SwitchToThisSource = true;
            try
            {
                SaveChangesImpl(newSource, progressController);
            }
            catch
            {
                newSource.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Saves all changes in image file with different name.
        /// </summary>
        /// <param name="stream">Image file stream.</param>
        public override void SaveChanges(Stream stream, IProgressController progressController)
        {
            ImageFileSource newSource = new ImageFileSource(stream);
            newSource.SwitchToThisSource = true;
            SaveChangesImpl(newSource, progressController);
        }

        /// <summary>
        /// Saves this page to specified file.
        /// </summary>
        /// <param name="filename">The file to save page too.</param>
        public override void Save(string filename, IProgressController progressController)
        {
            using (ImageFileSource newSource = new ImageFileSource(filename, FileMode.Create, FileAccess.Write))
            {
                SaveChangesImpl(newSource, progressController);
                newSource.Close();
            }
        }

        /// <summary>
        /// Saves this page to specified stream.
        /// </summary>
        /// <param name="stream">The stream to save page too.</param>
        public override void Save(Stream stream, IProgressController progressController)
        {
            using (ImageFileSource newSource = new ImageFileSource(stream))
            {
                SaveChangesImpl(newSource, progressController);
            }
        }
        #endregion



        #region PROTECTED

        /// <summary>
        /// Parses the image file.
        /// </summary>
        protected override void Parse()
        {
            // lock stream that keeps image file
            lock (Source.Stream)
            {
                Source.Position = 0L;

                if (!IsValidPcxHeader(Source.Stream))
                {
                    throw new PcxFileException();
                }

                // get PCX header
                PcxHeaderBlock pcxHeader = new PcxHeaderBlock(_source, _source.Position);

                // get  the offset to the begining of the page data
                long pageOffset = pcxHeader.Offset + pcxHeader.Length;
                // calculate the length of the page data
                long pageDataLength = _source.Length;

                if (pcxHeader.GetPixelFormat() == PixelFormat.Indexed8)
                {
                    // calculate the offset to the palette 
                    long paletteOffset = _source.Length - palleteSize - 1;

                    // the palette must follow the page data
                    if (paletteOffset < pageOffset)
                        throw new PcxFileException();

                    // calculate the length of the page data
                    pageDataLength = paletteOffset - pageOffset;

                    _source.Position = paletteOffset;

                    // read placette
                    if (_source.ReadByte() != 12)
                        throw new PcxFileException();

                    byte[] paletteBytes = _source.ReadBytes(palleteSize);

                    int index = 0;
                    int[] palleteColors = new int[256];
                    for (int i = 0; i < 256; ++i)
                    {
                        palleteColors[i] = unchecked((int)0xff000000) | 
                            (paletteBytes[index] << 16) | 
                            (paletteBytes[index + 1] << 8) | 
                            paletteBytes[index + 2];

                        index += 3;
                    }

                    pcxHeader.SetPalette(new Palette(palleteColors));
                }

                // create page
                Page = new PcxPage(Source, pageOffset, pageDataLength, pcxHeader);
            }
        }

        #endregion

        /// <summary>
        /// Indicates whether specified stream starts with a PCX header.
        /// </summary>
        /// <param name="stream">Stream that keep an image file.</param>
        internal static bool IsValidPcxHeader(Stream stream)
        {
            // lock stream
            lock (stream)
            {
                long initPosition = stream.Position;

                bool canRead = stream.ReadByte() == 0x0A &&
                               stream.ReadByte() <= 0x05 &&
                               stream.ReadByte() == 0x01;

                stream.Position = initPosition;

                return canRead;
            }
        }


        /// <summary>
        /// Saves the changes.
        /// </summary>
        private void SaveChangesImpl(ImageFileSource source, IProgressController progressController)
        {
            // if file source same with current source
            if (source.Stream == this.Source.Stream)
            {
                // save file
                this.SaveChanges(progressController);
            }
            else
            {
                // save page to new source
                Page.Save(source, progressController);
                // if new source is marked as new source file
                if (source.SwitchToThisSource)
                {
                    // if current source exists
                    if (_source != null)
                        // close current source
                        _source.Dispose();

                    // set new source as current source
                    _source = source;

                    source.SwitchToThisSource = false;
                }
                else
                {
                    // close source
                    source.Dispose();
                }
            }
        }

        #endregion


        #region Fields

        /// <summary>
        /// Source of file.
        /// </summary>
        ImageFileSource _source;

        #endregion
    }
}
