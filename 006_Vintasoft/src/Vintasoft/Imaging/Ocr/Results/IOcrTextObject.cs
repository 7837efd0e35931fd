namespace Vintasoft.Imaging.Ocr.Results
{
    /// <summary>
    /// Interface that defines the common properties for the OCR result object, that contains text.
    /// </summary>
    public interface IOcrTextObject
    {

        /// <summary>
        /// Gets the text of the OCR object.
        /// </summary>
        string Text
        {
            // The text may be null, because OcrTextRegion passes on the constructor text without
            // checking it.
            get;
        }

    }
}
