using System;
using System.Collections.Generic;
using Vintasoft.Imaging.Ocr.Results;

namespace OcrResultsHelpers
{
    internal partial class ObjectRemovalCollector
    {
        /// <summary>
        /// Returns the parents of the specified objects, after the objects are taken out of them.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <param name="objects">The objects to remove.</param>
        internal static IEnumerable<OcrObject> GetParentObjects(OcrPage page, OcrObject[] objects)
        {
            ObjectRemovalCollector visitor = new ObjectRemovalCollector(objects);
            visitor.Visit(page);
            return visitor.parentObjects;
        }

        /// <summary>
        /// Takes the objects to remove out of the children, and collects the parent that lost any.
        /// </summary>
        /// <param name="parent">The parent object (null for the regions of the page).</param>
        /// <param name="children">The children of the parent.</param>
        private void GetParents<T>(OcrObject parent, IList<T> children) where T : OcrObject
        {
            bool removed = false;
            for (int i = children.Count - 1; i >= 0; i--)
            {
                if (Array.IndexOf(objects, children[i]) >= 0)
                {
                    children.RemoveAt(i);
                    removed = true;
                }
            }
            if (removed && parent != null && !parentObjects.Contains(parent))
                parentObjects.Add(parent);
        }
    }
}
