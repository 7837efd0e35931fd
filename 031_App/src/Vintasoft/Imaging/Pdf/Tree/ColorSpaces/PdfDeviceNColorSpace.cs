using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.ColorSpaces
{
    /// <summary>
    /// A DeviceN colour space (ISO 32000-1, 8.6.6.5).
    /// </summary>
    public partial class PdfDeviceNColorSpace : PdfColorSpace
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDeviceNColorSpace"/> class.
        /// </summary>
        /// <param name="document">The PDF document.</param>
        /// <param name="basicObject">The colour space array or a reference to it.</param>
        internal PdfDeviceNColorSpace(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }
    }
}
