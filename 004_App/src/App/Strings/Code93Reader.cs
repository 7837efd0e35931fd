/*
 * Reads Code 93 by reusing Code39Reader's machinery with its own tables and checks. The instance
 * constructor runs Code39Reader's constructor first, then overwrites the pattern fields and calls
 * Initialize again. The static constructor builds a separate extended table plus a 48-entry
 * pattern table and their inverses. PatternToValue looks keys up in that pattern table, and
 * ValueToCharacter2 maps values to text, partly through Code39Reader.ValueToCharacter.
 * ValidateChecksums checks two weighted mod-47 check values and then strips them from the grid.
 */
using System;
using System.Collections.Generic;

using Vintasoft.Barcode;

namespace App.Strings
{
    /// <summary>
    /// Код 93 
    /// </summary>
    internal class Code93Reader : Code39Reader
    {
        #region Static Fields (4)
        
        /// <summary>
        /// Separate from Code39Reader's private table of the same name; PreprocessText2 always
        /// expands through this one.
        /// </summary>
        private static Dictionary<string, string> extendedDecodeTable;
        
        /// <summary>
        /// Inverse of extendedDecodeTable, built only after that table is complete.
        /// </summary>
        private static Dictionary<string, string> extendedEncodeTable;
        
        /// <summary>
        /// Maps six-digit pattern keys to values from 0 to 47; PatternToValue reads it.
        /// </summary>
        private static Dictionary<int, int> patternToValue;

        /// <summary>
        /// Inverse of patternToValue. Each of the 48 values occurs once, so every value gets
        /// exactly one pattern.
        /// </summary>
        private static Dictionary<int, int> valueToPattern;
        #endregion Static Fields
        #region Constructors (2)
        
        /// <summary>
        /// The base call to Code39Reader(BarcodeType.Code93) first sets the Code 39 fields and runs
        /// Initialize. The lines below overwrite those fields before Initialize runs a second time
        /// with the Code 93 values.
        /// </summary>
        internal Code93Reader()
            : base(BarcodeType.Code93)
        {
            // Six counters but seven element widths. Unlike in Code39Reader, ElementWidths here is
            // a separate array rather than the Counters array itself.
            this.Counters = new int[] { 1, 1, 1, 1, 2, 1 };
            this.ElementWidths = new int[] { 1, 1, 1, 1, 4, 1, 1 };
            this.ModuleCount = 9;
            this.EndIndex = 6;
            this.DataLength = 0;
            this.MinValue = 4;
            this.MaxValue = 2;
            this.RowCount = 0;
            this.HasCheckDigit = true;
            this.MaxErrors = 1;
            this.Multiplier = 3;
            this.IsExtended = true;
            // Second Initialize call, made after every Code 93 field is assigned.
            this.Initialize();
        }

        /// <summary>
        /// Runs once before first use. It builds the extended decode table, its inverse, the
        /// pattern table and that table's inverse, in that order, so each inverse is taken over a
        /// finished source.
        /// </summary>
        static Code93Reader()
        {
            extendedDecodeTable = new Dictionary<string, string>(128);
            // Codes 0 to 31 come first via CharToString, as in Code39Reader, but their keys are
            // read from different BlobTextReader members.
            extendedDecodeTable.Add(BlobTextReader.TextAt13178Len4(), LinearBarcodeBase.CharToString(0));
            extendedDecodeTable.Add(BlobTextReader.TextAt11188Len4(), LinearBarcodeBase.CharToString(1));
            extendedDecodeTable.Add(BlobTextReader.TextAt19096Len4(), LinearBarcodeBase.CharToString(2));
            extendedDecodeTable.Add(BlobTextReader.TextAt20566Len4(), LinearBarcodeBase.CharToString(3));
            extendedDecodeTable.Add(BlobTextReader.TextAt12518Len4(), LinearBarcodeBase.CharToString(4));
            extendedDecodeTable.Add(BlobTextReader.TextAt496Len4(), LinearBarcodeBase.CharToString(5));
            extendedDecodeTable.Add(BlobTextReader.TextAt12438Len4(), LinearBarcodeBase.CharToString(6));
            extendedDecodeTable.Add(BlobTextReader.TextAt16494Len4(), LinearBarcodeBase.CharToString(7));
            extendedDecodeTable.Add(BlobTextReader.TextAt5640Len4(), LinearBarcodeBase.CharToString(8));
            extendedDecodeTable.Add(BlobTextReader.TextAt19214Len4(), LinearBarcodeBase.CharToString(9));
            extendedDecodeTable.Add(BlobTextReader.TextAt14922Len4(), LinearBarcodeBase.CharToString(10));
            extendedDecodeTable.Add(BlobTextReader.TextAt6616Len4(), LinearBarcodeBase.CharToString(11));
            extendedDecodeTable.Add(BlobTextReader.TextAt11896Len4(), LinearBarcodeBase.CharToString(12));
            extendedDecodeTable.Add(BlobTextReader.TextAt16124Len4(), LinearBarcodeBase.CharToString(13));
            extendedDecodeTable.Add(BlobTextReader.TextAt8114Len4(), LinearBarcodeBase.CharToString(14));
            extendedDecodeTable.Add(BlobTextReader.TextAt11668Len4(), LinearBarcodeBase.CharToString(15));
            extendedDecodeTable.Add(BlobTextReader.TextAt11600Len4(), LinearBarcodeBase.CharToString(16));
            extendedDecodeTable.Add(BlobTextReader.TextAt11430Len4(), LinearBarcodeBase.CharToString(17));
            extendedDecodeTable.Add(BlobTextReader.TextAt1546Len4(), LinearBarcodeBase.CharToString(18));
            extendedDecodeTable.Add(BlobTextReader.TextAt11232Len4(), LinearBarcodeBase.CharToString(19));
            extendedDecodeTable.Add(BlobTextReader.TextAt3684Len4(), LinearBarcodeBase.CharToString(20));
            extendedDecodeTable.Add(BlobTextReader.TextAt11136Len4(), LinearBarcodeBase.CharToString(21));
            extendedDecodeTable.Add(BlobTextReader.TextAt11038Len4(), LinearBarcodeBase.CharToString(22));
            extendedDecodeTable.Add(BlobTextReader.TextAt13160Len4(), LinearBarcodeBase.CharToString(23));
            extendedDecodeTable.Add(BlobTextReader.TextAt21868Len4(), LinearBarcodeBase.CharToString(24));
            extendedDecodeTable.Add(BlobTextReader.TextAt21166Len4(), LinearBarcodeBase.CharToString(25));
            extendedDecodeTable.Add(BlobTextReader.TextAt13494Len4(), LinearBarcodeBase.CharToString(26));
            extendedDecodeTable.Add(BlobTextReader.TextAt10814Len4(), LinearBarcodeBase.CharToString(27));
            extendedDecodeTable.Add(BlobTextReader.TextAt22250Len4(), LinearBarcodeBase.CharToString(28));
            extendedDecodeTable.Add(BlobTextReader.TextAt21682Len4(), LinearBarcodeBase.CharToString(29));
            extendedDecodeTable.Add(BlobTextReader.TextAt6200Len4(), LinearBarcodeBase.CharToString(30));
            extendedDecodeTable.Add(BlobTextReader.TextAt10020Len4(), LinearBarcodeBase.CharToString(31));
            // From here, the values match Code39Reader's table entry for entry; only the key
            // sources differ. Dictionary.Add throws on a repeated key, so each key must be
            // distinct.
            extendedDecodeTable.Add(BlobTextReader.TextAt15514Len4(), BlobTextReader.ReadText328());
            extendedDecodeTable.Add(BlobTextReader.TextAt9774Len4(), BlobTextReader.ReadText329());
            extendedDecodeTable.Add(BlobTextReader.TextAt24518Len4(), BlobTextReader.ReadTextU04B8());
            extendedDecodeTable.Add(BlobTextReader.TextAt11672Len4(), BlobTextReader.TextAt32Len2());
            extendedDecodeTable.Add(BlobTextReader.TextAt8524Len4(), BlobTextReader.ReadText330());
            extendedDecodeTable.Add(BlobTextReader.TextAt1006Len4(), BlobTextReader.ReadText331());
            extendedDecodeTable.Add(BlobTextReader.TextAt1042Len4(), BlobTextReader.ReadText332());
            extendedDecodeTable.Add(BlobTextReader.TextAt9476Len4(), BlobTextReader.ReadText333());
            extendedDecodeTable.Add(BlobTextReader.TextAt9050Len4(), BlobTextReader.ReadText283());
            extendedDecodeTable.Add(BlobTextReader.TextAt3780Len4(), BlobTextReader.ReadText325());
            extendedDecodeTable.Add(BlobTextReader.TextAt11184Len4(), BlobTextReader.ReadText334());
            extendedDecodeTable.Add(BlobTextReader.TextAt8908Len4(), BlobTextReader.ReadText326());
            extendedDecodeTable.Add(BlobTextReader.TextAt8884Len4(), BlobTextReader.ReadTextU04BB());
            extendedDecodeTable.Add(BlobTextReader.TextAt12494Len4(), BlobTextReader.ReadText335());
            extendedDecodeTable.Add(BlobTextReader.TextAt4568Len4(), BlobTextReader.ReadText336());
            extendedDecodeTable.Add(BlobTextReader.TextAt8684Len4(), BlobTextReader.ReadTextU04B9());
            extendedDecodeTable.Add(BlobTextReader.TextAt14024Len4(), BlobTextReader.ReadText337());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt8610Length4(), BlobTextReader.ReadTextU04BA());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt22884Length4(), BlobTextReader.ReadText338());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt8536Length4(), BlobTextReader.TextAt40Len2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt24544Length4(), BlobTextReader.ReadTextU04E8());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt8464Length4(), BlobTextReader.ReadTextAt12098Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt8398Length4(), BlobTextReader.ReadTextU04E9());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt7418Length4(), BlobTextReader.ReadTextAt648Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt8208Length4(), BlobTextReader.ReadText339());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt17552Length4(), BlobTextReader.ReadTextAt18004Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt8192Length4(), BlobTextReader.ReadTextAt4Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt1542Length4(), BlobTextReader.ReadTextAt216Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt14488Length4(), BlobTextReader.ReadTextAt6Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt8004Length4(), BlobTextReader.ReadTextAt108Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt17416Length4(), BlobTextReader.ReadTextAt18Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt6326Length4(), BlobTextReader.ReadTextAt618Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt7526Length4(), BlobTextReader.ReadTextAt116Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt40Length4(), BlobTextReader.ReadTextAt230Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt7234Length4(), BlobTextReader.ReadTextAt126Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt13484Length4(), BlobTextReader.ReadTextAt594Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt2510Length4(), BlobTextReader.ReadTextAt8Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt6924Length4(), BlobTextReader.ReadTextAt72Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt6916Length4(), BlobTextReader.ReadTextAt204Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt6196Length4(), BlobTextReader.ReadText008());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt6780Length4(), BlobTextReader.ReadTextAt180Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt6770Length4(), BlobTextReader.ReadTextAt98Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt6744Length4(), BlobTextReader.ReadTextAt658Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt9194Length4(), BlobTextReader.ReadTextAt12Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt16542Length4(), BlobTextReader.ReadTextAt120Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt6538Length4(), BlobTextReader.ReadTextAt2Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt8030Length4(), BlobTextReader.ReadTextAt202Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt15326Length4(), BlobTextReader.ReadText009());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt6322Length4(), BlobTextReader.ReadTextAt250Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt22618Length4(), BlobTextReader.ReadTextAt96Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt6230Length4(), BlobTextReader.ReadTextAt136Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt11170Length4(), BlobTextReader.ReadTextAt1126Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt6088Length4(), BlobTextReader.ReadTextAt302Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt6008Length4(), BlobTextReader.ReadTextAt11192Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt12476Length4(), BlobTextReader.ReadTextAt306Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt4564Length4(), BlobTextReader.ReadTextAt23400Length2());
            // Four keys share CharToString(127), as they do in Code39Reader.
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt5758Length4(), LinearBarcodeBase.CharToString(127));
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt14020Length4(), LinearBarcodeBase.CharToString(127));
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt5710Length4(), LinearBarcodeBase.CharToString(127));
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt5528Length4(), LinearBarcodeBase.CharToString(127));
            extendedEncodeTable = SystemHelper.Invert<string, string>(extendedDecodeTable);
            // The capacity of 48 matches the entry count exactly. The values run from 0 to 47 in
            // insertion order.
            patternToValue = new Dictionary<int, int>(48);
            patternToValue.Add(131112, 0);
            patternToValue.Add(111213, 1);
            patternToValue.Add(111312, 2);
            patternToValue.Add(111411, 3);
            patternToValue.Add(121113, 4);
            patternToValue.Add(121212, 5);
            patternToValue.Add(121311, 6);
            patternToValue.Add(111114, 7);
            patternToValue.Add(131211, 8);
            patternToValue.Add(141111, 9);
            patternToValue.Add(211113, 10);
            patternToValue.Add(211212, 11);
            patternToValue.Add(211311, 12);
            patternToValue.Add(221112, 13);
            patternToValue.Add(221211, 14);
            patternToValue.Add(231111, 15);
            patternToValue.Add(112113, 16);
            patternToValue.Add(112212, 17);
            patternToValue.Add(112311, 18);
            patternToValue.Add(122112, 19);
            patternToValue.Add(132111, 20);
            patternToValue.Add(111123, 21);
            patternToValue.Add(111222, 22);
            patternToValue.Add(111321, 23);
            patternToValue.Add(121122, 24);
            patternToValue.Add(131121, 25);
            patternToValue.Add(212112, 26);
            patternToValue.Add(212211, 27);
            patternToValue.Add(211122, 28);
            patternToValue.Add(211221, 29);
            patternToValue.Add(221121, 30);
            patternToValue.Add(222111, 31);
            patternToValue.Add(112122, 32);
            patternToValue.Add(112221, 33);
            patternToValue.Add(122121, 34);
            patternToValue.Add(123111, 35);
            patternToValue.Add(121131, 36);
            patternToValue.Add(311112, 37);
            patternToValue.Add(311211, 38);
            patternToValue.Add(321111, 39);
            patternToValue.Add(112131, 40);
            patternToValue.Add(113121, 41);
            patternToValue.Add(211131, 42);
            patternToValue.Add(121221, 43);
            patternToValue.Add(312111, 44);
            patternToValue.Add(311121, 45);
            patternToValue.Add(122211, 46);
            patternToValue.Add(111141, 47);
            // Safe to invert without losing entries because no value repeats in patternToValue.
            valueToPattern = SystemHelper.Invert<int, int>(patternToValue);
        }
        #endregion Constructors
        #region Properties (1)

        internal override bool HasExtendedChecksum
        {
            // Clears the flag that Code39Reader sets to true.
            get { return false; }
        }
        #endregion Properties
        #region Methods (7)
        internal int ComputeWeightedSum(int[] values, int startIndex, int count, int maxWeight)
        {
            // Weights run backwards from the last value in the range: 1, 2, and so on up to
            // maxWeight, then restart at 1. Example with maxWeight 20 on values 1, 2: 2*1 + 1*2 =
            // 4, and 4 % 47 = 4. With maxWeight 15, the 16th value from the end gets weight 1
            // again. A count of 0 gives 0.
            int sum = 0;
            int weight = 1;
            for (int i = startIndex + count - 1; i >= startIndex; i--)
            {
                sum += values[i] * weight;
                if (weight == maxWeight)
                {
                    // Reset to 0 so that the increment below brings the weight back to 1.
                    weight = 0;
                }
                weight++;
            }
            return sum % 47;
        }

        internal int ComputeCheckC(int[] grid, int startIndex, int symbolWidth)
        {
            // The C check cycles weights up to 20 over symbolWidth values starting at startIndex.
            return this.ComputeWeightedSum(grid, startIndex, symbolWidth, 20);
        }

        internal int ComputeCheckK(int[] grid, int startIndex, int symbolWidth)
        {
            // The K check cycles weights up to 15. ValidateChecksums gives it a range one longer
            // than C's, so the C value is weighted too.
            return this.ComputeWeightedSum(grid, startIndex, symbolWidth, 15);
        }

        internal override string ValueToCharacter2(int value)
        {
            // Values 43 to 47 get Code 93's own strings. Values 0 to 42 fall through to
            // Code39Reader.ValueToCharacter, which throws ArgumentOutOfRangeException for anything
            // else, such as -1 or 48.
            switch (value)
            {
                case 43:
                    return BlobTextReader.ReadText328();
                case 44:
                    return BlobTextReader.ReadText338();
                case 45:
                    return BlobTextReader.ReadTextU04B8();
                case 46:
                    return BlobTextReader.TextAt40Len2();
                case 47:
                    // Value 47 maps to the same text that PreprocessText2 removes.
                    return BlobTextReader.ReadText325();
            }
            return base.ValueToCharacter(value);
        }
        internal override int PatternToValue(int intValue)
        {
            int result;
            // Dictionary lookup in place of Code39Reader's switch; a key that is not present gives
            // -1.
            if (Code93Reader.patternToValue.TryGetValue(intValue, out result))
            {
                return result;
            }
            return -1;
        }
        internal override string PreprocessText2(string text, ReaderSettings settings)
        {
            // Strips the value-47 text first, then always expands extended sequences with this
            // class's table. Unlike Code39Reader.PreprocessText, no setting is checked.
            text = text.Replace(BlobTextReader.ReadText325(), "");
            return Code39Reader.ExpandExtended(text, Code93Reader.extendedDecodeTable);
        }
        internal override bool ValidateChecksums(ref int[] grid, ReaderSettings settings)
        {
            // The grid needs at least one data value plus both check values. Shorter grids fail
            // and are left untouched.
            if (grid.Length < 3)
            {
                return false;
            }
            // The last two values are C and K. C is checked over the data before them, and K over
            // the data plus C. Example: data 1, 2 gives C = 2*1 + 1*2 = 4. K over 1, 2, 4 is 4*1 +
            // 2*2 + 1*3 = 11, so grid 1, 2, 4, 11 passes.
            int givenC = grid[grid.Length - 2];
            int givenK = grid[grid.Length - 1];
            int expectedC = this.ComputeCheckC(grid, 0, grid.Length - 2);
            int expectedK = this.ComputeCheckK(grid, 0, grid.Length - 1);
            // Both expected values are already computed, so shortening now loses nothing. The grid
            // stays two values shorter even when a check fails; in the example above it becomes 1,
            // 2.
            SystemHelper.Resize(ref grid, grid.Length - 2);
            return givenC == expectedC && givenK == expectedK;
        }
        #endregion Methods
    }
}
