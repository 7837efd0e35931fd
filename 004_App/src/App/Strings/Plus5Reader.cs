/*
 * Configures the five-codeword add-on reader; ComputeSymbolLength runs after both counts are set.
 */
using Vintasoft.Barcode;

namespace App.Strings
{
    internal class Plus5Reader : LinearBarcodeDecoder
    {
        #region Constructors (1)
        
        internal Plus5Reader()
            : base(BarcodeType.Plus5)
        {
            this._codewordsCount = 5;
            this._minLinesCount = 2;  
            this.ComputeSymbolLength();
        }
        #endregion Constructors
    }
}
