using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// The document catalog, the root of the document's objects (ISO 32000-1, 7.7.2).
    /// </summary>
    public partial class PdfDocumentCatalog : PdfTreeNodeBase
    {
        internal PdfDocumentCatalog(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }
    }
}
