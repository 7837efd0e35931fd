using System;

namespace Vintasoft.Imaging.Codecs.Decoders
{
    /// <summary>
    /// A decoder that decodes the rows of an image one after the other.
    /// </summary>
    public interface ILineInterlacedDecoder
    {
        /// <summary>
        /// Gets the image, decoded line by line.
        /// </summary>
        VintasoftImage GetImage(int pageIndex, DecodingSettings decodingSettings,
            InterlaceSettings interlaceSettings, EventHandler<ProgressEventArgs> imageLoadingProgress);
    }
}
