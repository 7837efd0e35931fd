/*
 * Configures an 8-codeword reader. UpcEanReader's constructor runs first, including its
 * Initialize; then the counts and number-system flag are overwritten and Initialize runs again.
 */
using Vintasoft.Barcode;

namespace App.Strings
{
    internal class UpcEan8Reader : UpcEanReader // Структура штрих-кода EAN-8 (длина - 8)
    {
        #region Constructors (2)
        
        internal UpcEan8Reader(BarcodeType barcodeType)
            : base(barcodeType)
        {
            this.CodewordsCount = 8;
            this.MinLinesCount = 8;
            this.HasNumberSystem = false;
            this.Initialize();
        }

        internal UpcEan8Reader()
            : this(BarcodeType.EAN8)
        {
        }

        #endregion Constructors
    }

    

       
}
