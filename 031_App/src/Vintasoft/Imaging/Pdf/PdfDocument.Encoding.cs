using System;
using System.Collections.Generic;

using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Processing;

namespace Vintasoft.Imaging.Pdf
{
    /// <summary>
    /// Members the PDF encoder uses: changes, clean-up of unused objects, state of signing.
    /// </summary>
    public partial class PdfDocument
    {

        #region Fields

        /// <summary>
        /// A value indicating whether the document waits for signing (set by signing, which keeps
        /// the document from being written part by part).
        /// </summary>
        bool _isWaitingForSigning;

        #endregion



        #region Properties

        /// <summary>
        /// Gets a value indicating whether the document has changes that are not saved.
        /// </summary>
        public bool IsChanged
        {
            get
            {
                if (_pages != null)
                    _pages.UpdatePageTree();
                if (_trailerChanged)
                    return true;
                foreach (PdfIndirectObject indirectObject in CollectReachableObjects())
                {
                    if (indirectObject.IsChanged || !_crossReference.ContainsKey(indirectObject.ObjectNumber))
                        return true;
                    string snapshot;
                    if (indirectObject.IsLoaded && _loadedSnapshots.TryGetValue(indirectObject, out snapshot) &&
                        snapshot != indirectObject.Value.ToString() + GetStreamSnapshot(indirectObject.Value))
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the document waits for signing.
        /// </summary>
        public bool IsWaitingForSingning
        {
            get { return _isWaitingForSigning; }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns a value indicating whether writing parts of the document is disabled (while it waits for signing).
        /// </summary>
        internal bool IsSignatureProcessingDisabled()
        {
            return _isWaitingForSigning;
        }

        /// <summary>
        /// Removes the page objects that no page tree refers to any more; returns their number.
        /// </summary>
        public int RemoveUnusedPages()
        {
            if (_pages != null)
                _pages.UpdatePageTree();
            HashSet<PdfIndirectObject> reachable = new HashSet<PdfIndirectObject>(CollectReachableObjects());
            List<int> unused = new List<int>();
            foreach (PdfIndirectObject indirectObject in _objects.Values)
            {
                if (reachable.Contains(indirectObject) || !indirectObject.IsLoaded)
                    continue;
                PdfDictionary dictionary = indirectObject.Value as PdfDictionary;
                if (dictionary != null && dictionary.GetName("Type") == "Page")
                    unused.Add(indirectObject.ObjectNumber);
            }
            foreach (int objectNumber in unused)
            {
                _objects.Remove(objectNumber);
                _crossReference.Remove(objectNumber);
            }
            return unused.Count;
        }

        /// <summary>
        /// Removes the named destinations (catalog Dests) that refer to pages the document no
        /// longer has; returns their number.
        /// </summary>
        public int RemoveUnusedNames()
        {
            PdfDictionary destinations = Catalog.GetDictionary().GetDictionary("Dests");
            if (destinations == null)
                return 0;
            HashSet<PdfIndirectReference> pages = new HashSet<PdfIndirectReference>();
            for (int i = 0; i < Pages.Count; i++)
            {
                if (Pages[i].IndirectReference != null)
                    pages.Add(Pages[i].IndirectReference);
            }
            int count = 0;
            foreach (string name in destinations.Keys)
            {
                PdfBasicObject destination = destinations.Get(name);
                if (destination is PdfDictionary)
                    destination = ((PdfDictionary)destination).Get("D");
                PdfArray array = destination as PdfArray;
                PdfIndirectReference page = array != null && array.Count > 0 ? array[0] as PdfIndirectReference : null;
                if (page != null && !pages.Contains(page))
                {
                    destinations.Remove(name);
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Verifies the document against a PDF/A conformance level.
        /// </summary>
        public bool VerifyDocument(PdfDocumentConformance conformance)
        {
            // the PDF/A verifiers (Processing.PdfA) are not part of this build
            throw new NotSupportedException(conformance.ToString());
        }

        /// <summary>
        /// Converts the document to a PDF/A conformance level.
        /// </summary>
        public ConversionProfileResult ConvertDocument(PdfDocumentConformance conformance, ProcessingState state)
        {
            // the PDF/A converters (Processing.PdfA) are not part of this build
            throw new NotSupportedException(conformance.ToString());
        }

        #endregion

    }
}
