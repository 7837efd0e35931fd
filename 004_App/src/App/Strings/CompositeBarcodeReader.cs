/*
 * Groups the postal decoders selected by a BarcodeType flag set behind one reader, which is
 * registered with the base as Postal. The constructor builds the decoder array, then derives
 * data-length and bar-count limits wide enough for every selected decoder. IsComposite reports
 * true.
 */
using System.Collections.Generic;
using System.Linq;

using Vintasoft.Barcode;

namespace App.Strings
{
    internal class CompositeBarcodeReader : BarcodeDecoder
    {
        #region Fields (5)

        private SymbologyBase[] decoders;
        private int minDataLength;
        private int maxDataLength;
        private int minBarCount;
        private int maxBarCount;
        #endregion Fields
        #region Constructors (1)

        internal CompositeBarcodeReader(BarcodeType barcodeType)
            : base(BarcodeType.Postal)
        {
            List<SymbologyBase> list = new List<SymbologyBase>();
            if ((barcodeType & BarcodeType.IntelligentMail) != 0)
            {
                list.Add(new IntelligentMailDecoder());
            }
            if ((barcodeType & BarcodeType.RoyalMail) != 0)
            {
                list.Add(new RoyalMailDecoder());
            }
            if ((barcodeType & BarcodeType.DutchKIX) != 0)
            {
                list.Add(new DutchKixDecoder());
            }
            if ((barcodeType & BarcodeType.Postnet) != 0)
            {
                list.Add(new PostnetSymbology());
            }
            if ((barcodeType & BarcodeType.Planet) != 0)
            {
                list.Add(new PlanetSymbology());
            }
            if ((barcodeType & BarcodeType.AustralianPost) != 0)
            {
                list.Add(new AustralianPostDecoder());
            }
            this.decoders = list.ToArray();
            // At least one decoder must be selected; with none, decoders[0] throws
            // IndexOutOfRangeException. The limits end up as the smallest minimum and the largest
            // maximum among the decoders.
            this.minDataLength = this.decoders[0].MinimumDataLength();
            this.maxDataLength = this.decoders[0].MaximumDataLength();
            for (int i = 1; i < this.decoders.Length; i++)
            {
                if (this.decoders[i].MinimumDataLength() < this.minDataLength)
                {
                    this.minDataLength = this.decoders[i].MinimumDataLength();
                }
                if (this.decoders[i].MaximumDataLength() > this.maxDataLength)
                {
                    this.maxDataLength = this.decoders[i].MaximumDataLength();
                }
            }
            // Bar counts are 2n - 1. Example: a minimum length of 10 gives 19 bars, and
            // _minLineLength becomes 19 / 2 = 9 with integer division.
            this.minBarCount = this.minDataLength * 2 - 1;
            this.maxBarCount = this.maxDataLength * 2 - 1;
            this._minLineLength = this.minBarCount / 2;
        }
        #endregion Constructors
        #region Properties (1)

        internal override bool IsComposite
        {
            get { return true; }
        }
        #endregion Properties
    }
}
