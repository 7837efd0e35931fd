using System;

using Vintasoft.Imaging.ImageRendering;

namespace Vintasoft.Imaging.Codecs.Decoders
{
    /// <summary>
    /// A decoder that can give an image with only every n-th line loaded (interlaced passes).
    /// </summary>
    public interface ISimpleLineInterlacedDecoder
    {
        /// <summary>
        /// Gets an image with the specified step of inserting lines in the image.
        /// </summary>
        VintasoftImage GetImage(int pageIndex, int lineStep, DecodingSettings decodingSettings,
            EventHandler<ProgressEventArgs> imageLoadingProgress, EventHandler<IntermediateImageRequestEventArgs> intermediateImageRequest);
    }
}
