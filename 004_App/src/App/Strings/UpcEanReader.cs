/*
 * Base reader for the UPC/EAN family. The constructor sets 12 codewords and flags UPC-A from the
 * type bits, and the static check-digit helper backs ComputeCheckDigit.
 */
using Vintasoft.Barcode;

namespace App.Strings
{
    internal class UpcEanReader : HighDensityScanContext //Штрих-код UPC-A (длина - 12)
    {
        #region Constructors (1)
        
        internal UpcEanReader(BarcodeType barcodeType)
            : base(barcodeType)
        {
            this.IsUpcA = ((barcodeType & BarcodeType.UPCA) != 0L);
            this.CodewordsCount = 12;
            this.MinLinesCount = 6;
            this.HasNumberSystem = true;
            this.Initialize();
        }
        #endregion Constructors
        #region Methods (2)
        
        // Static Methods (1) 
        internal static int CalculateCheckDigit(int[] digits)
        {
            int num = 0;
            // Skips the last digit. For 13-digit arrays, even indices get weight 1 and odd indices
            // weight 3; other lengths use the reverse. Any negative digit gives -1. Example: 1, 1,
            // x gives 1*3 + 1*1 = 4, so the result is 10 - 4 = 6.
            bool flag = digits.Length == 13;
            for (int i = 0; i < digits.Length - 1; i++)
            {
                if (digits[i] < 0)
                {
                    return -1;
                }
                num += digits[i] * (GeometryHelper.IsEven(i + (flag ? 0 : 1)) ? 1 : 3);
            }
            num %= 10;
            if (num != 0)
            {
                num = 10 - num;
            }
            return num;
        }
        // Public Methods (1) 
        internal override int ComputeCheckDigit(int[] grid)
        {
            return CalculateCheckDigit(grid);
        }
        #endregion Methods
    }

   

}
