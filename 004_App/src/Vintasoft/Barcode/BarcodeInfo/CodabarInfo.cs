namespace Vintasoft.Barcode.BarcodeInfo
{
	/// <summary>
	/// Represents the barcode recognition result, which contains information about barcode Codabar.
	/// </summary>
	public class CodabarInfo : BarcodeInfo1D
	{
        char startSymbol;
        char stopSymbol;

        /// <summary>
        /// Copies the fields of a generic 1D result and splits its value into start symbol, data
        /// and stop symbol.
        /// </summary>
        internal CodabarInfo(BarcodeInfo1D info)
            : base()
        {
            agk(info.agk());
            this.Confidence = info.Confidence;
            this.me(info.Direction);
            agd(info.Region);
            agf(info.Threshold);
            me(Vintasoft.Barcode.BarcodeType.Codabar);

            string s = info.Value;
            // The value must hold at least two characters; the first and last are start and stop
            // symbols, not data.
            startSymbol = s[0];
            stopSymbol = s[s.Length - 1];
            // The stored value keeps only the characters between the start and stop symbols, e.g.
            // five characters keep the middle three.
            afv = s.Substring(1, s.Length - 2);
            ago(info.agn());
            agm(info.agl());
        }

        /// <summary>
        /// Gets start symbol of the Codabar value.
        /// </summary>
        public char StartSymbol
        {
            get
            {
                return startSymbol;
            }
        }

        /// <summary>
        /// Gets stop symbol of the Codabar value.
        /// </summary>
        public char StopSymbol
        {
            get
            {
                return stopSymbol;
            }
        }
    }
}
