/*
 * Decodes bar sequences for its Planet and Postnet subclasses, which supply the digit tables.
 * DecodeBars skips one bar at each end and reads five bars per digit through CodeTable. It accepts
 * the result only when every pattern is known and the digit sum is a multiple of ten.
 */
using System.Collections.Generic;
using Vintasoft.Barcode.BarcodeInfo;

namespace App.Strings
{
    abstract class PostalSymbologyBase : SymbologyBase
    {
        const int Epsilon = 5;
        const int BarWidth = 41;

        internal Dictionary<int, int> CodeTable;
        internal Dictionary<int, int> ReverseCodeTable;

        [System.Runtime.CompilerServices.SpecialName]
        internal override int GetMinimumLength()
        {
            return 20;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal override int GetSymbologyCode()
        {
            return 207;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal override bool UsesExtendedEncoding()
        {
            return false;
        }

        internal override Vintasoft.Barcode.BarcodeInfo.BarcodeInfo1D DecodeBars(bool[] bars)
        {
            // For 52 bars this gives (52 - 2) / 5 = 10 symbols; fewer than 5 symbols rejects the
            // input.
            int symbolCount = (bars.Length - 2) / 5;
            if (symbolCount < 5)
                return null;

            int errorCount = 0;
            int sum = 0;
            string value = "";
            for (int i = 0; i < symbolCount; i++)
            {
                int code = GeometryHelper.ParseBitsAt(1 + i * 5, 5, bars);

                int digit = -1;
                // An unknown pattern raises errorCount and puts placeholder text into value, so
                // one bad symbol makes the method return null.
                if (CodeTable.ContainsKey(code))
                    digit = CodeTable[code];
                else
                    errorCount++;

                if (digit >= 0)
                {
                    sum += digit;
                    value += digit.ToString();
                }
                else
                    value += BlobTextReader.ReadText338();
            }

            // The last digit was already added to sum, so dropping it from value does not change
            // validation.
            if (awo().RemovePostnetPlanetCheckSum)
                value = value.Substring(0, value.Length - 1);

            if (errorCount == 0 && sum % 10 == 0)
            {
                Vintasoft.Barcode.BarcodeInfo.BarcodeInfo1D info = new Vintasoft.Barcode.BarcodeInfo.BarcodeInfo1D();
                info.agd(value);
                info.Confidence = 100.0;
                info.me(GetBarcodeType());
                return info;
            }
            else
                return null;
        }

        /// <summary>
        /// Matches what DecodeBars expects: two end bars plus whole five-bar symbols, so 32 is
        /// valid and 33 is not.
        /// </summary>
        internal override bool IsValidBarCount(int barCount)
        {
            return (barCount - 2) % 5 == 0;
        }
    }
}
