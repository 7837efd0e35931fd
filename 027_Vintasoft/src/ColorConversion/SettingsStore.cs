namespace ColorConversion
{
    /// <summary>
    /// Holds the registration values that ImagingGlobalSettings' Register methods hand over, one slot
    /// per module; the values are only stored here (the licence checks are made elsewhere).
    /// </summary>
    internal static class SettingsStore
    {
        /// <summary>
        /// The setter names do not follow the slot names. For example, SetTitleText fills
        /// _wpfImaging and SetTokenText fills _formsProcessing.
        /// </summary>
        private static string _user;
        private static string _email;
        private static string _imaging;
        private static string _wpfImaging;
        private static string _annotation;
        private static string _pdfReader;
        private static string _pdfWriter;
        private static string _pdfVisualEditor;
        private static string _jbig2;
        private static string _jpeg2000;
        private static string _docCleanup;
        private static string _dicom;
        private static string _ocr;
        private static string _formsProcessing;

        /// <summary>
        /// All three values are replaced together. A later call overwrites an earlier one, and null
        /// is stored as given.
        /// </summary>
        internal static void SetCoreTexts(string user, string email, string regCode)
        {
            _user = user;
            _email = email;
            _imaging = regCode;
        }

        /// <summary>
        /// Each single-slot setter overwrites its slot with whatever is passed, including null.
        /// </summary>
        internal static void SetTitleText(string regCode)
        {
            _wpfImaging = regCode;
        }

        internal static void SetAuthorText(string regCode)
        {
            _annotation = regCode;
        }

        internal static void SetVersionText(string regCode)
        {
            _pdfReader = regCode;
        }

        internal static void SetRegionText(string regCode)
        {
            _pdfWriter = regCode;
        }

        internal static void SetLocaleText(string regCode)
        {
            _pdfVisualEditor = regCode;
        }

        internal static void SetChannelText(string regCode)
        {
            _jbig2 = regCode;
        }

        internal static void SetEndpointText(string regCode)
        {
            _jpeg2000 = regCode;
        }

        internal static void SetHostText(string regCode)
        {
            _docCleanup = regCode;
        }

        internal static void SetPortText(string regCode)
        {
            _dicom = regCode;
        }

        internal static void SetPathText(string regCode)
        {
            _ocr = regCode;
        }

        internal static void SetTokenText(string regCode)
        {
            _formsProcessing = regCode;
        }

        /// <summary>The user given to the last RegisterImaging call.</summary>
        internal static string GetUserText()
        {
            // Null until SetCoreTexts has been called.
            return _user;
        }

        /// <summary>The registration code given to the last RegisterImaging call.</summary>
        internal static string GetCoreCodeText()
        {
            // Null until SetCoreTexts has been called.
            return _imaging;
        }
    }
}
