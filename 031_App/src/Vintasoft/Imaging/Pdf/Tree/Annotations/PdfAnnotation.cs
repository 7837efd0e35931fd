using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
    /// <summary>
    /// An annotation of a PDF page (PDF 32000-1, 12.5).
    /// </summary>
    public partial class PdfAnnotation : PdfTreeNodeBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfAnnotation"/> class.
        /// </summary>
        /// <param name="document">Parent PDF document.</param>
        /// <param name="basicObject">The annotation dictionary.</param>
        public PdfAnnotation(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }
    }
}
