using System.Drawing;

using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;
using Vintasoft.Imaging.Metadata;

namespace Vintasoft.Imaging.ImageRendering
{
    /// <summary>
    /// Represents a strategy of image rendering for TIFF image.
    /// </summary>
    public class TiffRenderingRequirement : ImageSizeRenderingRequirement
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TiffRenderingRequirement"/> class.
        /// </summary>
        /// <param name="imageSize">Allowed size of the uncompressed image in megapixels.</param>
        public TiffRenderingRequirement(float imageSize)
            : base(imageSize)
        {
        }

        #endregion



        #region Methods

        /// <summary>
        /// Determines, that image requires to be rendered.
        /// </summary>
        /// <param name="metadata">Image metadata.</param>
        /// <returns>
        /// <b>True</b> - rendering is requered;
        /// <b>False</b> - rendering is not requered.
        /// If metadata is not belong to the image, then method returns <b>false</b>.
        /// </returns>
        public override bool IsRenderingRequired(PageMetadata metadata)
        {
            // Only compressed TIFF pages get the strip-grid check. A null metadata, a non-TIFF
            // page or an uncompressed page falls through to the base size rule.
            TiffPageMetadata tiffPageMetadata = metadata as Metadata.TiffPageMetadata;
            if (tiffPageMetadata != null && tiffPageMetadata.Compression != TiffCompression.None)
            {
                // JPEG 2000 pages are always rendered in parts, whatever their size or grid.
                if (tiffPageMetadata.Compression == TiffCompression.Jpeg2000)
                    return true;

                // The grid test applies only when the page is split into more than one strip or
                // tile. With a null or single-cell grid the base size rule decides instead.
                Rectangle[] stripProperties = tiffPageMetadata.GetPageGrid();
                if (stripProperties != null && stripProperties.Length > 1)
                {
                    // The codec-specific limit is capped at ImageSize, so the configured limit is
                    // never loosened. For example, LZW at 24 bpp gives 20, and with ImageSize 12
                    // the limit used is 12.
                    float maxImageSizeToRead = GetMaxUncompressedImageSize(tiffPageMetadata.BitsPerPixel, tiffPageMetadata.Compression);
                    if (maxImageSizeToRead > ImageSize)
                    {
                        maxImageSizeToRead = ImageSize;
                    }

                    // Width times height in megapixels, computed in float so that large dimensions
                    // cannot overflow int. For example, 6000 x 4000 gives 24.
                    float frameSize = metadata.ImageWidth * (float)metadata.ImageHeight / 1000000f;
                    // Reaching the limit exactly already counts as requiring rendering.
                    return frameSize >= maxImageSizeToRead;
                }
            }
            return base.IsRenderingRequired(metadata);
        }

        /// <summary>
        /// Returns an allowed size of the uncompressed image in megapixels.
        /// </summary>
        /// <param name="bitsPerPixel">Number of bits per pixel.</param>
        /// <param name="compression">Compression type.</param>
        /// <returns>
        /// An allowed size of the uncompressed image in megapixels.
        /// </returns>
        private float GetMaxUncompressedImageSize(int bitsPerPixel, TiffCompression compression)
        {
            // Each codec and bit depth has its own megapixel limit. ZIP limits are lower than LZW
            // limits at the same depth.
            switch (compression)
            {
                // JPEG has a limit only at 24 bpp. Every other depth breaks out to the ImageSize
                // default.
                case TiffCompression.Jpeg:
                    if (bitsPerPixel == 24)
                        return 25;
                    else
                        break;

                case TiffCompression.Lzw:
                    switch (bitsPerPixel)
                    {
                        case 24:
                            return 20;

                        case 32:
                            return 15;

                        case 48:
                            return 10;

                        case 64:
                            return 8;
                    }
                    break;

                case TiffCompression.Zip:
                    switch (bitsPerPixel)
                    {
                        case 8:
                            return 10;

                        case 24:
                            return 5;

                        case 32:
                            return 4;

                        case 48:
                            return 2;

                        case 64:
                            return 1;
                    }
                    break;
            }
            // Any codec or bit depth without a listed limit uses ImageSize unchanged.
            return ImageSize;
        }

        #endregion

    }
}
