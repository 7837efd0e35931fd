using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// The optional content properties of the document catalog (ISO 32000-1, 8.11.4.2).
    /// </summary>
    public partial class PdfOptionalContentProperties : PdfTreeNodeBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfOptionalContentProperties"/> class.
        /// </summary>
        /// <param name="document">The PDF document.</param>
        /// <param name="basicObject">The dictionary or a reference to it.</param>
        internal PdfOptionalContentProperties(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }
    }
}
