/*
 * Reads Code 39 on top of the shared linear decoder. A static constructor builds the extended
 * decode table once, before the first instance or static member is used. The overrides supply the
 * symbology rules: mapping pattern keys to values, mapping values to text, checking the mod-43
 * check value and post-processing the decoded text. ScanRegion drives decoding by calling the base
 * DecodeRegion forward, then reversed, and then again after re-measuring element widths. It keeps
 * whichever attempt first reaches a Confidence of 100. Code93Reader derives from this class, so
 * its constructor runs this one first, and it reuses ExpandExtended and ValueToCharacter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;

using Vintasoft.Barcode;
using Vintasoft.Barcode.BarcodeInfo;

namespace App.Strings
{
    internal class Code39Reader : LinearBarcodeBase //код 39 
    {
        #region Static Fields (2)

        /// <summary>
        /// Maps extended-sequence keys to the text they decode to. It is filled once by the static
        /// constructor and read by PreprocessText through ExpandExtended, but only when
        /// UseCode39ExtendedDecodeTable is set.
        /// </summary>
        private static Dictionary<string, string> extendedDecodeTable;
        /// <summary>
        /// Inverse of extendedDecodeTable, built by SystemHelper.Invert only after the decode table
        /// is complete.
        /// </summary>
        private static Dictionary<string, string> extendedEncodeTable;
        #endregion Static Fields
        #region Constructors (3)

        /// <summary>
        /// Takes the barcode type so that Code93Reader can pass its own. That subclass then
        /// overwrites these fields and calls Initialize a second time.
        /// </summary>
        internal Code39Reader(BarcodeType barcodeType)
            : base(barcodeType)
        {
            // Nine counter entries. The next line makes ElementWidths the same array object, so a
            // change through either property affects both.
            this.Counters = new int[] { 1, 2, 1, 1, 2, 1, 2, 1, 1 };
            this.ElementWidths = this.Counters;
            this.ModuleCount = 12;
            this.EndIndex = 9;
            this.DataLength = 1;
            // Chained assignment: MinValue gets 2 and MaxValue receives that same value.
            this.MaxValue = this.MinValue = 2;
            this.RowCount = 1;
            // Runs only after every pattern field above is assigned, so it sees the final
            // configuration.
            Initialize();
        }

        /// <summary>
        /// Default form used for plain Code 39; it delegates to the typed constructor with
        /// BarcodeType.Code39.
        /// </summary>
        internal Code39Reader()
            : this(BarcodeType.Code39)
        {
        }

        /// <summary>
        /// Runs once per process, before the first Code39Reader or Code93Reader instance is built
        /// or ExpandExtended is called. The capacity of 128 covers the 92 entries added below, so
        /// the dictionary does not need to grow while it is being filled.
        /// </summary>
        static Code39Reader()
        {
            extendedDecodeTable = new Dictionary<string, string>(128);
            // The first 32 entries map their keys to CharToString of codes 0 through 31, in
            // ascending order.
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt254Length4(), LinearBarcodeBase.CharToString(0));
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt152Length4(), LinearBarcodeBase.CharToString(1));
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt144Length4(), LinearBarcodeBase.CharToString(2));
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt44Length4(), LinearBarcodeBase.CharToString(3));
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt32Length4(), LinearBarcodeBase.CharToString(4));
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt24756Length4(), LinearBarcodeBase.CharToString(5));
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt24594Length4(), LinearBarcodeBase.CharToString(6));
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt12442Length4(), LinearBarcodeBase.CharToString(7));
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt24522Length4(), LinearBarcodeBase.CharToString(8));
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt21560Length4(), LinearBarcodeBase.CharToString(9));
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt24372Length4(), LinearBarcodeBase.CharToString(10));
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt11900Length4(), LinearBarcodeBase.CharToString(11));
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt24226Length4(), LinearBarcodeBase.CharToString(12));
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt14666Length4(), LinearBarcodeBase.CharToString(13));
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt24088Length4(), LinearBarcodeBase.CharToString(14));
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt24048Length4(), LinearBarcodeBase.CharToString(15));
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt24038Length4(), LinearBarcodeBase.CharToString(16));
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt24028Length4(), LinearBarcodeBase.CharToString(17));
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt148Length4(), LinearBarcodeBase.CharToString(18));
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt10774Length4(), LinearBarcodeBase.CharToString(19));
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt23742Length4(), LinearBarcodeBase.CharToString(20));
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt23692Length4(), LinearBarcodeBase.CharToString(21));
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt18370Length4(), LinearBarcodeBase.CharToString(22));
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt23566Length4(), LinearBarcodeBase.CharToString(23));
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt23506Length4(), LinearBarcodeBase.CharToString(24));
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt15924Length4(), LinearBarcodeBase.CharToString(25));
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt23402Length4(), LinearBarcodeBase.CharToString(26));
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt3804Length4(), LinearBarcodeBase.CharToString(27));
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt23256Length4(), LinearBarcodeBase.CharToString(28));
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt2842Length4(), LinearBarcodeBase.CharToString(29));
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt19158Length4(), LinearBarcodeBase.CharToString(30));
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt1034Length4(), LinearBarcodeBase.CharToString(31));
            // From here on, the values come from BlobTextReader instead of CharToString.
            // Dictionary.Add throws ArgumentException on a repeated key, so every key read here
            // must differ from all earlier ones; values, by contrast, may repeat.
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt22880Length4(), BlobTextReader.ReadText328());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt1018Length4(), BlobTextReader.ReadText329());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt7250Length4(), BlobTextReader.ReadTextU04B8());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt22398Length4(), BlobTextReader.TextAt32Len2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt10562Length4(), BlobTextReader.ReadText330());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt16886Length4(), BlobTextReader.ReadText331());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt22876Length4(), BlobTextReader.ReadText332());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt21864Length4(), BlobTextReader.ReadText333());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt21678Length4(), BlobTextReader.ReadText283());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt21614Length4(), BlobTextReader.ReadText325());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt17856Length4(), BlobTextReader.ReadText334());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt1936Length4(), BlobTextReader.ReadText326());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt21356Length4(), BlobTextReader.ReadTextU04BB());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt2380Length4(), BlobTextReader.ReadText335());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt21162Length4(), BlobTextReader.ReadText336());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt11042Length4(), BlobTextReader.ReadTextU04B9());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt21024Length4(), BlobTextReader.ReadText337());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt2220Length4(), BlobTextReader.ReadTextU04BA());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt6816Length4(), BlobTextReader.ReadText338());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt16278Length4(), BlobTextReader.TextAt40Len2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt20456Length4(), BlobTextReader.ReadTextU04E8());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt20206Length4(), BlobTextReader.ReadTextAt12098Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt19812Length4(), BlobTextReader.ReadTextU04E9());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt19690Length4(), BlobTextReader.ReadTextAt648Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt236Length4(), BlobTextReader.ReadText339());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt19560Length4(), BlobTextReader.ReadTextAt18004Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt6920Length4(), BlobTextReader.ReadTextAt4Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt19224Length4(), BlobTextReader.ReadTextAt216Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt24376Length4(), BlobTextReader.ReadTextAt6Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt19118Length4(), BlobTextReader.ReadTextAt108Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt1966Length4(), BlobTextReader.ReadTextAt18Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt9160Length4(), BlobTextReader.ReadTextAt618Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt21624Length4(), BlobTextReader.ReadTextAt116Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt18654Length4(), BlobTextReader.ReadTextAt230Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt20452Length4(), BlobTextReader.ReadTextAt126Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt18292Length4(), BlobTextReader.ReadTextAt594Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt18778Length4(), BlobTextReader.ReadTextAt8Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt18084Length4(), BlobTextReader.ReadTextAt72Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt18006Length4(), BlobTextReader.ReadTextAt204Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt160Length4(), BlobTextReader.ReadText008());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt15920Length4(), BlobTextReader.ReadTextAt180Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt17742Length4(), BlobTextReader.ReadTextAt98Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt2904Length4(), BlobTextReader.ReadTextAt658Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt17514Length4(), BlobTextReader.ReadTextAt12Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt13498Length4(), BlobTextReader.ReadTextAt120Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt24760Length4(), BlobTextReader.ReadTextAt2Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt17218Length4(), BlobTextReader.ReadTextAt202Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt16546Length4(), BlobTextReader.ReadText009());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt16516Length4(), BlobTextReader.ReadTextAt250Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt578Length4(), BlobTextReader.ReadTextAt96Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt16274Length4(), BlobTextReader.ReadTextAt136Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt36Length4(), BlobTextReader.ReadTextAt1126Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt11174Length4(), BlobTextReader.ReadTextAt302Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt19162Length4(), BlobTextReader.ReadTextAt11192Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt15854Length4(), BlobTextReader.ReadTextAt306Length2());
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt15682Length4(), BlobTextReader.ReadTextAt23400Length2());
            // These four distinct keys all decode to CharToString(127). This is allowed because
            // only keys must be unique in the decode table.
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt15542Length4(), LinearBarcodeBase.CharToString(127));
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt2562Length4(), LinearBarcodeBase.CharToString(127));
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt15452Length4(), LinearBarcodeBase.CharToString(127));
            extendedDecodeTable.Add(BlobTextReader.ReadTextAt15298Length4(), LinearBarcodeBase.CharToString(127));
            // Built last, so the inverse is taken over the whole table. For the four keys that
            // share the value CharToString(127), which key the inverse keeps is decided inside
            // SystemHelper.Invert.
            extendedEncodeTable = SystemHelper.Invert<string, string>(extendedDecodeTable);
        }

        #endregion Constructors
        #region Properties (1)

        internal override bool HasExtendedChecksum
        {
            // Constant true for Code 39; Code93Reader overrides it to return false.
            get { return true; }
        }
        #endregion Properties
        #region Methods (8)
        // Static Methods (2) 

        private static int ComputeChecksum(int[] values, int startIndex, int count)
        {
            // Plain sum of count values starting at startIndex, reduced mod 43 only once at the
            // end. Example: 10, 20 and 30 sum to 60, and 60 % 43 = 17. A count of 0 gives 0.
            int num = 0;
            for (int i = startIndex; i < startIndex + count; i++)
            {
                num += values[i];
            }
            return num % 43;
        }

        /// <summary>
        /// Greedy left-to-right scan. At each position, a two-character substring that is a key in
        /// table is replaced by its value and both characters are consumed; otherwise one character
        /// is copied unchanged. Because the lookup is always two characters wide, only
        /// two-character keys can match. Example: with a key "PQ" mapped to "z", "aPQb" becomes
        /// "azb". An empty text returns an empty string.
        /// </summary>
        internal static string ExpandExtended(string text, Dictionary<string, string> table)
        {
            int i = 0;
            StringBuilder stringBuilder = new StringBuilder();
            while (i < text.Length)
            {
                // The length test comes first, so Substring(i, 2) is never called with only one
                // character left; a final lone character always takes the copy branch.
                if (text.Length - i > 1 && table.ContainsKey(text.Substring(i, 2)))
                {
                    stringBuilder.Append(table[text.Substring(i, 2)]);
                    i += 2;
                }
                else
                {
                    stringBuilder.Append(text.Substring(i, 1));
                    i++;
                }
            }
            return stringBuilder.ToString();
        }
        // Override Methods (6) 
        internal override int PatternToValue(int intValue)
        {
            // Exact-match lookup of a nine-digit pattern key to a symbol value from 0 to 43. Any
            // key not listed, including one with a single misread digit, falls through to -1 as
            // the no-match value.
            switch (intValue)
            {
                case 111221211: return 0;
                case 211211112: return 1;
                case 112211112: return 2;
                case 212211111: return 3;
                case 111221112: return 4;
                case 211221111: return 5;
                case 112221111: return 6;
                case 111211212: return 7;
                case 211211211: return 8;
                case 112211211: return 9;
                case 211112112: return 10;
                case 112112112: return 11;
                case 212112111: return 12;
                case 111122112: return 13;
                case 211122111: return 14;
                case 112122111: return 15;
                case 111112212: return 16;
                case 211112211: return 17;
                case 112112211: return 18;
                case 111122211: return 19;
                case 211111122: return 20;
                case 112111122: return 21;
                case 212111121: return 22;
                case 111121122: return 23;
                case 211121121: return 24;
                case 112121121: return 25;
                case 111111222: return 26;
                case 211111221: return 27;
                case 112111221: return 28;
                case 111121221: return 29;
                case 221111112: return 30;
                case 122111112: return 31;
                case 222111111: return 32;
                case 121121112: return 33;
                case 221121111: return 34;
                case 122121111: return 35;
                case 121111212: return 36;
                case 221111211: return 37;
                case 122111211: return 38;
                case 121212111: return 39;
                case 121211121: return 40;
                case 121112121: return 41;
                case 111212121: return 42;
                // Value 43 is the one ValueToCharacter turns into ReadText325, which is the same
                // text PreprocessText strips from decoded output.
                case 121121211: return 43;
            }
            return -1;
        }

        internal override string ValueToCharacter(int value)
        {
            // Each value from 0 to 43 maps to one fixed string. Code93Reader.ValueToCharacter2
            // falls back to this method for values below 43.
            switch (value)
            {
                case 0: return BlobTextReader.ReadTextU04B2();
                case 1: return BlobTextReader.ReadText307();
                case 2: return BlobTextReader.TextAt576Len2();
                case 3: return BlobTextReader.TextAt164Len2();
                case 4: return BlobTextReader.TextAt158Len2();
                case 5: return BlobTextReader.TextAt176Len2();
                case 6: return BlobTextReader.TextAt336Len2();
                case 7: return BlobTextReader.TextAt338Len2();
                case 8: return BlobTextReader.TextAt24Len2();
                case 9: return BlobTextReader.ReadText340();
                case 10: return BlobTextReader.ReadTextU03BD();
                case 11: return BlobTextReader.ReadTextU042A();
                case 12: return BlobTextReader.ReadTextAt46Length2();
                case 13: return BlobTextReader.ReadTextU03BB();
                case 14: return BlobTextReader.ReadTextAt50Length2();
                case 15: return BlobTextReader.ReadTextU03C6();
                case 16: return BlobTextReader.ReadTextAt366Length2();
                case 17: return BlobTextReader.ReadTextAt42Length2();
                case 18: return BlobTextReader.ReadTextAt82Length2();
                case 19: return BlobTextReader.ReadTextAt3782Length2();
                case 20: return BlobTextReader.ReadTextU044F();
                case 21: return BlobTextReader.ReadTextAt60Length2();
                case 22: return BlobTextReader.ReadText280();
                case 23: return BlobTextReader.ReadTextU03C4();
                case 24: return BlobTextReader.ReadTextAt58Length2();
                case 25: return BlobTextReader.ReadTextAt308Length2();
                case 26: return BlobTextReader.ReadTextAt1568Length2();
                case 27: return BlobTextReader.ReadTextU04D9();
                case 28: return BlobTextReader.ReadTextU03BC();
                case 29: return BlobTextReader.ReadTextAt10Length2();
                case 30: return BlobTextReader.ReadTextAt62Length2();
                case 31: return BlobTextReader.ReadTextAt56Length2();
                case 32: return BlobTextReader.ReadTextU03BE();
                case 33: return BlobTextReader.TextAt580Len2();
                case 34: return BlobTextReader.ReadTextAt1066Length2();
                case 35: return BlobTextReader.ReadTextAt38Length2();
                case 36: return BlobTextReader.ReadText327();
                case 37: return BlobTextReader.ReadText270();
                case 38: return BlobTextReader.ReadText305();
                case 39: return BlobTextReader.TextAt32Len2();
                case 40: return BlobTextReader.ReadTextU04BB();
                case 41: return BlobTextReader.ReadText334();
                case 42: return BlobTextReader.ReadText330();
                case 43: return BlobTextReader.ReadText325();
            }
            // Any value outside 0 to 43 throws here instead of yielding text, including the -1
            // that PatternToValue returns on no match.
            throw new ArgumentOutOfRangeException();
        }

        internal override string PreprocessText(string text, ReaderSettings settings)
        {
            // Removal comes first: every occurrence of the value-43 text is deleted before
            // expansion. As a result, that text can never form part of a two-character key match.
            text = text.Replace(BlobTextReader.ReadText325(), "");
            // Extended expansion is optional for Code 39 and depends on this setting.
            // Code93Reader's PreprocessText2 expands unconditionally.
            if (settings.UseCode39ExtendedDecodeTable)
            {
                return ExpandExtended(text, extendedDecodeTable);
            }
            return text;
        }

        internal override bool ValidateChecksum(ref int[] grid, ReaderSettings settings)
        {
            // With OptionalCheckSum off, the grid is accepted without being read or changed, so
            // the last value stays in place as data.
            if (!settings.OptionalCheckSum)
            {
                return true;
            }
            // The grid needs at least one data value plus the check value. A shorter grid fails
            // here and is not resized.
            if (grid.Length < 2)
            {
                return false;
            }
            // The last value is the check value. It is removed from grid through the ref
            // parameter, so the caller sees the shorter array whether or not the check passes.
            // Example: grid 1, 2, 3, 6 passes because 1+2+3 = 6 and 6 % 43 = 6, and grid becomes
            // 1, 2, 3.
            int num = grid[grid.Length - 1];
            SystemHelper.Resize(ref grid, grid.Length - 1);
            return num == Code39Reader.ComputeChecksum(grid, 0, grid.Length);
        }

        internal override ScanLineKind ReadCharacter(PatternRow row, ref int index, ref int end)
        {
            // The base ReadPattern may move index and end through ref, and those moved positions
            // are passed back unchanged.
            ScanLineKind kind = base.ReadPattern(row, ref index, ref end);
            // Adds one rejection on top of ReadPattern. When it reports a Line but the element at
            // index+1 is more than 15 times as wide as the element at index, the result becomes
            // NotFound. Example: widths 40 and 2 give 20, which is rejected; widths 30 and 2 give
            // 15, which passes.
            if (kind == ScanLineKind.Line && GeometryHelper.DivideRoundedAlt(row.Widths[index + 1], row.Widths[index]) > 15)
            {
                return ScanLineKind.NotFound;
            }
            return kind;
        }

        internal override IBarcodeInfo ScanRegion(ScanContext context, Vintasoft.Barcode.Region region)
        {
            // Taken before any decoding, so every SetLineCount call below stamps the same segment
            // count onto its result.
            int segmentCount = context.Segments.Count;
            BarcodeInfo1D result = null;
            // Picks the stricter first branch for long, high-quality regions. Example: a region
            // length of 400 with ScanInterval 5 gives 400 / 5 / 2 = 40, so at most 39 segments
            // qualify. The quality must also exceed 0.95, and the weaker of the two end segments'
            // module ratios must be at least 1.75.
            if (context.Segments.Count < region.GetLength() / ((BarcodeDecoder)this).GetReaderSettings().ScanInterval / 2.0 && region.GetQuality() > 0.95 && Math.Min(context.Range.GetStartSegment().GetModuleRatio(), context.Range.GetEndSegment().GetModuleRatio()) >= 1.75)
            {
                result = (BarcodeInfo1D)base.DecodeRegion(context, region);
                // A retry in the reversed direction runs when there is no result or its Confidence
                // is below 100. The reversed result replaces the forward one only if it is not
                // null, so a weak forward result survives a failed reversed pass.
                if (result == null || (result != null && result.Confidence < 100.0))
                {
                    // IsReversedScan is instance state. It is set only for this one call and reset
                    // right after, so every later decode in this method runs with it false.
                    IsReversedScan = true;
                    BarcodeInfo1D reversed = (BarcodeInfo1D)base.DecodeRegion(context, region);
                    IsReversedScan = false;
                    if (reversed != null)
                    {
                        result = reversed;
                    }
                }
                if (context.Cursor != null)
                {
                    // Widths are collected once here and reused by every ApplyWidths attempt in
                    // this branch.
                    int[] widths = this.CollectWidths(context, region);
                    // The false variant is tried first. If ApplyWidths returns false, the
                    // candidate decodes inside this block are skipped, but the final fallback
                    // below can still run.
                    if (this.ApplyWidths(widths, context, region, false))
                    {
                        BarcodeInfo1D candidate = (BarcodeInfo1D)base.DecodeRegion(context, region);
                        if (candidate != null)
                        {
                            candidate.SetLineCount(segmentCount);
                        }
                        if (candidate != null && candidate.Confidence >= 100.0)
                        {
                            // A confident candidate beats a missing or weak result. Against a
                            // confident result, it also wins unless it is at least two characters
                            // shorter. Example: against a 10-character result, a 9-character
                            // candidate replaces it, but an 8-character one does not.
                            if (result == null || result.Confidence < 100.0)
                            {
                                result = candidate;
                            }
                            else if (candidate.Value.Length >= result.Value.Length - 1)
                            {
                                result = candidate;
                            }
                        }
                        else
                        {
                            // Reached only when the false variant produced no confident candidate.
                            // The true variant is then applied to the same collected widths.
                            if (this.ApplyWidths(widths, context, region, true))
                            {
                                candidate = (BarcodeInfo1D)base.DecodeRegion(context, region);
                                if (candidate != null)
                                {
                                    candidate.SetLineCount(segmentCount);
                                }
                            }
                            // The same replacement rule as above applies to the candidate from the
                            // true variant.
                            if (candidate != null && candidate.Confidence >= 100.0)
                            {
                                if (result == null || result.Confidence < 100.0)
                                {
                                    result = candidate;
                                }
                                else if (candidate.Value.Length >= result.Value.Length - 1)
                                {
                                    result = candidate;
                                }
                            }
                        }
                    }
                    // Last resort in this branch: if nothing confident has been found yet, the
                    // true variant is applied once more, and its decode replaces result outright
                    // rather than being compared with it.
                    if ((result == null || (result != null && result.Confidence < 100.0)) && this.ApplyWidths(widths, context, region, true))
                    {
                        result = (BarcodeInfo1D)base.DecodeRegion(context, region);
                        if (result != null)
                        {
                            result.SetLineCount(segmentCount);
                        }
                    }
                }
            }
            else
            {
                // General path. Unlike the first branch, the reversed decode here overwrites the
                // forward result with whatever it returns.
                result = (BarcodeInfo1D)base.DecodeRegion(context, region);
                if (result == null || (result != null && result.Confidence < 100.0))
                {
                    IsReversedScan = true;
                    result = (BarcodeInfo1D)base.DecodeRegion(context, region);
                    IsReversedScan = false;
                }
                if (context.Cursor != null)
                {
                    if (result == null || (result != null && result.Confidence < 100.0))
                    {
                        // Re-measuring widths on this path also requires region quality above 0.9.
                        // It starts only after both direction passes leave no confident result.
                        if (region.GetQuality() > 0.9)
                        {
                            int[] widths2 = this.CollectWidths(context, region);
                            if (this.ApplyWidths(widths2, context, region, false))
                            {
                                result = (BarcodeInfo1D)base.DecodeRegion(context, region);
                                if (result != null)
                                {
                                    result.SetLineCount(segmentCount);
                                }
                            }
                            // The true variant runs only if the false variant's decode did not
                            // reach a Confidence of 100.
                            if (result == null || (result != null && result.Confidence < 100.0))
                            {
                                if (this.ApplyWidths(widths2, context, region, true))
                                {
                                    result = (BarcodeInfo1D)base.DecodeRegion(context, region);
                                    if (result != null)
                                    {
                                        result.SetLineCount(segmentCount);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // A result with Confidence of exactly 101, a single-character value and fewer than 5
            // lines is demoted to 50. That puts it below the threshold of 100 used throughout this
            // method.
            if (result != null && result.Confidence == 101.0 && result.Value.Length == 1 && result.GetLineCount() < 5)
            {
                result.Confidence = 50.0;
            }
            // When Code32 is among the scanned types but Code39 is not, only results that
            // Code32Scanner.IsCode32 accepts are returned and everything else becomes null. When
            // Code39 is enabled, the result passes through unchanged.
            if ((((BarcodeDecoder)this).GetReaderSettings().ScanBarcodeTypes & BarcodeType.Code32) != BarcodeType.None && !Code32Scanner.IsCode32(result) && (((BarcodeDecoder)this).GetReaderSettings().ScanBarcodeTypes & BarcodeType.Code39) == BarcodeType.None)
            {
                return null;
            }
            return result;
        }
        #endregion Methods
    }

   

}
