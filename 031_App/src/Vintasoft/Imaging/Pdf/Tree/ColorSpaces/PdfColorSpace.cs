using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.ColorSpaces
{
    /// <summary>
    /// A colour space of a PDF document (ISO 32000-1, 8.6).
    /// </summary>
    public partial class PdfColorSpace : PdfTreeNodeBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfColorSpace"/> class.
        /// </summary>
        /// <param name="document">The PDF document.</param>
        /// <param name="basicObject">The colour space name or array, or a reference to it.</param>
        internal PdfColorSpace(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }
    }
}
