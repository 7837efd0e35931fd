using System;
using Vintasoft.Barcode.BarcodeInfo;

namespace Vintasoft.Barcode.BarcodeInfo
{
    /// <summary>
    /// Represents a array of bytes.
    /// </summary>
    public class BinaryValueItem : ValueItemBase
    {

        #region Fields

        internal byte[] data;

        /// <summary>
        /// A process-wide setting that every BinaryValueItem shares. Null selects the byte-per-char
        /// mapping.
        /// </summary>
        internal static System.Text.Encoding defaultEncoding;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="BinaryValueItem"/> class.
        /// </summary>
        /// <param name="value">Array of bytes.</param>
        public BinaryValueItem(byte[] value) :
            base(ValueItemDataType.BinaryData)
        {
            this.data = value;
        }

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="BinaryValueItem"/> class.
        /// </summary>
        /// <param name="value">String value.</param>
        public BinaryValueItem(string value) :
            base(ValueItemDataType.BinaryData)
        {
            // The bytes are encoded once, at construction, using the encoding current at that
            // time. Changing TextEncoding later does not change them.
            this.data = StringToBytes(GetEncoding(), value);
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the value.
        /// </summary>
        public byte[] Value
        {
            get
            {
                return data;
            }
        }

        /// <summary>
        /// Gets or sets the text encoding.
        /// </summary>
        public static System.Text.Encoding TextEncoding
        {
            get
            {
                return defaultEncoding;
            }
            set
            {
                defaultEncoding = value;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        public override string ToString()
        {
            return BytesToString(GetEncoding(), data);
        }

        /// <summary>
        /// Converts bytes array to string.
        /// </summary>
        /// <param name="encoding">Text encoding.</param>
        /// <param name="bytes">Array of bytes.</param>
        /// <returns>String.</returns>
        internal static string BytesToString(System.Text.Encoding encoding, byte[] bytes)
        {
            // With no encoding, each byte becomes the character with the same code, for example
            // 0xE9 becomes U+00E9.
            if (encoding != null)
                return encoding.GetString(bytes, 0, bytes.Length);

            char[] chars = new char[bytes.Length];
            for (int i = 0; i < bytes.Length; i++)
                chars[i] = (char)bytes[i];

            return new string(chars);
        }

        /// <summary>
        /// Converts string to bytes array.
        /// </summary>
        /// <param name="encoding">Text encoding.</param>
        /// <param name="text">Text.</param>
        /// <returns>Array of bytes.</returns>
        internal static byte[] StringToBytes(System.Text.Encoding encoding, string text)
        {
            if (encoding != null)
                return encoding.GetBytes(text);

            // With no encoding, each character is cut to its low byte, so U+3042 becomes 0x42.
            byte[] bytes = new byte[text.Length];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = (byte)text[i];

            return bytes;
        }

        /// <summary>
        /// Gets text encoding.
        /// </summary>
        internal virtual System.Text.Encoding GetEncoding()
        {
            return defaultEncoding;
        }

        #endregion

    }
}
