namespace App
{
    /// <summary>
    /// Exception texts of the codec; they are hidden, so each reads as an empty string.
    /// </summary>
    internal static class ExceptionMessages
    {
        internal static string COMPONENT_COUNT_INCORRECT { get { return string.Empty; } }
        internal static string CannotLockImage { get { return string.Empty; } }
        internal static string DECODE_SAMPLE_BIT { get { return string.Empty; } }
        internal static string DECODE_SUBSAMPLING_NOT_1_1 { get { return string.Empty; } }
        internal static string FILE_FORMAT_NOT_SUPPORTED { get { return string.Empty; } }
        internal static string IMAGE_RESOLUTION_ISSUE { get { return string.Empty; } }
        internal static string J2K_PALETTE_NOT_SUPPORTED { get { return string.Empty; } }
        internal static string JP2_HEADER_STRUCTURE { get { return string.Empty; } }
        internal static string LOSSY_COMPRESSION_PALETTE_NOT_SUPPORTED { get { return string.Empty; } }
        internal static string PixelFormatNotSupported { get { return string.Empty; } }
    }

    /// <summary>
    /// Texts of the codec; they are hidden, so each reads as an empty string.
    /// </summary>
    internal static class Resources
    {
        internal static string EXPORT_COMP { get { return string.Empty; } }
        internal static string EXPORT_COMPRESSED { get { return string.Empty; } }
        internal static string LEVEL_PARAM_INCORRECT { get { return string.Empty; } }
        internal static string TITLE_FONT_NAME { get { return string.Empty; } }

        internal static class ExceptionMessages
        {
            internal static string JPEG2000FileMustBeOpened { get { return string.Empty; } }
            internal static string StreamMustSupportWrite { get { return string.Empty; } }
            internal static string WholeImageMustBeStoredInOneRegion { get { return string.Empty; } }
            internal static string NeedLeftTopTile { get { return string.Empty; } }
        }
    }
}
