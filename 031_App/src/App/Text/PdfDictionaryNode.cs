/*
 * Wraps a PDF dictionary as a tree node under a given parent.
 */
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;

namespace App.Text
{
    sealed class PdfDictionaryNode : PdfTreeNodeBase
    {
        #region Constructors
        
        internal PdfDictionaryNode(PdfDocument document, PdfDictionary dictionary, PdfTreeNodeBase parent)
            : base(document, parent, null)
        {
            // A null argument becomes a fresh empty dictionary of this document, so ipx is never
            // left null.
            if (dictionary == null)
                dictionary = new PdfDictionary(document);
            this.ipx = dictionary;
        }
        #endregion
    }
}
