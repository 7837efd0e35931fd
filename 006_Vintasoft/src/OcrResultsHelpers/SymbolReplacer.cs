using System.Collections.Generic;
using Vintasoft.Imaging.Ocr.Results;

namespace OcrResultsHelpers
{
    /// <summary>
    /// Rewrites symbol texts via the map and records each word that had a change.
    /// </summary>
    class SymbolReplacer : OcrResultsVisitor
    {
        #region Fields 

        /// <summary>
        /// Keys are matched against the first character of a symbol's text only.
        /// </summary>
        Dictionary<char, string> replaceMap;

        /// <summary>
        /// Each changed word appears once per run, since each word is visited once.
        /// </summary>
        List<OcrObject> editedObjects = new List<OcrObject>();

        #endregion



        #region Constructor
        
        /// <summary>
        /// Initializes a new instance of the <see cref="SymbolReplacer"/> class.
        /// </summary>
        /// <param name="replaceMap">The replace map.</param>
        internal SymbolReplacer(Dictionary<char, string> replaceMap)
        {
            // The map is used as given.
            this.replaceMap = replaceMap;
        }

        #endregion



        #region Methods

        #region PUBLIC

        /// <summary>
        /// Replaces the symbols.
        /// </summary>
        /// <param name="page">The page with OCR results.</param>
        /// <param name="replaceMap">The map for replace symbols.</param>
        /// <returns>
        /// The list of modified objects.
        /// </returns>
        internal static List<OcrObject> ApplyReplacements(OcrPage page, Dictionary<char, string> replaceMap)
        {
            // create the visitor for replacing symbols
            SymbolReplacer visitor = new SymbolReplacer(replaceMap);
            // visit all objects
            visitor.Visit(page);

            // Symbols are not listed themselves; refreshing their words rebuilds the texts above
            // them.
            return visitor.editedObjects;
        }

        #endregion

        #region PROTECTED

        /// <summary>
        /// Visits the specified word.
        /// </summary>
        /// <param name="word">The word.</param>
        protected override void Visit(OcrWord word)
        {
            // True if any symbol of this word changed.
            bool modified = false;

            // for each symbol
            foreach (OcrSymbol symbol in word.Symbols)
            {
                // if symbol in replace map
                if (symbol.Text != null && replaceMap.ContainsKey(symbol.Text[0]))
                {
                    // A symbol is counted as changed even if the replacement equals its text.
                    modified = true;
                    // set symbol text
                    symbol.ReplaceText(replaceMap[symbol.Text[0]]);
                }
            }

            // Words with no matching symbol are not recorded.
            if (modified)
                // add current word as modified
                editedObjects.Add(word);
        }

        #endregion

        #endregion
    }
}
