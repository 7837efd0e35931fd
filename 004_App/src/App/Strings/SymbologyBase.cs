/*
 * Abstract base for symbologies: each subclass supplies its barcode type, row and column counts,
 * an inversion flag, an integer format check, and a decoder from module bits to one-dimensional
 * barcode info.
 */
namespace App.Strings
{
    using Vintasoft.Barcode;
    using Vintasoft.Barcode.BarcodeInfo;

    internal abstract class SymbologyBase
    {
        /// <summary>
        /// These settings stay null until assigned, since the protected constructor sets nothing.
        /// </summary>
        internal ReaderSettings ReaderSettings;
        internal WriterSettings WriterSettings;

        protected SymbologyBase()
        {
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal abstract BarcodeType GetBarcodeType();
        internal abstract BarcodeInfo1D ParseBarcodeInfo(bool[] modules);
        internal abstract bool IsValidFormat(int value);
        [System.Runtime.CompilerServices.SpecialName]
        internal abstract int GetRowCount();
        [System.Runtime.CompilerServices.SpecialName]
        internal abstract int GetColumnCount();
        [System.Runtime.CompilerServices.SpecialName]
        internal abstract bool IsInverted();
    }
}
