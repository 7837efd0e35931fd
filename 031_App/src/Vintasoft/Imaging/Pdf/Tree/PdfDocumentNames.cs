using App.Text;
using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// The name dictionary of the catalog (ISO 32000-1, 7.7.4) and the named destinations.
    /// </summary>
    internal class PdfDocumentNames : PdfTreeNodeBase
    {
        NameTreeNode _dests;

        NameTreeNode _javaScript;

        internal PdfDocumentNames(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

        /// <summary>
        /// Gets the name tree of the destinations named by strings, or null.
        /// </summary>
        internal NameTreeNode Dests
        {
            get
            {
                if (_dests == null && GetDictionary().Get("Dests") is PdfDictionary)
                    _dests = new NameTreeNode(Document, GetDictionary()["Dests"], this);
                return _dests;
            }
        }

        /// <summary>
        /// Gets the name tree of the document-level JavaScript actions (JavaScript), or null.
        /// </summary>
        internal NameTreeNode JavaScript
        {
            get
            {
                if (_javaScript == null && GetDictionary().Get("JavaScript") is PdfDictionary)
                    _javaScript = new NameTreeNode(Document, GetDictionary()["JavaScript"], this);
                return _javaScript;
            }
        }

        /// <summary>
        /// Returns the destination named by a name object: the entry of the catalog's Dests
        /// dictionary (ISO 32000-1, 12.3.2.3), or null.
        /// </summary>
        internal PdfDestinationBase this[string name]
        {
            get
            {
                PdfDictionary dests = Document.Catalog.GetDictionary().GetDictionary("Dests");
                if (dests == null || !dests.ContainsKey(name))
                    return null;
                return PdfDestinationBase.Create(Document, dests[name]);
            }
        }
    }
}
