using System.Drawing;

namespace Vintasoft.Imaging.Ocr.Results
{
    /// <summary>
    /// Specifies the OCR region type.
    /// </summary>
    public enum OcrRegionType
    {
        /// <summary>
        /// Region with unknown type.
        /// </summary>
        Unknown,

        /// <summary>
        /// Region, which contains text.
        /// </summary>
        Text
    }
}
