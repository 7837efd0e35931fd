/*
 * Configures an MSI reader by setting the base pattern fields, then calling Initialize once they
 * are all assigned.
 */
using Vintasoft.Barcode;

namespace App.Strings
{
    /// <summary>
    /// MSI
    /// </summary>
    internal class MsiReader : LinearBarcodeBase
    {
        #region Constants (4)
        
        private const int StartPattern = 21;
        
        private const int StopPattern = 121;
        
        private const int StartElementCount = 2;
        
        private const int ElementsPerDigit = 8;
        #endregion Constants
        #region Constructors (1)
        
        internal MsiReader()
            : base(BarcodeType.MSI)
        {
            this.Counters = new int[]
			{
				2,
				1
			};
            this.ElementWidths = new int[]
			{
				1,
				2,
				1
			};
            this.ModuleCount = 12;
            this.EndIndex = 8;
            this.MaxValue = (this.MinValue = 2);
            this.RowCount = 0;
            this.Multiplier = 1;
            this.Initialize();
            // Set after Initialize from the final field values: 2 counters + EndIndex 8 + 2
            // counters = 12.
            this._minLineLength = this.Counters.Length + this.EndIndex + this.Counters.Length;
        }
        #endregion Constructors
    }



}
