namespace ColorConversion
{
    /// <summary>
    /// Members of the hidden text table that JpegDecoderFactory reads; the texts are not recovered
    /// (gaps/README.md rule 1), so each member returns an empty string.
    /// </summary>
    internal static partial class StringTable
    {
        internal static string Get12BitColorNotSupportedMessage()
        {
            return string.Empty;
        }

        internal static string GetUnsupportedChannelsMappingMessage()
        {
            return string.Empty;
        }

        internal static string GetUnsupportedColorSpaceMessage()
        {
            return string.Empty;
        }

        internal static string GetUnsupportedColorConversionMessage()
        {
            return string.Empty;
        }
    }
}
