namespace Vintasoft.Imaging
{
    /// <summary>
    /// Gives the texts of the current culture. The texts are hidden (gaps/README.md rule 1): every member
    /// of its table returns an empty string.
    /// </summary>
    internal static class CultureHelper
    {
        /// <summary>
        /// Every member is static, takes no arguments and keeps no state, so each call gives the
        /// same result. The value is string.Empty and never null, so callers need no null check.
        /// Text built from these members must not depend on their length or content.
        /// </summary>
        internal static class StringTable
        {
            internal static string GetColorCountCommandName()
            {
                return string.Empty;
            }

            internal static string GetUniqueColorCommandName()
            {
                return string.Empty;
            }

            internal static string IsBlackWhiteCommand_Name()
            {
                return string.Empty;
            }

            internal static string OverlayMaskedCommandMaskPixelFormat()
            {
                return string.Empty;
            }

            internal static string OverlayMaskedCommandName()
            {
                return string.Empty;
            }

            /// <summary>
            /// These members follow the same rule as the named ones above. Their names are used as
            /// they stand.
            /// </summary>
            internal static string ktk()
            {
                return string.Empty;
            }

            internal static string kvf()
            {
                return string.Empty;
            }

            internal static string kwa()
            {
                return string.Empty;
            }

            internal static string lkw()
            {
                return string.Empty;
            }

            internal static string lmi()
            {
                return string.Empty;
            }

            internal static string lmj()
            {
                return string.Empty;
            }

            internal static string lmn()
            {
                return string.Empty;
            }

            internal static string lmo()
            {
                return string.Empty;
            }

            internal static string lnr()
            {
                return string.Empty;
            }

            internal static string lrz()
            {
                return string.Empty;
            }

            internal static string lsa()
            {
                return string.Empty;
            }

            internal static string lsb()
            {
                return string.Empty;
            }

            internal static string lsc()
            {
                return string.Empty;
            }

            internal static string lsd()
            {
                return string.Empty;
            }

            internal static string lse()
            {
                return string.Empty;
            }

            internal static string lsf()
            {
                return string.Empty;
            }

            internal static string lsg()
            {
                return string.Empty;
            }

            internal static string lsh()
            {
                return string.Empty;
            }

            internal static string lsi()
            {
                return string.Empty;
            }
        }
    }
}
