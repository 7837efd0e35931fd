using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Vintasoft.Imaging.Ocr.Results;

namespace OcrResultsHelpers
{
    /// <summary>
    /// Implements the visitor pattern for a graph of OCR engine result objects
    /// and keeps track of the parent objects of the visited object.
    /// </summary>
    class OcrParentStackVisitor : OcrResultsVisitor
    {

        #region Fields

        /// <summary>
        /// Stack of the parent objects.
        /// </summary>
        List<OcrObject> _parentObjects;

        /// <summary>
        /// Read-only view of the parent objects.
        /// </summary>
        ReadOnlyCollection<OcrObject> _readOnlyParentObjects;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OcrParentStackVisitor"/> class.
        /// </summary>
        protected OcrParentStackVisitor()
        {
            _parentObjects = new List<OcrObject>();
            // The read-only view wraps the same list, so it always shows the current stack without
            // being rebuilt.
            _readOnlyParentObjects = _parentObjects.AsReadOnly();
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the parent objects of the currently visited object.
        /// </summary>
        protected ReadOnlyCollection<OcrObject> ParentObjects
        {
            get
            {
                return _readOnlyParentObjects;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Clears the stack of the parent objects.
        /// </summary>
        protected void Reset()
        {
            // Clears entries left behind if a visit threw part way, since PopParent would then
            // never have run.
            _parentObjects.Clear();
        }

        #region Visit methods

        /// <summary>
        /// Each object is pushed before its children are visited and popped afterwards. While a
        /// child is being visited, the stack therefore holds its enclosing objects from the
        /// outermost region to the nearest word. Pages are not pushed.
        /// </summary>
        protected override void Visit(OcrTextRegion region)
        {
            PushParent(region);
            base.Visit(region);
            PopParent();
        }

        protected override void Visit(OcrParagraph paragraph)
        {
            PushParent(paragraph);
            base.Visit(paragraph);
            PopParent();
        }

        protected override void Visit(OcrTextLine line)
        {
            PushParent(line);
            base.Visit(line);
            PopParent();
        }

        protected override void Visit(OcrWord word)
        {
            PushParent(word);
            base.Visit(word);
            PopParent();
        }

        #endregion

        /// <summary>
        /// Returns the nearest parent object of the specified type.
        /// </summary>
        /// <typeparam name="T">Type of the parent object.</typeparam>
        /// <returns>The nearest parent object of the specified type, or null.</returns>
        protected T GetParentObject<T>() where T : OcrObject
        {
            // The search runs from the top of the stack, so the innermost match is returned first.
            // Example: while a symbol is visited, GetParentObject<OcrWord>() gives its word.
            for (int i = _readOnlyParentObjects.Count - 1; i >= 0; i--)
            {
                T parent = _parentObjects[i] as T;
                if (parent != null)
                    return parent;
            }
            return null;
        }

        /// <summary>
        /// Returns the nearest parent object.
        /// </summary>
        /// <returns>The nearest parent object, or null.</returns>
        protected OcrObject GetParentObject()
        {
            // While a region is visited the stack is empty, so this returns null.
            if (_readOnlyParentObjects.Count > 0)
                return _readOnlyParentObjects[_readOnlyParentObjects.Count - 1];
            return null;
        }

        /// <summary>
        /// Removes the last object from the stack of the parent objects.
        /// </summary>
        private void PopParent()
        {
            // Relies on a matching PushParent for every call; popping an empty stack throws.
            _parentObjects.RemoveAt(_parentObjects.Count - 1);
        }

        /// <summary>
        /// Adds the object to the stack of the parent objects.
        /// </summary>
        /// <param name="obj">The OCR object.</param>
        private void PushParent(OcrObject obj)
        {
            _parentObjects.Add(obj);
        }

        #endregion

    }
}
