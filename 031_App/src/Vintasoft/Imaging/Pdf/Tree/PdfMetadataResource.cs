using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// A metadata stream (ISO 32000-1, 14.3.2).
    /// </summary>
    public partial class PdfMetadataResource : PdfResource
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfMetadataResource"/> class.
        /// </summary>
        /// <param name="document">The PDF document.</param>
        /// <param name="basicObject">The metadata stream or a reference to it.</param>
        internal PdfMetadataResource(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }
    }
}
