using System;
using System.Drawing;
using System.IO;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.Codecs.ImageFiles.Png;
using Vintasoft.Imaging.ImageRendering;
using Vintasoft.Imaging.Metadata;
using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.Codecs.Decoders
{
    /// <summary>
    /// Provides methods that allows to load an image from PNG document.
    /// </summary>
    public sealed class PngDecoder : DecoderBase, ISimpleLineInterlacedDecoder
    {

        #region Fields

        /// <summary>
        /// Holds the parsed PNG file. It is null for a decoder built without a stream and after
        /// Close.
        /// </summary>
        PngFile png;
        /// <summary>
        /// Holds the interlace pass number, which only the internal accessors below read and write.
        /// </summary>
        int currentPassNumber;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PngDecoder"/> class.
        /// </summary>
        public PngDecoder()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PngDecoder"/> class.
        /// </summary>
        /// <param name="stream">Stream from what source be read.</param>
        public PngDecoder(Stream stream)
            : base(stream)
        {
            // Parsing happens at construction time, so the page is available to GetImageInfo
            // without further checks.
            png = new PngFile(stream);
        }
        #endregion



        #region Properies

        /// <summary>
        /// Gets name of codec.
        /// </summary>
        public override string Name
        {
            get
            {
                return global::ColorConversion.PngCodec.PngCodecName;
            }
        }

        #endregion



        #region Methods

        internal int GetCurrentPassNumber()
        {
            return currentPassNumber;
        }

        internal void SetCurrentPassNumber(int value)
        {
            currentPassNumber = value;
        }

        /// <summary>
        /// After Close, png is null and GetThumbnail falls back to the base implementation instead
        /// of failing.
        /// </summary>
        public override void Close()
        {
            if (this.png != null)
            {
                this.png.Dispose();
                this.png = null;
            }
            base.Close();
        }

        /// <summary>
        /// Determines whether the image has valid format.
        /// </summary>
        /// <param name="stream">Stream from what source be read.</param>
        /// <returns>
        /// <b>True</b> - image is PNG;<br />
        /// <b>False</b> - otherwise.
        /// </returns>
        public override bool IsValidFormat(Stream stream)
        {
            return PngFile.IsValidFormat(stream);
        }

        /// <summary>
        /// Gets the <see cref="ImageInfo"/> object that contains image properties.
        /// </summary>
        /// <param name="pageIndex">The page index.</param>
        /// <param name="renderingSettings">The image rendering settings.</param>
        /// <param name="decodingSettings">The image decoding settings.</param>
        /// <returns>
        /// The <see cref="ImageInfo"/> object that contains image properties.
        /// </returns>
        public override ImageInfo GetImageInfo(int pageIndex, RenderingSettings renderingSettings,
            DecodingSettings decodingSettings)
        {
            // This method does not check the page index or the rendering settings, unlike
            // GetImage.
            ImageInfo imageInfo;

            Palette palette = this.png.Page.Palette;
            if (palette == null)
                palette = new Palette();
            Resolution resolution = this.png.Page.Resolution;
            // An empty resolution is replaced by screen resolution so that callers never receive a
            // zero DPI.
            if (resolution.IsEmpty())
                resolution = Resolution.ScreenResolution;
            PixelFormat pixelFormat = this.png.Page.PixelFormat;
            // Indexed palettes that are pure black/white or gray are reported as the matching
            // non-indexed formats. For example, an 8-bit image with a gray palette is reported as
            // Gray8.
            switch (pixelFormat)
            {
                case PixelFormat.Indexed1:
                    if (palette.IsBlackWhite)
                        pixelFormat = PixelFormat.BlackWhite;
                    break;
                case PixelFormat.Indexed8:
                    if (palette.IsGray)
                        pixelFormat = PixelFormat.Gray8;
                    break;
            }
            imageInfo = new ImageInfo(this.png.Page.Width, this.png.Page.Height,
                pixelFormat, palette, resolution);

            return imageInfo;
        }

        /// <summary>
        /// Gets image with specified page index.
        /// </summary>
        /// <param name="pageIndex">Index of image page.</param>
        /// <param name="decodingSettings">Image loading settings.</param>
        /// <param name="renderingSettings">Image rendering settings.</param>
        /// <param name="progressDelegate">Delegate that should be called during image loading.</param>
        /// <returns>Image that was loaded from file.</returns>
        /// <exception cref="DecoderException">An error occurred while <see cref="VintasoftImage"/>
        /// is being loaded from PNG stream.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><i>pageIndex</i> is less than ZERO.<br/>- or -<br/>
        /// <i>pageIndex</i> is grater or equal to <see cref="DecoderBase.PageCount"/>.</exception>
        public override VintasoftImage GetImage(int pageIndex, DecodingSettings decodingSettings,
            RenderingSettings renderingSettings, EventHandler<ProgressEventArgs> progressDelegate)
        {
            CheckPageIndexValue(pageIndex);
            CheckRenderingSettingsValue(renderingSettings);

            try
            {
                VintasoftImage image = this.png.Page.GetImage(progressDelegate);
                PerformColorCorrection(pageIndex, image, decodingSettings);
                return image;
            }
            catch (Exception e)
            {
                throw new PngDecoderException(e);
            }
        }

        #endregion



        #region ISimpleLineInterlacedDecoder implementation

        /// <summary>
        /// Gets an image with the specified step of inserting lines in the image.
        /// </summary>
        /// <param name="pageIndex">Index of page image.</param>
        /// <param name="lineStep">The step of inserting lines in the image: 1,2,4,8 or 0 - not load image data, lines are frozen.</param>
        /// <param name="decodingSettings">The settings, using for decoding.</param>
        /// <param name="imageLoadingProgress">Handler, which is called when image loading is performed.</param>
        /// <param name="intermediateImageRequest">An intermediate image was requested.</param>
        /// <returns>
        /// Image that was loaded from file.
        /// </returns>
        /// <exception cref="ArgumentOutOfRangeException"><i>pageIndex</i> is less than ZERO.<br/>- or -<br/>
        /// <i>pageIndex</i> is grater or equal than <see cref="DecoderBase.PageCount"/>.</exception>
        /// <exception cref="ArgumentException">Value of the <i>lineStep</i> parameter should be one of the following
        /// values: 1,2,4,8 or 0.</exception> 
        /// <exception cref="DecoderException">An error occurred while <see cref="VintasoftImage"/>
        /// is being loaded from PNG stream.</exception>
        public VintasoftImage GetImage(int pageIndex, int lineStep, DecodingSettings decodingSettings,
           EventHandler<ProgressEventArgs> imageLoadingProgress, EventHandler<IntermediateImageRequestEventArgs> intermediateImageRequest)
        {
            CheckPageIndexValue(pageIndex);

            try
            {
                // The line step must be 1, 2, 4, 8, or 0 to freeze lines without loading data, as
                // documented above.
                VintasoftImage image = this.png.Page.GetInterlacedImage(lineStep, imageLoadingProgress, intermediateImageRequest);
                PerformColorCorrection(pageIndex, image, decodingSettings);
                return image;
            }
            catch (Exception e)
            {
                throw new PngDecoderException(e);
            }
        }

        #endregion


        public override VintasoftImage GetThumbnail(int pageIndex, Size size, DecodingSettings decodingSettings, RenderingSettings renderingSettings,
            EventHandler<ProgressEventArgs> thumbnailLoadingProgress)
        {
            // Without a parsed file, for example after Close, only the base thumbnail path is
            // possible.
            if (png == null)
                return base.GetThumbnail(pageIndex, size, decodingSettings, renderingSettings, thumbnailLoadingProgress);

            // Animated PNGs always go through the base thumbnail path, never through the lossless
            // codec preview.
            if (png.Page.IsAnimated())
                return base.GetThumbnail(pageIndex, size, decodingSettings, renderingSettings, thumbnailLoadingProgress);

            if (ImageRenderer.GetLosslessRequirements().IsRenderingRequiredForPage(this, pageIndex))
            {
                // Only the lossless preview path wraps failures in PngDecoderException. Failures
                // from the base path propagate unchanged.
                try
                {
                    return ImageRenderer.GetThumbnail(this, pageIndex, size, decodingSettings, thumbnailLoadingProgress);
                }
                catch (Exception e)
                {
                    throw new PngDecoderException(e);
                }
            }

            return base.GetThumbnail(pageIndex, size, decodingSettings, renderingSettings, thumbnailLoadingProgress);
        }

        /// <summary>
        /// Returns the metadata of specified image page.
        /// </summary>
        /// <param name="pageIndex">The page index.</param>
        /// <returns>Metadata of specified image page.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><i>pageIndex</i> is less than ZERO.<br/>- or -<br/>
        /// <i>pageIndex</i> is grater or equal than <see cref="DecoderBase.PageCount"/>.</exception>
        /// <exception cref="DecoderException">Error on reading metadata.</exception>
        public override PageMetadata GetPageMetadata(int pageIndex)
        {
            CheckPageIndexValue(pageIndex);

            PngPage page = this.png.Page;

            return new PngPageMetadata(page);
        }

        internal PngFile GetPngFile()
        {
            return png;
        }
    }
}
