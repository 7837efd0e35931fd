using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// An ICC profile stream.
    /// </summary>
    public class PdfIccProfileResource : PdfTreeNodeBase
    {
        internal PdfIccProfileResource(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

        /// <summary>
        /// Returns the data colour space of the profile.
        /// </summary>
        internal ColorManagement.ColorSpaceType GetDataColorSpace()
        {
            PdfStream stream = GetDictionary() as PdfStream;
            return stream == null ? ColorManagement.ColorSpaceType.Unknown : new Processing.IccProfileProcessingParams(stream.GetDecodedData()).ColorSpace;
        }
    }

}
