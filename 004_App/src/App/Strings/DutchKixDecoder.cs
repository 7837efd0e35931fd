using System;
using System.Collections.Generic;

using Vintasoft.Barcode;
using Vintasoft.Barcode.BarcodeInfo;

namespace App.Strings
{
    /// <summary>
    /// Decodes four-state bars, 4 bars per symbol, into a text string.
    /// </summary>
    class DutchKixDecoder : SymbologyBase
    {
        const int stepW = 4;
        /// <summary>
        /// Fewer than 6 symbols rejects the bar data.
        /// </summary>
        const int d2Of5 = 6;
        const int height = 41;

        // map barcode patterns to symbols
        // bit mask is key, result - value
        static Dictionary<int, char> hash;
        // Inversed hash, bit masks - values, result - keys
        static Dictionary<char, int> hashRev;
        // Inversed hash, bit masks - values, result - and letters (for debug)
        static Dictionary<int, char> hashRevL;

        static DutchKixDecoder()
        {
            hash = new Dictionary<int, char>(37);
            
            // Keys are 8 decimal digits of bits, with the 4 top bits then the 4 bottom bits. The
            // leading 0s vanish as C# decimal literals, matching GetSymbolValue.
            hash.Add(00110011, '0');
            hash.Add(00110101, '1');
            hash.Add(00110110, '2');
            hash.Add(00111001, '3');
            hash.Add(00111010, '4');
            hash.Add(00111100, '5');
            hash.Add(01010011, '6');
            hash.Add(01010101, '7');
            hash.Add(01010110, '8');
            hash.Add(01011001, '9');
            hash.Add(01011010, 'A');
            hash.Add(01011100, 'B');
            hash.Add(01100011, 'C');
            hash.Add(01100101, 'D');
            hash.Add(01100110, 'E');
            hash.Add(01101001, 'F');
            hash.Add(01101010, 'G');
            hash.Add(01101100, 'H');
            hash.Add(10010011, 'I');
            hash.Add(10010101, 'J');
            hash.Add(10010110, 'K');
            hash.Add(10011001, 'L');
            hash.Add(10011010, 'M');
            hash.Add(10011100, 'N');
            hash.Add(10100011, 'O');
            hash.Add(10100101, 'P');
            hash.Add(10100110, 'Q');
            hash.Add(10101001, 'R');
            hash.Add(10101010, 'S');
            hash.Add(10101100, 'T');
            hash.Add(11000011, 'U');
            hash.Add(11000101, 'V');
            hash.Add(11000110, 'W');
            hash.Add(11001001, 'X');
            hash.Add(11001010, 'Y');
            hash.Add(11001100, 'Z');

            hashRev = SystemHelper.Invert<int, char>(hash);


            hashRevL = new Dictionary<int, char>(37);
            hashRevL.Add(0x00, 'Z');
            hashRevL.Add(0x01, 'U');
            hashRevL.Add(0x02, 'V');
            hashRevL.Add(0x03, 'W');
            hashRevL.Add(0x04, 'X');
            hashRevL.Add(0x05, 'Y');
            hashRevL.Add(0x0A, '5');
            hashRevL.Add(0x0B, '0');
            hashRevL.Add(0x0C, '1');
            hashRevL.Add(0x0D, '2');
            hashRevL.Add(0x0E, '3');
            hashRevL.Add(0x0F, '4');
            hashRevL.Add(0x14, 'B');
            hashRevL.Add(0x15, '6');
            hashRevL.Add(0x16, '7');
            hashRevL.Add(0x17, '8');
            hashRevL.Add(0x18, '9');
            hashRevL.Add(0x19, 'A');
            hashRevL.Add(0x1E, 'H');
            hashRevL.Add(0x1F, 'C');
            hashRevL.Add(0x20, 'D');
            hashRevL.Add(0x21, 'E');
            hashRevL.Add(0x22, 'F');
            hashRevL.Add(0x23, 'G');
            hashRevL.Add(0x28, 'N');
            hashRevL.Add(0x29, 'I');
            hashRevL.Add(0x2A, 'J');
            hashRevL.Add(0x2B, 'K');
            hashRevL.Add(0x2C, 'L');
            hashRevL.Add(0x2D, 'M');
            hashRevL.Add(0x32, 'T');
            hashRevL.Add(0x33, 'O');
            hashRevL.Add(0x34, 'P');
            hashRevL.Add(0x35, 'Q');
            hashRevL.Add(0x36, 'R');
            hashRevL.Add(0x37, 'S');
        }

        /// <summary>
        /// Returns type of barcode, that can be recognized by this decoder.
        /// </summary>
        /// 
        /// <value>Type of barcode, that can be recognized by this decoder.</value>
        /// 
        internal override BarcodeType SymbologyType
        {
            get
            {
                return BarcodeType.DutchKIX;
            }
        }

        /// <summary>
        /// Gets the minimum data length.
        /// </summary>
        /// <value>The minimum data length.</value>
        internal override int MinimumDataLength
        {
            get
            {
                return 16;
            }
        }

        /// <summary>
        /// Gets the maximum data length.
        /// </summary>
        /// <value>The maximum data length.</value>
        internal override int MaximumDataLength
        {
            get
            {
                // 41 symbols of 4 bars is 164 bars.
                return height * stepW;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the barcode has a check digit.
        /// </summary>
        /// <value>Always true.</value>
        internal override bool HasCheckDigit
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Converts bool data array to decimal representation.
        /// </summary>
        /// <param name="data">bool data array.</param>
        /// <param name="loc">Index of the symbol in the data array.</param>
        /// <returns>Converted data in decimal format from the corresponding index in bool array.</returns>
        static int GetSymbolValue(bool[] data, int loc)
        {
            // Symbol loc starts at bar loc * 4 in the top row.
            int val = loc * stepW;
            int value = 0;
            for (int i = 0; i < stepW * 2; i++)
            {
                value *= 10;
                if (data[val + i])
                {
                    value++;
                }
                // After 4 top bits, jumps to the same columns in the bottom row.
                if (i == stepW - 1)
                {
                    // row 2
                    val += data.Length / 2 - stepW;
                }
            }
            return value;
        }

        /// <summary>
        /// Converts bool data array to decimal representations of all symbols.
        /// </summary>
        /// <param name="data">bool data array.</param>
        /// <returns>Converted data in decimal format.</returns>
        static int[] GetSymbolValues(bool[] data)
        {
            // Bars past the last full group of 4 are ignored.
            int len = data.Length / 2 / stepW;
            int[] toRet = new int[len];
            for (int i = 0; i < len; i++)
            {
                toRet[i] = GetSymbolValue(data, i);
            }

            return toRet;
        }

        /// <summary>
        /// Returns a value indicating whether the data length is supported.
        /// </summary>
        /// <param name="pos">Length of bar data.</param>
        /// <returns>true, if the length is supported; otherwise, false.</returns>
        internal override bool IsSupportedLength(int pos)
        {
            // Only bar counts that are multiples of 4 are accepted.
            return (pos / 2 % stepW == 0);
        }

        /// <summary>
        /// Returns decoded barcode information.
        /// </summary>
        /// <param name="bdata">Bar data, top row followed by bottom row.</param>
        /// <returns>Decoded barcode information.</returns>
        internal override BarcodeInfo1D DecodeBars(bool[] bdata)
        {
            int[] tmp = GetSymbolValues(bdata);
            if (tmp.Length < d2Of5)
                return null;

            string value = "";
            int N = 0;
            for (int i = 0; i < tmp.Length; i++)
            {
                // An unknown symbol becomes '?' and is counted, so the text keeps its length.
                char tmpC = '?';
                if (hash.ContainsKey(tmp[i]))
                {
                    tmpC = hash[tmp[i]];
                }
                else
                    N++;
                value = value + tmpC;
            }
            // value to result object
            BarcodeInfo1D toRet = new BarcodeInfo1D();
            toRet.me(BarcodeType.DutchKIX);
            toRet.agd(value);

            // Any unknown symbol drops confidence to 0. Otherwise confidence is set to 101.0.
            if (N > 0)
            {
                toRet.Confidence = 0.0;
            }
            else
            {
                toRet.Confidence = 101.0;
            }

            return toRet;
        }
    }
}
