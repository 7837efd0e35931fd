using App.Strings;

namespace Vintasoft.Barcode.BarcodeInfo
{
    /// <summary>
    /// Represents a array of bytes that is encoded in 
    /// two-dimensional QR symbology.
    /// </summary>
    public sealed class QRBinaryValueItem : BinaryValueItem, IQRValueItem
    {

        #region Fields

        /// <summary>
        /// A static flag, so it applies to every instance.
        /// </summary>
        static bool _testValueToKanjiEncoding;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="QRBinaryValueItem"/> class.
        /// </summary>
        /// <param name="value">Array of bytes.</param>
        public QRBinaryValueItem(byte[] value) :
            base(value)
        {
        }

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="QRBinaryValueItem"/> class.
        /// </summary>
        /// <param name="value">String value.</param>
        public QRBinaryValueItem(string value) :
            base(value)
        {
        }

        #endregion



        #region Properties

        public QREncodingMode Mode
        {
            get
            {
                // Always byte mode, whatever the content.
                return QREncodingMode.Byte;
            }
        }

        /// <summary>
        /// Specifies that value items must be check on Shift JIS encoding.
        /// </summary>
        public static bool TestValueToKanjiEncoding
        {
            get
            {
                return _testValueToKanjiEncoding;
            }
            set
            {
                _testValueToKanjiEncoding = value;
            }
        }

        #endregion

        #region Methods

        public override string ToString()
        {
            // When the flag is set, bytes that pass the EncodingHelper check are decoded with the
            // EncodingHelper encoding. Otherwise the shared default is used.
            if (TestValueToKanjiEncoding)
                return BytesToString(GetQRValueEncoding(data), data);
            else
                return base.ToString();
        }


        /// <summary>
        /// Gets QR value text encoding.
        /// </summary>
        /// <param name="arrayOfBytes">Array of bytes.</param>
        System.Text.Encoding GetQRValueEncoding(byte[] arrayOfBytes)
        {
            if (EncodingHelper.beq(arrayOfBytes))
                return EncodingHelper.beq();

            return this.GetEncoding();
        }
        #endregion
    }
}
