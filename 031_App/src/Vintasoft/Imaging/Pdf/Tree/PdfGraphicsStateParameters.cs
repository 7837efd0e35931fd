using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// A graphics state parameter dictionary (ISO 32000-1, 8.4.5).
    /// </summary>
    public partial class PdfGraphicsStateParameters : PdfTreeNodeBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfGraphicsStateParameters"/> class.
        /// </summary>
        /// <param name="document">The PDF document.</param>
        /// <param name="basicObject">The dictionary or a reference to it.</param>
        internal PdfGraphicsStateParameters(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }
    }
}
