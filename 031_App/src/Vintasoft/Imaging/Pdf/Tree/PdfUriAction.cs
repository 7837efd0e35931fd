using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// A URI action: it resolves a uniform resource identifier.
    /// </summary>
    public class PdfUriAction : PdfAction
    {
        internal PdfUriAction(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }
    }
}
