using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Codecs.ImageFiles.Raw;
using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;

namespace RawInternal
{
    /// <summary>
    /// Creates the white balance decoder of a page, from the decoding settings or,
    /// when they are not RAW decoding settings, from the page's own properties.
    /// </summary>
    internal static class DecoderFactory
    {
        internal static ColorDecoder CreateDecoder(RawImagePageBase page, TiffTagCollection tags, TiffFileFormat format, DemosaicContext context, DecodingSettings settings)
        {
            ColorDecoder decoder = new ColorDecoder(tags, format, context);
            RawDecodingSettings rawSettings = settings as RawDecodingSettings;
            // A null or non-RAW settings object falls back to the white balance stored on the
            // page.
            if (rawSettings != null)
            {
                decoder.WhiteBalance = rawSettings.WhiteBalanceMethod;
                // UserWhitePoint always holds three values, in red, green, blue order.
                decoder.UserWhitePoint = new double[] { rawSettings.UserWhitePointForRedChannel, rawSettings.UserWhitePointForGreenChannel, rawSettings.UserWhitePointForBlueChannel };
            }
            else
            {
                decoder.WhiteBalance = page.WhiteBalanceMethod;
                decoder.UserWhitePoint = new double[] { page.UserWhitePointForRedChannel, page.UserWhitePointForGreenChannel, page.UserWhitePointForBlueChannel };
            }
            return decoder;
        }

        /// <summary>
        /// Builds a new decoder on every call; nothing is cached.
        /// </summary>
        internal static ColorDecoder FetchDecoder(RawImagePageBase page, TiffTagCollection tags, TiffFileFormat format, DemosaicContext context, DecodingSettings settings)
        {
            return CreateDecoder(page, tags, format, context, settings);
        }
    }
}
