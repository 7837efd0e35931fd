namespace Vintasoft.Imaging.Ocr.Results
{
    /// <summary>
    /// The font that is used in the OCR text object.
    /// </summary>
    public class OcrTextFont
    {

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="OcrTextFont"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="isBold">Specifies that font is bold.</param>
        /// <param name="isItalic">Specifies that font is italic.</param>
        /// <param name="isUnderlined">Specifies that font is underlined.</param>
        /// <param name="isMonospace">Specifies that font is monospace.</param>
        /// <param name="isSerif">Specifies that font is serif.</param>
        /// <param name="isSmallcaps">Specifies that font is smallcaps.</param>
        public OcrTextFont(string name, bool isBold, bool isItalic, bool isUnderlined, bool isMonospace, bool isSerif, bool isSmallcaps)
        {
            // Name may be null; nothing checks it.
            this.name = name;
            // Bold flag, as given.
            this.isBold = isBold;
            // Italic flag, as given.
            this.isItalic = isItalic;
            // Underline flag, as given.
            this.isUnderlined = isUnderlined;
            // Monospace flag, as given.
            this.isMonospace = isMonospace;
            // Serif flag, as given.
            this.isSerif = isSerif;
            // Small-caps flag, as given.
            this.isSmallcaps = isSmallcaps;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Font name from recognition.
        /// </summary>
        string name;
        /// <summary>
        /// Gets the name of font.
        /// </summary>
        /// <value>
        /// The name of font.
        /// </value>
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// Set only by the constructor.
        /// </summary>
        bool isBold;
        /// <summary>
        /// Gets a value indicating whether font is bold.
        /// </summary>
        /// <value>
        ///   <b>true</b> if font is bold; otherwise, <b>false</b>.
        /// </value>
        public bool IsBold
        {
            get { return isBold; }
        }

        /// <summary>
        /// Set only by the constructor.
        /// </summary>
        bool isItalic;
        /// <summary>
        /// Gets a value indicating whether font is italic.
        /// </summary>
        /// <value>
        ///   <b>true</b> if font is italic; otherwise, <b>false</b>.
        /// </value>
        public bool IsItalic
        {
            get { return isItalic; }
        }

        /// <summary>
        /// Set only by the constructor.
        /// </summary>
        bool isUnderlined;
        /// <summary>
        /// Gets a value indicating whether font is underlined.
        /// </summary>
        /// <value>
        ///   <b>true</b> if font is underlined; otherwise, <b>false</b>.
        /// </value>
        public bool IsUnderlined
        {
            get { return isUnderlined; }
        }

        /// <summary>
        /// Set only by the constructor.
        /// </summary>
        bool isMonospace;
        /// <summary>
        /// Gets a value indicating whether font is monospace.
        /// </summary>
        /// <value>
        ///   <b>true</b> if font is monospace; otherwise, <b>false</b>.
        /// </value>
        /// <remarks>
        /// Monospaced fonts (also called fixed-width fonts and non-proportional fonts) are fonts whose letters and characters (glyphs) each occupy the same amount of horizontal space.
        /// </remarks>
        public bool IsMonospace
        {
            get { return isMonospace; }
        }

        /// <summary>
        /// Set only by the constructor.
        /// </summary>
        bool isSerif;
        /// <summary>
        /// Gets a value indicating whether font is serif.
        /// </summary>
        /// <value>
        ///   <b>true</b> if font is serif; otherwise, <b>false</b>.
        /// </value>
        public bool IsSerif
        {
            get { return isSerif; }
        }

        /// <summary>
        /// Set only by the constructor.
        /// </summary>
        bool isSmallcaps;
        /// <summary>
        /// Gets a value indicating whether font is small-capitals.
        /// </summary>
        /// <value>
        ///   <b>true</b> if font is small-capitals; otherwise, <b>false</b>.
        /// </value>
        public bool IsSmallcaps
        {
            get { return isSmallcaps; }
        }
        #endregion
    }
}
