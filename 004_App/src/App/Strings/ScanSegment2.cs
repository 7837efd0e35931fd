/*
 * Stores offsets, a rank and a width array for one scanned segment, alongside the cursor, region
 * and direction kept by the Navigator base.
 */
namespace App.Strings
{
    using Vintasoft.Barcode;

    internal class ScanSegment2 : Navigator
    {
        internal int OriginX;
        internal int OriginY;
        internal int Width;
        internal int Height;
        internal int Rank;
        internal int[] Values;

        /// <summary>
        /// Parameters map by position, not name: OriginX and OriginY get the start-symbol and
        /// stop-symbol offsets, Width and Height the stop-character offsets, Rank gets iCharHeight,
        /// and Values keeps the caller's array reference.
        /// </summary>
        internal ScanSegment2(Cursor cursor, Vintasoft.Barcode.Region region, Vintasoft.Barcode.ScanDirection direction, int iStartSymbolCharStartOffset, int iStopSymbolCharEndOffset, int iStopCharStartOffset, int iStopCharEndOffset, int[] usedWidths, int iCharHeight) : base(cursor, region, direction)
        {
            this.OriginX = iStartSymbolCharStartOffset;
            this.OriginY = iStopSymbolCharEndOffset;
            this.Width = iStopCharStartOffset;
            this.Height = iStopCharEndOffset;
            this.Rank = iCharHeight;
            this.Values = usedWidths;
        }
    }
}
