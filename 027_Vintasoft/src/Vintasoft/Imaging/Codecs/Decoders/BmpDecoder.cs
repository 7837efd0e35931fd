using System;
using System.Drawing;
using System.IO;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.Codecs.ImageFiles.Bmp;
using Vintasoft.Imaging.ImageRendering;
using Vintasoft.Imaging.Metadata;
using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.Codecs.Decoders
{
    /// <summary>
    /// Provides methods that allows to load an image from BMP document.
    /// </summary>
    public sealed class BmpDecoder : DecoderBase, ILineInterlacedDecoder
    {

        #region Fields

        /// <summary>
        /// Holds the parsed BMP file. It is created only by the stream constructor and is set to
        /// null by Close, so any member that reads it needs a decoder built from a stream that is
        /// still open.
        /// </summary>
        BmpFile bmp;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BmpDecoder"/> class.
        /// </summary>
        public BmpDecoder()
            : base()
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="BmpDecoder"/> class.
        /// </summary>
        /// <param name="stream">Stream from what source be read.</param>
        public BmpDecoder(Stream stream)
            : base(stream)
        {
            // The file is parsed when the decoder is built, so a stream that is not BMP fails here
            // rather than on the first page request.
            bmp = new BmpFile(stream);
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets name of codec.
        /// </summary>
        public override string Name
        {
            get
            {
                return global::ColorConversion.BmpCodec.BmpCodecName;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Determines whether the image has valid format.
        /// </summary>
        /// <param name="stream">Stream from what source be read.</param>
        /// <returns>
        /// <b>True</b> - image has valid format;<br />
        /// <b>False</b> - image does NOT has valid format.
        /// </returns>
        public override bool IsValidFormat(Stream stream)
        {
            return BmpFile.IsValidFormat(stream);
        }

        /// <summary>
        /// A BMP holds one page, so after the index check this always describes bmp.Page. A missing
        /// palette is replaced by an empty one so that ImageInfo never receives null.
        /// </summary>
        public override ImageInfo GetImageInfo(int pageIndex, RenderingSettings renderingSettings,
            DecodingSettings decodingSettings)
        {
            CheckPageIndexValue(pageIndex);
            CheckRenderingSettingsValue(renderingSettings);

            BmpPage page = bmp.Page;
            Palette palette = page.Palette;
            if (palette == null)
                palette = new Palette();

            ImageInfo imageInfo = new ImageInfo(
                 page.Width,
                 page.Height,
                 page.PixelFormat,
                 palette,
                 page.Resolution);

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
        /// is being loaded from BMP stream.</exception>
        public override VintasoftImage GetImage(int pageIndex, DecodingSettings decodingSettings,
            RenderingSettings renderingSettings, EventHandler<ProgressEventArgs> progressDelegate)
        {
            CheckPageIndexValue(pageIndex);
            CheckRenderingSettingsValue(renderingSettings);

            try
            {
                VintasoftImage image;
                // The lock on the file object keeps concurrent GetImage calls from reading the
                // shared stream at the same time. Color correction runs inside the lock as well,
                // so it is applied to the image before another call can start.
                lock (bmp)
                {
                    image = bmp.Page.GetImage(progressDelegate);
                    PerformColorCorrection(pageIndex, image, decodingSettings);
                }
                return image;
            }
            catch (Exception e)
            {
                // Any failure, including one raised during color correction, reaches the caller as
                // a BmpDecoderException that wraps the original exception.
                throw new BmpDecoderException(e);
            }
        }
        
        /// <summary>
        /// Gets the thumbnail.
        /// </summary>
        /// <param name="pageIndex">The page index.</param>
        /// <param name="size">The size.</param>
        /// <param name="decodingSettings">The decoding settings.</param>
        /// <param name="renderingSettings">The rendering settings.</param>
        /// <param name="thumbnailLoadingProgress">The thumbnail loading progress.</param>
        /// <returns>Thumbnail image.</returns>
        /// <exception cref="Vintasoft.Imaging.Codecs.Decoders.DecoderException">Error occurs when reading the image from BMP stream.</exception>
        public override VintasoftImage GetThumbnail(int pageIndex, Size size, DecodingSettings decodingSettings, RenderingSettings renderingSettings,
            EventHandler<ProgressEventArgs> thumbnailLoadingProgress)
        {
            CheckPageIndexValue(pageIndex);

            try
            {
                // When the renderer can build the preview losslessly from this codec, the
                // thumbnail comes from it. Otherwise the base implementation is used.
                if (ImageRenderer.GetLosslessRequirements().IsRenderingRequiredForPage(this, pageIndex))
                    return ImageRenderer.GetThumbnail(this, pageIndex, size, decodingSettings, thumbnailLoadingProgress);

                return base.GetThumbnail(pageIndex, size, decodingSettings, renderingSettings, thumbnailLoadingProgress);
            }
            catch (Exception e)
            {
                throw new BmpDecoderException(e);
            }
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

            BmpPage page = this.bmp.Page;
            return new BmpMetadata(page);
        }
        
        /// <summary>
        /// Disposing the file and clearing the field makes a second Close harmless. After Close,
        /// any member that reads bmp fails.
        /// </summary>
        public override void Close()
        {
            if (bmp != null)
            {
                bmp.Dispose();
                bmp = null;
            }
            base.Close();
        }

        /// <summary>
        /// Used by BmpEncoder.SaveMetadataChanges to write edits back to the source file. It
        /// returns null after Close.
        /// </summary>
        internal BmpFile GetBmpFile()
        {
            return bmp;
        }

        #endregion



        #region ILineInterlacedDecoder implementation

        /// <summary>
        /// Gets image with index specified by <b>pageIndex</b> parameter with interlace settings.
        /// </summary>
        /// <param name="pageIndex">Index of image page.</param>
        /// <param name="decodingSettings">Image loading settings.</param>
        /// <param name="interlaceSettings">The settings of line interlacing.</param>
        /// <param name="imageLoadingProgress">The image loading progress handler.</param>
        /// <returns>Image that was loaded from file.</returns>
        /// <exception cref="DecoderException">An error occurred while reading the BMP file.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><i>pageIndex</i> is less than ZERO.<br/>- or -<br/>
        /// <i>pageIndex</i> is grater or equal to <see cref="DecoderBase.PageCount"/>.</exception>
        public VintasoftImage GetImage(int pageIndex, DecodingSettings decodingSettings,
            InterlaceSettings interlaceSettings, EventHandler<ProgressEventArgs> imageLoadingProgress)
        {
            // This call takes no lock and does not wrap failures in BmpDecoderException, unlike
            // the other GetImage overload.
            CheckPageIndexValue(pageIndex);

            VintasoftImage image = bmp.Page.GetInterlacedImage(interlaceSettings, imageLoadingProgress);
            PerformColorCorrection(pageIndex, image, decodingSettings);
            return image;
        }

        #endregion



    }
}
