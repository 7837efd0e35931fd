namespace Vintasoft.Imaging.Ocr.Tesseract
{
    /// <summary>
    /// The settings of the Tesseract engine: the language, and the custom dictionaries.
    /// </summary>
    public class TesseractOcrSettings : OcrEngineSettings
    {
        public TesseractOcrSettings(OcrLanguage language)
            : base(language)
        {
        }

        bool _useCustomDictionaries;
        /// <summary>
        /// Gets or sets a value indicating whether the custom dictionaries are used.
        /// </summary>
        public bool UseCustomDictionaries
        {
            get { return _useCustomDictionaries; }
            set { _useCustomDictionaries = value; }
        }

        string _customDictionarySuffix;
        /// <summary>
        /// Gets or sets the suffix of the custom dictionary file.
        /// </summary>
        public string CustomDictionarySuffix
        {
            get { return _customDictionarySuffix; }
            set { _customDictionarySuffix = value; }
        }
    }
}
