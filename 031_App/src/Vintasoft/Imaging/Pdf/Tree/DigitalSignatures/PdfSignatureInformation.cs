using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.DigitalSignatures
{
    /// <summary>
    /// The signature dictionary, the value of a signature field (ISO 32000-1, 12.8.1).
    /// </summary>
    public partial class PdfSignatureInformation : PdfTreeNodeBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfSignatureInformation"/> class.
        /// </summary>
        /// <param name="document">The PDF document.</param>
        /// <param name="basicObject">The signature dictionary or a reference to it.</param>
        internal PdfSignatureInformation(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }
    }
}
