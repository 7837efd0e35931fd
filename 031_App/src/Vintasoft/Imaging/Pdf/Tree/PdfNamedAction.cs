using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// A named action (next page, previous page ...).
    /// </summary>
    public class PdfNamedAction : PdfAction
    {
        internal PdfNamedAction(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }
    }
}
