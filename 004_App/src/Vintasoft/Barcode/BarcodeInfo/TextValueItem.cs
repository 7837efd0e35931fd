namespace Vintasoft.Barcode.BarcodeInfo
{
    /// <summary>
    /// Represents a value item that contains a byte or sequence of bytes which represent text data.
    /// </summary>
    public class TextValueItem : ValueItemBase
    {
        /// <summary>
        /// Written directly by internal code; Value only reads it.
        /// </summary>
        internal string Text;

        /// <summary>
        /// Initializes a new instance of the <see cref="TextValueItem"/> class.
        /// </summary>
        /// <param name="value">The text value.</param>
        public TextValueItem(string value)
            : base(ValueItemDataType.TextData)
        {
            Text = value;
        }

        internal TextValueItem(ValueItemDataType dataType, string value)
            : base(dataType)
        {
            Text = value;
        }

        /// <summary>
        /// Gets the value of this text value item.
        /// </summary>
        public string Value
        {
            get
            {
                return Text;
            }
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        public override string ToString()
        {
            return Text;
        }
    }
}
