/*
 * Decodes the region and dictionary data of a JBIG2 file into BinaryBitmap objects through static
 * helpers that call one another. DecodeSymbolDictionary builds each new symbol in one of three
 * ways: with the generic region decoder, as a small text region through DecodeTextRegion, or as a
 * refinement of an earlier symbol through DecodeWithTypicalPrediction. It then selects which
 * symbols to export from run-length flags. DecodeGrayScaleImage builds a skip bitmap, turns bit
 * planes from DecodeGrayScalePlanes into per-cell values and draws one pattern per grid cell. In
 * arithmetic mode a single DataSource is shared and read in call order. In Huffman mode a bit
 * reader walks the data, and embedded byte blocks go to separate DataSource instances.
 */
using System;
using System.Collections.Generic;

using Vintasoft.Imaging.Codecs;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Utils;

namespace App.Resources
{
    /// <summary>
    /// A set of methods, used for decoding the regions of a JBIG2 file.
    /// </summary>
    internal static class RegionDecoder
    {

        #region Methods

        /// <summary>
        /// Decodes a refinement region, taking the typical prediction into account.
        /// </summary>
        /// <param name="regionParams">Refinement region parameters.</param>
        /// <param name="source">Arithmetic data source.</param>
        /// <returns>A region bitmap.</returns>
        internal static BinaryBitmap DecodeWithTypicalPrediction(RegionParams regionParams, DataSource source)
        {
            // The reference offsets are read once. For output pixel (x, y), the reference pixel
            // consulted is at (x - dx, y - dy).
            int width = regionParams.GetWidth();
            int height = regionParams.GetHeight();
            bool isTypicalPredictionOn = regionParams.GetTypicalPrediction();
            int dx = regionParams.GetReferenceDx();
            int dy = regionParams.GetReferenceDy();
            int context;
            // The typical-prediction context depends only on the template. It is reused for the
            // flag bit decoded at the start of every row.
            int typicalPredictionContext = GrayCode.GetTypicalPredictionContext(regionParams.GetTemplate());
            int pixel;
            // This flag is state carried across rows. It starts false, and each decoded flag of 1
            // toggles it. One 1 therefore switches typical mode on for that row and all later rows
            // until another 1 switches it off. Example: flags 0, 1, 0, 1 give modes off, on, on,
            // off.
            bool isTypicalLine = false;
            bool sltp;
            // The bitmap exists before decoding starts because GetRefinementContext reads pixels
            // already decoded into it: the left neighbour and the row above.
            BinaryBitmap bitmap = new BinaryBitmap(regionParams.GetWidth(), regionParams.GetHeight());
            int stride = bitmap.GetStride();
            for (int y = 0; y < height; y++)
            {
                // SetPixel takes the byte offset of the row rather than y. The offset is therefore
                // computed once per row from the stride.
                int rowOffset = y * stride;
                if (isTypicalPredictionOn)
                {
                    // A flag bit is read only when prediction is on. Without prediction no flag
                    // bits are consumed and every row takes the full decode path.
                    sltp = source.DecodeBit(typicalPredictionContext) > 0;
                    isTypicalLine ^= sltp;
                }
                if (!isTypicalLine)
                {
                    // In the full path every pixel is read from the source with a context built
                    // from its neighbours here and around the reference. The left-to-right,
                    // top-down order is required because that context uses pixels to the left and
                    // above.
                    for (int x = 0; x < width; x++)
                    {
                        context = GetRefinementContext(bitmap, regionParams.GetReference(), x, y, dx, dy, regionParams.GetTemplate(), regionParams.GetAdaptivePixels());
                        pixel = source.DecodeBit(context);
                        bitmap.SetPixel(x, rowOffset, pixel);
                    }
                }
                else
                {
                    // In a typical row only pixels that the reference cannot supply are read from
                    // the source. The others are copied without consuming any data.
                    for (int x = 0; x < width; x++)
                    {
                        int typicalPixel;
                        // The reference lookup uses the same dx and dy shift as the context, so
                        // prediction and context look at the same spot of the reference.
                        bool isTypical = regionParams.GetReference().TryGetTypicalPixel(x - dx, y - dy, out typicalPixel);
                        if (isTypical)
                        {
                            // No bit is read for this pixel, so the source stays positioned for
                            // the next pixel that does need decoding.
                            bitmap.SetPixel(x, rowOffset, typicalPixel);
                        }
                        else
                        {
                            // This fallback is identical to the full path, so a typical row still
                            // produces every pixel.
                            context = GetRefinementContext(bitmap, regionParams.GetReference(), x, y, dx, dy, regionParams.GetTemplate(), regionParams.GetAdaptivePixels());
                            pixel = source.DecodeBit(context);
                            bitmap.SetPixel(x, rowOffset, pixel);
                        }
                    }
                }
            }
            return bitmap;
        }

        /// <summary>
        /// Decodes a halftone region.
        /// </summary>
        /// <param name="halftoneParams">Halftone region parameters.</param>
        /// <param name="data">MMR-compressed data.</param>
        /// <param name="source">Arithmetic data source.</param>
        /// <returns>A region bitmap.</returns>
        internal static BinaryBitmap DecodeGrayScaleImage(GrayScaleParams halftoneParams, byte[] data, DataSource source)
        {
            // The region starts filled with the default pixel, so areas no pattern covers keep
            // that value. The skip bitmap holds one pixel per grid cell and stays zero when
            // skipping is disabled.
            BinaryBitmap region = new BinaryBitmap(halftoneParams.GetWidth(), halftoneParams.GetHeight(), halftoneParams.GetDefaultPixel());
            BinaryBitmap skipBitmap = new BinaryBitmap(halftoneParams.GetGridWidth(), halftoneParams.GetGridHeight());
            int x, y, stride, gridY, rowOffset, gridX;
            bool isOutside;
            if (halftoneParams.IsSkipEnabled())
            {
                stride = skipBitmap.GetStride();
                for (gridY = 0; gridY < halftoneParams.GetGridHeight(); gridY++)
                {
                    rowOffset = gridY * stride;
                    for (gridX = 0; gridX < halftoneParams.GetGridWidth(); gridX++)
                    {
                        // Grid positions are fixed-point values with 8 fractional bits, and >> 8
                        // drops the fraction. The shift is arithmetic, so negative values round
                        // downward. Example: GridX 512, VectorX 256, VectorY 0, gridX 3, gridY 0
                        // gives (512 + 768) >> 8 = 5.
                        x = (halftoneParams.GetGridX() + gridY * halftoneParams.GetVectorY() + gridX * halftoneParams.GetVectorX()) >> 8;
                        // The y coordinate steps by VectorX per grid row and by minus VectorY per
                        // grid column. The grid is therefore rotated by the same vector that moves
                        // x.
                        y = (halftoneParams.GetGridY() + gridY * halftoneParams.GetVectorX() - gridX * halftoneParams.GetVectorY()) >> 8;
                        // A cell is marked when its pattern would lie entirely outside the region.
                        // Example: with pattern width 4, x = -4 gives -4 + 4 = 0 <= 0, so the cell
                        // is marked. At x = -3 one column overlaps, so it is not.
                        isOutside = x + halftoneParams.GetPatternWidth() <= 0 ||
                                    x >= halftoneParams.GetWidth() ||
                                    y + halftoneParams.GetPatternHeight() <= 0 ||
                                    y >= halftoneParams.GetHeight();
                        skipBitmap.SetPixel(gridX, rowOffset, isOutside ? 1 : 0);
                    }
                }
            }
            // bitsPerPixel becomes the smallest count with 2^bits >= the number of patterns.
            // Example: 5 patterns give 3 bits (8 >= 5), and 4 patterns give 2.
            byte bitsPerPixel = 0;
            while ((1 << bitsPerPixel) < halftoneParams.GetNumberOfPatterns())
                bitsPerPixel++;
            // The gray-scale image has one value per grid cell. The plane decoder therefore gets
            // the grid size, not the region size, along with the skip bitmap built above.
            HalftoneParams grayScaleParams = new HalftoneParams();
            grayScaleParams.SetMmr(halftoneParams.IsMmr());
            grayScaleParams.SetTemplate(halftoneParams.GetTemplate());
            grayScaleParams.SetWidth(halftoneParams.GetGridWidth());
            grayScaleParams.SetHeight(halftoneParams.GetGridHeight());
            grayScaleParams.SetBitsPerPixel(bitsPerPixel);
            grayScaleParams.SetUseSkip(halftoneParams.IsSkipEnabled());
            grayScaleParams.SetSkipBitmap(skipBitmap);
            grayScaleParams.SetEnableSkip(halftoneParams.IsSkipEnabled());
            // The returned values are indexed [gridX, gridY], matching the loop below.
            byte[,] grayScaleValues = DecodeGrayScalePlanes(grayScaleParams, data, source);
            for (gridY = 0; gridY < halftoneParams.GetGridHeight(); gridY++)
            {
                for (gridX = 0; gridX < halftoneParams.GetGridWidth(); gridX++)
                {
                    // This is the same position formula as the skip pass. It is recomputed here
                    // because positions are not stored.
                    x = (halftoneParams.GetGridX() + gridY * halftoneParams.GetVectorY() + gridX * halftoneParams.GetVectorX()) >> 8;
                    y = (halftoneParams.GetGridY() + gridY * halftoneParams.GetVectorX() - gridX * halftoneParams.GetVectorY()) >> 8;
                    int grayScaleValue = grayScaleValues[gridX, gridY];
                    // A value can reach 2^bits - 1, which may exceed the pattern count. With 5
                    // patterns, 3 bits allow values up to 7, so values of 5 to 7 are rejected
                    // before the list is indexed.
                    if (grayScaleValue >= halftoneParams.GetNumberOfPatterns())
                        throw new Jbig2DecoderException(LevelCode.Error);
                    BinaryBitmap pattern = halftoneParams.GetPatterns()[grayScaleValue];
                    // Each selected pattern is merged with its top-left corner at (x, y) using the
                    // region's combination operator, in grid-row order. Patterns may extend past
                    // the region edges.
                    region.Combine(pattern, x, y, halftoneParams.GetCombinationOperator());
                }
            }
            return region;
        }

        /// <summary>
        /// Reads an integer value, using the specified Huffman table.
        /// </summary>
        /// <param name="table">Huffman table.</param>
        /// <param name="reader">Bit reader.</param>
        /// <param name="value">Read value.</param>
        /// <returns>1 if out-of-band value was read; otherwise, 0.</returns>
        internal static int ReadIntegerValue(HuffmanTable table, ArithmeticDecoder reader, out int value)
        {
            // The table decides how many bits the reader consumes. Callers test the returned flag
            // to detect the out-of-band case before using the value.
            return table.DecodeValue(reader, out value);
        }

        /// <summary>
        /// Decodes a pattern dictionary.
        /// </summary>
        /// <param name="patternParams">Pattern dictionary parameters.</param>
        /// <param name="data">Compressed data.</param>
        /// <param name="source">Arithmetic data source.</param>
        /// <returns>A list of pattern bitmaps.</returns>
        internal static List<BinaryBitmap> DecodePatternDictionary(PatternDictionaryParams patternParams, byte[] data, DataSource source)
        {
            List<BinaryBitmap> patterns = new List<BinaryBitmap>();
            BinaryBitmap collectiveBitmap;
            // All patterns lie side by side in one collective bitmap that is one pattern high.
            // Example: GrayMax 3 and pattern width 4 give 4 × 4 = 16 columns.
            int width = ((int)patternParams.GetGrayMax() + 1) * patternParams.GetPatternWidth();
            int height = patternParams.GetPatternHeight();
            int patternIndex;
            BinaryBitmap pattern;
            if (patternParams.IsMmr())
            {
                // MMR output is written as rows padded to whole bytes. Example: 16 columns need 2
                // bytes per row, and 17 columns need 3.
                int stride = (width + 7) / 8;
                byte[] bitmapData = new byte[stride * height];
                using (ImageDataWriter writer = new BufferImageDataWriter(bitmapData, stride))
                {
                    // The decoder writes rows through the writer into bitmapData. The using block
                    // disposes the writer before the buffer is wrapped as a bitmap.
                    BitmapDecoder mmrDecoder = new BitmapDecoder(data, data.Length, false, width, height, writer);
                    mmrDecoder.Decode();
                }
                collectiveBitmap = new BinaryBitmap(width, height, bitmapData, true);
            }
            else
            {
                // Without MMR, the collective bitmap is read by the generic region decoder with
                // typical prediction and skipping switched off.
                GenericRegionParams genericParams = new GenericRegionParams();
                genericParams.SetMmr(patternParams.IsMmr());
                genericParams.SetWidth(width);
                genericParams.SetHeight(patternParams.GetPatternHeight());
                genericParams.SetTemplate(patternParams.GetTemplate());
                genericParams.SetTypicalPrediction(false);
                genericParams.SetUseSkip(false);
                // Adaptive pixels are (x, y) pairs. The first pair becomes (-patternWidth, 0), so
                // it looks exactly one pattern to the left on the same row. Example: width 4 gives
                // (-4, 0). The other three pairs stay fixed.
                sbyte[] adaptivePixels = new sbyte[] { 0, 0, -3, -1, 2, -2, -2, -2 };
                adaptivePixels[0] = (sbyte)(-patternParams.GetPatternWidth());
                genericParams.SetAdaptivePixels(adaptivePixels);
                // The source is reset to this segment's data, so any earlier position in it is
                // discarded.
                source.Initialize(data);
                GenericRegionDecoder genericDecoder = new GenericRegionDecoder();
                collectiveBitmap = genericDecoder.Decode(genericParams, source);
            }
            // The bound is inclusive, giving GrayMax + 1 patterns, one for each gray value from 0
            // to GrayMax.
            for (patternIndex = 0; patternIndex <= patternParams.GetGrayMax(); patternIndex++)
            {
                pattern = new BinaryBitmap(patternParams.GetPatternWidth(), patternParams.GetPatternHeight());
                // The collective bitmap is placed at a negative x so the pattern's window covers
                // its slice. Example: pattern 2 of width 4 uses offset -8, so pattern column 0
                // receives collective column 8. Replace copies the pixels rather than merging
                // them.
                pattern.Combine(collectiveBitmap, -patternIndex * pattern.GetWidth(), 0, ModeByte.Replace);
                patterns.Add(pattern);
            }
            return patterns;
        }

        /// <summary>
        /// Decodes a symbol dictionary.
        /// </summary>
        /// <param name="symbolParams">Symbol dictionary parameters.</param>
        /// <param name="data">Compressed data.</param>
        /// <param name="source">Arithmetic data source.</param>
        /// <returns>An array of exported symbols.</returns>
        internal static BinaryBitmap[] DecodeSymbolDictionary(SymbolDictionaryParams symbolParams, byte[] data, DataSource source)
        {
            // One generic decoder is reused for every symbol and for the collective bitmaps.
            GenericRegionDecoder genericDecoder = new GenericRegionDecoder();
            List<BinaryBitmap> exportedSymbols;
            BinaryBitmap[] newSymbols;
            int[] newSymbolWidths;
            int height, numDecoded, heightDelta, symbolWidth, totalWidth, firstSymbolIndex, widthDelta;
            BinaryBitmap symbol = null;
            BinaryBitmap collectiveBitmap;
            int instanceCount;
            int oob = 0;
            // The shared source is reset to the whole segment even in Huffman mode. In arithmetic
            // mode every nested decode below consumes from it in order, so the call order must
            // follow the data order.
            source.Initialize(data);
            byte[] heightContexts = null;
            byte[] widthContexts = null;
            byte[] exportContexts = null;
            byte[] aggregationContexts = null;
            byte[] symbolIdContexts = null;
            byte[] refinementXContexts = null;
            byte[] refinementYContexts = null;
            int codeLength = 0;
            TextRegionParams aggregationParams = null;
            GenericRegionParams genericParams = null;
            ArithmeticDecoder reader = null;
            HuffmanTable refinementTable = null;
            int symbolCount;
            // Arithmetic mode uses one 512-entry context array per integer kind. These arrays
            // persist across all symbols of the dictionary, so earlier symbols shape the
            // statistics for later ones.
            if (!symbolParams.IsHuffman())
            {
                heightContexts = new byte[512];
                widthContexts = new byte[512];
                exportContexts = new byte[512];
                aggregationContexts = new byte[512];
                if (symbolParams.IsRefinementAggregate())
                {
                    // The symbol ID length covers every input and new symbol: the smallest n with
                    // 2^n >= count. Example: 3 input plus 7 new symbols gives 10, so n = 4 and the
                    // ID context array has 16 entries.
                    symbolCount = symbolParams.GetNumberOfInputSymbols() + symbolParams.GetNumberOfNewSymbols();
                    codeLength = 0;
                    while (1 << codeLength < symbolCount)
                        codeLength++;
                    symbolIdContexts = new byte[1 << codeLength];
                    refinementXContexts = new byte[512];
                    refinementYContexts = new byte[512];
                }
            }
            else
            {
                // Huffman mode reads the same bytes through a bit reader, and refinement offsets
                // use table B15. codeLength is computed the same way, starting from its initial 0.
                reader = ArithmeticDecoder.Create(data, data.Length, false);
                refinementTable = ContextTables.GetTableB15();
                symbolCount = symbolParams.GetNumberOfInputSymbols() + symbolParams.GetNumberOfNewSymbols();
                while (1 << codeLength < symbolCount)
                    codeLength++;
            }
            // New symbols are stored in decode order. Their indexes, offset by the input count,
            // act as symbol IDs.
            newSymbols = new BinaryBitmap[symbolParams.GetNumberOfNewSymbols()];
            // Widths are kept only when bitmaps come from one collective bitmap per height class:
            // Huffman mode without refinement. In that mode symbols are cut out after all widths
            // of the class are read.
            if (symbolParams.IsHuffman() && !symbolParams.IsRefinementAggregate())
                newSymbolWidths = new int[symbolParams.GetNumberOfNewSymbols()];
            else
                newSymbolWidths = null;
            // height is cumulative across height classes. numDecoded counts the new symbols
            // finished so far.
            height = 0;
            numDecoded = 0;
            int symbolId, refinementDx, refinementDy, bitmapSize;
            RegionParams refinementParams;
            byte[] refinementData;
            DataSource refinementSource;
            BinaryBitmap referenceSymbol;
            int collectiveSize;
            GenericRegionParams collectiveParams;
            byte[] collectiveData;
            DataSource collectiveSource;
            int offset;
            BinaryBitmap newSymbol;
            // Each pass of the outer loop handles one height class, opened by a height delta added
            // to the running height. Example: deltas 8 then 2 give classes of height 8 and 10.
            while (numDecoded < symbolParams.GetNumberOfNewSymbols())
            {
                if (symbolParams.IsHuffman())
                    oob = ReadIntegerValue(symbolParams.GetDeltaHeightTable(), reader, out heightDelta);
                else
                    oob = HuffmanDecoder.DecodeInteger(heightContexts, source, out heightDelta);
                height += heightDelta;
                symbolWidth = 0;
                totalWidth = 0;
                // firstSymbolIndex remembers where this class begins in newSymbols, so the
                // collective bitmap can be sliced later.
                firstSymbolIndex = numDecoded;
                if (height < 0)
                    throw new Jbig2DecoderException(LevelCode.Error);

                // Width deltas are read until an out-of-band value closes the height class. A real
                // width read after all new symbols are decoded is rejected by the next check.
                while (numDecoded <= symbolParams.GetNumberOfNewSymbols())
                {
                    if (symbolParams.IsHuffman())
                        oob = ReadIntegerValue(symbolParams.GetDeltaWidthTable(), reader, out widthDelta);
                    else
                        oob = HuffmanDecoder.DecodeInteger(widthContexts, source, out widthDelta);
                    if (oob == 1)
                        break;
                    if (numDecoded >= symbolParams.GetNumberOfNewSymbols())
                        throw new Jbig2DecoderException(LevelCode.Error);
                    // Widths are cumulative within a class and restart at 0 for each class, and
                    // totalWidth sums them. Example: deltas 5, -1, 2 give widths 5, 4, 6 and a
                    // total of 15.
                    symbolWidth += widthDelta;
                    totalWidth += symbolWidth;
                    if (symbolWidth < 0)
                        throw new Jbig2DecoderException(LevelCode.Error);

                    // Each symbol is decoded on the spot, except in Huffman mode without
                    // refinement, where only its width is recorded here.
                    if (!symbolParams.IsHuffman() || symbolParams.IsRefinementAggregate())
                    {
                        if (!symbolParams.IsRefinementAggregate())
                        {
                            // The generic parameters are built once and reused. Only the width and
                            // height change per symbol.
                            if (genericParams == null)
                            {
                                genericParams = new GenericRegionParams();
                                genericParams.SetMmr(false);
                                genericParams.SetTemplate(symbolParams.GetTemplate());
                                genericParams.SetTypicalPrediction(false);
                                genericParams.SetUseSkip(false);
                                genericParams.SetAdaptivePixels(symbolParams.GetAdaptivePixels());
                            }
                            genericParams.SetWidth(symbolWidth);
                            genericParams.SetHeight(height);
                            symbol = genericDecoder.Decode(genericParams, source);
                        }
                        else
                        {
                            // With refinement or aggregation, each symbol starts with a count of
                            // the instances that form it. An out-of-band value or a count of 0 or
                            // less is invalid.
                            if (symbolParams.IsHuffman())
                                oob = ReadIntegerValue(symbolParams.GetAggregationInstancesTable(), reader, out instanceCount);
                            else
                                oob = HuffmanDecoder.DecodeInteger(aggregationContexts, source, out instanceCount);
                            if (oob == 1 || instanceCount <= 0)
                                throw new Jbig2DecoderException(LevelCode.Error);

                            // With more than one instance, the symbol is composed as a small text
                            // region from the symbols available so far.
                            if (instanceCount > 1)
                            {
                                // The text-region parameters are created on first use and reused.
                                // Their context arrays therefore keep adapting across every
                                // aggregated symbol in this dictionary.
                                if (aggregationParams == null)
                                {
                                    aggregationParams = new TextRegionParams();
                                    if (!symbolParams.IsHuffman())
                                    {
                                        aggregationParams.DeltaTContexts = new byte[512];
                                        aggregationParams.FirstSContexts = new byte[512];
                                        aggregationParams.DeltaSContexts = new byte[512];
                                        aggregationParams.CurrentTContexts = new byte[512];
                                        aggregationParams.SymbolIdContexts = new byte[1 << codeLength];
                                        aggregationParams.RefinementContexts = new byte[512];
                                        aggregationParams.RefinementWidthContexts = new byte[512];
                                        aggregationParams.RefinementHeightContexts = new byte[512];
                                        aggregationParams.RefinementXContexts = new byte[512];
                                        aggregationParams.RefinementYContexts = new byte[512];
                                    }
                                    else
                                    {
                                        aggregationParams.FirstSTable = ContextTables.GetTableB6();
                                        aggregationParams.DeltaSTable = ContextTables.GetTableB8();
                                        aggregationParams.DeltaTTable = ContextTables.GetTableB11();
                                        aggregationParams.RefinementWidthTable = ContextTables.GetTableB15();
                                        aggregationParams.RefinementHeightTable = ContextTables.GetTableB15();
                                        aggregationParams.RefinementXTable = ContextTables.GetTableB15();
                                        aggregationParams.RefinementYTable = ContextTables.GetTableB15();
                                        aggregationParams.RefinementSizeTable = ContextTables.GetTableB1();
                                    }
                                    aggregationParams.IsHuffman = symbolParams.IsHuffman();
                                    aggregationParams.UseRefinement = true;
                                    // One strip with LogStrips 0 means DecodeTextRegion sets every
                                    // instance's T offset to 0 without reading bits.
                                    aggregationParams.LogStrips = 0;
                                    aggregationParams.Strips = 1;
                                    aggregationParams.DefaultPixel = false;
                                    aggregationParams.CombinationOperator = ModeByte.Or;
                                    aggregationParams.Transposed = false;
                                    aggregationParams.ReferenceCorner = ChannelType.TopLeft;
                                    aggregationParams.DsOffset = 0;
                                    aggregationParams.RefinementTemplate = symbolParams.GetRefinementTemplate();
                                    aggregationParams.RefinementAdaptivePixels = symbolParams.GetRefinementAdaptivePixels();
                                }
                                aggregationParams.Width = symbolWidth;
                                aggregationParams.Height = height;
                                aggregationParams.NumberOfInstances = instanceCount;
                                // The available symbols are the inputs plus the new symbols
                                // decoded so far, so an aggregate can only refer to earlier
                                // symbols. Example: 3 inputs and 2 decoded give 5 entries, with
                                // the new ones at indexes 3 and 4.
                                aggregationParams.NumberOfSymbols = symbolParams.GetNumberOfInputSymbols() + numDecoded;
                                aggregationParams.Symbols = new BinaryBitmap[aggregationParams.NumberOfSymbols];
                                Array.Copy(symbolParams.GetInputSymbols(), 0, aggregationParams.Symbols, 0, symbolParams.GetInputSymbols().Length);
                                Array.Copy(newSymbols, 0, aggregationParams.Symbols, symbolParams.GetInputSymbols().Length, numDecoded);
                                if (symbolParams.IsHuffman())
                                {
                                    // In Huffman mode the ID table is rebuilt for each aggregate,
                                    // with one line per available symbol built from its index and
                                    // codeLength.
                                    aggregationParams.SymbolIdTable = new HuffmanTable();
                                    for (int i = 0; i < aggregationParams.NumberOfSymbols; i++)
                                        aggregationParams.SymbolIdTable.GetLines().Add(new HuffmanLine(i, (byte)codeLength, 0, 0));
                                }
                                else
                                    aggregationParams.SymbolCodeLength = (byte)codeLength;
                                // The shared source and the reader are both passed on, so the text
                                // decoder continues exactly where this method has read up to.
                                symbol = DecodeTextRegion(aggregationParams, source, reader);
                            }
                            else if (instanceCount == 1)
                            {
                                // A single instance means one existing symbol is refined. The
                                // embedded byte count is only present in Huffman mode.
                                bitmapSize = 0;
                                if (symbolParams.IsHuffman())
                                {
                                    // In Huffman mode the symbol ID is read as raw codeLength
                                    // bits, the offsets through table B15 and the byte count
                                    // through B1. The reader is then aligned so the refinement
                                    // bytes start on a byte boundary.
                                    symbolId = (int)reader.ReadBits(codeLength);
                                    oob = ReadIntegerValue(refinementTable, reader, out refinementDx);
                                    oob = ReadIntegerValue(refinementTable, reader, out refinementDy);
                                    oob = ReadIntegerValue(ContextTables.GetTableB1(), reader, out bitmapSize);
                                    reader.AlignToByte();
                                }
                                else
                                {
                                    oob = HuffmanDecoder.DecodeSymbolId(symbolIdContexts, source, codeLength, out symbolId);
                                    oob = HuffmanDecoder.DecodeInteger(refinementXContexts, source, out refinementDx);
                                    oob = HuffmanDecoder.DecodeInteger(refinementYContexts, source, out refinementDy);
                                }
                                // IDs are valid only for input symbols and new symbols already
                                // decoded.
                                if (symbolId < 0 || symbolId >= symbolParams.GetInputSymbols().Length + numDecoded)
                                    throw new Jbig2DecoderException(LevelCode.Error);

                                refinementParams = new RegionParams();
                                refinementParams.SetWidth(symbolWidth);
                                refinementParams.SetHeight(height);
                                refinementParams.SetTemplate(symbolParams.GetRefinementTemplate());
                                // Example with 3 inputs: ID 1 selects input symbol 1, and ID 4
                                // selects newSymbols[1].
                                referenceSymbol = symbolId < symbolParams.GetInputSymbols().Length
                                    ? symbolParams.GetInputSymbols()[symbolId]
                                    : newSymbols[symbolId - symbolParams.GetInputSymbols().Length];
                                refinementParams.SetReference(referenceSymbol);
                                refinementParams.SetReferenceDx(refinementDx);
                                refinementParams.SetReferenceDy(refinementDy);
                                // Typical prediction is off, so DecodeWithTypicalPrediction reads
                                // every pixel through the full context path.
                                refinementParams.SetTypicalPrediction(false);
                                refinementParams.SetAdaptivePixels(symbolParams.GetRefinementAdaptivePixels());
                                if (symbolParams.IsHuffman())
                                {
                                    // The byte count is checked against the bytes left after the
                                    // reader's position before anything is copied.
                                    if (bitmapSize < 0 || bitmapSize > data.Length - reader.GetBytePosition())
                                        throw new Jbig2DecoderException(LevelCode.Error);
                                    refinementData = new byte[bitmapSize];
                                    Array.Copy(data, reader.GetBytePosition(), refinementData, 0, bitmapSize);
                                    // The refinement bytes are decoded by a separate DataSource
                                    // built from source. The reader then skips those bytes one by
                                    // one and aligns, so the next Huffman read starts right after
                                    // them.
                                    refinementSource = new DataSource(source);
                                    refinementSource.Initialize(refinementData);
                                    symbol = DecodeWithTypicalPrediction(refinementParams, refinementSource);
                                    for (int i = 0; i < bitmapSize; i++)
                                        reader.SkipBits(8);
                                    reader.AlignToByte();
                                }
                                else
                                {
                                    // In arithmetic mode the refinement continues in the shared
                                    // source, with no separate byte block.
                                    symbol = DecodeWithTypicalPrediction(refinementParams, source);
                                }
                            }
                        }
                        newSymbols[numDecoded] = symbol;
                    }
                    else
                    {
                        // In Huffman mode without refinement, the bitmap for this index is filled
                        // in after the height class ends.
                        newSymbolWidths[numDecoded] = symbolWidth;
                    }
                    numDecoded++;
                }

                // When a height class ends in Huffman mode without refinement, its symbols are cut
                // from one collective bitmap whose byte size is read first.
                if (symbolParams.IsHuffman() && !symbolParams.IsRefinementAggregate())
                {
                    collectiveBitmap = null;
                    oob = ReadIntegerValue(symbolParams.GetBitmapSizeTable(), reader, out collectiveSize);
                    reader.AlignToByte();
                    if (collectiveSize < 0 || collectiveSize > data.Length - reader.GetBytePosition())
                        throw new Jbig2DecoderException(LevelCode.Error);
                    // A size of 0 means raw rows are copied. collectiveSize is then set to the
                    // bitmap's byte length, so the skip loop below passes over exactly the bytes
                    // copied.
                    if (collectiveSize == 0)
                    {
                        collectiveBitmap = new BinaryBitmap(false, totalWidth, height);
                        collectiveSize = collectiveBitmap.GetData().Length;
                        Array.Copy(data, reader.GetBytePosition(), collectiveBitmap.GetData(), 0, collectiveSize);
                    }
                    else
                    {
                        // A nonzero size means the bytes are MMR-coded. They are decoded by the
                        // generic decoder with their own DataSource.
                        collectiveParams = new GenericRegionParams();
                        collectiveParams.SetMmr(true);
                        collectiveParams.SetWidth(totalWidth);
                        collectiveParams.SetHeight(height);
                        collectiveData = new byte[collectiveSize];
                        Array.Copy(data, reader.GetBytePosition(), collectiveData, 0, collectiveSize);
                        collectiveSource = new DataSource(source);
                        collectiveSource.Initialize(collectiveData);
                        collectiveBitmap = genericDecoder.Decode(collectiveParams, collectiveSource);
                    }
                    // The reader skips the collective bytes and aligns, so the next height delta
                    // starts after them.
                    for (int i = 0; i < collectiveSize; i++)
                        reader.SkipBits(8);
                    reader.AlignToByte();
                    // Each symbol is cut at a running offset using a negative-x Combine, as in the
                    // pattern dictionary. Example: widths 5, 4, 6 give offsets 0, 5, 9.
                    offset = 0;
                    for (int index = firstSymbolIndex; index < numDecoded; index++)
                    {
                        newSymbol = new BinaryBitmap(newSymbolWidths[index], height);
                        newSymbol.Combine(collectiveBitmap, -offset, 0, ModeByte.Replace);
                        offset += newSymbolWidths[index];
                        newSymbols[index] = newSymbol;
                    }
                }
            }

            // Export flags come as alternating runs that start with "not exported" and cover input
            // symbols first, then new ones.
            int flagCount = 0;
            bool exportFlag = false;
            int[] exportFlags = new int[0];
            do
            {
                int runLength;
                if (symbolParams.IsHuffman())
                    oob = ReadIntegerValue(ContextTables.GetTableB1(), reader, out runLength);
                else
                    HuffmanDecoder.DecodeInteger(exportContexts, source, out runLength);
                // A run must be non-negative and fit in the flags still missing. A run of 0 is
                // allowed and only flips the state, so a leading 0 exports the first symbol.
                // Example: 2 inputs, 3 new, runs 1 then 4 give flags 0, 1, 1, 1, 1.
                if (runLength < 0 || runLength > symbolParams.GetNumberOfInputSymbols() + symbolParams.GetNumberOfNewSymbols() - flagCount)
                    throw new Jbig2DecoderException(LevelCode.Error);
                Array.Resize<int>(ref exportFlags, flagCount + runLength);
                for (int i = flagCount; i < flagCount + runLength; i++)
                    exportFlags[i] = exportFlag ? 1 : 0;
                flagCount += runLength;
                exportFlag = !exportFlag;
            }
            while (flagCount < symbolParams.GetNumberOfInputSymbols() + symbolParams.GetNumberOfNewSymbols());

            // Exported symbols keep index order, inputs before new ones. The example above exports
            // input 1 and all three new symbols.
            exportedSymbols = new List<BinaryBitmap>();
            for (int i = 0; i < symbolParams.GetNumberOfInputSymbols() + symbolParams.GetNumberOfNewSymbols(); i++)
            {
                if (exportFlags[i] == 1)
                {
                    BinaryBitmap exportedSymbol = i < symbolParams.GetNumberOfInputSymbols()
                        ? symbolParams.GetInputSymbols()[i]
                        : newSymbols[i - symbolParams.GetNumberOfInputSymbols()];
                    exportedSymbols.Add(exportedSymbol);
                }
            }
            return exportedSymbols.ToArray();
        }

        /// <summary>
        /// Decodes a text region.
        /// </summary>
        /// <param name="textParams">Text region parameters.</param>
        /// <param name="source">Arithmetic data source.</param>
        /// <param name="reader">Bit reader of the Huffman coded data, at the start of the region; null to read the data of the source from its start.</param>
        /// <returns>A bitmap, that contains text.</returns>
        internal static BinaryBitmap DecodeTextRegion(TextRegionParams textParams, DataSource source, ArithmeticDecoder reader = null)
        {
            int stripT, firstS;
            uint instanceIndex;
            int deltaT, deltaFirstS, currentS, currentT, position, symbolT, symbolId;
            BinaryBitmap symbol = null;
            int symbolWidth, symbolHeight, deltaS, refinement, refinementWidth, refinementHeight, refinementX, refinementY;
            BinaryBitmap referenceSymbol;
            int referenceWidth, referenceHeight;
            int oob = 0;
            ModeByte combinationOperator = textParams.CombinationOperator;
            // When no reader is passed in Huffman mode, a fresh one is created over the source
            // bytes from their start. The symbol dictionary passes its own reader so reading
            // continues instead.
            if (textParams.IsHuffman && reader == null)
                reader = ArithmeticDecoder.Create(source.GetData(), source.GetData().Length, false);
            // The region starts filled with the default pixel, and symbols are merged into it with
            // the combination operator.
            BinaryBitmap region = new BinaryBitmap(textParams.Width, textParams.Height, textParams.DefaultPixel);
            if (textParams.IsHuffman)
                oob = ReadIntegerValue(textParams.DeltaTTable, reader, out stripT);
            else
                oob = HuffmanDecoder.DecodeInteger(textParams.DeltaTContexts, source, out stripT);
            // The initial strip T is negated and scaled by the strip count, and each strip then
            // adds deltaT × Strips. Example: Strips 4 and initial 2 give -8, and a deltaT of 3
            // then gives 4.
            stripT *= -textParams.Strips;
            firstS = 0;
            instanceIndex = 0u;
            // The instance count is only tested between strips. Each strip's inner loop runs until
            // an out-of-band S delta, advancing instanceIndex once per placed symbol.
            while (instanceIndex < textParams.NumberOfInstances)
            {
                if (textParams.IsHuffman)
                    oob = ReadIntegerValue(textParams.DeltaTTable, reader, out deltaT);
                else
                    oob = HuffmanDecoder.DecodeInteger(textParams.DeltaTContexts, source, out deltaT);
                stripT += deltaT * textParams.Strips;
                bool isFirstSymbol = true;
                currentS = 0;
                while (true)
                {
                    if (isFirstSymbol)
                    {
                        if (textParams.IsHuffman)
                            oob = ReadIntegerValue(textParams.FirstSTable, reader, out deltaFirstS);
                        else
                            oob = HuffmanDecoder.DecodeInteger(textParams.FirstSContexts, source, out deltaFirstS);
                        // firstS is cumulative across strips. The first symbol of a strip is
                        // offset from the first symbol of the previous strip, not from 0.
                        firstS += deltaFirstS;
                        currentS = firstS;
                        isFirstSymbol = false;
                    }
                    else
                    {
                        if (textParams.IsHuffman)
                            oob = ReadIntegerValue(textParams.DeltaSTable, reader, out deltaS);
                        else
                            oob = HuffmanDecoder.DecodeInteger(textParams.DeltaSContexts, source, out deltaS);
                        // An out-of-band S delta ends the strip. The first symbol's S value is
                        // never checked for out-of-band.
                        if (oob == 1)
                            break;
                        // Later symbols advance by the delta plus DsOffset from where the previous
                        // symbol left S (see the adjustment after placement).
                        currentS += deltaS + textParams.DsOffset;
                    }

                    // The T offset within the strip is 0 for a single strip. Otherwise it is
                    // LogStrips raw bits in Huffman mode or a decoded integer. Values above 7 are
                    // rejected.
                    if (textParams.Strips == 1)
                        currentT = 0;
                    else if (textParams.IsHuffman)
                        currentT = (int)reader.ReadBits(textParams.LogStrips);
                    else
                        oob = HuffmanDecoder.DecodeInteger(textParams.CurrentTContexts, source, out currentT);
                    if (currentT > 7)
                        throw new Jbig2DecoderException(LevelCode.Error);
                    // Example: stripT 4 and currentT 2 place the symbol's T coordinate at 6.
                    symbolT = stripT + currentT;

                    if (textParams.IsHuffman)
                        oob = ReadIntegerValue(textParams.SymbolIdTable, reader, out symbolId);
                    else
                        oob = HuffmanDecoder.DecodeSymbolId(textParams.SymbolIdContexts, source, textParams.SymbolCodeLength, out symbolId);
                    if (symbolId < 0 || symbolId >= textParams.Symbols.Length)
                        throw new Jbig2DecoderException(LevelCode.Error);

                    // With a refinement flag of 0 the stored symbol is used as it is. With 1 a
                    // refined bitmap is decoded from it.
                    if (!textParams.UseRefinement)
                    {
                        refinement = 0;
                    }
                    else if (textParams.IsHuffman)
                    {
                        refinement = (int)reader.ReadBits(1);
                    }
                    else
                    {
                        oob = HuffmanDecoder.DecodeInteger(textParams.RefinementContexts, source, out refinement);
                        // Only 0 or 1 is accepted from the arithmetic decode. The Huffman path
                        // reads a single bit, which cannot be anything else.
                        if (refinement != 1 && refinement != 0)
                            throw new Jbig2DecoderException(LevelCode.Error);
                    }
                    if (refinement == 0)
                        symbol = textParams.Symbols[symbolId];

                    int refinementSize;
                    RegionParams refinementParams;
                    byte[] refinementData;
                    DataSource refinementSource;
                    if (refinement == 1)
                    {
                        refinementSize = 0;
                        if (textParams.IsHuffman)
                        {
                            oob = ReadIntegerValue(textParams.RefinementWidthTable, reader, out refinementWidth);
                            oob = ReadIntegerValue(textParams.RefinementHeightTable, reader, out refinementHeight);
                            oob = ReadIntegerValue(textParams.RefinementXTable, reader, out refinementX);
                            oob = ReadIntegerValue(textParams.RefinementYTable, reader, out refinementY);
                            oob = ReadIntegerValue(textParams.RefinementSizeTable, reader, out refinementSize);
                            reader.AlignToByte();
                        }
                        else
                        {
                            oob = HuffmanDecoder.DecodeInteger(textParams.RefinementWidthContexts, source, out refinementWidth);
                            oob = HuffmanDecoder.DecodeInteger(textParams.RefinementHeightContexts, source, out refinementHeight);
                            oob = HuffmanDecoder.DecodeInteger(textParams.RefinementXContexts, source, out refinementX);
                            oob = HuffmanDecoder.DecodeInteger(textParams.RefinementYContexts, source, out refinementY);
                        }
                        referenceSymbol = textParams.Symbols[symbolId];
                        referenceWidth = referenceSymbol.GetWidth();
                        referenceHeight = referenceSymbol.GetHeight();
                        // The refined size is the reference size plus the deltas, and a negative
                        // result is rejected.
                        if (referenceWidth + refinementWidth < 0 || referenceHeight + refinementHeight < 0)
                            throw new Jbig2DecoderException(LevelCode.Error);
                        refinementParams = new RegionParams();
                        refinementParams.SetWidth(referenceWidth + refinementWidth);
                        refinementParams.SetHeight(referenceHeight + refinementHeight);
                        refinementParams.SetTemplate(textParams.RefinementTemplate);
                        refinementParams.SetReference(referenceSymbol);
                        // Negative deltas are decremented after the size is set, so the C#
                        // division below, which truncates toward zero, rounds down instead.
                        // Example: -3 becomes -4, and -4 / 2 = -2 rather than -1. A delta of 3
                        // gives 1.
                        if (refinementWidth < 0)
                            refinementWidth--;
                        if (refinementHeight < 0)
                            refinementHeight--;
                        // The reference offset is half the size delta plus the position delta.
                        // Example: width delta 4 and refinementX 1 give dx 3.
                        refinementParams.SetReferenceDx((refinementWidth / 2) + refinementX);
                        refinementParams.SetReferenceDy((refinementHeight / 2) + refinementY);
                        refinementParams.SetTypicalPrediction(false);
                        refinementParams.SetAdaptivePixels(textParams.RefinementAdaptivePixels);
                        if (textParams.IsHuffman)
                        {
                            // The embedded byte count is checked against the data remaining after
                            // the reader's position.
                            if (refinementSize < 0 || refinementSize > source.GetData().Length - reader.GetBytePosition())
                                throw new Jbig2DecoderException(LevelCode.Error);
                            refinementData = new byte[refinementSize];
                            Array.Copy(source.GetData(), reader.GetBytePosition(), refinementData, 0, refinementSize);
                            refinementSource = new DataSource(source);
                            refinementSource.Initialize(refinementData);
                            symbol = DecodeWithTypicalPrediction(refinementParams, refinementSource);
                        }
                        else
                        {
                            symbol = DecodeWithTypicalPrediction(refinementParams, source);
                        }
                        // In Huffman mode the reader skips past the refinement bytes and aligns.
                        // In arithmetic mode the shared source has already advanced.
                        if (textParams.IsHuffman)
                        {
                            for (int i = 0; i < refinementSize; i++)
                                reader.SkipBits(8);
                            reader.AlignToByte();
                        }
                    }

                    // Placement uses the final bitmap size, which is the refined size when
                    // refinement happened.
                    symbolWidth = symbol.GetWidth();
                    symbolHeight = symbol.GetHeight();
                    // Before placement, S moves to the far edge when the reference corner lies on
                    // that side: right corners use the width, or bottom corners use the height
                    // when transposed. After this, position is the S coordinate of the symbol's
                    // reference corner.
                    if (!textParams.Transposed)
                    {
                        if (textParams.ReferenceCorner == ChannelType.TopRight || textParams.ReferenceCorner == ChannelType.BottomRight)
                            currentS += symbolWidth - 1;
                    }
                    else
                    {
                        if (textParams.ReferenceCorner == ChannelType.BottomLeft || textParams.ReferenceCorner == ChannelType.BottomRight)
                            currentS += symbolHeight - 1;
                    }

                    position = currentS;
                    int symbolX = 0;
                    int symbolY = 0;
                    // Without transposition S maps to x and T to y; with transposition they swap.
                    // Example: TopRight, width 5, S 10 becomes 14, giving symbolX = 14 - 5 + 1 =
                    // 10, the same left edge as TopLeft at S 10.
                    if (!textParams.Transposed)
                    {
                        switch (textParams.ReferenceCorner)
                        {
                            case ChannelType.TopLeft:
                                symbolX = position;
                                symbolY = symbolT;
                                break;
                            case ChannelType.TopRight:
                                symbolX = position - symbolWidth + 1;
                                symbolY = symbolT;
                                break;
                            case ChannelType.BottomLeft:
                                symbolX = position;
                                symbolY = symbolT - symbolHeight + 1;
                                break;
                            case ChannelType.BottomRight:
                                symbolX = position - symbolWidth + 1;
                                symbolY = symbolT - symbolHeight + 1;
                                break;
                        }
                    }
                    else
                    {
                        switch (textParams.ReferenceCorner)
                        {
                            case ChannelType.TopLeft:
                                symbolY = position;
                                symbolX = symbolT;
                                break;
                            case ChannelType.TopRight:
                                symbolY = position;
                                symbolX = symbolT - symbolWidth + 1;
                                break;
                            case ChannelType.BottomLeft:
                                symbolY = position - symbolHeight + 1;
                                symbolX = symbolT;
                                break;
                            case ChannelType.BottomRight:
                                symbolY = position - symbolHeight + 1;
                                symbolX = symbolT - symbolWidth + 1;
                                break;
                        }
                    }
                    // Symbols may extend past the region edges or overlap earlier ones, and the
                    // combination operator decides how they merge.
                    region.Combine(symbol, symbolX, symbolY, combinationOperator);

                    // After placement, left or top corners advance by size - 1, so in every case S
                    // ends on the symbol's far edge. The next delta is counted from there.
                    // Example: TopLeft, S 10, width 5 gives 14, and a delta of 2 with DsOffset 0
                    // places the next symbol at 16.
                    if (!textParams.Transposed)
                    {
                        if (textParams.ReferenceCorner == ChannelType.TopLeft || textParams.ReferenceCorner == ChannelType.BottomLeft)
                            currentS += symbolWidth - 1;
                    }
                    else
                    {
                        if (textParams.ReferenceCorner == ChannelType.TopLeft || textParams.ReferenceCorner == ChannelType.TopRight)
                            currentS += symbolHeight - 1;
                    }
                    // The counter advances once per placed symbol, including symbols placed after
                    // the count was reached within the current strip.
                    instanceIndex++;
                }
            }
            return region;
        }

        /// <summary>
        /// Generates a refinement context number using the given bitmaps.
        /// </summary>
        /// <param name="bitmap">A bitmap.</param>
        /// <param name="referenceBitmap">A bitmap for the reference.</param>
        /// <param name="x">An x-coordinate.</param>
        /// <param name="y">An y-coordinate.</param>
        /// <param name="dx">A horizontal offset of the reference bitmap.</param>
        /// <param name="dy">A vertical offset of the reference bitmap.</param>
        /// <param name="isTemplate1">A value indicating whether the reduced template is used.</param>
        /// <param name="adaptivePixels">Offsets of the adaptive pixels.</param>
        private static int GetRefinementContext(
            BinaryBitmap bitmap,
            BinaryBitmap referenceBitmap,
            int x,
            int y,
            int dx,
            int dy,
            bool isTemplate1,
            sbyte[] adaptivePixels)
        {
            // Template 0 builds a 13-bit context from 0 to 8191. Bits 0–3 come from the bitmap
            // being decoded: left, upper-right, above, and the adaptive pixel from pairs 0 and 1.
            // Bits 4–12 come from the reference around (x - dx, y - dy): eight of its 3×3
            // neighbours, leaving out the upper-left, plus the adaptive pixel from pairs 2 and 3.
            int context = 0;
            if (!isTemplate1)
            {
                context = bitmap.GetPixel(x - 1, y) |
                    bitmap.GetPixel(x + 1, y - 1) << 1 |
                    bitmap.GetPixel(x, y - 1) << 2 |
                    bitmap.GetPixel(x + adaptivePixels[0], y + adaptivePixels[1]) << 3 |
                    referenceBitmap.GetPixel(x - dx + 1, y - dy + 1) << 4 |
                    referenceBitmap.GetPixel(x - dx, y - dy + 1) << 5 |
                    referenceBitmap.GetPixel(x - dx - 1, y - dy + 1) << 6 |
                    referenceBitmap.GetPixel(x - dx + 1, y - dy) << 7 |
                    referenceBitmap.GetPixel(x - dx, y - dy) << 8 |
                    referenceBitmap.GetPixel(x - dx - 1, y - dy) << 9 |
                    referenceBitmap.GetPixel(x - dx + 1, y - dy - 1) << 10 |
                    referenceBitmap.GetPixel(x - dx, y - dy - 1) << 11 |
                    referenceBitmap.GetPixel(x - dx + adaptivePixels[2], y - dy + adaptivePixels[3]) << 12;
            }
            else
            {
                // Template 1 ignores the adaptive pixels and builds a 10-bit context from 0 to
                // 1023. It uses four pixels of the bitmap being decoded: left, upper-right, above,
                // upper-left. It uses six reference pixels: below-right, below, right, centre,
                // left and above.
                context = bitmap.GetPixel(x - 1, y) |
                    bitmap.GetPixel(x + 1, y - 1) << 1 |
                    bitmap.GetPixel(x, y - 1) << 2 |
                    bitmap.GetPixel(x - 1, y - 1) << 3 |
                    referenceBitmap.GetPixel(x - dx + 1, y - dy + 1) << 4 |
                    referenceBitmap.GetPixel(x - dx, y - dy + 1) << 5 |
                    referenceBitmap.GetPixel(x - dx + 1, y - dy) << 6 |
                    referenceBitmap.GetPixel(x - dx, y - dy) << 7 |
                    referenceBitmap.GetPixel(x - dx - 1, y - dy) << 8 |
                    referenceBitmap.GetPixel(x - dx, y - dy - 1) << 9;
            }
            return context;
        }

        /// <summary>
        /// Decodes the bit planes of a gray-scale image and returns the gray-scale values.
        /// </summary>
        /// <param name="grayScaleParams">Gray-scale image parameters.</param>
        /// <param name="data">Compressed data.</param>
        /// <param name="source">Arithmetic data source.</param>
        /// <returns>Gray-scale values, indexed by x and y.</returns>
        private static byte[,] DecodeGrayScalePlanes(HalftoneParams grayScaleParams, byte[] data, DataSource source)
        {
            GenericRegionDecoder genericDecoder = new GenericRegionDecoder();
            // There is one plane per bit, decoded from the most significant plane down to plane 0.
            BinaryBitmap[] planes = new BinaryBitmap[grayScaleParams.GetBitsPerPixel()];
            int planeIndex;
            BitmapDecoder mmrDecoder = null;
            GenericRegionParams genericParams = null;
            int width = grayScaleParams.GetWidth();
            int height = grayScaleParams.GetHeight();
            // Values are indexed [x, y], and a byte holds the result for up to 8 planes.
            byte[,] grayScaleValues = new byte[width, height];
            int consumedBytes = 0;
            byte[] planeData = null;
            int mmrStride = (width + 7) / 8;
            byte[] remainingData;
            int stride, y, rowOffset, x;
            byte value;
            // In MMR mode the top plane is decoded from the start of the data. Decode returns the
            // bytes it consumed, so later planes can start after them.
            if (grayScaleParams.IsMmr())
            {
                planeData = new byte[mmrStride * height];
                using (ImageDataWriter writer = new BufferImageDataWriter(planeData, mmrStride))
                {
                    mmrDecoder = new BitmapDecoder(data, data.Length, false, width, height, writer);
                    consumedBytes = mmrDecoder.Decode();
                }
                planes[grayScaleParams.GetBitsPerPixel() - 1] = new BinaryBitmap(width, height, planeData, true);
            }
            else
            {
                // In arithmetic mode the generic parameters are shared by every plane. The skip
                // bitmap is passed through when skipping is used.
                genericParams = new GenericRegionParams();
                genericParams.SetMmr(grayScaleParams.IsMmr());
                genericParams.SetWidth(grayScaleParams.GetWidth());
                genericParams.SetHeight(grayScaleParams.GetHeight());
                genericParams.SetTemplate(grayScaleParams.GetTemplate());
                genericParams.SetTypicalPrediction(false);
                genericParams.SetUseSkip(grayScaleParams.IsUseSkip());
                if (grayScaleParams.IsUseSkip())
                    genericParams.SetSkipBitmap(grayScaleParams.GetSkipBitmap());
                // The first adaptive pixel has x 3 for templates 0 and 1, 2 otherwise, and y -1.
                // The other three pairs stay fixed.
                sbyte firstAdaptiveX = grayScaleParams.GetTemplate() <= 1 ? (sbyte)3 : (sbyte)2;
                sbyte[] adaptivePixels = new sbyte[] { 0, -1, -3, -1, 2, -2, -2, -2 };
                adaptivePixels[0] = firstAdaptiveX;
                genericParams.SetAdaptivePixels(adaptivePixels);
                // The source is reset once here. Lower planes continue from the same source
                // without another reset.
                source.Initialize(data);
                planes[grayScaleParams.GetBitsPerPixel() - 1] = genericDecoder.Decode(genericParams, source);
            }

            // The remaining planes are decoded in descending order. Each is XORed with the plane
            // above, which was already converted, turning Gray-coded bits into plain binary.
            // Example with two planes: top 1 and lower decoded 1 give lower 0, so the value is 2.
            for (planeIndex = grayScaleParams.GetBitsPerPixel() - 2; planeIndex >= 0; planeIndex--)
            {
                if (grayScaleParams.IsMmr())
                {
                    // In MMR mode the bytes from consumedBytes onward are copied into a new array,
                    // so each plane's decoder starts at its own data.
                    remainingData = new byte[data.Length - consumedBytes];
                    Array.Copy(data, consumedBytes, remainingData, 0, remainingData.Length);
                    using (ImageDataWriter writer = new BufferImageDataWriter(planeData, mmrStride))
                    {
                        mmrDecoder = new BitmapDecoder(remainingData, remainingData.Length, false, width, height, writer);
                        consumedBytes += mmrDecoder.Decode();
                    }
                    planes[planeIndex] = new BinaryBitmap(width, height, planeData, true);
                }
                else
                {
                    planes[planeIndex] = genericDecoder.Decode(genericParams, source);
                }
                planes[planeIndex].Combine(planes[planeIndex + 1], 0, 0, ModeByte.Xor);
            }

            // Plane 0's stride serves every plane because all planes share the same width.
            stride = planes[0].GetStride();
            for (y = 0; y < height; y++)
            {
                rowOffset = y * stride;
                for (x = 0; x < width; x++)
                {
                    // The value is the sum of each plane's bit shifted by its plane index.
                    // Example: planes 2, 1, 0 holding 1, 0, 1 give 4 + 0 + 1 = 5.
                    value = 0;
                    for (planeIndex = 0; planeIndex < grayScaleParams.GetBitsPerPixel(); planeIndex++)
                        value += (byte)(planes[planeIndex].GetPixelAtOffset(x, rowOffset) << planeIndex);
                    grayScaleValues[x, y] = value;
                }
            }
            return grayScaleValues;
        }

        #endregion

    }
}
