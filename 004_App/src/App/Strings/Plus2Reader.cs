/*
 * Reader for a two-codeword add-on. CalculateChecksum derives a value from the two digits, and
 * ExpectedChecksum maps a code to the value it should match.
 */
using Vintasoft.Barcode;

namespace App.Strings
{
    internal class Plus2Reader : LinearBarcodeDecoder
    {
        #region Constructors (1)
        
        internal Plus2Reader()
            : base(BarcodeType.Plus2)
        {
            this._codewordsCount = 2;
            this._minLinesCount = 3;
            this.ComputeSymbolLength();
        }
        #endregion Constructors
        #region Methods (2)
        
        // Public Methods (2) 
        internal override int CalculateChecksum(int[] grid)
        {
            // Any negative digit gives -1. Otherwise, for example, digits 3 and 7 give 37 % 4 = 1.
            if (grid[0] < 0 || grid[1] < 0)
            {
                return -1;
            }
            return (grid[0] * 10 + grid[1]) % 4;
        }

        internal override int ExpectedChecksum(int value)
        {
            switch (value)
            {
                case 100: return 0;
                case 101: return 1;
                case 110: return 2;
                case 111: return 3;
            }
            return -1;
        }
        #endregion Methods
    }
}
