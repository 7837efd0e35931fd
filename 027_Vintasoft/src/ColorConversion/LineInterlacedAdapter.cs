using System;
using System.Drawing;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.ImageRendering;

namespace ColorConversion
{
    /// <summary>
    /// Lets the renderer read an image of a line-interlaced decoder as a grid of one tile (the
    /// whole page, at scale 1).
    /// </summary>
    internal class LineInterlacedAdapter : IRasterGridDecoder
    {
        ILineInterlacedDecoder _decoder;

        DecoderBase _pageDecoder;

        internal LineInterlacedAdapter(ILineInterlacedDecoder decoder)
            : this((DecoderBase)decoder)
        {
            _decoder = decoder;
        }

        /// <summary>
        /// For the adapter of another line decoder, which gives its own image: here only the page size is read.
        /// </summary>
        protected LineInterlacedAdapter(DecoderBase pageDecoder)
        {
            _pageDecoder = pageDecoder;
        }

        public virtual bool CanUseProgressiveDecoding(int pageIndex)
        {
            return false;
        }

        public bool CanReadImageRegion(int pageIndex)
        {
            return false;
        }

        public Rectangle[] GetImageRectGrid(int pageIndex)
        {
            ImageInfo imageInfo = _pageDecoder.GetImageInfo(pageIndex);
            return new Rectangle[] { new Rectangle(0, 0, imageInfo.Width, imageInfo.Height) };
        }

        public int[] GetImageRectScales(int pageIndex)
        {
            return new int[] { 1 };
        }

        public virtual VintasoftImage GetImageRect(int pageIndex, int rectIndex, int scale, DecodingSettings decodingSettings,
            EventHandler<ProgressEventArgs> imageLoadingProgress, EventHandler<IntermediateImageRequestEventArgs> intermediateImageRequest)
        {
            return _decoder.GetImage(pageIndex, decodingSettings, new InterlaceSettings(), imageLoadingProgress);
        }

        public VintasoftImage GetImageRegion(int pageIndex, int leftTopRectIndex, int rightBottomRectIndex, int scale,
            DecodingSettings decodingSettings, EventHandler<ProgressEventArgs> imageLoadingProgress, EventHandler<IntermediateImageRequestEventArgs> intermediateImageRequest)
        {
            return GetImageRect(pageIndex, leftTopRectIndex, scale, decodingSettings, imageLoadingProgress, intermediateImageRequest);
        }
    }
}
