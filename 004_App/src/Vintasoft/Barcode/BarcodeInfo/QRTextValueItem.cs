using App.Strings;

namespace Vintasoft.Barcode.BarcodeInfo
{
    /// <summary>
    /// Represents a string that is encoded in 
    /// two-dimensional QR symbology.
    /// </summary>
    public sealed class QRTextValueItem : TextValueItem, IQRValueItem
    {

        #region Fields

        QREncodingMode _encodingMode;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="QRTextValueItem"/> class.
        /// </summary>
        /// <param name="value">String.</param>
        /// <param name="encodingMode">Encoding mode.</param>
        public QRTextValueItem(string value, QREncodingMode encodingMode) :
            base(value)
        {
            this._encodingMode = encodingMode;
        }

        internal QRTextValueItem(string value, bool useKanji)
            : base(value)
        {
            // The flag chooses between Kanji and byte mode only.
            this._encodingMode = useKanji ? QREncodingMode.KanjiShiftJis : QREncodingMode.Byte;
        }

        #endregion



        #region Properties

        public QREncodingMode Mode
        {
            get
            {
                return this._encodingMode;
            }
        }

        /// <summary>
        /// Gets or sets the Shift JIS encoding.
        /// </summary>
        public static System.Text.Encoding ShiftJISEncoding
        {
            get
            {
                return EncodingHelper.beq();
            }
            // The getter and setter both go through EncodingHelper's shared state, so a change
            // here affects every caller.
            set
            {
                EncodingHelper.beq(value);
            }
        }

        #endregion

    }
}
