/*
 * Groups three integer constants; the class holds no state and defines no methods.
 */
namespace App.Strings
{
    using Vintasoft.Barcode;

    class ReaderLimits
    {
        internal const int MinCellSize = 2;
        internal const int MaxPercent = 100;
        internal const int DictionaryCapacity = 0x1f;
    }
}
