/*
 * Abstract base for linear barcode decoders, holding counters, widths, index bounds, limits and
 * flags that subclasses fill in. Multiplier starts at 1, and the other numeric fields start at
 * zero. HasExtendedChecksum and IsSymbolPair return false unless a subclass overrides them.
 */
using Vintasoft.Barcode;
using Vintasoft.Barcode.BarcodeInfo;

namespace App.Strings
{
    internal abstract class LinearBarcodeBase : BarcodeDecoder
    {
        internal int[] Counters;
        internal int[] ElementWidths;
        internal int StartIndex;
        internal int EndIndex;

        internal int MinValue;

        internal int MaxValue;

        internal int ModuleCount;
        internal int CheckIndex;
        internal int DataLength;
        internal int RowCount;

        internal bool HasCheckDigit;

        internal int MaxErrors;
        internal int QuietZone;

        internal bool IsExtended;
        internal bool IsReversedScan;

        internal int Multiplier = 1;

        internal LinearBarcodeBase(BarcodeType type)
            : base(type)
        {
            // Both the base field and the overridden NeedsReverseCheckLine report true, so every
            // derived decoder asks for the reverse check line.
            _needReverseCheckLine = true;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal override bool NeedsReverseCheckLine()
        {
            return true;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal virtual bool HasExtendedChecksum()
        {
            return false;
        }

        internal virtual bool IsSymbolPair(int percent, int value)
        {
            return false;
        }
    }
}
