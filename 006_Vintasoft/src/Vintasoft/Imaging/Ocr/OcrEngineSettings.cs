namespace Vintasoft.Imaging.Ocr
{
    /// <summary>
    /// Provides information for initialization of OCR engine.
    /// </summary>
    public class OcrEngineSettings
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OcrEngineSettings"/> class.
        /// </summary>
        public OcrEngineSettings()
            : this(OcrLanguage.English)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="OcrEngineSettings"/> class.
        /// </summary>
        /// <param name="language">The recognition language.</param>
        public OcrEngineSettings(OcrLanguage language)
        {
            // The parameterless constructor passes English.
            this._language = language;
        }

        #endregion

        #region Properties

        /// <summary>
        /// OcrEngineManager overwrites this when regions have different languages, so the settings
        /// object is changed by recognition.
        /// </summary>
        OcrLanguage _language;
        /// <summary>
        /// Gets or sets the language.
        /// </summary>
        /// <value>
        /// The language.
        /// </value>
        public OcrLanguage Language
        {
            get { return _language; }
            // Takes effect only on the engine's next Init call.
            set { _language = value; }
        }
        #endregion
    }
}
