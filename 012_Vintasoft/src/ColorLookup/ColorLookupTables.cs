/*
 * Builds two static gamma tables once, in the static constructor. EncodeGamma maps a linear level
 * 0–8192 to a 16-bit value: a straight line for the first 25 entries, then a 1/2.4 power curve,
 * with 8192 giving 65535. DecodeGamma maps a 16-bit value 0–65535 back to 0–8192, as a straight
 * line below 2571 and a 2.4 power curve above. Inputs outside these ranges throw
 * IndexOutOfRangeException.
 */
using System;

namespace ColorLookup {
	internal class ColorLookupTables {
		private const double MaxValue = 65535;

		private const double LinearEncodeFactor = 846712.2;

		private const double EncodeFactor = 69139.425;

		private const double EncodeOffset = 3604.425;

		private const double InverseGamma = 0.4166666666666667;

		private const double TableStep = 0.0001220703125;

		private const double LinearDecodeFactor = 0.009675097276264592;

		private const double DecodeFactor = 1.4463528192309108E-05;

		private const double DecodeOffset = 0.05213270142180095;

		private const double ByteToUnit = 0.00392156862745098;

		private const double BlueWeightByte = 0.0002827450980392157;

		private const double GreenWeightByte = 0.0028054901960784316;

		private const double RedWeightByte = 0.0008333333333333333;

		private const double WordToUnit = 1.5259021896696422E-05;

		private const double RedWeightWord = 3.2425421530479897E-06;

		private const double GreenWeightWord = 1.091630426489662E-05;

		private const double BlueWeightWord = 1.1001754787518119E-06;

		private static ushort[] encodeTable;
		private static ushort[] decodeTable;

		static ColorLookupTables() {
			encodeTable = new ushort[8193];
			// Starts at entry 25's linear value, 25 / 8192, and advances by 1/8192 per entry.
			double linearValue = 0.0030517578125;
			int i;
			for (i = 0; i < 25; i++) {
				// Example: entry 10 is round(1033.58) = 1034.
				encodeTable[i] = (ushort)Math.Round(103.3584228515625 * i);
			}
			for (int j = 25; j < 8192; j++) {
				encodeTable[j] = (ushort)Math.Round(69139.425 * Math.Pow(linearValue, 0.4166666666666667) - 3604.425);
				linearValue += 0.0001220703125;
			}
			encodeTable[8192] = ushort.MaxValue;
			decodeTable = new ushort[256 * 256];
			int k;
			for (k = 0; k < 2571; k++) {
				decodeTable[k] = (ushort)Math.Round(0.009675097276264592 * k);
			}
			for (k = 2571; k < 65536; k++) {
				decodeTable[k] = (ushort)Math.Round(8192.0 * Math.Pow(1.4463528192309108E-05 * k + 0.05213270142180095, 2.4));
			}
		}

		internal static int DecodeGamma(int value) {
			return decodeTable[value];
		}

		internal static int EncodeGamma(int value) {
			return encodeTable[value];
		}
	}
}
