using System;
using System.IO;
using System.Text;
using Vintasoft.Imaging.Codecs;
using App;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.Codecs.ImageFiles;
using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg2000;
using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.Codecs.Jpeg2000
{
    /// <summary>
    /// Represents file, that contains the JPEG2000 image.
    /// </summary>    
    public sealed partial class Jpeg2000File : SinglePageImageFile<Jpeg2000Page>
    {
        #region Fields

        /// <summary>
        /// Source of stream.
        /// </summary>
        ImageFileSource _source;

        /// <summary>
        /// JPEG2000 encoder settings.
        /// </summary>
        Jpeg2000EncoderSettings _settings;
        
        /// <summary>
        /// Encoding progress.
        /// </summary>
        EventHandler<ProgressEventArgs> _encodingProgress;
        
        #endregion


        #region Constructors
        
        /// <summary>
        /// Initializes a new instance of the <see cref="Jpeg2000File"/> class (with read-only access).
        /// </summary>
        /// <param name="stream">A JPEG2000 stream.</param>
        public Jpeg2000File(Stream stream)
            : base(stream)
        {
            // JPEG2000 stores multi-byte values big-endian, so reading goes through a big-endian
            // source.
            _source = new BigEndianImageSource(stream);
            Parse();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Jpeg2000File"/> class.
        /// </summary>
        /// <param name="filename">File name.</param>
        /// <param name="mode">A <see cref="System.IO.FileMode"/> constant that specifies how the
        /// operating system should open the file.</param>
        /// <param name="access">A <see cref="System.IO.FileAccess"/> constant that specifies how
        /// the file can be accessed.</param>
        public Jpeg2000File(string filename, FileMode mode, FileAccess access)
            : base(filename, mode, access)
        {
            _source = new BigEndianImageSource(filename, mode, access);
            Parse();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Jpeg2000File"/> class.
        /// </summary>
        /// <param name="image">A raster image.</param>
        /// <param name="settings">Settings of the JPEG2000 encoder.</param>
        public Jpeg2000File(VintasoftImage image, Jpeg2000EncoderSettings settings)
            : this(image, settings, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Jpeg2000File"/> class.
        /// </summary>
        /// <param name="image">A raster image.</param>
        /// <param name="settings">Settings of the JPEG2000 encoder.</param>
        /// <param name="encodingProgress">The encodingProgress.</param>
        public Jpeg2000File(VintasoftImage image, Jpeg2000EncoderSettings settings, EventHandler<ProgressEventArgs> encodingProgress)
            : base()
        {
            if (image == null)
                throw new ArgumentNullException("image");

            if (settings == null)
                throw new ArgumentNullException("settings");

            _settings = settings;
            _encodingProgress = encodingProgress;

            // The caller can cancel before encoding starts; in that case the page is left unset.
            if (encodingProgress != null)
            {
                ProgressEventArgs args = new ProgressEventArgs(0, true);
                encodingProgress(this, args);
                if (args.Cancel)
                    return;
            }

            base.Page = new Jpeg2000Page(image, settings, _encodingProgress);

            // The 100 percent event is raised only when the new page does not report itself as
            // changed.
            if (encodingProgress != null && !base.Page.IsChanged)
                encodingProgress(this, new ProgressEventArgs(100, false));
        }
        #endregion
        


        #region Properties
        
        /// <summary>
        /// Gets or sets the page of JPEG2000 file.
        /// </summary>        
        /// <remarks>
        /// JPEG2000 file can contains only one page.
        /// Any other page index other then zero is invalid.
        /// Therefore this method is intended only for inheritence.
        /// </remarks>        
        public override Jpeg2000Page Page
        {
            get
            {
                return base.Page;
            }
            set
            {
                // The file holds exactly one page, created by parsing or encoding, so replacing it
                // is refused.
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Gets a <see cref="Vintasoft.Imaging.Codecs.ImageFileSource"/> object for JPEG2000 file.
        /// </summary>
        protected override ImageFileSource Source
        {
            get
            {
                return _source;
            }
        }

        /// <summary>
        /// Gets the JPEG2000 encoder settings.
        /// </summary>
        internal Jpeg2000EncoderSettings Settings
        {
            get
            {
                return _settings;
            }
            set
            {
                _settings = value;
            }
        }
        #endregion



        #region Methods

        #region Public

        #region StreamBasedResource methods

        /// <summary>
        /// Saves JPEG2000 image in stream.
        /// </summary>
        /// <param name="stream">A JPEG2000 stream.</param>
        /// <remarks>
        /// To save JPEG2000 image in file,
        /// use <see cref="Save(string)"/> method.
        /// </remarks>
        public override void Save(Stream stream, IProgressController progressController)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");

            BigEndianImageSource src = new BigEndianImageSource(stream);
            Save(src, false);
            src.Close();
            // Only the source wrapper is released here; whether the caller's stream stays open
            // depends on BigEndianImageSource.
            src.Dispose();
        }

        /// <summary>
        /// Saves JPEG2000 image in file.
        /// </summary>
        /// <param name="filename">Name of file.</param>
        public override void Save(string filename, IProgressController progressController)
        {
            BigEndianImageSource src = new BigEndianImageSource(filename, FileMode.Create, FileAccess.Write);
            Save(src, false);
            // The data is flushed before closing so everything written reaches the file.
            src.Stream.Flush();
            src.Close();
            src.Dispose();
        }
        
        /// <summary>
        /// Saves the changes to file.
        /// </summary>
        /// <exception cref="InvalidOperationException">JPEG2000 file was not opened.</exception>
        /// <exception cref="NotSupportedException">Stream doesn't support writing.</exception>
        public override void SaveChanges(IProgressController progressController)
        {
            if (_source == null)
                throw new InvalidOperationException(Resources.ExceptionMessages.JPEG2000FileMustBeOpened);

            if (!_source.Stream.CanWrite)
                throw new NotSupportedException(Resources.ExceptionMessages.StreamMustSupportWrite);

            // The image is first written to a temporary file because the source stream is also
            // being read from; truncating it first would destroy the data still being decoded.
            string tempFileName = Path.GetTempFileName();

            try
            {
                this.Save(tempFileName);
                
                // The source is emptied and rewound, then the temporary copy is written into it,
                // giving the new content from offset zero.
                _source.Stream.SetLength(0);
                _source.Position = 0;
                using (Jpeg2000File jp2File = new Jpeg2000File(tempFileName, FileMode.Open, FileAccess.Read))
                {
                    jp2File.Save((BigEndianImageSource)_source, false);
                }
            }
            finally
            {
                // The temporary file is deleted whether the save succeeds or fails.
                File.Delete(tempFileName);
            }
        }
        
        /// <summary>
        /// Saves the changes to specified stream.
        /// </summary>
        /// <param name="stream">A stream to which JPEG2000 file must be saved.</param>
        public override void SaveChanges(Stream stream, IProgressController progressController)
        {
            // Writing to the stream the file was read from goes through the temporary-file path in
            // SaveChanges.
            if (_source != null && stream == _source.Stream)
            {
                SaveChanges();
                return;
            }

            BigEndianImageSource src = new BigEndianImageSource(stream);

            Save(src, true);
            src.Stream.Flush();
        }

        /// <summary>
        /// Saves the changes to specified file.
        /// </summary>
        /// <param name="filename">Name of a file to which JPEG2000 file must be saved.</param>
        public override void SaveChanges(string filename, IProgressController progressController)
        {
            // File names are compared case-insensitively to detect saving onto the opened file.
            if (_source != null && _source.Filename != null && _source.Filename.ToLower() == filename.ToLower())
            {
                SaveChanges();
                return;
            }

            BigEndianImageSource src = new BigEndianImageSource(filename, FileMode.Create, FileAccess.ReadWrite);
            Save(src, true);
            src.Stream.Flush();
        }
        #endregion

        #region Static

        #region StreamBasedResource methods

        /// <summary>
        /// Determines whether the specified stream contains JPEG2000 image.
        /// </summary>
        /// <param name="stream">A stream.</param>
        /// <returns>
        /// <b>True</b> - stream contains JPEG2000 image;
        /// <b>False</b> - stream does not contain JPEG2000 image.
        /// </returns>
        public static bool IsValidFormat(Stream stream)
        {
            // Any recognized container or codestream format counts as valid; only Unknown is
            // rejected.
            return !(Jpeg2000Page.GetFileFormat(stream) == Jpeg2000FileFormat.Unknown);
        }
        #endregion

        #endregion

        #endregion



        #region Private
        
        /// <summary>
        /// Parses JPEG2000 file.
        /// </summary>
        protected override void Parse()
        {
            // Parsing starts at the current source position, so the JPEG2000 data does not have to
            // begin at offset zero.
            base.Page = new Jpeg2000Page(Source, Source.Position);
        }
        
        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="Jpeg2000File"/>.
        /// </summary>
        /// <param name="disposing"><b>True</b> if managed and unmanaged resources must be disposed;
        /// otherwise, <b>false</b>.</param>
        protected override void Dispose(bool disposing)
        {
            // A second Dispose call returns here and does not dispose the page again.
            if (IsDisposed)
                return;

            if (disposing)
                if (Page != null)
                    Page.Dispose();
            base.Dispose(disposing);
        }

        /// <exception cref="System.NotImplementedException">Not implemented.</exception>
        public override void Pack(Stream stream, IProgressController progressController)
        {
            throw new NotImplementedException();
        }

        /// <exception cref="System.NotImplementedException">Not implemented.</exception>
        public override void Pack(string filename, IProgressController progressController)
        {
            throw new NotImplementedException();
        }
        #endregion

        #endregion
    }
}
