namespace Vintasoft.Barcode.BarcodeInfo
{
    /// <summary>
    /// Represents a text value of Code128 barcode.
    /// </summary>
    /// <seealso cref="Vintasoft.Barcode.BarcodeInfo.TextValueItem" />
    public class Code128ValueItem : TextValueItem
    {
        // Encoding mode
        Code128EncodingMode _mode;

        /// <summary>
        /// Initializes a new instance of the <see cref="Code128ValueItem"/> class.
        /// </summary>
        /// <param name="value">Barcode text value.</param>
        /// <param name="encodingMode">Encoding mode of code value.</param>
        public Code128ValueItem(string value, Code128EncodingMode encodingMode)
            : base(value)
        {
            // Keeps the Code128 encoding mode alongside the text; ToString still gives only the
            // text.
            _mode = encodingMode;
        }

        /// <summary>
        /// Gets the encoding mode of code value.
        /// </summary>
        public Code128EncodingMode Mode
        {
            get
            {
                return _mode;
            }
        }
    }
}
