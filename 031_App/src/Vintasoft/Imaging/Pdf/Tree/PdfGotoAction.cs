using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// A go-to action: it shows a destination of the document.
    /// </summary>
    public class PdfGotoAction : PdfAction
    {
        internal PdfGotoAction(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }
    }
}
