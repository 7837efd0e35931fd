namespace Vintasoft.Imaging.Ocr.Results
{
    /// <summary>
    /// Specifies an orientation of OCR object.
    /// </summary>
    public enum OcrObjectOrientation
    {
        /// <summary>
        /// Top side of the OCR object is the top side of the page.
        /// </summary>
        PageUp,

        /// <summary>
        /// Top side of the OCR object is the right side of the page.
        /// </summary>
        PageRight,

        /// <summary>
        /// Top side of the OCR object is the bottom side of the page.
        /// </summary>
        PageDown,

        /// <summary>
        /// Top side of the OCR object is the left side of the page.
        /// </summary>
        PageLeft
    }
}
