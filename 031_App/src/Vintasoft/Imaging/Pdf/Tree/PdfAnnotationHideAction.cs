using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// A hide action: it hides or shows annotations.
    /// </summary>
    public class PdfAnnotationHideAction : PdfAction
    {
        internal PdfAnnotationHideAction(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }
    }
}
