using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// A JavaScript action: a script to run (JS).
    /// </summary>
    public class PdfJavaScriptAction : PdfAction
    {
        internal PdfJavaScriptAction(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }
    }
}
