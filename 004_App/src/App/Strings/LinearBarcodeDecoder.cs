using System;
using System.Collections.Generic;
using System.Text;

using Vintasoft.Barcode;
using Vintasoft.Barcode.BarcodeInfo;

namespace App.Strings
{
    /// <summary>
    /// Base class for all UPC/EAN(GTIN) decoders.
    /// </summary>
    internal abstract class LinearBarcodeDecoder : BarcodeDecoder
    {
        #region Fields

        /// <summary>
        /// The side struture.
        /// </summary>
        int[] structSide = new int[] { 1, 1, 2 };
        /// <summary>
        /// The center structure
        /// </summary>
        int[] structCenter = new int[] { 1, 1 };

        /// <summary>
        /// The number of elements in a codeword.
        /// </summary>
        const int codewordLength = 4;

        /// <summary>
        /// The length of the symbol pattern.
        /// </summary>
        int symbolLength;

        /// <summary>
        /// Quantity of code words.
        /// </summary>
        protected int _codewordsCount;
        /// <summary>
        /// The minimum number of lines.
        /// </summary>
        protected int _minLinesCount;
        #endregion

        #region Properties

        /// <summary>
        /// Gets a value indicating whether the symbology has a checksum.
        /// </summary>
        /// <value>Always true.</value>
        internal override bool HasChecksum
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets information about barcode type, that can be recognized by this decoder.
        /// </summary>
        /// 
        /// <value>Information about barcode type, that can be recognized by this decoder.</value>
        /// 
        internal override BarcodeInfoClass InfoClass
        {
            get
            {
                return BarcodeInfoClass.Barcode1D;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the barcode is stacked.
        /// </summary>
        /// <value>Always false.</value>
        internal override bool IsStacked
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the minimum bar count.
        /// </summary>
        /// <value>The minimum bar count.</value>
        internal override int MinimumBarCount
        {
            get
            {
                return codewordLength;
            }
        }

        /// <summary>
        /// Gets the maximum bar count.
        /// </summary>
        /// <value>The maximum bar count.</value>
        internal override int MaximumBarCount
        {
            get
            {
                return codewordLength;
            }
        }

        /// <summary>
        /// Gets the minimum value of barcode confidence (between 0 and 100).
        /// </summary>
        /// <value>The minimum value of barcode confidence.</value>
        internal override double MinimumConfidence
        {
            get
            {
                return 20;
            }
        }

        #endregion



        #region Segments

        /// <summary>
        /// Initializes a new instance of the <see cref="LinearBarcodeDecoder"/> class.
        /// </summary>
        /// <param name="type">Type of barcode.</param>
        internal LinearBarcodeDecoder(BarcodeType type)
            : base(type)
        {
        }

        /// <summary>
        /// Calculates the checksum of the code words.
        /// </summary>
        /// <param name="codeWords">The code words.</param>
        /// <returns>The checksum.</returns>
        internal abstract int CalculateChecksum(int[] codeWords);

        /// <summary>
        /// Returns the expected checksum for the parity pattern.
        /// </summary>
        /// <param name="leftCount">The parity pattern.</param>
        /// <returns>The expected checksum.</returns>
        internal abstract int ExpectedChecksum(int leftCount);

        /// <summary>
        /// Defines a maximum allowed length and a minimum allowed length of a barcode pattern.
        /// </summary>
        internal void ComputeSymbolLength()
        {
            // Pattern length counted in elements: the side guard, one center guard between each
            // pair of codewords, and four elements per codeword. For 4 codewords: 3 + 2*3 + 4*4 =
            // 25.
            symbolLength = structSide.Length + structCenter.Length * (_codewordsCount - 1) + _codewordsCount * codewordLength;

            // The minimum line length equals the full symbol length, so shorter lines are never
            // searched.
            _minLineLength = symbolLength;
        }

        /// <summary>
        /// Gets the maximum allowed length of barcode image.
        /// </summary>
        /// <param name="averageModuleWidth">The average module width.</param>
        /// <returns>The maximum allowed length.</returns>
        internal override int RequiredLineLength(double averageModuleWidth)
        {
            return symbolLength;
        }

        /// <summary>
        /// Check a side structure.
        /// </summary>
        private static int FindSidePattern(PatternRow decoderLine, int startPos, int maxOffset)
        {
            // Shrinks the bound by the guard length so that Widths[startPos + 2] stays inside the
            // line.
            maxOffset -= 3;
            // Steps by 2 so every candidate starts on an element of the same color as startPos.
            for (; startPos <= maxOffset; startPos += 2)
            {
                // A guard counts only at the line start or after an element wider than 4, which
                // serves as a quiet zone.
                if (startPos == 0 || (decoderLine.Edges[startPos - 1] > 4))
                {
                    if (IsSidePattern(decoderLine, startPos))
                    {
                        return startPos;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Check a side structure from <paramref name="startPos"/> position.
        /// </summary>
        /// <param name="decoderLine">Decoder line.</param>
        /// <param name="startPos">Start position.</param>
        /// <returns>
        /// <b>true</b> - side structure is in <paramref name="startPos"/>;
        /// <b>false</b> - side structure isn't in <paramref name="startPos"/>.
        /// </returns>
        private static bool IsSidePattern(PatternRow decoderLine, int startPos)
        {
            // Width-ratio test, used when the module counts in Edges don't give the exact 1,1,2
            // guard.
            int start = decoderLine.Widths[startPos];
            int second = decoderLine.Widths[startPos + 1];
            if (startPos > 0)
            {
                // The element before the guard must be at least about 6 times as wide as the
                // guard's second element.
                if (GeometryHelper.DivideRoundedOrdered(second, decoderLine.Widths[startPos - 1]) < 6)
                {
                    return false;
                }

            }
            // The first two elements must be of similar width, and the third must be wider than
            // the first and about 1 to 2 times its width.
            return (GeometryHelper.DivideRoundedOrdered(start, second) < 4) && decoderLine.Widths[startPos + 2] > start && GeometryHelper.IsRoundedQuotientInRange(decoderLine.Widths[startPos + 2], start, 1, 2);
        }
        
        /// <summary>
        /// Check side structure.
        /// </summary>
        /// <param name="line">Array of line widths.</param>
        /// <param name="startPos">Start index.</param>
        /// <param name="maxOffset">Max offset index.</param>
        /// <returns>Index of the first digit.</returns>
        internal static int FindPattern(int[] line, int startPos, int maxOffset)
        {
            // The last index that still leaves room for the 3-element guard; Edges holds widths in
            // modules.
            maxOffset = maxOffset - 3 + 1;
            // Steps by 2 to keep the same bar/space parity as startPos.
            for (int i = startPos; i <= maxOffset; i += 2)
            {
                // check pattern start and end
                if (i == 0 || line[i - 1] >= 2)
                {
                    if (line[i] == 1)
                    {
                        if (line[i + 1] == 1)
                        {
                            if (line[i + 2] == 2)
                            {
                                return i;
                            }
                        }
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Checks linear decoder line.
        /// </summary>
        /// <param name="decoderLine">Linear decoder line.</param>
        /// <param name="from">Start index.</param>
        /// <param name="to">End index.</param>
        /// <returns>Line type.</returns>
        internal override ScanLineKind LocateSymbol(PatternRow decoderLine, ref int from, ref int to)
        {
            int[] line = decoderLine.Edges;
            if (from < to)
            {
                do
                {
                    int lastStart = from;
                    // Both searches run from the same start. The exact-module match goes in from,
                    // and the width-ratio match is tried next.
                    from = FindPattern(line, from, to);

                    int newStart = FindSidePattern(decoderLine, lastStart, to);
                    if (newStart >= 0)
                    {
                        // The ratio match wins when there is no exact match, when it comes first,
                        // or when the exact match lacks a quiet zone of at least 5 modules.
                        if (from < 0 || newStart < from || (from > 0 && line[from - 1] < 5))
                        {
                            from = newStart;
                        }
                    }
                    // if pattern is found for some line
                    if (from == 0 || (from > 0 && line[from - 1] > 4))
                    {
                        // if pattern reaches to "to", then stop searching
                        if (to - from + 1 >= symbolLength)
                        {
                            // check codewords count
                            bool ok = true;
                            // Each center guard must sit right after its codeword: side guard,
                            // then 4 elements per codeword plus 2 per earlier center guard.
                            for (int i = 1; i < _codewordsCount; i++)
                            {
                                int center = from + structSide.Length + codewordLength + (codewordLength + structCenter.Length) * (i - 1);
                                if (GeometryHelper.IndexOfSubsequenceStep(line, center, center + structCenter.Length, structCenter) != center)
                                {
                                    ok = false;
                                    break;
                                }
                            }
                            // check codewords width
                            int prevDigitLength = 0;
                            int saveEnd = 0;
                            for (int i = 0; i < _codewordsCount; i++)
                            {
                                prevDigitLength = saveEnd;
                                // Total width of codeword i. Neighboring codewords must be close
                                // in width.
                                saveEnd = GeometryHelper.SumRange(decoderLine.Widths, from + structSide.Length + (codewordLength + structCenter.Length) * i, codewordLength);
                                // Rejects when the difference is over a quarter of the sum. For
                                // widths 20 and 26 the difference is 6 and the limit is 46/4 = 11,
                                // so the line passes.
                                if ((prevDigitLength > 0) && (Math.Abs(saveEnd - prevDigitLength) > (saveEnd + prevDigitLength) / 4))
                                {
                                    ok = false;
                                    break;
                                }
                            }
                            if (ok)
                            {
                                // On success, to is moved to the symbol end so the caller knows
                                // where the matched pattern stops.
                                to = from + symbolLength;
                                return ScanLineKind.Line;
                            }
                        }
                    }
                    // continue while the rest of the line can hold a symbol
                    if (from < 0 || (to - from + 1) < symbolLength)
                        break;
                    // Skips past the rejected guard before searching again.
                    from += (structSide.Length + 1);
                }
                while (true);
                return ScanLineKind.NotFound;
            }
            return ScanLineKind.NotFound;
        }

        /// <summary>
        /// Validate barcode text.
        /// </summary>
        /// <param name="rowDecoderLine">The row of decoder lines.</param>
        /// <param name="barcodeLineStart">The start of barcode pattern in first row of decoder lines.</param>
        /// <param name="digits">An array of recognized digits.</param>
        /// <param name="codeWords">An array of recognized code words.</param>
        /// <returns>true, if barcode text is OK; false, if barcode text isn't OK.</returns>
        private bool IsTextValid(List<PatternRow> rowDecoderLine, int barcodeLineStart, out int[] digits, out int[] codeWords)
        {
            digits = new int[_codewordsCount];
            int j = 0;
            for (int i = 0; i < _codewordsCount; i++)
            {
                // Reads each codeword at the same offsets that LocateSymbol checked.
                digits[j++] = HighDensityScanContext.va(rowDecoderLine, barcodeLineStart + structSide.Length + (codewordLength + structCenter.Length) * i);
            }
            bool moveRight = false;
            // Starts at 1 so that leading parity digits of 0 stay distinct. Each codeword adds a
            // decimal digit: 1 for LeftEven, otherwise 0. For two codewords, even then odd gives 1
            // -> 11 -> 110.
            int leftCount = 1;
            codeWords = new int[_codewordsCount];
            for (int i = 0; i < _codewordsCount; i++)
            {
                Rss14Side codeWordType;
                codeWords[i] = HighDensityScanContext.va(digits[i], false, out codeWordType);
                leftCount *= 10;
                if ((codeWordType == Rss14Side.LeftEven && !moveRight) ||
                    (codeWordType == Rss14Side.LeftOdd && moveRight != false))
                {
                    leftCount += 1;
                }
            }
            // The parity pattern chooses which checksum the codewords must produce.
            return CalculateChecksum(codeWords) == ExpectedChecksum(leftCount);
        }

        /// <summary>
        /// Returns decoded barcode information.
        /// </summary>
        /// <param name="linearBarcodePatternInfo">Linear barcode pattern info.</param>
        /// <param name="region">Region of barcode.</param>
        /// <returns>Decoded barcode information.</returns>
        internal override IBarcodeInfo CreateBarcodeInfo(ScanContext linearBarcodePatternInfo, Region region)
        {
            UPCEANInfo barcodeInfoND = new UPCEANInfo(region, linearBarcodePatternInfo.Segments);

            // Direction is set before the segment-count check, so it is set even on the null path.
            barcodeInfoND.me(linearBarcodePatternInfo.Direction);

            // Too few scan lines means no result at all, rather than one with low confidence.
            if (linearBarcodePatternInfo.Segments.Count < _minLinesCount)
                return null;

            List<PatternRow> tmp = HighDensityScanContext.va(linearBarcodePatternInfo, structSide.Length, 0, symbolLength, true);

            // check barcode text
            int[] digits, codeWords;
            if (IsTextValid(tmp, 0, out digits, out codeWords))
            {
                // A checksum match gives full confidence. A mismatch still returns data, with
                // confidence 0.
                barcodeInfoND.Confidence = 100.0;
            }
            else
            {
                barcodeInfoND.Confidence = 0.0;
            }
            barcodeInfoND.SetMainData(codeWords);
            barcodeInfoND.me(lx());
            return barcodeInfoND;
        }
        #endregion
    }
}
