using System;
using System.Drawing;

using ColorConversion;
using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.ImageRendering;
using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.Codecs.ImageFiles.Jpeg
{
    /// <summary>
    /// A page of JPEG image.
    /// </summary>
    public sealed class JpegPage : ImagePage
    {

        #region Fields

        private JpegFile _jpegFile;

        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="JpegPage"/> class.
        /// </summary>
        /// <param name="source">The source of image file with JPEG data.</param>
        /// <param name="offset">The offset of block in source, where block begins.</param>
        /// <param name="jpegFile">The JPEG file that owns this page object.</param>
        internal JpegPage(ImageFileSource source, long offset, JpegFile jpegFile)
            : base(source, offset)
        {
            _jpegFile = jpegFile;
            // The page length is taken as the whole source length.
            SetLength((uint)source.Length);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JpegPage"/> class.
        /// </summary>
        /// <param name="jpegFile">The JPEG file that owns this page object.</param>
        internal JpegPage(JpegFile jpegFile)
            : base(null, -1)
        {
            _jpegFile = jpegFile;
            // This page has no source block, so a change is raised at once to mark it as unsaved
            // content.
            OnChanged(new ImageFileBlockSourceInfoChangedEventArgs());
        }

        #endregion


        #region Properties

        /// <summary>
        /// Gets the width of the page, in pixels.
        /// </summary>
        public override int Width
        {
            get { return _jpegFile.GetFileInfo().Width; }
        }

        /// <summary>
        /// Gets the height of the page, in pixels.
        /// </summary>
        public override int Height
        {
            get { return _jpegFile.GetFileInfo().Height; }
        }

        /// <summary>
        /// Gets the number of bits per pixel in target image.
        /// </summary>
        public override int BitsPerPixel
        {
            get { return _jpegFile.GetFileInfo().BitsPerPixel; }
        }

        /// <summary>
        /// Gets the number of bits per pixel in source image.
        /// </summary>
        public override int SourceBitsPerPixel
        {
            get { return _jpegFile.GetSourceBitsPerPixel(); }
        }

        /// <summary>
        /// Gets horizontal and vertical resolution, in dots per inch, of this page.
        /// </summary>
        public override Resolution Resolution
        {
            get
            {
                Resolution resolution = _jpegFile.GetFileInfo().Resolution;
                // A new Resolution is returned, so changing the result does not affect the file's
                // stored values.
                return new Resolution(resolution.Horizontal, _jpegFile.GetFileInfo().Resolution.Vertical);
            }
            set
            {
                // Writes through to the file. The false argument is passed to SetResolution as is.
                _jpegFile.SetResolution(value, false);
            }
        }

        /// <summary>
        /// Gets bool value indicating whether the page has resolution information.
        /// </summary>
        public override bool HasResolution
        {
            get { return _jpegFile.HasResolution(); }
        }

        /// <summary>
        /// Gets the palette of the page.
        /// </summary>
        /// <remarks>
        /// This property returns <b>null</b> for an image without palette.
        /// The image without palette uses 24bpp RGB color space, usually.  
        /// </remarks>
        public override Palette Palette
        {
            get
            {
                return _jpegFile.GetFileInfo().Palette;
            }
        }

        /// <summary>
        /// Gets or sets Exif.
        /// </summary>
        public ExifData Exif
        {
            get
            {
                return _jpegFile.GetExif();
            }
            set
            {
                _jpegFile.SetExif(value);
            }
        }

        /// <summary>
        /// Gets or sets the binary annotations.
        /// </summary>
        public byte[] BinaryAnnotations
        {
            get
            {
                // Annotation data is read and written under the file lock, the same lock the
                // decoder uses for decoding.
                lock (_jpegFile)
                {
                    return _jpegFile.GetBinaryAnnotationsData();
                }
            }
            set
            {
                lock (_jpegFile)
                {
                    _jpegFile.SetBinaryAnnotationsData(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the XMP annotations binary data.
        /// </summary>
        public byte[] XmpAnnotations
        {
            get
            {
                lock (_jpegFile)
                {
                    return _jpegFile.GetXmpAnnotationsData();
                }
            }
            set
            {
                lock (_jpegFile)
                {
                    _jpegFile.SetXmpAnnotationsData(value);
                }
            }
        }

        /// <summary>
        /// Gets an MCU height of this page.
        /// </summary>
        /// <returns>MCU height of this page.</returns>
        public int McuHeight
        {
            get
            {
                return _jpegFile.GetImageMcuHeight();
            }
        }

        /// <summary>
        /// Gets the restart interval.
        /// </summary>
        public int RestartInterval
        {
            get { return _jpegFile.GetRestartInterval(); }
        }

        /// <summary>
        /// Gets an entropy coded segment count of this page.
        /// </summary>
        /// <returns>An entropy coded segment count of this page.</returns>
        public int EcsCount
        {
            get
            {
                return _jpegFile.EcsCount;
            }
        }

        /// <summary>
        /// Gets the mode of coding processing of this page.
        /// </summary>
        public JpegOperationMode OperationMode
        {
            get
            {
                return _jpegFile.GetFileCompressionType();
            }
        }

        /// <summary>
        /// Gets the JPEG color space of this page.
        /// </summary>
        public JpegColorSpace ColorSpace
        {
            get
            {
                return _jpegFile.GetFileColorSpace();
            }
        }

        #endregion


        #region Methods

        /// <summary>
        /// Gets image.
        /// </summary>
        /// <param name="decodingSettings">The decoding settings.</param>
        /// <param name="imageLoadingProgress">The image loading progress.</param>
        /// <returns>Corresponding image.</returns>
        public override VintasoftImage GetImage(DecodingSettings decodingSettings, EventHandler<ProgressEventArgs> imageLoadingProgress)
        {
            return _jpegFile.GetImage(decodingSettings, imageLoadingProgress);
        }

        /// <summary>
        /// Gets an image rect.
        /// </summary>
        /// <param name="firstRowIndex">First row index.</param>
        /// <param name="rowCount">Row count.</param>
        /// <param name="scale">The scale.</param>
        /// <param name="imageLoadingProgress">The image loading progress.</param>
        /// <returns>Image of specified rectangle.</returns>
        public VintasoftImage GetImageRect(int firstRowIndex, int rowCount, int scale, EventHandler<ProgressEventArgs> imageLoadingProgress)
        {
            return GetImageRect(firstRowIndex, rowCount, scale, null, imageLoadingProgress, null);
        }

        /// <summary>
        /// Gets an image rect.
        /// </summary>
        /// <param name="firstRowIndex">First row index.</param>
        /// <param name="rowCount">Row count.</param>
        /// <param name="scale">The scale.</param>
        /// <param name="decodingSettings">The decoding settings.</param>
        /// <param name="imageLoadingProgress">The image loading progress.</param>
        /// <param name="intermediateImageRequest">Raised when an intermediate image is requested.</param>
        /// <returns>Image of specified rectangle.</returns>
        public VintasoftImage GetImageRect(int firstRowIndex, int rowCount, int scale, DecodingSettings decodingSettings,
            EventHandler<ProgressEventArgs> imageLoadingProgress, EventHandler<IntermediateImageRequestEventArgs> intermediateImageRequest)
        {
            // check JPEG for possibility of getting image rectangle
            if (!_jpegFile.CanGetImageRect())
                throw new JpegDecoderException(StringResources.ProgressiveJpegsNotSupported);

            JpegOperationMode operationMode = _jpegFile.GetFileCompressionType();
            switch (operationMode)
            {
                case JpegOperationMode.SequentialBaseline:
                case JpegOperationMode.SequentialExtended:
                    {
                        // get height of page
                        int pageheight = this.Height;

                        // check values of firstRowIndex
                        if (firstRowIndex < 0 || firstRowIndex >= pageheight)
                        {
                            string message = string.Format(StringResources.ValueMustBeInRangeFrom0To, pageheight);
                            throw new ArgumentOutOfRangeException(StringResources.InvalidValueOfFirstRowIndex, message);
                        }

                        // check first row index for availability
                        if (firstRowIndex % McuHeight != 0)
                        {
                            string message = string.Format(StringResources.ValueMustBeMultipleOfMCUHeight, McuHeight);
                            throw new ArgumentOutOfRangeException(StringResources.InvalidValueOfFirstRowIndex, message);
                        }

                        // check value of rowCount
                        if (rowCount <= 0 || rowCount > pageheight - firstRowIndex)
                        {
                            string message = string.Format(StringResources.ValueMustBeIn, 1, pageheight - firstRowIndex);
                            throw new ArgumentOutOfRangeException(StringResources.InvalidValueOfRowCount, message);
                        }

                        // check value of rowCount for availability
                        if (rowCount % McuHeight != 0 && firstRowIndex + rowCount != pageheight)
                        {
                            string message = string.Format(StringResources.RowCountMustBeMultipleOfMCUHeight, McuHeight);
                            throw new ArgumentOutOfRangeException(StringResources.InvalidValueOfRowCount, message);
                        }

                        // get height of rectangle
                        int rectHeight = rowCount;

                        // check scale value
                        if (scale <= 0 || (scale > rectHeight && (firstRowIndex + rowCount != pageheight)))
                        {
                            string message = string.Format(StringResources.ValueMustBeMultipleOfORLessThanOrEqualToForTheGivenImageGridRectangle, rectHeight);
                            throw new ArgumentOutOfRangeException(StringResources.InvalidValueOfRectangleScale, message);
                        }

                        // check scale value for availability
                        if (scale != 1 && scale % 8 != 0)
                        {
                            string message = StringResources.ValueShouldBeEqualTo1Or8;
                            throw new ArgumentOutOfRangeException(StringResources.InvalidValueOfRectangleScale, message);
                        }

                        return _jpegFile.GetImageRect(firstRowIndex, rowCount, scale, decodingSettings, imageLoadingProgress);
                    }
                case JpegOperationMode.Progressive:
                    // check values of firstRowIndex and rowCount
                    if (firstRowIndex != 0)
                        throw new ArgumentOutOfRangeException(StringResources.InvalidValueOfFirstRowIndex);

                    // A progressive page can be read only as a whole, from row 0 through the full
                    // height.
                    if (rowCount != this.Height)
                        throw new ArgumentOutOfRangeException(StringResources.InvalidValueOfRowCount);

                    // check scale value
                    if (scale != 1 && scale != 8)
                        throw new ArgumentOutOfRangeException(StringResources.InvalidValueOfRectangleScale);

                    return _jpegFile.GetImageRect(firstRowIndex, rowCount, scale, decodingSettings, imageLoadingProgress, intermediateImageRequest);
                default:
                    // Modes other than sequential and progressive have no row-range decoding.
                    throw new JpegDecoderException(StringResources.InvalidOperationOfGettingROI);
            }
        }

        /// <summary>
        /// Parses this page.
        /// </summary>
        protected override void Parse()
        {
        }

        #endregion



    }
}
