using System.Collections;
using System.Collections.Generic;
using Vintasoft.Imaging.Ocr.Results;

namespace OcrResultsHelpers
{
    /// <summary>
    /// Rebuilds boxes and texts bottom-up for changed objects, adding each refreshed object's
    /// parent to the set so changes reach the top.
    /// </summary>
    class ObjectRefresher : OcrParentStackVisitor
    {

        #region Fields

        /// <summary>
        /// The editor's list, which is added to during the walk; null means every object counts as
        /// changed.
        /// </summary>
        ICollection<OcrObject> modifiedObjects;

        #endregion



        #region COnstructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectRefresher"/> class.
        /// </summary>
        /// <param name="modifiedObjects">The modified objects.</param>
        private ObjectRefresher(ICollection<OcrObject> modifiedObjects)
        {
            // The collection is shared with the caller, not copied.
            this.modifiedObjects = modifiedObjects;
        }

        #endregion



        #region Methods

        #region PUBLIC
        /// <summary>
        /// Validates the recognition results.
        /// </summary>
        /// <param name="page">The page with results.</param>
        /// <param name="modifiedObjects">The modified objects.</param>
        internal static void RefreshObjects(OcrPage page, ICollection<OcrObject> modifiedObjects)
        {
            // A new visitor per call, so no state is kept between validations.
            ObjectRefresher visitor = new ObjectRefresher(modifiedObjects);
            // The whole page is walked, even for a single change.
            visitor.Visit(page);
        }
        #endregion

        #region PROTECTED
        /// <summary>
        /// Visits the specified region.
        /// </summary>
        /// <param name="region">The region.</param>
        protected override void Visit(OcrTextRegion region)
        {
            // Children first, so a region rebuilds from already refreshed paragraphs.
            base.Visit(region);
            // Rebuilt only if it or a child was marked changed.
            ReloadRegionLocation(region);
        }
        /// <summary>
        /// Visits the specified paragraph.
        /// </summary>
        /// <param name="paragraph">The paragraph.</param>
        protected override void Visit(OcrParagraph paragraph)
        {
            // Lines are refreshed before the paragraph rebuilds from them.
            base.Visit(paragraph);
            // Rebuilt only if marked changed.
            ReloadRegionLocation(paragraph);
        }
        /// <summary>
        /// Visits the specified line.
        /// </summary>
        /// <param name="line">The line.</param>
        protected override void Visit(OcrTextLine line)
        {
            // Words are refreshed before the line rebuilds from them.
            base.Visit(line);
            // Rebuilt only if marked changed.
            ReloadRegionLocation(line);
        }
        /// <summary>
        /// Visits the specified word.
        /// </summary>
        /// <param name="word">The word.</param>
        protected override void Visit(OcrWord word)
        {
            // Symbols are not refreshed; the word rebuilds from them.
            base.Visit(word);
            // Rebuilt only if marked changed.
            ReloadRegionLocation(word);
        }
        #endregion

        #region PRIVATE
        /// <summary>
        /// Updates the bounding box of OCR object by specified information.
        /// </summary>
        /// <param name="obj">OCR object.</param>
        private void ReloadRegionLocation(OcrObject obj)
        {
            // Unchanged objects are skipped.
            if (!HasModification(obj))
                return;

            // reload location
            obj.ReloadLocation();

            // The parent is marked only when a list is kept; with no list every object counts as
            // changed.
            if (modifiedObjects != null)
            {
                // The parent is visited after this object, so marking it now gets it rebuilt in
                // the same walk.
                OcrObject modifiedParentObject = GetParentObject();
                // Checked so the parent is added once.
                if (modifiedParentObject != null && !modifiedObjects.Contains(modifiedParentObject))
                    modifiedObjects.Add(modifiedParentObject);
            }
        }
        /// <summary>
        /// Determines whether OCR object has modifications.
        /// </summary>
        /// <param name="obj">The OCR object.</param>
        /// <returns><b>true</b> if OCR object has modifications; otherwise, <b>false</b>.</returns>
        private bool HasModification(OcrObject obj)
        {
            // With no list, everything is refreshed.
            if (modifiedObjects == null)
                return true;

            // A linear lookup for each visited object.
            return modifiedObjects.Contains(obj);
        }
        #endregion

        #endregion
    }
}
