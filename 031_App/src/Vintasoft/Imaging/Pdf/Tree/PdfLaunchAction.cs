using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// A launch action: it opens a file or starts an application (F).
    /// </summary>
    public class PdfLaunchAction : PdfAction
    {
        /// <summary>
        /// Initializes a new launch action of a file (its path, as a file specification string).
        /// </summary>
        public PdfLaunchAction(PdfDocument document, string filename)
            : base(document, PdfActionType.Launch)
        {
            GetDictionary().SetString("F", filename);
        }

        internal PdfLaunchAction(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }
    }
}
