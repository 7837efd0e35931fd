namespace Vintasoft.Imaging.Ocr.Results
{
    /// <summary>
    /// Specifies the writing direction of OCR object.
    /// </summary>
    public enum OcrObjectWritingDirection
    {
        /// <summary>
        /// The OCR object is written from left to right.
        /// </summary>
        LeftToRight,

        /// <summary>
        /// The OCR object is written from right to left.
        /// </summary>
        RightToLeft,

        /// <summary>
        /// The OCR object is written from top to bottom.
        /// </summary>
        TopToBottom
    }
}
