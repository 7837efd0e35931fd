using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// The group attributes dictionary of a transparency group (ISO 32000-1, 11.6.6).
    /// </summary>
    public partial class PdfTransparencyGroupAttributes : PdfTreeNodeBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfTransparencyGroupAttributes"/> class.
        /// </summary>
        /// <param name="document">The PDF document.</param>
        /// <param name="basicObject">The dictionary or a reference to it.</param>
        internal PdfTransparencyGroupAttributes(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }
    }
}
