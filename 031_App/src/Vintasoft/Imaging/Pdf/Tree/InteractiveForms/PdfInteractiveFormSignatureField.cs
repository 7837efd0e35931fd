using System.Drawing;

using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.InteractiveForms
{
    /// <summary>
    /// A signature field of an interactive form: its value is the signature dictionary.
    /// </summary>
    public partial class PdfInteractiveFormSignatureField : PdfInteractiveFormField
    {
        /// <summary>
        /// Initializes a new signature field with its widget annotation on a rectangle.
        /// </summary>
        public PdfInteractiveFormSignatureField(PdfDocument document, string name, RectangleF rect)
            : base(document, "Sig", name, rect)
        {
        }

        internal PdfInteractiveFormSignatureField(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }
    }
}
