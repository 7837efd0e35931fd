namespace Vintasoft.Imaging.Ocr.Results
{
    /// <summary>
    /// The OCR object that stores information about some recognized symbol in OCR page.
    /// </summary>
    public class OcrSymbol : OcrTextObject
    {

        #region Fields

        /// <summary>
        /// Drop-cap flag, set only by the constructor.
        /// </summary>
        bool isDropcap;
        /// <summary>
        /// Subscript flag, set only by the constructor.
        /// </summary>
        bool isSubscript;
        /// <summary>
        /// Superscript flag, set only by the constructor.
        /// </summary>
        bool isSuperscript;

        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="OcrSymbol"/> class.
        /// </summary>
        /// <param name="location">The location.</param>
        /// <param name="orientation">The orientation.</param>
        /// <param name="writingDirection">The writing direction.</param>
        /// <param name="confidence">The confidence.</param>
        /// <param name="text">The text.</param>
        /// <param name="isDropcap">if set to <c>true</c> then symbol is dropcap .</param>
        /// <param name="isSubscript">if set to <c>true</c> the symbol is subscript.</param>
        /// <param name="isSuperscript">if set to <c>true</c> then symbol is superscript.</param>
        public OcrSymbol(
            OcrObjectLocation location,
            OcrObjectOrientation orientation,
            OcrObjectWritingDirection writingDirection,
            float confidence,
            string text,
            bool isDropcap,
            bool isSubscript,
            bool isSuperscript)
            : base(OcrObjectType.Symbol, location, orientation, writingDirection, confidence, text)
        {
            // Drop-cap flag, as given.
            this.isDropcap = isDropcap;
            // Subscript flag, as given.
            this.isSubscript = isSubscript;
            // Superscript flag, as given.
            this.isSuperscript = isSuperscript;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Sets the text.
        /// </summary>
        /// <param name="text">The text.</param>
        internal void ReplaceText(string text)
        {
            // Only the symbol changes; its word is rebuilt when it is refreshed.
            base.SetText(text);
        }

        #endregion
    }
}
