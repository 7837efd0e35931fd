using System;
using System.Drawing;

using Vintasoft.Imaging.ImageRendering;

namespace Vintasoft.Imaging.Codecs.Decoders
{
    /// <summary>
    /// A decoder that reads a page as a grid of rectangles (strips, tiles, MCU rows), at one or more scales.
    /// </summary>
    public interface IRasterGridDecoder
    {
        bool CanUseProgressiveDecoding(int pageIndex);

        bool CanReadImageRegion(int pageIndex);

        Rectangle[] GetImageRectGrid(int pageIndex);

        int[] GetImageRectScales(int pageIndex);

        VintasoftImage GetImageRect(int pageIndex, int rectIndex, int scale, DecodingSettings decodingSettings,
            EventHandler<ProgressEventArgs> imageLoadingProgress, EventHandler<IntermediateImageRequestEventArgs> intermediateImageRequest);

        VintasoftImage GetImageRegion(int pageIndex, int leftTopRectIndex, int rightBottomRectIndex, int scale,
            DecodingSettings decodingSettings, EventHandler<ProgressEventArgs> imageLoadingProgress, EventHandler<IntermediateImageRequestEventArgs> intermediateImageRequest);
    }
}
