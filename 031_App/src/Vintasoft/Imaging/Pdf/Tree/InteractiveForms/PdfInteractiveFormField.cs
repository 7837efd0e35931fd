using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.InteractiveForms
{
    /// <summary>
    /// A field of an interactive form (PDF 32000-1, 12.7.3).
    /// </summary>
    public class PdfInteractiveFormField : PdfTreeNodeBase
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfInteractiveFormField"/> class.
        /// </summary>
        public PdfInteractiveFormField(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

        #endregion

    }
}
