/*
 * Configures a Code 11 linear reader: the constructor fills the base class's pattern fields, then
 * calls Initialize once all of them are set.
 */
using Vintasoft.Barcode;

namespace App.Strings
{
	internal class Code11Reader : LinearBarcodeBase
	{
		private enum CheckDigitMode
		{
			OneCheckDigit,
			TwoCheckDigits
		}

        #region Constants (1)

        private const int StartStopPattern = 11221;

        #endregion Constants

        #region Constructors (1)

        internal Code11Reader()
            : base(BarcodeType.Code11)
		{
			this.Counters = new int[]
			{
				1,
				1,
				2,
				2,
				1
			};
			// ElementWidths gets the same array object as Counters, so a change made through
			// either property shows in the other.
			this.ElementWidths = this.Counters;
			this.ModuleCount = 7;
			this.CheckIndex = 6;
			this.EndIndex = 5;
			this.DataLength = 1;
			this.MaxValue = (this.MinValue = 2);
			this.RowCount = 0;
			this.Multiplier = 2;
			this.Initialize();
		}

        #endregion Constructors
    }
}
