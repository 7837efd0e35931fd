/*
 * Wraps a page's dictionary as a tree node whose parent is the page, and exposes four child
 * dictionary nodes that are built lazily. Each getter reads one entry of this node's dictionary,
 * casts it to PdfDictionary and wraps it in a PdfDictionaryNode parented to this node. It then
 * caches that node, so later calls return the same instance.
 */
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;

namespace App.Text
{
    sealed class PdfPageDictionaryNode : PdfTreeNodeBase
    {
        #region Fields
        
        /// <summary>
        /// Each of these four cache fields stays null until its matching getter first runs.
        /// </summary>
        PdfDictionaryNode firstChildNode;
        
        PdfDictionaryNode secondChildNode;
        
        PdfDictionaryNode thirdChildNode;
        
        PdfDictionaryNode fourthChildNode;
        #endregion
        
        #region Constructors
        
        internal PdfPageDictionaryNode(PdfDocument document, PdfDictionary dictionary, PdfPage page)
            : base(document, page, null)
        {
            // This is the same null handling as PdfDictionaryNode, so GetDictionary() in the
            // getters below always has a dictionary to read from.
            if (dictionary == null)
                dictionary = new PdfDictionary(document);
            this.ipx = dictionary;
        }
        #endregion
        
        #region Properties
        
        [System.Runtime.CompilerServices.SpecialName]
        internal PdfDictionaryNode GetFirstChildNode()
        {
            // If the entry comes back null, PdfDictionaryNode substitutes an empty dictionary, so
            // this getter still returns a usable node.
            if (firstChildNode == null)
                firstChildNode = new PdfDictionaryNode(Document, (PdfDictionary)GetDictionary().Get(PdfNameConstants.CachedPdfString274), this);
            return firstChildNode;
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        internal PdfDictionaryNode GetSecondChildNode()
        {
            if (secondChildNode == null)
                secondChildNode = new PdfDictionaryNode(Document, (PdfDictionary)GetDictionary().Get(PdfNameConstants.CachedPdfString275), this);
            return secondChildNode;
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        internal PdfDictionaryNode GetThirdChildNode()
        {
            if (thirdChildNode == null)
                thirdChildNode = new PdfDictionaryNode(Document, (PdfDictionary)GetDictionary().Get(PdfNameConstants.CachedPdfString276), this);
            return thirdChildNode;
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        internal PdfDictionaryNode GetFourthChildNode()
        {
            if (fourthChildNode == null)
                fourthChildNode = new PdfDictionaryNode(Document, (PdfDictionary)GetDictionary().Get(PdfNameConstants.CachedPdfString277), this);
            return fourthChildNode;
        }
        #endregion
    }
}
