using App.Strings;

namespace Vintasoft.Barcode.BarcodeInfo
{
    /// <summary>
    /// Represents a structure append character.
    /// </summary>
    public class StructureAppendCharacter : NonDataFlagValueItem
    {
        int _symbolCount;

        int _symbolPosition;

        /// <summary>
        /// Initializes a new instance of the <see cref="StructureAppendCharacter"/> class.
        /// </summary>
        /// <param name="symbolPosition">Position of symbol.</param>
        /// <param name="symbolCount">Total number of symbols.</param>
        public StructureAppendCharacter(int symbolPosition, int symbolCount)
            : base(StructureAppendCharacter.AppendPrefix + symbolPosition + BlobTextReader.ReadText339() + symbolCount + BlobTextReader.Һ(), true)
        {
            _symbolPosition = symbolPosition;
            _symbolCount = symbolCount;
        }

        // Value of control character
        internal static readonly string AppendPrefix = BlobTextReader.TextAt7000Len8();

        /// <summary>
        /// Gets the total number of symbols.
        /// </summary>
        public int SymbolCount
        {
            get { return _symbolCount; }
        }

        /// <summary>
        /// Gets the position of current QR-symbol.
        /// </summary>
        public int SymbolPosition
        {
            get { return _symbolPosition; }
        }
    }
}
