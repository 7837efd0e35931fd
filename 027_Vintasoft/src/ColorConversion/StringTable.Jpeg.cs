namespace ColorConversion
{
    /// <summary>
    /// Members of the hidden text table that the JPEG segments, codec and metadata read; the texts
    /// are not recovered (gaps/README.md rule 1), so each member returns an empty string.
    /// </summary>
    internal static partial class StringTable
    {
        /// <summary>
        /// Every member of this part returns string.Empty, whatever the caller uses it for.
        /// </summary>
        internal static string GetApplicationIdentifier()
        {
            return string.Empty;
        }

        internal static string GetExifIdentifier()
        {
            return string.Empty;
        }

        internal static string GetFpxrIdentifier()
        {
            return string.Empty;
        }

        internal static string GetImageNotLoadedFromJpegMessage()
        {
            return string.Empty;
        }

        internal static string GetIncorrectDataMessage()
        {
            return string.Empty;
        }

        internal static string GetJpegCodecName()
        {
            return string.Empty;
        }

        internal static string GetPictureInfoPrefix()
        {
            return string.Empty;
        }

        internal static string GetVersionFormat()
        {
            return string.Empty;
        }

        internal static string JpegNodeName()
        {
            return string.Empty;
        }

        /// <summary>
        /// This member and SamplingArrayShouldContainMoreThanElements both return string.Empty, so
        /// callers get the same text from either one.
        /// </summary>
        internal static string SamplingArrayShouldContainAtLeastElements()
        {
            return string.Empty;
        }

        internal static string SamplingArrayShouldContainMoreThanElements()
        {
            return string.Empty;
        }

        /// <summary>
        /// This member and TableArrayShouldContainMoreThanTables both return string.Empty, so
        /// callers get the same text from either one.
        /// </summary>
        internal static string TableArrayShouldContainAtLeastTables()
        {
            return string.Empty;
        }

        internal static string TableArrayShouldContainMoreThanTables()
        {
            return string.Empty;
        }

        internal static string lxl()
        {
            return string.Empty;
        }

        internal static string lxm()
        {
            return string.Empty;
        }

        internal static string lxn()
        {
            return string.Empty;
        }

        internal static string lya()
        {
            return string.Empty;
        }

        internal static string lzt()
        {
            return string.Empty;
        }

        internal static string lzu()
        {
            return string.Empty;
        }
    }
}
