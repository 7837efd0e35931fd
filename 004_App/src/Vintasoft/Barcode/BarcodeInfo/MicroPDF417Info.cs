using Vintasoft.Barcode.BarcodeInfo;

namespace Vintasoft.Barcode.BarcodeInfo
{
    /// <summary>
    /// Represents information about the MicroPDF417 barcode.
    /// </summary>
    /// <remarks>
    /// The MicroPDF417 barcode encodes the same character set as the regular PDF417 barcode.
    /// However, the maximum amount of data that can be encoded in a MicroPDF417 is 150 bytes,
    /// 250 alphanumeric characters or 366 numeric characters.
    /// The MicroPDF417 is configured as a stand-alone symbology designed to increase
    /// data density beyond that offered by Code 49, Code 16K and other 2D alternatives.
    /// </remarks>
    public class MicroPDF417Info : PDF417Info
    {
        #region Fields

        MicroPDF417SymbolType _symbolType;

        #endregion
        #region Constructors

        #region MicroPDF417Info()

        /// <summary>
        /// The constructor is private, so the symbol type keeps its default unless it is set
        /// internally.
        /// </summary>
        MicroPDF417Info()
        {
        }
        #endregion
        #endregion


        #region Properties

        #region SymbolType

        /// <summary>
        /// Gets symbol type of the MicroPDF417 barcode.
        /// </summary>
        /// <value>
        /// Symbol type.
        /// </value>       
        public MicroPDF417SymbolType SymbolType
        {
            get
            {
                return _symbolType;
            }
        }
        #endregion

        #endregion
    }
}
