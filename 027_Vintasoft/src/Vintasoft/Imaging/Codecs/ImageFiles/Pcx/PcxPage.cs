using System;
using System.Drawing;
using System.IO;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Metadata;
using Vintasoft.Imaging.Utils;

using ColorConversion;

namespace Vintasoft.Imaging.Codecs.ImageFiles.Pcx
{
    /// <summary>
    /// PCX page.
    /// </summary>
    public class PcxPage : ImagePage
    {
        #region Constants

        private const int savingBufferLength = 8192;


        #endregion


        #region Constructors


        /// <summary>
        /// Initializes a new instance of the <see cref="PcxPage"/> class.
        /// </summary>
        /// <param name="source"><see cref="ImageFileSource"/> that keeps page data.</param>
        /// <param name="offset">Offset to a beginning of data.</param>
        /// <param name="length">Length of data.</param>
        /// <param name="header">Page header.</param>
        internal PcxPage(ImageFileSource source, long offset, long length, PcxHeaderBlock header)
            : base(source, offset)
        {
            _header = header;
            SetLength(length);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PcxPage"/> class.
        /// </summary>
        /// <param name="source">A <see cref="ImageFileSource"/> instance that contains an image file stream.</param>
        /// <param name="image">PCX image.</param>
        internal PcxPage(ImageFileSource source, VintasoftImage image)
            : base(source, 0L)
        {
            _header = new PcxHeaderBlock(image);
            SaveData(Source, image);
            SetLength(Source.Length);
        }

        #endregion



        #region Properties

        /// <summary>
        /// Returns the image width.
        /// </summary>
        public override int Width
        {
            get
            {
                return _header.GetWidth();
            }
        }

        /// <summary>
        /// Returns the image height.
        /// </summary>
        public override int Height
        {
            get
            {
                return _header.GetHeight();
            }
        }

        /// <summary>
        /// Returns the amount of memory one pixel occupies.
        /// </summary>
        public override int BitsPerPixel
        {
            get
            {
                return _header.GetBitsPerPixel() * _header.GetPlanes();
            }
        }

        /// <summary>
        /// Returns an image resolution.
        /// </summary>
        public override Resolution Resolution
        {
            get
            {
                return _header.GetResolution();
            }
            set
            {
                _header.SetResolution(value);
            }
        }

        /// <summary>
        /// Indicates whether page has a resolution.
        /// </summary>
        public override bool HasResolution
        {
            get
            {
                return _header.HasResolution();
            }
        }

        /// <summary>
        /// Returns a color palette.
        /// </summary>
        public override Palette Palette
        {
            get
            {
                return _header.GetPalette();
            }
        }

        /// <summary>
        /// Returns the <see cref="PixelFormat"/> that specifies
        /// the pixel format of the page.
        /// </summary>
        public PixelFormat PixelFormat
        {
            get
            {
                return _header.GetPixelFormat();
            }
        }

        #endregion



        #region Methods

        #region PUBLIC

        /// <summary>
        /// Returns an image from a page.
        /// </summary>
        /// <param name="decodingSettings">
        /// Decoding settings.
        /// </param>
        /// <param name="progressDelegate">
        /// Delegate that send progress information, if it is NULL then callback
        /// is not used.
        /// </param>
        public override VintasoftImage GetImage(DecodingSettings decodingSettings, EventHandler<ProgressEventArgs> progressDelegate)
        {
            IProgressController progress = null;
            if (progressDelegate != null)
            {
                progress = new SimpleProgressController(progressDelegate);
                progress.Start(1);
                progress.NextStage(this, false);
            }

            // get actual size of the page
            int width = Width;
            int height = Height;

            // create image
            VintasoftImage image = new VintasoftImage(width, height, this.PixelFormat);
            image.Resolution = this.Resolution;
            if (this.Palette != null)
                image.Palette.SetColors(this.Palette.GetAsArray());

            // get the image pixels 
            PixelManipulator pm = image.GetPixelManipulator();
            pm.LockPixels(new Rectangle(0, 0, width, height), BitmapLockMode.Write);
            try
            {
                // lock stream 
                lock (Source.Stream)
                {
                    // create a decoder of PCX data
                    RunLengthDecoder decodingStream = new RunLengthDecoder(Source.Stream, Offset, Length);

                    // if image consists of one layer and has 1, 4 or 8 bits per pixel
                    if (_header.GetPlanes() == 1 &&
                        (_header.GetBitsPerPixel() == 1 || _header.GetBitsPerPixel() == 4 || _header.GetBitsPerPixel() == 8))
                    {
                        ReadOnePlaneData(pm, height, decodingStream, progress);
                    }
                    // if image consists of three layers and have 8 bits per pixel
                    else if (_header.GetPlanes() == 3 && _header.GetBitsPerPixel() == 8)
                    {
                        ReadThreePlaneEightBppData(pm, height, decodingStream, progress);
                    }
                    // if image consists of many layers
                    else
                    {
                        ReadOnePlaneMultiBppData(pm, height, decodingStream, progress);
                    }
                }

                if (progress != null && !progress.IsCanceled)
                    progress.Finish(this);
            }
            finally
            {
                pm.UnlockPixels();
                image.ClosePixelManipulator(true);
            }

            if (progress != null && progress.IsCanceled)
            {
                image.Dispose();
                image = null;
                return null;
            }
            return image;
        }

        /// <summary>
        /// Saves a page data to file.
        /// </summary>
        /// <param name="source"><see cref="ImageFileSource"/> that keeps an image file, where the data will be saved.</param>
        /// <param name="progressController"><see cref="IProgressController"/> that controls the progress of the operation.</param>
        public override void Save(ImageFileSource source, IProgressController progressController)
        {
            OnSaving(EventArgs.Empty);

            // update the PCX header
            _header.Save(source);

            Source.Position = Offset;
            // save all data
            byte[] buffer = new byte[savingBufferLength];
            int readedBytesCount = 0;

            int fullBufferCount = (int)Math.Ceiling(Source.Length / (double)savingBufferLength);

            if (progressController != null)
            {
                progressController.Start(1);
                progressController.NextStage(this, false);
                progressController.StartSteps(fullBufferCount);
                for (int i = 0; i < fullBufferCount; i++)
                {
                    // if copying must be stopped
                    if (!progressController.NextStep(this, true))
                        // stop the copying
                        return;

                    readedBytesCount = (int)Math.Min(savingBufferLength, Source.Length - Source.Position);

                    Source.ReadBytes(buffer, 0, readedBytesCount);
                    source.WriteBytes(buffer, 0, readedBytesCount);
                }
                progressController.Finish(this);
            }
            else
            {
                for (int i = 0; i < fullBufferCount; i++)
                {
                    readedBytesCount = (int)Math.Min(savingBufferLength, Source.Length - Source.Position);

                    Source.ReadBytes(buffer, 0, readedBytesCount);
                    source.WriteBytes(buffer, 0, readedBytesCount);
                }
            }

            // if image is 8-bit indexed
            if (_header.GetPlanes() == 1 && _header.GetBitsPerPixel() == 8)
            {
                // write a palette ID
                source.WriteByte(12);
                // write a palette
                _header.WritePalette(source, _header.GetPalette());
            }

            OnSaved(new ImageFileBlockSourceInfoChangedEventArgs());
        }

        #endregion



        #region PROTECTED

        /// <summary>
        /// Parses the page.
        /// </summary>
        protected override void Parse()
        {
        }


        #endregion

        #region PRIVATE

        private void ReadOnePlaneData(PixelManipulator pm, int height, RunLengthDecoder stream, IProgressController progress)
        {
            int rowDataWidth = _header.GetByteWidth();

            int rowWidth = pm.RowWidthInBytes;
            byte[] rowData = new byte[Math.Max(rowDataWidth, rowWidth) + 64];

            int bufferWidth = 0;

            if (progress != null)
                progress.StartSteps(height);

            // read all rows
            for (int i = 0; i < height; ++i)
            {
                // if loading must be stopped
                if (progress != null && !progress.NextStep(this, true))
                    // stop the loading
                    return;

                //  read a row from page data
                if (stream.DecodeRuns(rowData, ref bufferWidth, rowDataWidth))
                {
                    pm.WriteRowDataUnsafe(i, rowData, 0, Math.Min(bufferWidth, rowWidth));

                    // stop the loading
                    break;
                }

                // write a row to image
                pm.WriteRowDataUnsafe(i, rowData, 0, rowWidth);

                // if the buffer still contains a data
                if (bufferWidth - rowDataWidth != 0)
                {
                    // correct size of unused data in a buffer
                    bufferWidth -= rowDataWidth;

                    // move unused data to a beginning of the buffer
                    Array.Copy(rowData, rowDataWidth, rowData, 0, bufferWidth);
                }
                else
                {
                    bufferWidth = 0;
                }
            }

            if (progress != null)
                progress.FinishSteps(this);
        }

        private void ReadThreePlaneEightBppData(PixelManipulator pm, int height, RunLengthDecoder stream, IProgressController progress)
        {
            int rowDataWidth = _header.GetByteWidth();
            int rowDataBufferWidth = rowDataWidth * 2;

            int rowWidth = pm.RowWidthInBytes;
            byte[] rowData = new byte[rowWidth];

            byte[] rowDataBuffer = new byte[rowDataBufferWidth + Math.Max(rowDataWidth, rowWidth) + 64];

            int readedBufferWidth = 0;

            if (progress != null)
                progress.StartSteps(height);

            // read all rows
            for (int j = 0; j < height; ++j)
            {
                // if loading must be stopped
                if (progress != null && !progress.NextStep(this, true))
                    // stop the loading
                    return;


                readedBufferWidth = 0;
                if (stream.DecodeRuns(rowDataBuffer, ref readedBufferWidth, rowDataWidth * 3))
                {
                    // stop the loading
                    break;
                }
                readedBufferWidth = 0;

                // convert planar RGB row data to interleaved BGR data
                for (int i = 0; i < rowWidth; i += 3)
                {
                    rowData[i] = rowDataBuffer[readedBufferWidth + rowDataBufferWidth];
                    rowData[i + 1] = rowDataBuffer[readedBufferWidth + rowDataWidth];
                    rowData[i + 2] = rowDataBuffer[readedBufferWidth];

                    ++readedBufferWidth;
                }

                // write a row to image
                pm.WriteRowDataUnsafe(j, rowData, 0, rowWidth);
            }

            if (progress != null)
                progress.FinishSteps(this);
        }

        private void ReadOnePlaneMultiBppData(PixelManipulator pm, int height, RunLengthDecoder stream, IProgressController progress)
        {
            int imagePlanesCount = _header.GetPlanes();
            int bpp = _header.GetBitsPerPixel();
            int imagePixelBpp = imagePlanesCount * bpp;
            int rowDataWidth = _header.GetByteWidth();

            int rowWidth = pm.RowWidthInBytes;
            byte[] rowData = new byte[rowWidth];

            int rowWidthInPixels = pm.GetImageWidth();

            byte[] compressedData = new byte[rowDataWidth * imagePlanesCount + 64];

            int bufferWidth = 0;

            if (progress != null)
                progress.StartSteps(height);

            // for all rows in buffer
            for (int i = 0; i < height; ++i)
            {
                // if loading must be stopped
                if (progress != null && !progress.NextStep(this, true))
                    // stop the loading
                    return;

                bufferWidth = 0;

                //  read the row from page data
                if (stream.DecodeRuns(compressedData, ref bufferWidth, rowDataWidth * imagePlanesCount))
                {
                    // stop the loading
                    break;
                }

                // for all planes
                for (int j = 0; j < imagePlanesCount; ++j)
                {
                    // create the bit reader
                    MsbBitReader bitReader = new MsbBitReader(compressedData, bufferWidth);

                    int bufferStart = j * (rowDataWidth * 8);

                    // skip the data of previous planes
                    for (; bufferStart > 31; bufferStart -= 31)
                    {
                        bitReader.ConsumeBits(31);
                    }

                    bitReader.ConsumeBits(bufferStart);

                    // create the BitWriter
                    BitWriter bitWriter = new BitWriter(rowData);
                    bitWriter.DataSize = bpp;
                    bitWriter.ShiftForward((imagePlanesCount - j - 1) * bpp);

                    // interval between values of the same plane in neighbouring pixels
                    int correctPixelInterval = imagePixelBpp - bpp;

                    for (int k = 0; k < rowWidthInPixels; ++k)
                    {
                        // read a pizel index from the bit reader
                        int index = (int)bitReader.ReadBits(bpp);
                        // write a pixel to the BitWriter
                        bitWriter.WriteBits(index);

                        // move forward to next pixel
                        bitWriter.ShiftForward(correctPixelInterval);
                    }
                    bitWriter.Flush();
                }

                // write a row to image
                pm.WriteRowDataUnsafe(i, rowData, 0, rowWidth);
            }

            if (progress != null)
                progress.FinishSteps(this);
        }

        private void SaveData(ImageFileSource source, VintasoftImage image)
        {
            int width = image.Width;
            int height = image.Height;

            // get the image pixels 
            PixelManipulator pm = image.GetPixelManipulator();
            pm.LockPixels(new Rectangle(0, 0, width, height), BitmapLockMode.Read);
            try
            {
                int rowDataWidth = _header.GetByteWidth();

                RunLengthEncoder encodingStream = new RunLengthEncoder(source.Stream,
                                                                   rowDataWidth * _header.GetPlanes());


                int rowWidth = pm.RowWidthInBytes;
                byte[] rowData = new byte[rowWidth];

                // if image consists of one layer
                if (_header.GetPlanes() == 1)
                {
                    // if image is monochromatic inverted
                    if (image.PixelFormat == Vintasoft.Imaging.PixelFormat.BlackWhite && image.Palette.IsBlackWhiteInverted)
                    {
                        // invert bytes
                        for (int i = 0; i < height; i++)
                        {
                            pm.ReadRowDataUnsafe(i, rowData, 0, rowWidth);
                            for (int j = 0; j < rowWidth; ++j)
                            {
                                rowData[j] ^= 0xFF;
                            }
                            encodingStream.EncodeRow(rowData, rowWidth);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < height; i++)
                        {
                            pm.ReadRowDataUnsafe(i, rowData, 0, rowWidth);
                            encodingStream.EncodeRow(rowData, rowWidth);
                        }
                    }
                }
                // if image consists of three layers
                else if (_header.GetPlanes() == 3)
                {
                    byte[] rowBuffer = new byte[rowDataWidth * 3];
                    {
                        for (int j = 0; j < height; ++j)
                        {
                            pm.ReadRowDataUnsafe(j, rowData, 0, rowWidth);

                            int k1 = rowDataWidth;
                            int k2 = rowDataWidth + rowDataWidth;
                            int k3 = 0;

                            for (int i = 0; i < width; i++)
                            {
                                rowBuffer[i] = rowData[k3 + 2];
                                rowBuffer[k1++] = rowData[k3 + 1];
                                rowBuffer[k2++] = rowData[k3];

                                k3 += 3;
                            }
                            encodingStream.EncodeRow(rowBuffer, rowBuffer.Length);
                        }
                    }
                }
                else
                {
                    throw new NotImplementedException();
                }
            }
            finally
            {
                pm.UnlockPixels();
                image.ClosePixelManipulator(false);
            }
        }

        #endregion


        #endregion


        #region Fields

        /// <summary>
        /// PCX header.
        /// </summary>
        PcxHeaderBlock _header;

        #endregion
    }
}
