using System.Collections.Generic;
using Vintasoft.Imaging.VintasoftResources;

namespace Vintasoft.Imaging.Ocr.Results
{
    /// <summary>
    /// The OCR object that stores information about some recognized word in OCR page.
    /// </summary>
    public class OcrWord : OcrTextObject
    {
        #region Costructor
        /// <summary>
        /// Initializes a new instance of the <see cref="OcrWord"/> class.
        /// </summary>
        /// <param name="location">The location.</param>
        /// <param name="orientation">The orientation.</param>
        /// <param name="writingDirection">The writing direction.</param>
        /// <param name="confidence">The confidence.</param>
        /// <param name="text">The text.</param>
        /// <param name="font">The font.</param>
        /// <param name="isNumeric">if set to <c>true</c> then word is numeric.</param>
        /// <param name="isFromDictionary">if set to <c>true</c> then word is from dictionary.</param>
        public OcrWord(
            OcrObjectLocation location,
            OcrObjectOrientation orientation,
            OcrObjectWritingDirection writingDirection,
            float confidence,
            string text,
            OcrTextFont font,
            bool isNumeric,
            bool isFromDictionary)
            : base(OcrObjectType.Word, location, orientation, writingDirection, confidence, text)
        {
            // Font may be null; nothing checks it.
            this.font = font;
            // Numeric flag, as given.
            this.isNumeric = isNumeric;
            // Dictionary flag; used by the page's word filter.
            this.isFromDictionary = isFromDictionary;
            // Starts empty; symbols are added by whoever builds the word.
            symbols = new List<OcrSymbol>();
        }

        #endregion



        #region Properties
        /// <summary>
        /// An empty list after OverrideText means the text is kept as set, not rebuilt.
        /// </summary>
        List<OcrSymbol> symbols;
        /// <summary>
        /// Gets the symbols that belong to this word.
        /// </summary>
        /// <value>
        /// The symbols.
        /// </value>
        public List<OcrSymbol> Symbols
        {
            // The live list is returned.
            get { return symbols; }
        }

        /// <summary>
        /// Font of the word.
        /// </summary>
        OcrTextFont font;
        /// <summary>
        /// Gets the font.
        /// </summary>
        /// <value>
        /// The font.
        /// </value>
        public OcrTextFont Font
        {
            get { return font; }
        }

        /// <summary>
        /// Numeric flag from recognition.
        /// </summary>
        bool isNumeric;
        /// <summary>
        /// Gets a value indicating whether text of word is numeric.
        /// </summary>
        /// <value>
        ///   <b>true</b> if text is numeric; otherwise, <b>false</b>.
        /// </value>
        public bool IsNumeric
        {
            get { return isNumeric; }
        }

        /// <summary>
        /// Dictionary flag from recognition.
        /// </summary>
        bool isFromDictionary;
        /// <summary>
        /// Gets a value indicating whether text of word is from dictionary.
        /// </summary>
        /// <value>
        ///   <b>true</b> if text of word is from dictionary; otherwise, <b>false</b>.
        /// </value>
        public bool IsFromDictionary
        {
            get { return isFromDictionary; }
        }

        /// <summary>
        /// Once set it is never reset.
        /// </summary>
        bool modified;
        internal bool TextOverridden
        {
            // An overridden word is kept by its line even with no symbols.
            get { return modified; }
        }
        #endregion

        #region Methods

        #region INTERNAL

        /// <summary>
        /// Sets the text.
        /// </summary>
        /// <param name="text">The text.</param>
        internal void OverrideText(string text)
        {
            // The text is set first, then the symbols are cleared, so a refresh does not rebuild
            // the old text from them.
            base.SetText(text);
            // Removes the old symbols, whose text no longer matches.
            symbols.Clear();
            // Keeps the emptied word from being dropped from its line.
            modified = true;
        }
        #endregion

        #region OVERRIDE
        /// <summary>
        /// With no symbols, the box and text stay as they are.
        /// </summary>
        internal override void ReloadLocation()
        {
            // An overridden word has no symbols and keeps its text.
            if (symbols.Count > 0)
            {
                // update bounding box
                UnionBoundingBox<OcrSymbol>(symbols);
                // update text
                ConcatenateText<OcrSymbol>(symbols);
            }
        }
        #endregion

        #endregion




    }
}
