using System;
using System.Collections.Generic;
using System.Text;

using Vintasoft.Barcode;
using Vintasoft.Barcode.BarcodeInfo;

namespace App.Strings
{
    /// <summary>
    /// Australian Post barcode decoder.
    /// </summary>
    class AustralianPostDecoder : SymbologyBase
    {
        // bar count of the standard Australian Post barcode
        const int height = 37;

        // bar count of the Australian Post Reply Paid barcode
        const int heightReply = 52;

        // bar count of the Australian Post Customer Barcoding
        const int heightCustomer = 67;

        /// <summary>
        /// Bar count of the error correction block.
        /// </summary>
        const int toMin = 12;

        /// <summary>
        /// Bits of a numeric character.
        /// </summary>
        const int bitsPerDigit = 4;

        /// <summary>
        /// Bits of a bar.
        /// </summary>
        const int bitsPerBar = 2;

        /// <summary>
        /// Bits of an alpha-numeric character.
        /// </summary>
        const int bitsPerChar = 6;

        /// <summary>
        /// Start bar of the customer information.
        /// </summary>
        const int customerInfoStart = 22;

        // Table C is alpha-numeric. Each 6-bit character encodes one of 64 values
        // bit mask is key, result - value
        static Dictionary<int, char> hashC;
        // Inversed hash, bit masks - values, result - keys
        static Dictionary<char, int> hashRevC;

        // Table N is numeric. Each 4-Bit character encodes a single decimal digit (0-9)
        // bit mask is key, result - value
        static Dictionary<int, int> hashN;
        // Inversed hash for HashN, result is key, bit mask - value
        static Dictionary<int, int> hashRevN;

        // Bar states: bit mask is key, bar letter - value
        static Dictionary<int, char> hashCIT;

        // Inversed hash for HashCIT, bar letter is key, bit mask - value
        static Dictionary<char, int> hashCITRev;

        // Bar states: bit mask is key, base 4 digit - value
        static Dictionary<int, int> hashBarValue;

        /// <summary>
        /// Bit patterns are written as decimal literals of 0s and 1s. C# reads a leading 0 as
        /// decimal, so 000111 is 111, which is what GetBitValue produces when leading bits are 0.
        /// </summary>
        static AustralianPostDecoder()
        {
            // 64 symbols
            hashC = new Dictionary<int, char>(64);

            hashC.Add(111111, 'A');
            hashC.Add(111110, 'B');
            hashC.Add(110111, 'C');
            hashC.Add(111101, 'D');
            hashC.Add(111100, 'E');
            hashC.Add(110101, 'F');
            hashC.Add(101111, 'G');
            hashC.Add(101110, 'H');
            hashC.Add(100111, 'I');
            hashC.Add(111011, 'J');
            hashC.Add(111010, 'K');
            hashC.Add(110011, 'L');
            hashC.Add(111001, 'M');
            hashC.Add(111000, 'N');
            hashC.Add(110001, 'O');
            hashC.Add(101011, 'P');
            hashC.Add(101010, 'Q');
            hashC.Add(100011, 'R');

            hashC.Add(011111, 'S');
            hashC.Add(011110, 'T');
            hashC.Add(010111, 'U');
            hashC.Add(011101, 'V');
            hashC.Add(011100, 'W');
            hashC.Add(010101, 'X');
            hashC.Add(001111, 'Y');
            hashC.Add(001110, 'Z');
            hashC.Add(000111, '0');
            hashC.Add(011011, '1');
            hashC.Add(011010, '2');
            hashC.Add(010011, '3');
            hashC.Add(011001, '4');
            hashC.Add(011000, '5');
            hashC.Add(010001, '6');
            hashC.Add(001011, '7');
            hashC.Add(001010, '8');
            hashC.Add(000011, '9');

            hashC.Add(110110, ' ');
            hashC.Add(110100, '#');
            hashC.Add(100110, 'a');
            hashC.Add(101101, 'b');
            hashC.Add(101100, 'c');
            hashC.Add(100101, 'd');
            hashC.Add(100100, 'e');
            hashC.Add(110010, 'f');
            hashC.Add(110000, 'g');
            hashC.Add(100010, 'h');
            hashC.Add(101001, 'i');
            hashC.Add(101000, 'j');
            hashC.Add(100001, 'k');
            hashC.Add(100000, 'l');
            hashC.Add(010110, 'm');
            hashC.Add(010100, 'n');
            hashC.Add(000110, 'o');
            hashC.Add(001101, 'p');
            hashC.Add(001100, 'q');

            hashC.Add(000101, 'r');
            hashC.Add(000100, 's');
            hashC.Add(010010, 't');
            hashC.Add(010000, 'u');
            hashC.Add(000010, 'v');
            hashC.Add(001001, 'w');
            hashC.Add(001000, 'x');
            hashC.Add(000001, 'y');
            hashC.Add(000000, 'z');


            // Reverse lookups require the values to be unique; a duplicate character would break
            // the inversion.
            hashRevC = SystemHelper.Invert<int, char>(hashC);


            // Table N is numeric. Each 4-Bit character encodes a single decimal digit (0-9)
            // bit mask is key, result - value

            hashN = new Dictionary<int, int>(10);
            hashN.Add(1111, 0);
            hashN.Add(1110, 1);
            hashN.Add(1011, 2);
            hashN.Add(1101, 3);
            hashN.Add(1100, 4);
            hashN.Add(1001, 5);
            hashN.Add(0111, 6);
            hashN.Add(0110, 7);
            hashN.Add(0011, 8);
            hashN.Add(0101, 9);

            hashRevN = SystemHelper.Invert<int, int>(hashN);


            // 4 symbols
            hashCIT = new Dictionary<int, char>(4);
            // One bar, as top bit then bottom bit, mapped to a bar letter.
            hashCIT.Add(11, 'F');
            hashCIT.Add(10, 'A');
            hashCIT.Add(01, 'D');
            hashCIT.Add(00, 'T');

            hashCITRev = SystemHelper.Invert<int, char>(hashCIT);


            hashBarValue = new Dictionary<int, int>(4);
            // The same bar states as base-4 digits, used for check symbols and data.
            hashBarValue.Add(11, 0);
            hashBarValue.Add(10, 1);
            hashBarValue.Add(01, 2);
            hashBarValue.Add(00, 3);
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
                return BarcodeType.AustralianPost;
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
                return 20;
            }
        }

        /// <summary>
        /// Gets the maximum data length.
        /// </summary>
        /// <value>The maximum Australian post barcode height.</value>
        internal override int MaximumDataLength
        {
            get
            {
                return heightCustomer;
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
        /// Returns a value indicating whether the format control code is valid.
        /// </summary>
        private static bool IsValidFormatCode(int form)
        {
            switch (form)
            {
                // Only these two-digit format codes are accepted; anything else rejects the whole
                // barcode.
                case 11:
                case 44:
                case 45:
                case 59:
                case 62:
                case 87:
                case 92:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Converts bool data array to decimal representation.
        /// </summary>
        /// <param name="data">bool data array.</param>
        /// <param name="loc">Index in the data array where decimal value lies.</param>
        /// <param name="len">Count of bits used for decimal representation.</param>
        /// <returns>Converted data in decimal format from the corresponding index in bool array.</returns>
        private static int GetBitValue(bool[] data, int loc, int len)
        {
            // Builds a decimal number whose digits are bits. The first len/2 bits come from the
            // top row, and the rest from the same columns in the bottom row. For len 4, top 1,0
            // and bottom 1,1 give 1011.
            int value = 0;
            for (int i = 0; i < len; i++)
            {
                value *= 10;
                if (data[loc + i])
                {
                    value++;
                }
                // data is the top row followed by the bottom row, so this jumps back to the
                // starting column in the second half.
                if (i == len / 2 - 1)
                {
                    // row 2
                    loc += data.Length / 2 - len / 2;
                }
            }
            return value;
        }

        /// <summary>
        /// Converts three bars to a number of three base 4 digits.
        /// </summary>
        /// <param name="data">bool data array.</param>
        /// <param name="loc">Index in the data array where decimal value lies.</param>
        /// <returns>Converted data in decimal format.</returns>
        private static int GetBarValue(bool[] data, int loc)
        {
            // Three base-4 digits are packed as decimal digits for ParseIntInBase. Bars worth 1,
            // 2, 3 give 123, which is 27 in base 4.
            return hashBarValue[GetBitValue(data, loc, bitsPerBar)] * 100 +
                   hashBarValue[GetBitValue(data, loc + 1, bitsPerBar)] * 10 +
                   hashBarValue[GetBitValue(data, loc + 2, bitsPerBar)];
        }

        /// <summary>
        /// Returns a value indicating whether the data has the same symmetrical start bars in row 1
        /// and finish bars in row 2.
        /// </summary>
        private static bool HasStartStopBars(bool[] bdata)
        {
            int halfLen = bdata.Length / 2;
            // Fixed start and stop bar states in both rows. Anything else returns null before
            // decoding.
            return ((bdata[0])
                    && (!bdata[1])
                    && (bdata[halfLen - 2])
                    && (!bdata[halfLen - 1])
                    && (!bdata[halfLen])
                    && (!bdata[halfLen + 1])
                    && (!bdata[bdata.Length - 2])
                    && (!bdata[bdata.Length - 1]));
        }

        /// <summary>
        /// Returns decoded barcode information.
        /// </summary>
        /// <param name="bdata">Bar data, top row followed by bottom row.</param>
        /// <returns>Decoded barcode information.</returns>
        internal override BarcodeInfo1D DecodeBars(bool[] bdata)
        {
            // bdata.Length is twice the bar count; IsSupportedLength restricts it to 74, 104 or
            // 134.
            if (!HasStartStopBars(bdata))
                return null;

            AustralianPostInfo barcodeInfoND = new AustralianPostInfo();
            // Format Control Code
            int value = 0;
            // first digit
            int acc = GetBitValue(bdata, 2, bitsPerDigit);
            // The two format-code digits take 2 bars each, at bars 2-3 and 4-5.
            if (hashN.ContainsKey(acc))
            {
                value = hashN[acc] * 10;
            }
            else
            {
                return null;
            }
            // second digit
            acc = GetBitValue(bdata, 4, bitsPerDigit);
            if (hashN.ContainsKey(acc))
            {
                value += hashN[acc];
            }
            else
            {
                return null;
            }
            // Check for N within limits
            if (!IsValidFormatCode(value))
                return null;

            barcodeInfoND._header = value.ToString();

            // Delivery Point Identification (DPID)
            // result to string with eight decimal digits
            StringBuilder tmp = new StringBuilder();
            // The delivery point ID has eight digits of 2 bars each, starting at bar 6 and ending
            // at bar 21.
            for (int i = 0; i < 8; i++)
            {
                acc = GetBitValue(bdata, 6 + i * 2, bitsPerDigit);
                if (!hashN.ContainsKey(acc)) // if number isn't valid
                {
                    return null;
                }
                tmp.Append(hashN[acc]);
            }
            barcodeInfoND._deliveryPointID = tmp.ToString();

            // Customer Information
            // only if...
            // Custom Customer Information Decoding is needed AND
            // data length != default size of data
            int i1;
            // The 37-bar form has no customer field. For other lengths the field is decoded only
            // if the option asks for a table.
            if (awo.AustralianPostCustomerInfoFormat != AustralianPostCustomerInfoFormat.None &&
                (bdata.Length / 2) != height)
            {
                tmp = new StringBuilder();
                // short data - 16 bars, full data - 31 bars
                int cc = (bdata.Length / 2 == heightReply ? 16 : 31);
                switch (awo.AustralianPostCustomerInfoFormat)
                {
                    case AustralianPostCustomerInfoFormat.Custom:
                        // Each bar gives one letter, so no value can be rejected here.
                        for (i1 = 0; i1 < cc; i1++) // 31\16
                        {
                            acc = GetBitValue(bdata, customerInfoStart + i1, bitsPerBar);
                            tmp.Append(hashCIT[acc]);
                        }
                        break;
                    case AustralianPostCustomerInfoFormat.TableN:
                        // An unknown all-zero column is skipped. Any other unknown pattern rejects
                        // the barcode.
                        for (i1 = 0; i1 < cc / 2; i1++) // 15\8
                        {
                            acc = GetBitValue(bdata, customerInfoStart + i1 * 2, bitsPerDigit);
                            if (hashN.ContainsKey(acc))
                            {
                                tmp.Append(hashN[acc]);
                            }
                            else if (acc != 0) // not an empty column
                            {
                                return null;
                            }
                        }
                        break;
                    case AustralianPostCustomerInfoFormat.TableC:
                        // Three bars per character, so 31 bars give 10 characters and 16 give 5.
                        for (int j = 0; j < cc / 3; j++) // 10\5
                        {
                            acc = GetBitValue(bdata, customerInfoStart + j * 3, bitsPerChar);
                            if (hashC.ContainsKey(acc))
                            {
                                tmp.Append(hashC[acc]);
                            }
                            else if (acc != 0) // not an empty column
                            {
                                return null;
                            }
                        }
                        break;
                }
                barcodeInfoND._customerInfo = tmp.ToString();
            }


            //Barcode type   Data area length
            //Length             (N bits)    (4-State half Bits)   (Dark Bar/ Tall Bar)
            //Default             32          16                    15
            //Short               32          16                    15
            //Full                62          31                    30

            // checksum check
            int datalen = (bdata.Length / 2 - 4) / 3; // 104/3 = 34
            // Data symbols read for the check. For 37 bars: (37 - 4) / 3 = 11, minus 4 = 7 symbols
            // over bars 2..22.
            int barslen = datalen - 4; // 30
            // The check block is 4 symbols of 3 bars, just before the 2 stop bars. For 37 bars it
            // starts at bar 23.
            int argblockshift = bdata.Length / 2 - 2 - toMin;

            int[] argb = new int[4];
            for (i1 = 0; i1 < 4; i1++)
            {
                acc = GetBarValue(bdata, argblockshift + i1 * 3);
                argb[i1] = GeometryHelper.ParseIntInBase(acc.ToString(), 4);
            }

            // Clears the check bars in both rows of the caller's array. The caller sees bdata
            // changed after this call.
            for (i1 = 0; i1 < toMin; i1++)
            {
                bdata[argblockshift + i1] = false;
                bdata[bdata.Length / 2 + argblockshift + i1] = false;
            }

            int[] data = new int[barslen];
            for (i1 = 0; i1 < data.Length; i1++)
            {
                acc = GetBarValue(bdata, 2 + i1 * 3); // + offset
                data[i1] = GeometryHelper.ParseIntInBase(acc.ToString(), 4);
            }

            // Check words recomputed from the data symbols must match all 4 read from the symbol.
            int[] correctARGB = CheckWordCalculator.ave(data);
            bool damaged = false;
            for (int n = 0; n < 4; n++)
            {
                if (correctARGB[n] != argb[n])
                {
                    damaged = true;
                    break;
                }
            }
            // A check mismatch still returns the decoded text, with confidence 0.
            barcodeInfoND.Confidence = damaged ? 0 : 100;
            return barcodeInfoND;
        }

        /// <summary>
        /// Returns a value indicating whether the data length is supported.
        /// </summary>
        /// <param name="length">Length of bar data.</param>
        /// <returns>true, if the length is supported; otherwise, false.</returns>
        internal override bool IsSupportedLength(int length)
        {
            switch (length)
            {
                // Both rows are counted, so the lengths are twice 37, 52 and 67 bars.
                case height * 2:
                case heightReply * 2:
                case heightCustomer * 2:
                    return true;
            }
            return false;
        }
    }
}
