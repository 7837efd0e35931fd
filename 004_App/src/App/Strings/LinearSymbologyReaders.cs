/*
 * Sets up decoders for several one-dimensional symbologies: CODE128, interleaved and standard 2 of
 * 5, Codabar, UPC-E, Telepen, Pharmacode, PatchCode, RSS14 and RSS Limited. Several classes only
 * assign base-class fields in their constructors and build static lookup tables in static
 * constructors. These tables map element-width patterns, written as decimal digit strings, to
 * symbol values, often alongside reverse tables. The interleaved 2 of 5 reader carries the most
 * logic: ScanSymbol finds a start guard, walks ten-element codeword pairs, locates the stop
 * pattern and classifies the scan line, and ValidateChecksum and ValidateBarcodeInfo then filter
 * the results. The standard 2 of 5 reader inherits these methods and sets its own guard widths.
 * UPC-E decoding turns six digits and their parity pattern into a twelve-digit expansion and a
 * confidence score.
 */
namespace App.Strings
{
    #region Usings

    using System;
    using System.Collections.Generic;

    using Vintasoft.Barcode;

    #endregion


    /// <summary>
    /// Represents a barcode decoder for CODE128 barcodes.
    /// </summary>
    internal class Code128Reader : LinearBarcodeBase
    {

        #region Const fields

        /// <summary>
        /// Shows, that barcode is read as CODE128A.
        /// </summary>
        private enum Code128Mode
        { 
            /// <summary>
            /// Undefined.
            /// </summary>
            Undefined = 0, 

            /// <summary>
            /// CODE128A.
            /// </summary>
            ModeA = 0x65, 

            /// <summary>
            /// CODE128B.
            /// </summary>
            ModeB = 0x64, 

            /// <summary>
            /// CODE128C.
            /// </summary>
            ModeC = 0x63, 

            /// <summary>
            /// Next character from current CODE128 set will be decoded as from CODE128A set.
            /// </summary>
            ShiftToModeA = 0x1, 

            /// <summary>
            /// Next character from current CODE128 set will be decoded as from CODE128B set.
            /// </summary>
            ShiftToModeB = 0x2
        }

        /// <summary>
        /// Length of the start code.
        /// </summary>
        private const int StartCodeLength = 4;

        /// <summary>
        /// Minimal length of the code (start, final of the symbols).
        /// </summary>
        private const int MinCodeLength = 11;

        /// <summary>
        /// Each CODE128 data symbol has six elements, which is why every ordinary key in
        /// DecodingTable has six digits.
        /// </summary>
        private const int SymbolLength = 6;

        /// <summary>
        /// Minimum length of the barcode.
        /// </summary>
        private const int MinBarcodeLength = 0xd;

        /// <summary>
        /// Matches the three entries of StartCodes and of StartPatterns, one per code set A, B and
        /// C.
        /// </summary>
        private const int StartCodeCount = 3;

        /// <summary>
        /// Start code to decode from character set C.
        /// </summary>
        private const int StartCodeSetC = 0x69;

        /// <summary>
        /// CODE128A start code.
        /// </summary>
        private const int StartCodeA = 0x67;

        /// <summary>
        /// CODE128B start code.
        /// </summary>
        private const int StartCodeB = 0x68;

        /// <summary>
        /// CODE128C start code.
        /// </summary>
        private const int StartCodeC = 0x69;

        /// <summary>
        /// Stop code.
        /// </summary>
        private const int StopCode = 0x6a;

        /// <summary>
        /// FNC1 function code.
        /// </summary>
        private const int Fnc1Code = 0x66;

        /// <summary>
        /// FNC2 function code.
        /// </summary>
        private const int Fnc2Code = 0x61;

        /// <summary>
        /// FNC3 function code.
        /// </summary>
        private const int Fnc3Code = 0x60;

        /// <summary>
        /// FNC4 function code.
        /// </summary>
        private const int Fnc4Code = 0x65;

        /// <summary>
        /// Switch to the CODE128B encodation.
        /// </summary>
        private const int CodeBSwitch = 0x64;

        /// <summary>
        /// Same count as SymbolLength; the stop symbol is the one exception, with StopCodeLength
        /// elements.
        /// </summary>
        private const int SymbolElementCount = 6;

        /// <summary>
        /// Length of the stop code.
        /// </summary>
        private const int StopCodeLength = 7;
        #endregion


        #region Static fields

        /// <summary>
        /// Start symbol of CODE128 barcode.
        /// </summary>
        private static int[] StartCodes = new int[]{
            // CODE128A
            0x67, 
            // CODE128B
            0x68, 
            // CODE128C
            0x69};

        /// <summary>
        /// Element widths of the start symbols.
        /// </summary>
        private static int[][] StartPatterns = new int[][]{
            new int[]{
            2,1,1,4,1,2}, 
            new int[]{
            2,1,1,2,1,4}, 
            new int[]{
            2,1,1,2,3,2}};

        /// <summary>
        /// Stop code for CODE128: encodes 7 numbers. 
        /// </summary>
        private static int[] StopPattern = new int[]{
        2,3,3,1,1,1,2};

        /// <summary>
        /// CODE128 decoding dictionary.
        /// </summary>
        private static Dictionary<int, int> DecodingTable;

        /// <summary>
        /// Reverse CODE128 decoding dictionary.
        /// </summary>
        private static Dictionary<int, int> ReverseDecodingTable;

        /// <summary>
        /// Dictionaries for symbols, that can be encoded in CODE128A, CODE128B or CODE128C.
        /// </summary>
        private static Dictionary<int, Object>[] CodeSetTables;

        /// <summary>
        /// Reverse dictionaries for symbols, that can be encoded in 
        /// CODE128A, CODE128B or CODE128C.
        /// </summary>
        private static Dictionary<object, int>[] ReverseCodeSetTables;
        #endregion


        #region Constructors

        /// <summary>
        /// Creates a new instance of the class.
        /// </summary>
        internal Code128Reader()
            : base(BarcodeType.Code128)
        {
            RowCount = 1;
            // Eleven modules per data symbol: the digits of every six-digit DecodingTable key add
            // up to 11, e.g. 2+1+2+2+2+2 for 212222.
            ModuleCount = 11;
            EndIndex = 6;
            DataLength = 0;
            MaxValue = MinValue = 4;
            // Called only after all the fields above are assigned, so it sees this reader's
            // values.
            amr();
            // Thirteen equals MinBarcodeLength (0xd) and the digit sum of the seven-element stop
            // pattern 2,3,3,1,1,1,2.
            _minLineLength = 13;
        }

        /// <summary>
        /// Runs once before the type is first used, filling the width-to-codeword table, its
        /// inverse, and the per-code-set tables that turn a codeword into a character, a function
        /// name or a Code128Mode value.
        /// </summary>
        static Code128Reader()
        {
            DecodingTable = new Dictionary<int, int>(103);
            // Keys are element widths written as decimal digits: 212222 means widths 2,1,2,2,2,2
            // and decodes to codeword 0. Codewords 103 to 105 are the start symbols, and their
            // keys match StartPatterns; for example, 211412 is the pattern {2,1,1,4,1,2} for
            // StartCodeA.
            DecodingTable.Add(212222, 0);
            DecodingTable.Add(222122, 1);
            DecodingTable.Add(222221, 2);
            DecodingTable.Add(121223, 3);
            DecodingTable.Add(121322, 4);
            DecodingTable.Add(131222, 5);
            DecodingTable.Add(122213, 6);
            DecodingTable.Add(122312, 7);
            DecodingTable.Add(132212, 8);
            DecodingTable.Add(221213, 9);
            DecodingTable.Add(221312, 10);
            DecodingTable.Add(231212, 11);
            DecodingTable.Add(112232, 12);
            DecodingTable.Add(122132, 13);
            DecodingTable.Add(122231, 14);
            DecodingTable.Add(113222, 15);
            DecodingTable.Add(123122, 16);
            DecodingTable.Add(123221, 17);
            DecodingTable.Add(223211, 18);
            DecodingTable.Add(221132, 19);
            DecodingTable.Add(221231, 20);
            DecodingTable.Add(213212, 21);
            DecodingTable.Add(223112, 22);
            DecodingTable.Add(312131, 23);
            DecodingTable.Add(311222, 24);
            DecodingTable.Add(321122, 25);
            DecodingTable.Add(321221, 26);
            DecodingTable.Add(312212, 27);
            DecodingTable.Add(322112, 28);
            DecodingTable.Add(322211, 29);
            DecodingTable.Add(212123, 30);
            DecodingTable.Add(212321, 31);
            DecodingTable.Add(232121, 32);
            DecodingTable.Add(111323, 33);
            DecodingTable.Add(131123, 34);
            DecodingTable.Add(131321, 35);
            DecodingTable.Add(112313, 36);
            DecodingTable.Add(132113, 37);
            DecodingTable.Add(132311, 38);
            DecodingTable.Add(211313, 39);
            DecodingTable.Add(231113, 40);
            DecodingTable.Add(231311, 41);
            DecodingTable.Add(112133, 42);
            DecodingTable.Add(112331, 43);
            DecodingTable.Add(132131, 44);
            DecodingTable.Add(113123, 45);
            DecodingTable.Add(113321, 46);
            DecodingTable.Add(133121, 47);
            DecodingTable.Add(313121, 48);
            DecodingTable.Add(211331, 49);
            DecodingTable.Add(231131, 50);
            DecodingTable.Add(213113, 51);
            DecodingTable.Add(213311, 52);
            DecodingTable.Add(213131, 53);
            DecodingTable.Add(311123, 54);
            DecodingTable.Add(311321, 55);
            DecodingTable.Add(331121, 56);
            DecodingTable.Add(312113, 57);
            DecodingTable.Add(312311, 58);
            DecodingTable.Add(332111, 59);
            DecodingTable.Add(314111, 60);
            DecodingTable.Add(221411, 61);
            DecodingTable.Add(431111, 62);
            DecodingTable.Add(111224, 63);
            DecodingTable.Add(111422, 64);
            DecodingTable.Add(121124, 65);
            DecodingTable.Add(121421, 66);
            DecodingTable.Add(141122, 67);
            DecodingTable.Add(141221, 68);
            DecodingTable.Add(112214, 69);
            DecodingTable.Add(112412, 70);
            DecodingTable.Add(122114, 71);
            DecodingTable.Add(122411, 72);
            DecodingTable.Add(142112, 73);
            DecodingTable.Add(142211, 74);
            DecodingTable.Add(241211, 75);
            DecodingTable.Add(221114, 76);
            DecodingTable.Add(413111, 77);
            DecodingTable.Add(241112, 78);
            DecodingTable.Add(134111, 79);
            DecodingTable.Add(111242, 80);
            DecodingTable.Add(121142, 81);
            DecodingTable.Add(121241, 82);
            DecodingTable.Add(114212, 83);
            DecodingTable.Add(124112, 84);
            DecodingTable.Add(124211, 85);
            DecodingTable.Add(411212, 86);
            DecodingTable.Add(421112, 87);
            DecodingTable.Add(421211, 88);
            DecodingTable.Add(212141, 89);
            DecodingTable.Add(214121, 90);
            DecodingTable.Add(412121, 91);
            DecodingTable.Add(111143, 92);
            DecodingTable.Add(111341, 93);
            DecodingTable.Add(131141, 94);
            DecodingTable.Add(114113, 95);
            DecodingTable.Add(114311, 96);
            DecodingTable.Add(411113, 97);
            DecodingTable.Add(411311, 98);
            DecodingTable.Add(113141, 99);
            DecodingTable.Add(114131, 100);
            DecodingTable.Add(311141, 101);
            DecodingTable.Add(411131, 102);
            DecodingTable.Add(211412, 103);
            DecodingTable.Add(211214, 104);
            DecodingTable.Add(211232, 105);
            // The stop symbol alone has seven elements, so its key has seven digits, the same
            // widths as StopPattern.
            DecodingTable.Add(2331112, 106);
            // Lets a codeword value be turned back into its width key.
            ReverseDecodingTable = SystemHelper.Invert(DecodingTable);
            #region Code 128 decoding dictionaries

            // Indexes 0, 1 and 2 hold code sets A, B and C. A codeword's meaning depends on the
            // table it is looked up in: codeword 100 switches to ModeB in sets A and C but is FNC4
            // in set B.
            CodeSetTables = new Dictionary<int, object>[3];
            // 128A.
            CodeSetTables[0] = new Dictionary<int, object>();
            // 128B.
            CodeSetTables[1] = new Dictionary<int, object>();
            // 128C.
            CodeSetTables[2] = new Dictionary<int, object>();

            Dictionary<int, object> dict;

            #region Code 128A

            dict = CodeSetTables[0];
            // Codewords 0 to 63 pass 32 to 95 to eiu; codeword 33, for instance, passes 65.
            for (int codeword = 0; codeword <= 0x3f; codeword++)
                dict.Add(codeword, LinearBarcodeBase.eiu(32 + codeword));

            // Codewords 64 to 95 pass 0 to 31 to eiu, so codeword 64 passes 0 and codeword 95
            // passes 31.
            for (int codeword = 0x40; codeword <= 0x5f; codeword++)
                dict.Add(codeword, LinearBarcodeBase.eiu(0 + codeword - 0x40));

            // Codewords 96 to 102 carry a function name, a one-symbol shift or a set switch
            // instead of data. Each Code128Mode value equals the codeword that switches to it,
            // e.g. ModeC is 0x63 and ModeB is 100.
            dict.Add(0x60, BarcodeInfo.NonDataFlags.Fnc3.Name);
            dict.Add(0x61, BarcodeInfo.NonDataFlags.Fnc2.Name);
            dict.Add(0x62, Code128Mode.ShiftToModeB);
            dict.Add(0x63, Code128Mode.ModeC);
            dict.Add(100, Code128Mode.ModeB);
            dict.Add(0x65, BarcodeInfo.NonDataFlags.Fnc4.Name);
            dict.Add(0x66, BarcodeInfo.NonDataFlags.Fnc1.Name);

            #endregion

            #region Code 128B

            dict = CodeSetTables[1];
            // Set B gives all codewords 0 to 95 the offset 32, so codeword 65 passes 97 to eiu
            // where set A would pass 1.
            for (int codeword = 0; codeword <= 0x5f; codeword++)
                dict.Add(codeword, LinearBarcodeBase.eiu(32 + codeword));

            dict.Add(0x60, BarcodeInfo.NonDataFlags.Fnc3.Name);
            dict.Add(0x61, BarcodeInfo.NonDataFlags.Fnc2.Name);
            // In set B the roles of 100 and 101 are swapped relative to set A: here 100 is FNC4
            // and 101 switches to ModeA.
            dict.Add(0x62, Code128Mode.ShiftToModeA);
            dict.Add(0x63, Code128Mode.ModeC);
            dict.Add(100, BarcodeInfo.NonDataFlags.Fnc4.Name);
            dict.Add(0x65, Code128Mode.ModeA);
            dict.Add(0x66, BarcodeInfo.NonDataFlags.Fnc1.Name);

            #endregion

            #region Code 128C

            dict = CodeSetTables[2];
            // Codewords 0 to 9 are the string from BlobTextReader.Ҳ() followed by the digit;
            // Interleaved2of5Reader.FormatValue uses the same prefix for pair values below 10.
            for (int codeword = 0; codeword <= 9; codeword++)
                dict.Add(codeword, BlobTextReader.Ҳ() + codeword.ToString());

            // From 10 up to 99 (0x63), the codeword's decimal form is the text, so codeword 47
            // gives "47".
            for (int codeword = 10; codeword <= 0x63; codeword++)
                dict.Add(codeword, codeword.ToString());

            // Set C has no FNC2, FNC3, FNC4 or shift entries, only switches to B and A and FNC1.
            dict.Add(100, Code128Mode.ModeB);
            dict.Add(0x65, Code128Mode.ModeA);
            dict.Add(0x66, BarcodeInfo.NonDataFlags.Fnc1.Name);

            #endregion

            #region Reverse dictionary

            ReverseCodeSetTables = new Dictionary<object, int>[3];
            ReverseCodeSetTables[0] = new Dictionary<object, int>();
            ReverseCodeSetTables[1] = new Dictionary<object, int>();
            ReverseCodeSetTables[2] = new Dictionary<object, int>();
            // Each reverse table is made from its forward table at this point, before the start
            // codewords are added below.
            for (int codeSet = 0; codeSet < 3; codeSet++)
                ReverseCodeSetTables[codeSet] = SystemHelper.Invert(CodeSetTables[codeSet]);

            #endregion

            #endregion

            // Start codewords 0x67 to 0x69 are added to all three sets, so the first symbol can be
            // looked up in whichever set is current. This happens after the inversion above, so at
            // inversion time each set held ModeA, ModeB and ModeC at most once; for example, set A
            // had ModeB only at 100, not also at 0x68.
            CodeSetTables[0].Add(0x67, Code128Mode.ModeA);
            CodeSetTables[1].Add(0x67, Code128Mode.ModeA);
            CodeSetTables[2].Add(0x67, Code128Mode.ModeA);
            CodeSetTables[0].Add(0x68, Code128Mode.ModeB);
            CodeSetTables[1].Add(0x68, Code128Mode.ModeB);
            CodeSetTables[2].Add(0x68, Code128Mode.ModeB);
            CodeSetTables[0].Add(0x69, Code128Mode.ModeC);
            CodeSetTables[1].Add(0x69, Code128Mode.ModeC);
            CodeSetTables[2].Add(0x69, Code128Mode.ModeC);

        }

        #endregion
    }


    /// <summary>
    /// Represents base class for interleaved 2 from 5 barcodes.
    /// </summary>
    internal class Interleaved2of5Reader : LinearBarcodeBase
    {

        #region Internal fields

        /// <summary>
        /// Start pattern of interleaved 2 of 5 barcode.
        /// </summary>
        internal int StartGuard;

        /// <summary>
        /// Stop pattern of interleaved 2 of 5 barcode.
        /// </summary>
        internal int StopGuard;
        #endregion


        #region Constants

        /// <summary>
        /// Each group of the symbols consists of 10 symbols.
        /// </summary>
        private const int DigitCount = 10;

        /// <summary>
        /// Length of the one codeword of interleaved 2 of 5 barcode.
        /// </summary>
        protected const int CODEWORD_LENGTH = DigitCount;

        /// <summary>
        /// Minimum length of the barcode.
        /// </summary>
        private const int MinBarcodeLength = 14;

        #endregion


        #region Static fields

        /// <summary>
        /// Interleaved 2 of 5 decoding dictionary.
        /// </summary>
        private static Dictionary<int, int> DecodingTable;

        /// <summary>
        /// Reverse interleaved 2 to 5 decoding dictionary.
        /// </summary>
        private static Dictionary<int, int> ReverseDecodingTable;
        #endregion


        #region Constructors

        /// <summary>
        /// Creates a new instance of the class.
        /// </summary>
        internal Interleaved2of5Reader(BarcodeType type)
            : base(type)
        {
            // Counters and ElementWidths hold the start and stop guard widths as arrays, four
            // narrow elements and 2,1,1; StartGuard and StopGuard hold the same widths written as
            // decimal digits.
            Counters = new int[] { 1, 1, 1, 1 };
            StartGuard = 0x457; // = 1111 
            ElementWidths = new int[] { 2, 1, 1 };
            StopGuard = 0xd3; // = 211 
            // Fourteen is the four guard elements plus one ten-element codeword pair.
            ModuleCount = MinBarcodeLength;
            EndIndex = CODEWORD_LENGTH;
            DataLength = 0;
            MaxValue = MinValue = 0x2;
            RowCount = 0;
            // Called after the fields above are set; Standard2of5Reader then reassigns them and
            // calls amr() a second time.
            amr();
            // 4 + 10 = 14, one start guard plus one codeword pair.
            _minLineLength = Counters.Length + CODEWORD_LENGTH;
        }

        /// <summary>
        /// Creates a new instance of the class.
        /// </summary>
        internal Interleaved2of5Reader()
            : this(BarcodeType.Interleaved2of5)
        {
        }

        /// <summary>
        /// Builds the table of all 100 digit pairs. Array f holds the five widths of each digit 0
        /// to 9, and each digit has exactly two wide elements.
        /// </summary>
        static Interleaved2of5Reader()
        {
            int[][] f = new int[CODEWORD_LENGTH][];
            f[0] = new int[] { 1, 1, 2, 2, 1 };
            f[1] = new int[] { 2, 1, 1, 1, 2 };
            f[2] = new int[] { 1, 2, 1, 1, 2 };
            f[3] = new int[] { 2, 2, 1, 1, 1 };
            f[4] = new int[] { 1, 1, 2, 1, 2 };
            f[5] = new int[] { 2, 1, 2, 1, 1 };
            f[6] = new int[] { 1, 2, 2, 1, 1 };
            f[7] = new int[] { 1, 1, 1, 2, 2 };
            f[8] = new int[] { 2, 1, 1, 2, 1 };
            f[9] = new int[] { 1, 2, 1, 2, 1 };
            int[][] array = f;

            #region Interleaved 2 of 5

            // Create barcode decoding ditionary.
            DecodingTable = new Dictionary<int, int>(100);
            // Digit i supplies one set of five widths and digit j the other, and their widths
            // alternate in the key, giving ten digits. For i = 0 {1,1,2,2,1} and j = 1
            // {2,1,1,1,2}, the key is 1211212112 and the value is 0 * 10 + 1 = 1, so the tens
            // digit of every value is i.
            for (int i = 0; i < CODEWORD_LENGTH; i++)
            {
                for (int j = 0; j < CODEWORD_LENGTH; j++)
                {
                    int code = 0;
                    for (int s = 0; s < 5; s++)
                    {
                        code *= CODEWORD_LENGTH;
                        code += array[i][s];
                        code *= CODEWORD_LENGTH;
                        code += array[j][s];
                    }

                    DecodingTable.Add(code, i * CODEWORD_LENGTH + j);
                }
            }
            // Lets a pair value 0 to 99 be turned back into its width key.
            ReverseDecodingTable = SystemHelper.Invert(DecodingTable);

            #endregion
        }

        #endregion


        #region Properties

        /// <summary>
        /// Length long buffers in decoded codewords
        /// </summary>
        internal override int GetMinElementCount()
        {
            // Four is the length of the start guard in Counters.
            return 4;
        }

        internal override bool HasExtendedChecksum()
        {
            return true;
        }

        #endregion


        #region Methods

        #region Static

        /// <summary>
        /// Getting of checksum
        /// </summary>
        private static int ComputeChecksum(int[] buffer, int start, int length)
        {
            // Each buffer entry is a pair value 0 to 99. For entries start to start + length - 1,
            // the tens digit goes into oddSum and the units digit into evenSum. The entry at start
            // + length adds only its tens digit, so buffer must hold length + 1 entries from
            // start.
            int oddSum = 0;
            int evenSum = 0;
            for (int index = start; index < start + length; index++)
            {
                oddSum += buffer[index] / CODEWORD_LENGTH;
                evenSum += buffer[index] % CODEWORD_LENGTH;
            }
            oddSum += buffer[start + length] / CODEWORD_LENGTH;

            // The tens digits get weight 3 and the units digits weight 1, and the result is kept
            // to 0..9. Tens sum 7 and units sum 5 give 10 - (21 + 5) % 10 = 4.
            return (CODEWORD_LENGTH - (oddSum * 3 + evenSum) % CODEWORD_LENGTH) % CODEWORD_LENGTH;
        }

        #endregion


        /// <summary>
        /// Getting of codeword length
        /// </summary>
        internal override int LookupPairValue(int code)
        {
            // Maps a ten-digit width key to its pair value 0 to 99, or to -1 when the widths match
            // no pair.
            int index;
            if (DecodingTable.TryGetValue(code, out index))
                return index;
            return -1;
        }

        /// <summary>
        /// Display Codepoint
        /// </summary>
        internal override string FormatValue(int index)
        {
            // Pair values 10 to 99 print as their decimal number, and 0 to 9 get the
            // BlobTextReader.Ҳ() string in front. Anything outside 0 to 99, including -1 from
            // LookupPairValue, gets the TextAt5518Len4 string.
            if (index >= 0 && index < CODEWORD_LENGTH * CODEWORD_LENGTH)
            {
                if (index < CODEWORD_LENGTH)
                    return BlobTextReader.Ҳ() + index.ToString();
                else
                    return index.ToString();
            }
            return BlobTextReader.TextAt5518Len4();
        }

        /// <summary>
        /// Only assytemnetricno IL2OF5
        /// </summary>
        internal override bool ValidateChecksum(ref int[] code, ReaderSettings settings)
        {
            // When OptionalCheckSum is off, every code passes without a check.
            if (!settings.OptionalCheckSum)
                return true;

            // The check digit is the units digit of the last pair. For code {12, 34, 57},
            // ComputeChecksum sums tens 1 + 3 + 5 = 9 and units 2 + 4 = 6; (27 + 6) % 10 = 3 and
            // 10 - 3 = 7, which equals 57 % 10, so the code is accepted.
            int checkSum = code[code.Length - 1] % CODEWORD_LENGTH;
            int newCheckSum = ComputeChecksum(code, 0, code.Length - 1);

            return checkSum == newCheckSum;
        }

        /// <summary>
        /// Start codeword verification
        /// </summary>
        internal bool IsNarrowGuard(PatternRow prop, int index)
        {
            // Four-Thin row - no separate start
            if (prop.Edges[index] == 1 && prop.Edges[index + 1] == 1 && prop.Edges[index + 2] == 1 && prop.Edges[index + 3] == 1)
                return true;

            // When the element counts are not all 1, measured widths decide. The first and third
            // elements are of the same kind, because bars and spaces alternate.
            int a = prop.Widths[index];
            // If the first width is over 2 and the third is at least one and a half times it, with
            // integer halving (a = 4 needs b of at least 6), the four elements are not taken as
            // the narrow guard.
            int b = prop.Widths[index + 2];
            // 2of5 barcode MinModuleRatio = 2;
            if (a > 2 && b >= a + a / 2)
                return false;

            // The second width is checked against the first and, through IsSimpleRatio, against
            // the fourth element of the same kind.
            int c = prop.Widths[index + 1];

            // The rounded ordered ratio of the first and second widths must be below 5, and both
            // same-kind pairs (first with third, second with fourth) must pass IsSimpleRatio.
            return (GeometryHelper.DivideRoundedOrdered(a, c) < 5) && GeometryHelper.IsSimpleRatio(a, b) && GeometryHelper.IsSimpleRatio(c, prop.Widths[index + 3]);
        }

        /// <summary>
        /// End codeword verification
        /// </summary>
        internal bool IsStopPattern(PatternRow prop, int index)
        {
            // Element counts of 2,1,1 match the stop guard directly. Otherwise the first width
            // over the third must round to 2, and the larger of the second and third over the
            // smaller must round below 3; widths 6,3,3 give 2 and 1 and pass.
            if (prop.Edges[index] == 2 && prop.Edges[index + 1] == 1 && prop.Edges[index + 2] == 1)
                return true;

            int a = prop.Widths[index];
            int b = prop.Widths[index + 1];
            int c = prop.Widths[index + 2];

            return (GeometryHelper.DivideRounded(a, c) == 2) && (GeometryHelper.DivideRounded(System.Math.Max(b, c), System.Math.Min(b, c)) < 3);
        }

        /// <summary>
        /// Search for alignment codeword
        /// </summary>
        internal virtual int FindStartGuard(PatternRow prop, int index, int end)
        {
            // Leaves room after each candidate for the four guard elements and one ten-element
            // pair. Stepping by two keeps every candidate on an element of the same kind as the
            // starting index.
            end = end - CODEWORD_LENGTH - 4;

            for (; index < end; index += 2)
                if (IsNarrowGuard(prop, index))
                    return index;
            return -1;
        }

        /// <summary>
        /// Returns the first index from index up to end at which IsStopPattern holds, or -1.
        /// </summary>
        internal int FindStopGuard(PatternRow prop, int index, int end)
        {
            // IsStopPattern reads three elements from the index, so the last candidate is end - 2;
            // stepping by two keeps the element kind fixed.
            end -= 2;

            for (; index <= end; index += 2)
                if (IsStopPattern(prop, index))
                    return index;
            return -1;
        }

        /// <summary>
        /// Classifies the element run between startindex and endindex as a full line, a start
        /// fragment or nothing. On success, startindex is moved to the guard that was found and
        /// endindex past the stop pattern.
        /// </summary>
        internal override ScanLineKind ScanSymbol(PatternRow prop, ref int startindex, ref int endindex)
        {
            int[] row = prop.Edges;
            // END keeps the caller's end so that endindex can be rewritten for the result; the
            // scan loop may later shorten END at a wide element.
            int END = endindex;
            // Runs shorter than StartIndex elements are rejected before any search.
            if (startindex >= endindex || endindex - startindex + 1 < StartIndex)
                return ScanLineKind.NotFound;

            startindex = FindStartGuard(prop, startindex, endindex);
            // A guard found away from the first element is accepted only when the element before
            // it is wider than 4, or when the run from the guard to END is exactly ten elements.
            if ((startindex < 0 || (startindex != 0 && row[startindex - 1] <= 4 && END - startindex + 1 != CODEWORD_LENGTH)))
            {
                if (startindex >= 0)
                {
                    // When the guard is rejected, the scan restarts one element past the next
                    // element wider than 10 after it, through lx with the adjusted startindex.
                    // With no such element, nothing is found.
                    startindex = GeometryHelper.FirstIndexAbove(row, startindex, endindex, CODEWORD_LENGTH);
                    if (startindex > 0)
                    {
                        startindex = startindex + 1;
                        return lx(prop, ref startindex, ref endindex);
                    }
                }
                return ScanLineKind.NotFound;
            }

            // Data starts right after the guard's four elements.
            int index = startindex + Counters.Length;

            int nStart = 0;
            int lastValidSymbolPos = -1;
            int nErrorsInterleavedSymbols = 0;
            int nInterleavedSymbols = 0;
            int nSymbols = 0;
            int symbol = -1;
            bool foundSomeValid = false;
            // Each pass reads one ten-element pair and needs room for the pair and the stop guard
            // before END.
            while (index <= END - ElementWidths.Length - CODEWORD_LENGTH + 1)  //min amc[] + 1 
            {
                // An element wider than 10 inside the next pair ends the barcode there: END moves
                // to it and the loop stops.
                int as1 = GeometryHelper.FirstIndexAbove(row, index, index + CODEWORD_LENGTH, CODEWORD_LENGTH);
                if (as1 >= 0)
                {
                    END = as1;
                    break;
                }

                // symbol holds what ams returns for the pair at index. Once any result is found in
                // DecodingTable through LookupPairValue, foundSomeValid stays true.
                symbol = ams(index, prop, ref nStart, GeometryHelper.ParityMode.All, false, ModuleCount);
                if (!foundSomeValid)
                    foundSomeValid = LookupPairValue(symbol) >= 0;

                // Results of 0 or more, or below -3, are counted in nErrorsInterleavedSymbols,
                // record their position and reset the run counter. Results from -3 to -1 extend
                // the run, and more than three of them in a row abandon the line.
                if (symbol >= 0 || symbol < -3)
                {
                    lastValidSymbolPos = index;
                    nInterleavedSymbols = 0;
                    nErrorsInterleavedSymbols++;
                }
                else
                    nInterleavedSymbols++;

                nSymbols++;

                index += CODEWORD_LENGTH;
                if (nInterleavedSymbols > 3)
                    return ScanLineKind.NotFound;
            }


            // Nothing is found if no pair was read or none was counted.
            if (nSymbols == 0 || nErrorsInterleavedSymbols == 0)
                return ScanLineKind.NotFound;

            // More than half the pairs must be counted, with integer halving: 4 of 6 passes (4 >
            // 3), while 3 of 6 does not.
            if ((nErrorsInterleavedSymbols > nSymbols / 2))
            {
                // endindex moves to just past the last counted pair. If END lies exactly at the
                // end of a stop guard starting there, j is that position; otherwise j comes from a
                // fuzzy search for ElementWidths between endindex and END.
                endindex = lastValidSymbolPos + CODEWORD_LENGTH;
                int j = END == endindex + ElementWidths.Length - 1 ? endindex : GeometryHelper.FuzzyIndexOfSubsequence(row, endindex, END, ElementWidths, 2, 2, 0);

                if (foundSomeValid && END >= endindex + ElementWidths.Length - 1)
                {
                    // The stop guard may follow the last counted pair directly or after one more
                    // pair, which is then included; endindex then moves past the three stop
                    // elements.
                    if (j == endindex || j == endindex + CODEWORD_LENGTH)
                    {
                        if (j == (endindex + CODEWORD_LENGTH))
                            endindex = endindex + CODEWORD_LENGTH;

                        endindex = endindex + ElementWidths.Length;
                        // When the scan types are anything other than exactly Interleaved2of5 or
                        // exactly Standard2of5, the line is downgraded to a start fragment if any
                        // element between the guards is wider than 5 or CheckStopRatio fails.
                        if (lx().ScanBarcodeTypes != BarcodeType.Interleaved2of5 &&
                            lx().ScanBarcodeTypes != BarcodeType.Standard2of5)
                        {

                            if ((GeometryHelper.FirstIndexAbove(row, startindex, System.Math.Min(endindex, END - 1), 5) >= 0) || !CheckStopRatio(prop.Widths, startindex, endindex - 1))
                                return ScanLineKind.StartFragment;
                        }

                        return ScanLineKind.Line;
                    }
                    else
                        return ScanLineKind.StartFragment;
                }
                else
                {
                    // When no pair matched the table, or there is no room for the stop guard
                    // before END, the partial read is still reported as a start fragment.
                    return ScanLineKind.StartFragment;
                }
            }

            return ScanLineKind.NotFound;
        }


        /// <summary>
        /// Заглушка для видимости Standard2of5 vs ITF
        /// </summary>
        private bool CheckStopRatio(int[] segmentLengths, int barsStart, int barsEnd)
        {
            // With Standard2of5 as the scan types, the ratio test is skipped. Otherwise the width
            // two elements before barsEnd must exceed the width at barsEnd. ScanSymbol passes the
            // last stop element, so stop widths 6,3,3 give 6 / 3 = 2 and pass.
            if (lx().ScanBarcodeTypes == Vintasoft.Barcode.BarcodeType.Standard2of5)
                return true;

            double r = (double)segmentLengths[barsEnd - 2] / (double)segmentLengths[barsEnd];
            return r > 1.0;
        }


        /// <summary>
        /// Заглушка для корректной фильтрации ITF и Standard2of5 
        /// </summary>
        internal override IBarcodeInfo ValidateBarcodeInfo(ScanContext obj, Vintasoft.Barcode.Region region)
        {
            // Narrows the result of ams only while the scan context is not finished; finished
            // contexts get it unchanged.
            BarcodeInfo.BarcodeInfoBase result = (BarcodeInfo.BarcodeInfoBase)ams(obj, region);

            if (result != null && result.Value != null && !obj.isFinished)
            {
                ((BarcodeInfo.BarcodeInfo1D)result).ago(-1);
                // A zero-confidence result with fewer than ten characters is dropped. This test
                // runs before the demotions below, so a result they set to zero is still returned,
                // with confidence 0.
                if (result.Confidence == 0 && result.Value.Length < CODEWORD_LENGTH)
                    return null;

                // Short values read from few segments are demoted: a four-character value found in
                // four segments passes this rule but gets confidence 0 from the next one.
                if (result.Value.Length < 3 && obj.Segments.Count < CODEWORD_LENGTH)
                    ((BarcodeInfo.BarcodeInfo1D)result).Confidence = 0;

                if (result.Value.Length < 5 && obj.Segments.Count < 5)
                    ((BarcodeInfo.BarcodeInfo1D)result).Confidence = 0;

                // The last rule also needs Region.ky() below 0.6 and applies to values under seven
                // characters.
                if (result.Value.Length < 7 && obj.Segments.Count < 5 && result.Region.ky() < 0.6)
                    ((BarcodeInfo.BarcodeInfo1D)result).Confidence = 0;
            }

            return result;
        }

        #endregion
    }


    /// <summary>
    /// Represents a barcode decoder for STANDARD 2 of 5 (INDENTICAL to INTERLEAVED2OF5 but other Alignment Marks and execption priority).
    /// </summary>
    internal class Standard2of5Reader : Interleaved2of5Reader
    {
        #region Static fields

        /// <summary>
        /// Standard 2 of 5 decoding dictionary.
        /// </summary>
        private static Dictionary<int, int> DecodingTable;

        /// <summary>
        /// Reverse standard to 5 decoding dictionary.
        /// </summary>
        private static Dictionary<int, int> ReverseDecodingTable;
        #endregion


        #region Constructors

        /// <summary>
        /// Creates a new instance of the class.
        /// </summary>
        internal Standard2of5Reader()
            : base(BarcodeType.Standard2of5)
        {
            // Start guard widths 2,1,2,1,1,1 and stop guard widths 2,1,1,1,2. StartGuard 313111
            // and StopGuard 31113 list the same elements with 3 for each wide one.
            Counters = new int[] { 2, 1, 2, 1, 1, 1 };
            StartGuard = 313111;
            ElementWidths = new int[] { 2, 1, 1, 1, 2 };
            StopGuard = 31113;
            ModuleCount = 12;
            EndIndex = 10;
            DataLength = 0;
            MaxValue = MinValue = 2;
            RowCount = 0;
            // Runs again after the base constructor's call, now with these values.
            amr();
            // 6 + 10 = 16, one start guard plus one codeword pair.
            _minLineLength = Counters.Length + Interleaved2of5Reader.CODEWORD_LENGTH;
        }

        static Standard2of5Reader()
        {
            #region Standard 2 of 5

            // Create barcode decoding ditionary.
            DecodingTable = new Dictionary<int, int>(10);
            // Each key interleaves a digit's five widths from the interleaved table with five
            // narrow elements: digit 0 {1,1,2,2,1} gives 1111212111, and digit 1 {2,1,1,1,2} gives
            // 2111111121.
            DecodingTable.Add(1111212111, 0);
            DecodingTable.Add(2111111121, 1);
            DecodingTable.Add(1121111121, 2);
            DecodingTable.Add(2121111111, 3);
            DecodingTable.Add(1111211121, 4);
            DecodingTable.Add(2111211111, 5);
            DecodingTable.Add(1121211111, 6);
            DecodingTable.Add(1111112121, 7);
            DecodingTable.Add(2111112111, 8);
            DecodingTable.Add(1121112111, 9);

            ReverseDecodingTable = new Dictionary<int, int>(10);
            // The reverse table is written out by hand and uses 3 for wide elements, so digit 0
            // maps to 1111313111 rather than to the 2-based key above.
            ReverseDecodingTable.Add(0, 1111313111);
            ReverseDecodingTable.Add(1, -1183856165);
            ReverseDecodingTable.Add(2, 1131111131);
            ReverseDecodingTable.Add(3, -1163856185);
            ReverseDecodingTable.Add(4, 1111311131);
            ReverseDecodingTable.Add(5, -1183656185);
            ReverseDecodingTable.Add(6, 1131311111);
            ReverseDecodingTable.Add(7, 1111113131);
            ReverseDecodingTable.Add(8, -1183854185);
            ReverseDecodingTable.Add(9, 1131113111);
            #endregion
        }
        #endregion
    }


    /// <summary>
    /// Represents a barcode decoder for Codabar barcodes.
    /// </summary>
    internal class CodabarReader : LinearBarcodeBase
    {

        #region Constants

        /// <summary>
        /// Number of elements in a codabar symbol.
        /// </summary>
        private const int SymbolElementCount = 7;
        #endregion


        #region Static fields

        /// <summary>
        /// Code for symbols.
        /// Contains numbers (0-9) and special symbols.
        /// </summary>
        private static Dictionary<int, char> SymbolChars;

        /// <summary>
        /// Reverse dictionary.
        /// </summary>
        private static Dictionary<char, int> ReverseSymbolChars;

        /// <summary>
        /// Codabar decoding dictionary.
        /// </summary>
        private static Dictionary<int, int> DecodingTable;

        /// <summary>
        /// Reverse codabar decoding dictionary.
        /// </summary>
        private static Dictionary<int, int> ReverseDecodingTable;
        #endregion


        #region Fields

        /// <summary>
        /// Patterns of the start and stop symbols.
        /// </summary>
        private int[][] StartStopPatterns = new int[][] {
            new int[] { 1, 1, 2, 2, 1, 2, 1 },
            new int[] { 1, 2, 1, 2, 1, 1, 2 },
            new int[] { 1, 1, 1, 2, 1, 2, 2 }, 
            new int[] { 1, 1, 1, 2, 2, 2, 1 } 
        };

        /// <summary>
        /// Minimal symbols in valid barcode.
        /// </summary>
        private int minSymbolCount = -1;
        #endregion


        #region Constructors

        /// <summary>
        /// Creates a new instance of the class.
        /// </summary>
        internal CodabarReader()
            : base(BarcodeType.Codabar)
        {
            // Guard arrays are empty. Start and stop characters are table symbols 16 to 19, whose
            // widths StartStopPatterns repeats.
            Counters = new int[] { };
            ElementWidths = new int[] { };
            ModuleCount = 9;
            CheckIndex = 0xa;
            EndIndex = 7;
            MaxValue = MinValue = 2;
            DataLength = 1;
            RowCount = 0;
            // Multiplier is set before amr() and is then used for StartIndex.
            Multiplier = 1;
            amr();
            // Computed after amr() as 14 plus QuietZone, since Multiplier is 1.
            StartIndex = 14 + QuietZone * Multiplier;
            _minLineLength = 10;
        }

        static CodabarReader()
        {
            #region Codabar

            // Codes for symbols.
            SymbolChars = new Dictionary<int, char>(20);
            // Symbol indexes 0 to 19 map to the characters 0 to 9, six punctuation marks, and A to
            // D.
            SymbolChars.Add(0, '0');
            SymbolChars.Add(1, '1');
            SymbolChars.Add(2, '2');
            SymbolChars.Add(3, '3');
            SymbolChars.Add(4, '4');
            SymbolChars.Add(5, '5');
            SymbolChars.Add(6, '6');
            SymbolChars.Add(7, '7');
            SymbolChars.Add(8, '8');
            SymbolChars.Add(9, '9');
            SymbolChars.Add(10, '-');
            SymbolChars.Add(11, '$');
            SymbolChars.Add(12, ':');
            SymbolChars.Add(13, '/');
            SymbolChars.Add(14, '.');
            SymbolChars.Add(15, '+');
            SymbolChars.Add(16, 'A');
            SymbolChars.Add(17, 'B');
            SymbolChars.Add(18, 'C');
            SymbolChars.Add(19, 'D');

            // Reverse dictionary.
            ReverseSymbolChars = SystemHelper.Invert(SymbolChars);

            // Codabar decoding dictionary.
            DecodingTable = new Dictionary<int, int>(24);
            // Each key is seven element widths written as digits, e.g. 1111122 for '0'. Entries 16
            // to 19 are the patterns in StartStopPatterns: 1122121 is {1,1,2,2,1,2,1}, index 16,
            // character 'A'.
            DecodingTable.Add(1111122, 0);
            DecodingTable.Add(1111221, 1);
            DecodingTable.Add(1112112, 2);
            DecodingTable.Add(2211111, 3);
            DecodingTable.Add(1121121, 4);
            DecodingTable.Add(2111121, 5);
            DecodingTable.Add(1211112, 6);
            DecodingTable.Add(1211211, 7);
            DecodingTable.Add(1221111, 8);
            DecodingTable.Add(2112111, 9);
            DecodingTable.Add(1112211, 10);
            DecodingTable.Add(1122111, 11);
            DecodingTable.Add(2111212, 12);
            DecodingTable.Add(2121112, 13);
            DecodingTable.Add(2121211, 14);
            DecodingTable.Add(1121212, 15);
            DecodingTable.Add(1122121, 16);
            DecodingTable.Add(1212112, 17);
            DecodingTable.Add(1112122, 18);
            DecodingTable.Add(1112221, 19);

            // Reverse dictionary.
            ReverseDecodingTable = SystemHelper.Invert(DecodingTable);

            #endregion
        }
        #endregion


        #region Properties

        /// <summary>
        /// Length long buffers in decoded codewords
        /// </summary>
        internal override int GetMinElementCount()
        {
            // Seven elements of a start or stop symbol plus DataLength 1 give 8.
            return StartStopPatterns[0].Length + DataLength;
        }

        internal override bool HasExtendedChecksum()
        {
            return false;
        }
        #endregion


        #region Methods

        /// <summary>
        /// Get the barcodes of the minimal symbols
        /// </summary>
        private int GetMinSymbolCount()
        {
            // Computed on the first call and cached per instance: 5 when the scan types include
            // the PDF417 flag, otherwise 8. Later changes to the scan types are not seen.
            if (minSymbolCount == -1)
                minSymbolCount = (lx().ScanBarcodeTypes & BarcodeType.PDF417) != 0 ? 5 : 8;
            return minSymbolCount;
        }

        /// <summary>
        /// Only the first and last characters answer true; with a single character, index 0 is
        /// both.
        /// </summary>
        internal override bool IsSymbolPair(int index, int charsCount)
        {
            return index == 0 || index == charsCount - 1;
        }

        #endregion
    }


    /// <summary>
    /// Decodes six-digit UPC-E symbols. It recovers the number system from the digits' parity,
    /// expands them to a twelve-digit code, and compares that code's check digit with the digit the
    /// parity pattern gives.
    /// </summary>
    internal class UpcEReader : DigitDecoder
    {
        #region Constructors

        /// <summary>
        /// Sets its pattern fields and calls aus(), then derives aup as half of aum, giving 3; that
        /// step needs aum to be set first.
        /// </summary>
        internal UpcEReader(BarcodeType barcodeType) : base(barcodeType)
        {
            auj = new int[3] { 1, 1, 1 }; 
            aul = new int[0] { };
            auk = new int[] { 1, 1, 1, 1, 1, 1 };
            aum = 6;
            aun = 6;
            auo = false;
            aus();

            aup = aum / 2;
            _needReverseCheckLine = true;
        }

        /// <summary>
        /// Инициализация нового экземпляра <see cref="UpcEReader"/>.
        /// </summary>
        internal UpcEReader() : this(BarcodeType.UPCE)
        {

        }

        #endregion
  
        #region Properties

        internal override bool RequiresQuietZone()
        {
            return false;
        }
        #endregion


        #region Methods


        /// <summary>
        /// Expands UPCE digits to the full barcode digits.
        /// </summary>
        /// <param name="upc"></param>
        /// <param name="systemID"></param>
        internal int[] ExpandCodewords(int[] upc, int systemID)
        {
            // Places the six UPC-E digits into twelve positions according to the last digit. For
            // last digit 0 to 2, upc {1,2,3,4,5,0} gives sys,1,2,0,0,0,0,0,3,4,5 plus the check
            // slot. Last digit 3 keeps three leading digits, 4 keeps four, and 5 to 9 keep five
            // and put the last digit at position 10.
            int[] ean13 = null;
            int lastDigit = upc[5];
            switch (lastDigit)
            {
                case 0:
                case 1:
                case 2:
                    ean13 = new int[]{
                        systemID, upc[0], upc[1], upc[5],0,0,0,0,upc[2],upc[3],upc[4],0
                     }; break;
                case 3:
                    ean13 = new int[]{
                        systemID, upc[0], upc[1], upc[2],0,0,0,0,0,upc[3],upc[4],0
                     }; break;
                case 4:
                    ean13 = new int[]{
                        systemID, upc[0], upc[1], upc[2],upc[3],0,0,0,0,0,upc[4],0
                     }; break;
                default:
                    ean13 = new int[]{
                        systemID, upc[0], upc[1], upc[2],upc[3],upc[4],0,0,0,0,upc[5],0
                     }; break;
            }

            // The last slot is still 0 when the array is passed to CalculateCheckDigit, and is
            // then replaced by its result.
            ean13[ean13.Length - 1] = UpcEanReader.CalculateCheckDigit(ean13);
            return ean13;
        }

        /// <summary>
        /// Maps the six digit parities, packed as a decimal number with 1 for even, to a digit, and
        /// sets the number system.
        /// </summary>
        internal static int DecodeParityPattern(int packedUPCE, out int systemID)
        {
            // A six-digit value (first flag 1) gives system 0, while a value below 100000, whose
            // leading zeros were lost, gives system 1. So 111000 gives system 0 and 111 (000111)
            // gives system 1.
            systemID = packedUPCE / 100000 == 1 ? 0 : 1;
            int lastDigit = packedUPCE;
            switch (lastDigit)
            {
                // Each case pairs a pattern with its complement, e.g. 1011 (001011) and 110100,
                // and both give the same digit; any other value gives -1.
                case (111):
                case (111000):
                    return 0;

                case (1011):
                case (110100):
                    return 1;

                case (1101):
                case (110010):
                    return 2;

                case (1110):
                case (110001):
                    return 3;

                case (10011):
                case (101100):
                    return 4;

                case (11001):
                case (100110):
                    return 5;

                case (11100):
                case (100011):
                    return 6;

                case (10101):
                case (101010):
                    return 7;

                case (10110):
                case (101001):
                    return 8;

                case (11010):
                case (100101):
                    return 9;
            }
            return -1;
        }

        internal override bool NeedsExtension(int[] code)
        {
            return false;
        }

        /// <summary>
        /// Decodes the symbol digits.
        /// </summary>
        internal override int[] DecodeSymbol(int[] code, Vintasoft.Barcode.Region region, out int corrention, out int[] packedUpce)
        {
            // Builds the parity number one digit per symbol: add 1 for LeftEven, then multiply by
            // 10.
            int packUPCEvalue = 0;
            int[] upce = new int[aum];
            Rss14Side oddEvenType; 
            for (int i=0; i<aum;i++)
            {
                upce[i]= va(code[i], false, out oddEvenType);
                if (oddEvenType == Rss14Side.LeftEven)
                    packUPCEvalue++;

                packUPCEvalue = packUPCEvalue * 10;
            }
            // The loop multiplies once too often, so this division removes the trailing zero:
            // parities even, even, even, odd, odd, odd give 1110000, then 111000.
            packUPCEvalue /= 10;

            int systemID;
            int CorrectParity = DecodeParityPattern(packUPCEvalue, out systemID);

                // packedUpce keeps the six decoded digits, because ExpandCodewords then replaces
                // upce with the twelve-digit form.
                packedUpce = upce;
                upce = ExpandCodewords(upce, systemID);
                // Confidence is 100 only when the parity pattern was recognised and its digit
                // equals the computed check digit; -1 or a mismatch gives 0.
                corrention = (CorrectParity >= 0 && CorrectParity == upce[upce.Length - 1]) ? 100 : 0;
            return upce;
        }

        #endregion
    }

    /// <summary>
    /// Represents a barcode decoder for Telepen barcodes.
    /// </summary>
    internal class TelepenReader : LinearBarcodeBase
    {

        #region Constants

        private const int MaxSymbolLength = 27;

        private const int SymbolModuleCount = 16;
        #endregion


        #region Constructors

        /// <summary>
        /// Creates a new instance of the class.
        /// </summary>
        internal TelepenReader()
            : base(BarcodeType.Telepen)
        {
            // The start sequence is ten narrow elements followed by two wide ones; the stop
            // sequence in ElementWidths is two wide elements followed by nine narrow ones.
            Counters = new int[] { 
            1,1,1,1,1,1,1,1,1,1,2,2 };
            ElementWidths = new int[] { 
            2,2,1,1,1,1,1,1,1,1,1 };
            ModuleCount = 12;
            EndIndex = 10;
            DataLength = 0;
            MaxValue = MinValue = 2;
            RowCount = 0;
            // Set before amr() so the call sees it.
            Multiplier = 2;
            amr();
        }
        #endregion
    }


    /// <summary>
    /// Represents a barcode decoder for Pharmacode barcodes.
    /// </summary>
    internal class PharmacodeReader : BarcodeDecoder
    {

        #region Constants

        /// <summary>
        /// Wide bar value.
        /// </summary>
        private const int WideBarValue = 1;

        /// <summary>
        /// Narrow bar value.
        /// </summary>
        private const int NarrowBarValue = 3;

        /// <summary>
        /// Wide space value.
        /// </summary>
        private const int WideSpaceValue = 2;

        /// <summary>
        /// Narrow space value.
        /// </summary>
        private const int NarrowSpaceValue = 3;

        /// <summary>
        /// Maximum count of the bars and spaces in pharmacode.
        /// </summary>
        private const int MaxElementCount = 15;

        /// <summary>
        /// Minimum code.
        /// </summary>
        private const int MinCode = 7;

        /// <summary>
        /// Maximum code.
        /// </summary>
        private const int MaxCode = 0x1f;

        /// <summary>
        /// Minimum length of the pharmacode.
        /// </summary>
        private const int MinLength = 3;
        #endregion


        #region Constructors

        /// <summary>
        /// Creates a new instance of the class.
        /// </summary>
        internal PharmacodeReader()
            : base(BarcodeType.Pharmacode)
        {
            _minLineLength = 7;
        }
        #endregion


        #region Properties

        /// <summary>
        /// Reports that this symbology may be read in a rotated orientation.
        /// </summary>
        internal override bool SupportsRotation()
        {
            return true;
        }
        #endregion
    }


    /// <summary>
    /// Represents a decoder for PatchCode barcodes.
    /// </summary>
    internal class PatchCodeReader : BarcodeDecoder
    {
        #region Static fields

        /// <summary>
        /// Minimal length of the barcode.
        /// </summary>
        private const int MinLength = 0x7;

        /// <summary>
        /// Maximum length of the barcode.
        /// </summary>
        private const int MaxLength = 20;

        /// <summary>
        /// Codewords for barcode symbols.
        /// </summary>
        private static int[][] SymbolPatterns = new int[][]{
            new int[]{5,2,5,2,2,2,2}, 
            new int[]{5,2,2,2,2,2,5}, 
            new int[]{5,2,2,2,5,2,2}, 
            new int[]{2,2,5,2,5,2,2}, 
            new int[]{2,2,2,2,5,2,5}, 
            new int[]{2,2,5,2,2,2,5}};
        #endregion


        #region Constructors

        /// <summary>
        /// Creates a new instance of the class.
        /// </summary>
        internal PatchCodeReader()
            : base(BarcodeType.PatchCode)
        {
            // Seven matches MinLength and the seven elements of each SymbolPatterns entry. Each
            // entry has two wide elements (5), only at even positions, and five narrow ones (2),
            // for a total width of 20, the value of MaxLength.
            _minLineLength = 0x7;
        }
        #endregion


        #region Properties

        /// <summary>
        /// Reports that this symbology may be read in a rotated orientation.
        /// </summary>
        internal override bool SupportsRotation()
        {
            return true;
        }
        #endregion
    }


    /// <summary>
    /// Represents a barcode decoder for RSS14 barcode.
    /// </summary>
    internal class Rss14Reader : BarcodeDecoder
    {
        #region Static fields

        /// <summary>
        /// Finder patterns of the RSS barcode.
        /// </summary>
        internal static int[][] FinderPatterns;

        /// <summary>
        /// Weights of the RSS14 barcode elements.
        /// </summary>
        internal static int[][] WeightRows;

        /// <summary>
        /// Reversed finder patterns of the RSS14 barcode.
        /// </summary>
        internal static int[][] ReversedFinderPatterns;

        /// <summary>
        /// Finder pattern decoding dictionary.
        /// </summary>
        internal static Dictionary<int, int> FinderPatternIndex;

        /// <summary>
        /// Reversed finder pattern decoding dictionary.
        /// </summary>
        internal static Dictionary<int, int> ReverseFinderPatternIndex;
        #endregion


        #region Constants

        internal const int RssFinderLength = 0x2d;

        internal const int RssDataWidth = 0x10;

        internal const int RssCheckWidth = 15;

        internal const int RssGroupWidth = 15;

        internal const int RssOddWidth = 0x05;
        internal const int RssEvenWidth = 9;

        internal const int RssModuleCount = 8;
        internal const int RssSymbolWidth = 8;
        internal const int RssRowCount = 4;
        internal const int CheckModulusOne = 1597;
        internal const int CheckModulusTwo = 4537077;
        internal const int RssGroupCount = 0x09;
        internal const int RssTotalWidth = 0x2d;
        #endregion


        #region Constructors

        /// <summary>
        /// Creates a new instance of the class.
        /// </summary>
        internal Rss14Reader()
            : this(BarcodeType.RSS14)
        {
        }

        /// <summary>
        /// Creates a new instance of the class.
        /// </summary>
        internal Rss14Reader(BarcodeType type)
            : base(type)
        {
            // Marks the line as needing a check in reverse as well, as UpcEReader and
            // RssLimitedReader also do.
            _needReverseCheckLine = true;
            _minLineLength = 14;
        }

        /// <summary>
        /// Builds finder pattern tables for both reading directions, indexed by a numeric key of
        /// their widths, and sets the weight rows.
        /// </summary>
        static Rss14Reader()
        {
            #region RSS symbols

            // Finder patterns of the RSS barcode.
            FinderPatterns = new int[9][] {
                new int[] {3,8,2,1,1},
                new int[] {3,5,5,1,1},
                new int[] {3,3,7,1,1}, 
                new int[] {3,1,9,1,1}, 
                new int[] {2,7,4,1,1}, 
                new int[] {2,5,6,1,1}, 
                new int[] {2,3,8,1,1}, 
                new int[] {1,5,7,1,1}, 
                new int[] {1,3,9,1,1} 
            };
            // Reading the rows left to right, each weight is three times the previous one modulo
            // 79: 27 * 3 = 81 gives 2, and 54 * 3 = 162 gives 4, the first entry of the next row.
            int[][] widths = new int[4][];
            widths[0] = new int[] { 1, 3, 9, 27, 2, 6, 18, 54 };
            widths[1] = new int[] { 4, 12, 36, 29, 8, 24, 72, 58 };
            widths[2] = new int[] { 16, 48, 65, 37, 32, 17, 51, 74 };
            widths[3] = new int[] { 64, 34, 23, 69, 49, 68, 46, 59 };
            WeightRows = widths;
            // Reversed finder patterns.
            ReversedFinderPatterns = new int[FinderPatterns.Length][];
            // Every finder pattern has five widths totalling 15 and ending 1,1. The reversed
            // copies, such as {1,1,2,8,3} for pattern 0, cover a pattern read from the other side.
            for (int j = 0; j < FinderPatterns.Length; j++)
                ReversedFinderPatterns[j] = SystemHelper.ReversedCopy(FinderPatterns[j]);

            FinderPatternIndex = new Dictionary<int, int>();

            // Keys come from GeometryHelper.DigitsToNumber over all five widths; values are the
            // pattern index 0 to 8.
            for (int i = 0; i < FinderPatterns.Length; i++)
                FinderPatternIndex.Add(GeometryHelper.DigitsToNumber(0, 5, FinderPatterns[i]), i);

            ReverseFinderPatternIndex = new Dictionary<int, int>();

            // A reversed pattern's key maps to the same index as its forward pattern, so either
            // reading direction identifies the same finder.
            for (int j = 0; j < ReversedFinderPatterns.Length; j++)
                ReverseFinderPatternIndex.Add(GeometryHelper.DigitsToNumber(0, 5, ReversedFinderPatterns[j]), j);
            #endregion
        }
        #endregion


        #region Properties

        /// <summary>
        /// Reports that this symbology may be read in a rotated orientation.
        /// </summary>
        internal override bool SupportsRotation()
        {
            return true;
        }
        #endregion
    }


    /// <summary>
    /// Represents a decoder for RSS Limited barcodes.
    /// </summary>
    internal class RssLimitedReader : BarcodeDecoder
    {
        #region Static fields

        /// <summary>
        /// Checksum weights of the barcode elements.
        /// </summary>
        private static int[][] ChecksumWeights = new int[][] { 
            new int[] { 
                1, 
                3, 
                9, 
                0x1b, 
                0x51, 
                0x41, 
                0x11, 
                0x33, 
                0x40, 
                14, 
                0x2a, 
                0x25, 
                0x16, 
                0x42 
            }, 
            new int[] { 
                20, 
                60, 
                2, 
                6, 
                0x12, 
                0x36, 
                0x49, 
                0x29, 
                0x22, 
                13, 
                0x27, 
                0x1c, 
                0x54, 
                0x4a 
            } 
        };

        /// <summary>
        /// RSS Limited decoding dictionary.
        /// </summary>
        private static cj ValueTable = new cj(BlobTextReader.TextAt6204Len26(), 10);
        #endregion


        #region Constants

        /// <summary>
        /// Right side start pattern.
        /// </summary>
        private const int RightStartPattern = 14;

        /// <summary>
        /// Right checksum symbol.
        /// </summary>
        private const int RightChecksumSymbol = 0x1a;

        /// <summary>
        /// Length of the single symbol.
        /// </summary>
        private const int SymbolLength = 0x8;

        /// <summary>
        /// Minimal width of the N module.
        /// </summary>
        private const int MinModuleWidth = 3;

        /// <summary>
        /// Min width coefficient of the N module.
        /// </summary>
        private const int MinModuleCoefficient = 14;

        /// <summary>
        /// Max width coefficient of the N module.
        /// </summary>
        private const int MaxModuleCoefficient = 0x12;

        /// <summary>
        /// Left checksum symbol.
        /// </summary>
        private const int LeftChecksumSymbol = 0x15;

        private const int ValueMultiplier = 2013571;

        /// <summary>
        /// Length of the barcode.
        /// </summary>
        private const int BarcodeLength = 0x2d;

        /// <summary>
        /// Coefficient for identifying of left guard pattern.
        /// </summary>
        private const double LeftGuardCoefficient = 1.4444444444444444;

        /// <summary>
        /// Border of the module to decide, that the guard pattern is read.
        /// </summary>
        private const double GuardModuleBorder = 0.05;
        #endregion


        #region Constructors

        /// <summary>
        /// Creates a new instance of the class.
        /// </summary>
        internal RssLimitedReader()
            : base(BarcodeType.RSSLimited)
        {
            // Marks the line as needing a check in reverse, and sets a minimum line length of 29.
            _needReverseCheckLine = true;
            _minLineLength = 29;
        }
        #endregion


        #region Properties

        /// <summary>
        /// Reports that this symbology may be read in a rotated orientation.
        /// </summary>
        internal override bool SupportsRotation()
        {
            return true;
        }

        #endregion
    }

}
