using System;
using System.Drawing;
using System.IO;

using ColorConversion;
using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg;
using Vintasoft.Imaging.Metadata;
using Vintasoft.Imaging.ImageRendering;
using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.Codecs.Decoders
{
    /// <summary>
    /// Decodes the JPEG image from byte array.
    /// </summary>
    public sealed class JpegDecoder : DecoderBase, IRasterGridDecoder
    {

        #region Fields

        /// <summary>
        /// Each grid strip spans this many MCU rows.
        /// </summary>
        const int MCUGRID_ROW_COUNT = 32;

        /// <summary>
        /// The exception that occurred when the JPEG file was opened.
        /// </summary>
        private JpegDecoderException _exceptionKeeper;

        /// <summary>
        /// JPEG file.
        /// </summary>
        private JpegFile _file;

        /// <summary>
        /// Stream with JPEG file.
        /// </summary>
        private Stream _stream;
        /// <summary>
        /// Offset of the JPEG image in the <see cref="_stream"/>
        /// </summary>
        private long _startStreamPosition;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="JpegDecoder"/> class.
        /// </summary>
        public JpegDecoder()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JpegDecoder"/> class.
        /// </summary>
        /// <param name="stream">The stream that contains decodable data.</param>
        public JpegDecoder(Stream stream)
            :base(stream)
        {
            // The current stream position is captured as the start of the JPEG data, so an image
            // embedded at an offset can be decoded.
            _startStreamPosition = stream.Position;
            _stream = stream;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets a name of this decoder.
        /// </summary>
        /// <value>
        /// Value is <b>"JPEG"</b>.
        /// </value>
        public override string Name
        {
            get 
            {
                return "JPEG";
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Gets the JPEG file of this decoder, creates the JPEG file if it is not created yet.
        /// </summary>
        /// <returns>The JPEG file of this decoder.</returns>
        internal JpegFile GetOrCreateJpegFile()
        {
            // The JPEG file is created lazily under double-checked locking, so concurrent callers
            // share one instance.
            if (_file == null)
            {
                lock (this)
                {
                    if (_file == null)
                    {
                        _stream.Position = _startStreamPosition;
                        _file = new JpegFile(_stream);
                    }
                }
            }
            return _file;
        }

        /// <summary>
        /// Determines whether the specified data is in a valid image format that can
        /// be decoded by this decoder.
        /// </summary>
        /// <param name="stream">The stream that contains the image data.</param>
        /// <returns>
        /// <b>True</b> if the data is in a valid image format; otherwise, <b>false</b>.
        /// </returns>
        public override bool IsValidFormat(Stream stream)
        {
            if (stream == null || !stream.CanRead)
                return false;

            // The position is restored after the header probe, so the check does not move the
            // caller's stream.
            long position = stream.Position;
            // if stream do not have data in load mode
            if (stream.Length - position <= 4)
                return false;

            // Streams with 4 or fewer bytes left were rejected above, so four bytes are available
            // here.
            byte[] format = new byte[4];

            // read file header
            stream.Read(format, 0, format.Length);
            stream.Position = position;

            // check SOI marker
            if (format[0] != 0xff || format[1] != 0xd8)
                return false;

            // if JPEG-LS marker found
            if (format[2] == 0xff && format[3] == 0xf7)
                return false;

            return true;
        }

        /// <summary>
        /// Gets an information about image from the specified stream.
        /// </summary>
        /// <param name="pageIndex">Number of the page.</param>
        /// <param name="renderingSettings">The rendering settings.</param>
        /// <param name="decodingSettings">The decoding settings.</param>
        /// <returns>
        /// The <see cref="ImageInfo"/> object.
        /// </returns>
        public override ImageInfo GetImageInfo(int pageIndex, RenderingSettings renderingSettings, DecodingSettings decodingSettings)
        {
            // The page index is validated before the file is opened, so a bad index never triggers
            // parsing.
            CheckPageIndexValue(pageIndex);

            try
            {
                JpegFile file = GetOrCreateJpegFile();
                lock (file)
                {
                    return file.GetFileInfo();
                }
            }
            catch (JpegDecoderException ex)
            {
                // The failure is remembered so that later GetImage and GetThumbnail calls throw
                // the same error without parsing again.
                _exceptionKeeper = ex;
                throw;
            }
            catch (Exception ex)
            {
                // Non-JPEG exceptions are wrapped before being stored, but the original exception
                // is what is rethrown here.
                _exceptionKeeper = new JpegDecoderException(ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// Converts the raw image data in the specified stream into a VintasoftImage
        /// instance full image.
        /// </summary>
        /// <param name="pageIndex">Number of the page.</param>
        /// <param name="decodingSettings">Image decoding settings.</param>
        /// <param name="renderingSettings">The rendering settings.</param>
        /// <param name="progressDelegate">The progress delegate.</param>        
        /// <returns>
        /// A <see cref="VintasoftImage"/> instance that represents the JPEG image.
        /// </returns>
        public override VintasoftImage GetImage(int pageIndex, DecodingSettings decodingSettings,
            RenderingSettings renderingSettings, EventHandler<ProgressEventArgs> progressDelegate)
        {
            CheckPageIndexValue(pageIndex);
            CheckRenderingSettingsValue(renderingSettings);

            // check whether the JPEG file contains an open error
            if (_exceptionKeeper != null)
                throw _exceptionKeeper;
            JpegPage page;

            // Decoding runs under the file lock, because the shared file and stream are not used
            // concurrently.
            lock (GetOrCreateJpegFile())
            {
                // get the page
                page = GetOrCreateJpegFile().Page;
                // obtain the image
                return page.GetImage(decodingSettings, progressDelegate);
            }
        }

        /// <summary>
        /// Gets a thumbnail for the specified stream with JPEG data.
        /// </summary>
        /// <param name="pageIndex">Number of the page.</param>
        /// <param name="size">Size of the thumbnail.</param>
        /// <param name="decodingSettings">Image decoding settings.</param>
        /// <param name="renderingSettings">The rendering settings.</param>
        /// <param name="thumbnailLoadingProgress">The thumbnail loading progress.</param>
        /// <returns>
        /// A <see cref="VintasoftImage"/> instance that represents a thumbnail for the specified
        /// page, using the specified size.
        /// </returns>
        public override VintasoftImage GetThumbnail(int pageIndex, System.Drawing.Size size, 
            DecodingSettings decodingSettings, RenderingSettings renderingSettings, EventHandler<ProgressEventArgs> thumbnailLoadingProgress)
        {
            CheckPageIndexValue(pageIndex);

            // if file is broken
            if (_exceptionKeeper != null)
                throw _exceptionKeeper;

            try
            {
                VintasoftImage imageThumbnail;
                lock (GetOrCreateJpegFile())
                {
                    // An embedded thumbnail is read from the file if present. Null means none was
                    // found.
                    imageThumbnail = GetOrCreateJpegFile().GetThumbnail(size, thumbnailLoadingProgress);
                }

                // if thumbnail is loaded from JPEG file
                if (imageThumbnail != null)
                {
                    // set thumbnail resolution
                    ImageInfo imageInfo = GetImageInfo(pageIndex);
                    Resolution resolution = imageInfo.Resolution;
                    // The resolution is scaled by the thumbnail-to-page ratio. For example, 300
                    // dpi, a 160-wide thumbnail and a 4800-wide page give 10 dpi.
                    float horizontalResolution = (resolution.Horizontal * imageThumbnail.Width) / imageInfo.Width;
                    float verticalResolution = (resolution.Vertical * imageThumbnail.Height) / imageInfo.Height;
                    imageThumbnail.Resolution = new Resolution(horizontalResolution, verticalResolution);
                    return imageThumbnail;
                }
                else
                {
                    // if image must be rendered
                    if (ImageRenderer.GetLosslessRequirements().IsRenderingRequiredForPage(this, pageIndex))
                        return ImageRenderer.GetThumbnail(this, pageIndex, size, decodingSettings, thumbnailLoadingProgress);
                }
            }
            catch
            {
            }
            // Any failure above, and the case where no rendering is required, ends in the base
            // thumbnail path.
            return base.GetThumbnail(pageIndex, size, decodingSettings, renderingSettings, thumbnailLoadingProgress);
        }

        /// <summary>
        /// Gets the page metadata of this decoder.
        /// </summary>
        /// <param name="pageIndex">The index of page.</param>
        /// <returns>Page metadata of this decoder.</returns>
        public override PageMetadata GetPageMetadata(int pageIndex)
        {
            PageMetadata pageMetadata;
            lock (GetOrCreateJpegFile())
            {
                // A new metadata tree is built on each call under the file lock, so segment
                // enumeration does not race with decoding.
                pageMetadata = new JpegMetadata(GetOrCreateJpegFile());
            }
            return pageMetadata;
        }

        /// <summary>
        /// Determines whether this decoder can progressively decode JPEG image.
        /// </summary>
        /// <param name="pageIndex">The index of page.</param>
        /// <returns>
        /// <b>True</b> if this decoder can progressively decode JPEG image; otherwise, <b>false</b>.
        /// </returns>
        public bool CanUseProgressiveDecoding(int pageIndex)
        {
            return true;
        }

        /// <summary>
        /// Determines whether this decoder can read an image region of specified image.
        /// </summary>
        /// <param name="pageIndex">The index of page.</param>
        /// <returns>
        /// <b>True</b> if an image region of the specified image can be read; otherwise, <b>false</b>.
        /// </returns>
        public bool CanReadImageRegion(int pageIndex)
        {
            return true;
        }

        /// <summary>
        /// Gets image rectangles grid (in source resolution).
        /// </summary>
        /// <param name="pageIndex">The index of page.</param>
        public Rectangle[] GetImageRectGrid(int pageIndex)
        {
            // check the index of page
            CheckPageIndexValue(pageIndex);

            ImageInfo ii = GetImageInfo(pageIndex);
            int pageWidth = ii.Width;
            int pageHeight = ii.Height;
            Rectangle[] grid = null;

            // Only sequential files are split into strips. Any other mode gets one rectangle
            // covering the whole page.
            JpegOperationMode compression = GetOrCreateJpegFile().GetFileCompressionType();
            switch (compression)
            {
                case JpegOperationMode.SequentialBaseline:
                case JpegOperationMode.SequentialExtended:
                    int mcuHeight = GetOrCreateJpegFile().GetImageMcuHeight();
                    // For example, an MCU height of 16 gives strips of 32 x 16 = 512 rows.
                    int rowCount = MCUGRID_ROW_COUNT * mcuHeight;
                    // The number of strips is derived from the page height and the strip height.
                    int columnCount = Common.CalcGridSize(pageHeight, rowCount);
                    grid = new Rectangle[columnCount];
                    int top = 0;
                    for (int i = 0; i < columnCount; i++)
                    {
                        // The last strip is cut to the remaining rows. For example, a 1200-row
                        // page with 512-row strips ends with a 176-row strip.
                        int height = Math.Min(pageHeight - top, rowCount);
                        int width = pageWidth;
                        grid[i] = new Rectangle(0, top, width, height);
                        top += height;
                    }
                    break;
                default:
                    grid = new Rectangle[1];
                    grid[0] = new Rectangle(0, 0, pageWidth, pageHeight);
                    break;
            }
            return grid;
        }

        /// <summary>
        /// Gets image grid scale values.
        /// </summary>
        public int[] GetImageRectScales(int pageIndex)
        {
            int[] scales;
            switch (GetOrCreateJpegFile().GetFileCompressionType())
            {
                case JpegOperationMode.SequentialBaseline:
                case JpegOperationMode.SequentialExtended:
                    // This gives 33 scales: 1, then the multiples of 8 from 8 to 256.
                    int count = 33;
                    scales = new int[count];
                    scales[0] = 1;
                    for (int i = 1; i < count; i++)
                        scales[i] = 8 * i;
                    break;

                case JpegOperationMode.Progressive:
                    // Progressive files support only full size or 1/8 scale.
                    scales = new int[] { 1, 8 };
                    break;

                default:
                    scales = new int[] { 1 };
                    break;
            }
            return scales;
        }
        
        /// <summary>
        /// Obtains a rectangle from the specified grid rectangle index.
        /// </summary>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="rectIndex">Grid rectangle index.</param>
        /// <param name="decodingSettings">The decoding settings.</param>
        /// <param name="imageLoadingProgress">The image loading progress.</param>
        /// <param name="intermediateImageRequest">Raised when an intermediate image is requested.</param>
        /// <returns>
        /// A <see cref="VintasoftImage"/> that represents the loaded rectangle.
        /// </returns>
        public VintasoftImage GetImageRect(int pageIndex, int rectIndex, DecodingSettings decodingSettings, 
            EventHandler<ProgressEventArgs> imageLoadingProgress, EventHandler<IntermediateImageRequestEventArgs> intermediateImageRequest)
        {
            return GetImageRegion(pageIndex, rectIndex, rectIndex, 1, decodingSettings,
                imageLoadingProgress, intermediateImageRequest);
        }

        /// <summary>
        /// Obtains a rectangle from the specified grid rectangle index.
        /// </summary>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="rectIndex">Grid rectangle index.</param>
        /// <param name="scale">The rectangle scale.</param>
        /// <param name="decodingSettings">The decoding settings.</param>
        /// <param name="imageLoadingProgress">The image loading progress.</param>
        /// <param name="intermediateImageRequest">Raised when an intermediate image is requested.</param>
        /// <returns>
        /// A <see cref="VintasoftImage"/> that represents the loaded rectangle.
        /// </returns>
        public VintasoftImage GetImageRect(int pageIndex, int rectIndex, int scale, DecodingSettings decodingSettings,
            EventHandler<ProgressEventArgs> imageLoadingProgress, EventHandler<IntermediateImageRequestEventArgs> intermediateImageRequest)
        {
            return GetImageRegion(pageIndex, rectIndex, rectIndex, scale, decodingSettings,
                imageLoadingProgress, intermediateImageRequest);
        }

        /// <summary>
        /// Obtains an image region between the specified rectangles' indexes.
        /// </summary>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="leftTopRectIndex">Index of region left top rectangle.</param>
        /// <param name="rightBottomRectIndex">Index of region right bottom rectangle.</param>
        /// <param name="decodingSettings">The decoding settings.</param>
        /// <param name="imageLoadingProgress">The image loading progress.</param>
        /// <param name="intermediateImageRequest">Raised when an intermediate image is requested.</param>
        /// <returns>
        /// An image in region from the specified rectangle to the specified
        /// rectangle.
        /// </returns>
        public VintasoftImage GetImageRegion(int pageIndex, int leftTopRectIndex, int rightBottomRectIndex, DecodingSettings decodingSettings,
            EventHandler<ProgressEventArgs> imageLoadingProgress, EventHandler<IntermediateImageRequestEventArgs> intermediateImageRequest)
        {
            return GetImageRegion(pageIndex, leftTopRectIndex, rightBottomRectIndex, 1, decodingSettings,
                imageLoadingProgress, intermediateImageRequest);
        }

        /// <summary>
        /// Obtains an image region between the specified rectangles' indexes.
        /// </summary>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="leftTopRectIndex">Index of region left top rectangle.</param>
        /// <param name="rightBottomRectIndex">Index of region right bottom rectangle.</param>
        /// <param name="scale">Scale value of all specified rectangles.</param>
        /// <param name="decodingSettings">The decoding settings.</param>
        /// <param name="imageLoadingProgress">The image loading progress.</param>
        /// <param name="intermediateImageRequest">Raised when an intermediate image is requested.</param>
        /// <returns>
        /// An image in region from the specified rectangle to the specified
        /// rectangle.
        /// </returns>
        public VintasoftImage GetImageRegion(int pageIndex, int leftTopRectIndex, int rightBottomRectIndex, int scale,
            DecodingSettings decodingSettings, EventHandler<ProgressEventArgs> imageLoadingProgress, EventHandler<IntermediateImageRequestEventArgs> intermediateImageRequest)
        {
            CheckPageIndexValue(pageIndex);

            if (!CanReadImageRegion(pageIndex))
                throw new InvalidOperationException(StringResources.IImageRectRasterGridDecoderNotSupported);

            lock (GetOrCreateJpegFile())
            {

            switch (GetOrCreateJpegFile().GetFileCompressionType())
            {
                case JpegOperationMode.SequentialBaseline:
                case JpegOperationMode.SequentialExtended:
                    {
                        int grid_rectCount = rightBottomRectIndex - leftTopRectIndex + 1;
                        int mcuHeight = GetOrCreateJpegFile().GetImageMcuHeight();
                        int gridRowCount = mcuHeight * MCUGRID_ROW_COUNT;
                        // The strip indices are turned back into rows using the same strip height
                        // as GetImageRectGrid, so the two must stay in step.
                        int firstRow = leftTopRectIndex * gridRowCount;
                        // The row count is capped at the page bottom, so a range that ends on the
                        // last, shorter strip stays inside the image.
                        int rowCount = Math.Min(grid_rectCount * gridRowCount, GetOrCreateJpegFile().GetFileInfo().Height - firstRow);
                        return GetOrCreateJpegFile().Page.GetImageRect(firstRow, rowCount, scale, decodingSettings, imageLoadingProgress, intermediateImageRequest);
                    }
                case JpegOperationMode.Progressive:
                    // A progressive page is one grid rectangle, so only index 0 is valid.
                    if (leftTopRectIndex != 0)
                        throw new ArgumentOutOfRangeException("leftTopRectIndex");
                    if (rightBottomRectIndex != 0)
                        throw new ArgumentOutOfRangeException("rightBottomRectIndex");
                    return GetOrCreateJpegFile().Page.GetImageRect(0, GetOrCreateJpegFile().GetFileInfo().Height, scale, decodingSettings, imageLoadingProgress, intermediateImageRequest);
                default:
                    // Other modes ignore the indices and scale and decode the whole image.
                    return GetOrCreateJpegFile().Page.GetImage(decodingSettings, imageLoadingProgress);
            }
            }
        }

        /// <summary>
        /// Closes this decoder and releases the JPEG file.
        /// </summary>
        public override void Close()
        {
            // Releases the file. A later call to GetOrCreateJpegFile creates a new file from the
            // same stream.
            if (_file != null)
            {
                _file.Dispose();
                _file = null;
            }

            base.Close();
        }
        #endregion

    }
}
