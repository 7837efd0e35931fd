using System;

using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Codecs.Jpeg2000;
using Vintasoft.Imaging.ImageRendering;
using Vintasoft.Imaging.Metadata;

namespace Vintasoft.Imaging.Codecs
{
    /// <summary>
    /// The members 027's decoder API and the JPEG 2000 encoder ask for.
    /// </summary>
    public sealed partial class Jpeg2000Decoder
    {
        /// <summary>
        /// Gets the JPEG 2000 file the decoder reads.
        /// </summary>
        internal Jpeg2000File ImageFile
        {
            get { return _jpeg2000File; }
        }

        /// <summary>
        /// Returns the metadata of the page.
        /// </summary>
        public override PageMetadata GetPageMetadata(int pageIndex)
        {
            CheckPageIndexValue(pageIndex);
            return new Jpeg2000PageMetadata(_jpeg2000File.Page);
        }

        /// <summary>
        /// Returns a rectangle of the image grid at a scale.
        /// </summary>
        public VintasoftImage GetImageRect(int pageIndex, int rectIndex, int scale, DecodingSettings decodingSettings,
            EventHandler<ProgressEventArgs> imageLoadingProgress, EventHandler<IntermediateImageRequestEventArgs> intermediateImageRequest)
        {
            return GetImageRect(pageIndex, rectIndex, scale, imageLoadingProgress);
        }

        /// <summary>
        /// Returns the region between two rectangles of the image grid at a scale.
        /// </summary>
        public VintasoftImage GetImageRegion(int pageIndex, int leftTopRectIndex, int rightBottomRectIndex, int scale,
            DecodingSettings decodingSettings, EventHandler<ProgressEventArgs> imageLoadingProgress, EventHandler<IntermediateImageRequestEventArgs> intermediateImageRequest)
        {
            return GetImageRegion(pageIndex, leftTopRectIndex, rightBottomRectIndex, scale, imageLoadingProgress);
        }
    }
}
