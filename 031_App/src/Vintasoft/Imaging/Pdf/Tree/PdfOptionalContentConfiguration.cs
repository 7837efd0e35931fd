using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// An optional content configuration dictionary (ISO 32000-1, 8.11.4.3).
    /// </summary>
    public partial class PdfOptionalContentConfiguration : PdfTreeNodeBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfOptionalContentConfiguration"/> class.
        /// </summary>
        /// <param name="document">The PDF document.</param>
        /// <param name="basicObject">The dictionary or a reference to it.</param>
        internal PdfOptionalContentConfiguration(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }
    }
}
