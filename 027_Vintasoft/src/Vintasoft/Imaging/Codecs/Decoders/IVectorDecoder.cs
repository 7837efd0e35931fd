using System;
using System.Drawing;

using Vintasoft.Imaging.ImageRendering;

namespace Vintasoft.Imaging.Codecs.Decoders
{
    /// <summary>
    /// A decoder that renders any region of a page at any scale.
    /// </summary>
    public interface IVectorDecoder
    {
        VintasoftImage GetImage(int pageIndex, RectangleF rect, float scale, DecodingSettings decodingSettings, RenderingSettings renderingSettings,
            EventHandler<ProgressEventArgs> imageLoadingProgress, EventHandler<IntermediateImageRequestEventArgs> intermediateImageRequest);
    }
}
