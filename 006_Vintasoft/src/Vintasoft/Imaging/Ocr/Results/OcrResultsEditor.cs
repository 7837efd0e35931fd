using System;
using System.Collections;
using System.Collections.Generic;
using OcrResultsHelpers;
using Vintasoft.Imaging.VintasoftResources;

namespace Vintasoft.Imaging.Ocr.Results
{
    /// <summary>
    /// Allows to edit the OCR results.
    /// </summary>
    public class OcrResultsEditor
    {

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="OcrResultsEditor"/> class.
        /// </summary>
        /// <param name="page">The page recognition results for editing.</param>
        public OcrResultsEditor(OcrPage page)
        {
            // The page is edited in place.
            this.page = page;
        }

        #endregion



        #region Fields

        /// <summary>
        /// The page that receives added regions and edits.
        /// </summary>
        OcrPage page;

        /// <summary>
        /// Objects waiting for ValidateResults to recompute their bounding boxes and texts; kept
        /// free of duplicates where this class adds them.
        /// </summary>
        List<OcrObject> editedObjects = new List<OcrObject>();

        #endregion



        #region Methods

        #region PUBLIC

        /// <summary>
        /// Adds the regions to the specified page.
        /// </summary>
        /// <param name="page">The page for add regions.</param>
        public void AddRegions(OcrPage page)
        {
            // The regions are shared with the source page, not copied.
            for (int i = 0; i < page.Regions.Count; i++)
            {
                // Adds to the end, so regions keep the order the regions were recognized in.
                this.page.Regions.Add(page.Regions[i]);
            }
        }
        /// <summary>
        /// Removes the OCR object and parent objects from the page,
        /// if parent object does not contains any of another objects.
        /// </summary>
        /// <param name="objects">The objects for remove from page.</param>
        public void RemoveObjects(OcrObject[] objects)
        {
            // Objects are queued for refresh only; nothing leaves the page until ValidateResults
            // runs, where empty words and lines are dropped.
            RemoveParentObjects(ObjectRemovalCollector.GetParentObjects(page, objects));
        }
        /// <summary>
        /// Replaces the symbols in OCR text.
        /// </summary>
        /// <param name="replaceMap">The dictionary with information about replacing the symbols.</param>
        /// <example>
        /// To replace all '0' into 'O', use the following source code:
        /// <code>
        /// Dictionary<![CDATA[<char, string>]]> replaceMap = new Dictionary<![CDATA[<char, string>]]>();
        /// replaceMap.Add('0', "O");
        /// resultsEditor.ReplaceSymbols(replaceMap);
        /// </code>
        /// </example>
        public void ReplaceSymbols(Dictionary<char, string> replaceMap)
        {
            // get the objects with changes
            List<OcrObject> editedObjects = SymbolReplacer.ApplyReplacements(page, replaceMap);
            // add the object to modified list
            this.editedObjects.AddRange(editedObjects);
        }
        /// <summary>
        /// Validates the OCR results.
        /// </summary>
        public void ValidateResults()
        {
            // Nothing is refreshed when no edit was recorded.
            if (editedObjects.Count > 0)
            {
                // The refresher adds each changed object's parent to this same list while it
                // walks, so changes propagate upward.
                ObjectRefresher.RefreshObjects(page, editedObjects);
                // Cleared so the next validation handles only newer edits.
                editedObjects.Clear();
            }
        }     

        /// <summary>
        /// Sets the text of OCR object.
        /// </summary>
        /// <param name="textObject">The text OCR object.</param>
        /// <param name="text">The text for text OCR object.</param>
        public void SetObjectText(OcrTextObject textObject, string text)
        {
            // Only edits that change the text are recorded.
            bool modified = false;

            if (textObject is OcrWord)
            {
                // Overriding a word clears its symbols, and it stays in its line even when it has
                // no symbols.
                OcrWord word = (OcrWord)textObject;
                if (word.Text != text)
                {
                    modified = true;
                    // Afterwards refreshing the word leaves the text as given, since it has no
                    // symbols to rebuild from.
                    word.OverrideText(text);
                }
            }
            else if (textObject is OcrSymbol)
            {
                OcrSymbol symbol = (OcrSymbol)textObject;
                if (symbol.Text != text)
                {
                    modified = true;
                    symbol.ReplaceText(text);
                }
            }
            else
            {
                // Lines, paragraphs and other text objects cannot be edited this way.
                throw new ArgumentException(OcrResources.TextObjectIsNotWordOrSymbol);
            }

            // if object was modified and it is not added to list of modified objects
            if (modified && !editedObjects.Contains(textObject))
                editedObjects.Add(textObject);
        }

        #endregion

        #region PRIVATE

        /// <summary>
        /// Adds the specified objects to the list of edited objects.
        /// </summary>
        /// <param name="objects">The objects to add.</param>
        private void RemoveParentObjects(IEnumerable<OcrObject> objects)
        {
            // for each object
            foreach (OcrObject obj in objects)
            {
                // if edited objects does not contains current object in list
                if (!editedObjects.Contains(obj))
                    // add the object to list modified objects
                    editedObjects.Add(obj);
            }
        }
        #endregion

        #endregion
    }
}
