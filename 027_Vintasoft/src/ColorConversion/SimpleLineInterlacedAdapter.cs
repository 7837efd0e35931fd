using System;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.ImageRendering;

namespace ColorConversion
{
    /// <summary>
    /// Lets the renderer read an image of a simple line-interlaced decoder (every line, lineStep 1) as a grid of one tile (the
    /// whole page, at scale 1).
    /// </summary>
    internal class SimpleLineInterlacedAdapter : LineInterlacedAdapter
    {
        ISimpleLineInterlacedDecoder _decoder;

        internal SimpleLineInterlacedAdapter(ISimpleLineInterlacedDecoder decoder)
            : base((DecoderBase)decoder)
        {
            _decoder = decoder;
        }

        public override bool CanUseProgressiveDecoding(int pageIndex)
        {
            return true;
        }

        public override VintasoftImage GetImageRect(int pageIndex, int rectIndex, int scale, DecodingSettings decodingSettings,
            EventHandler<ProgressEventArgs> imageLoadingProgress, EventHandler<IntermediateImageRequestEventArgs> intermediateImageRequest)
        {
            return _decoder.GetImage(pageIndex, 1, decodingSettings, imageLoadingProgress, intermediateImageRequest);
        }
    }
}
