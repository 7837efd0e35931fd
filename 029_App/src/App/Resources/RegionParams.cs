namespace App.Resources
{
    /// <summary>
    /// The parameters of a generic refinement region decoding (ITU-T T.88, 6.3.2).
    /// </summary>
    internal sealed class RegionParams
    {
        private int width;
        private int height;
        /// <summary>
        /// False selects refinement template 0, the only template that carries adaptive pixels.
        /// True selects template 1.
        /// </summary>
        private bool template;
        private BinaryBitmap reference;
        private int referenceDx;
        private int referenceDy;
        private bool typicalPrediction;
        /// <summary>
        /// For template 0, the signed x,y offsets of the two adaptive pixels (4 values).
        /// </summary>
        private sbyte[] adaptivePixels;

        internal int GetWidth() { return width; }
        internal void SetWidth(int value) { width = value; }
        internal int GetHeight() { return height; }
        internal void SetHeight(int value) { height = value; }
        internal bool GetTemplate() { return template; }
        internal void SetTemplate(bool value) { template = value; }
        internal BinaryBitmap GetReference() { return reference; }
        internal void SetReference(BinaryBitmap value) { reference = value; }
        internal int GetReferenceDx() { return referenceDx; }
        internal void SetReferenceDx(int value) { referenceDx = value; }
        internal int GetReferenceDy() { return referenceDy; }
        internal void SetReferenceDy(int value) { referenceDy = value; }
        internal bool GetTypicalPrediction() { return typicalPrediction; }
        internal void SetTypicalPrediction(bool value) { typicalPrediction = value; }
        internal sbyte[] GetAdaptivePixels() { return adaptivePixels; }
        internal void SetAdaptivePixels(sbyte[] value) { adaptivePixels = value; }
    }

    /// <summary>
    /// The parameters of a symbol dictionary decoding (ITU-T T.88, 6.5.2); the tables are those of
    /// Huffman coded dictionaries.
    /// </summary>
    internal sealed class SymbolDictionaryParams
    {
        private bool huffman;
        private bool refinementAggregate;
        /// <summary>
        /// Taken from a 2-bit field, so 0 to 3. Template 0 goes with 8 adaptive values (four x,y
        /// offsets), the other templates with 2.
        /// </summary>
        private int template;
        private sbyte[] adaptivePixels;
        private bool refinementTemplate;
        /// <summary>
        /// Null unless refinement/aggregate coding uses template 0. In that case it holds 4 values.
        /// </summary>
        private sbyte[] refinementAdaptivePixels;
        /// <summary>
        /// Starts empty so that GetNumberOfInputSymbols gives 0 when no dictionary is referred to.
        /// Setting null makes that count throw NullReferenceException.
        /// </summary>
        private BinaryBitmap[] inputSymbols = new BinaryBitmap[0];
        private int numberOfNewSymbols;
        /// <summary>
        /// The four tables are filled only for Huffman coded dictionaries and stay null otherwise.
        /// </summary>
        private HuffmanTable deltaHeightTable;
        private HuffmanTable deltaWidthTable;
        private HuffmanTable bitmapSizeTable;
        private HuffmanTable aggregationInstancesTable;

        internal bool IsHuffman() { return huffman; }
        internal void SetHuffman(bool value) { huffman = value; }
        internal bool IsRefinementAggregate() { return refinementAggregate; }
        internal void SetRefinementAggregate(bool value) { refinementAggregate = value; }
        internal int GetTemplate() { return template; }
        internal void SetTemplate(int value) { template = value; }
        internal sbyte[] GetAdaptivePixels() { return adaptivePixels; }
        internal void SetAdaptivePixels(sbyte[] value) { adaptivePixels = value; }
        internal bool GetRefinementTemplate() { return refinementTemplate; }
        internal void SetRefinementTemplate(bool value) { refinementTemplate = value; }
        internal sbyte[] GetRefinementAdaptivePixels() { return refinementAdaptivePixels; }
        internal void SetRefinementAdaptivePixels(sbyte[] value) { refinementAdaptivePixels = value; }
        internal BinaryBitmap[] GetInputSymbols() { return inputSymbols; }
        internal void SetInputSymbols(BinaryBitmap[] value) { inputSymbols = value; }
        internal int GetNumberOfInputSymbols() { return inputSymbols.Length; }
        internal int GetNumberOfNewSymbols() { return numberOfNewSymbols; }
        internal void SetNumberOfNewSymbols(int value) { numberOfNewSymbols = value; }
        internal HuffmanTable GetDeltaHeightTable() { return deltaHeightTable; }
        internal void SetDeltaHeightTable(HuffmanTable value) { deltaHeightTable = value; }
        internal HuffmanTable GetDeltaWidthTable() { return deltaWidthTable; }
        internal void SetDeltaWidthTable(HuffmanTable value) { deltaWidthTable = value; }
        internal HuffmanTable GetBitmapSizeTable() { return bitmapSizeTable; }
        internal void SetBitmapSizeTable(HuffmanTable value) { bitmapSizeTable = value; }
        internal HuffmanTable GetAggregationInstancesTable() { return aggregationInstancesTable; }
        internal void SetAggregationInstancesTable(HuffmanTable value) { aggregationInstancesTable = value; }
    }

    /// <summary>
    /// The parameters of a text region decoding (ITU-T T.88, 6.4.2) and encoding.
    /// </summary>
    internal sealed class TextRegionParams
    {
        internal bool IsHuffman { get; set; }
        internal bool UseRefinement { get; set; }
        internal int Width { get; set; }
        internal int Height { get; set; }
        internal int NumberOfInstances { get; set; }
        internal int NumberOfSymbols { get; set; }
        /// <summary>
        /// CreateParams leaves this null. Only the decoding path fills it, with the symbols of the
        /// referred dictionaries.
        /// </summary>
        internal BinaryBitmap[] Symbols { get; set; }
        /// <summary>
        /// Smallest n with 2^n &gt;= NumberOfSymbols, as CreateParams counts it: 1 symbol gives 0,
        /// 5 give 3, 8 give 3, 9 give 4.
        /// </summary>
        internal byte SymbolCodeLength { get; set; }
        internal int LogStrips { get; set; }
        /// <summary>
        /// Always 1 &lt;&lt; LogStrips. LogStrips is a 2-bit field, so this is 1, 2, 4 or 8.
        /// </summary>
        internal int Strips { get; set; }
        internal bool DefaultPixel { get; set; }
        internal ModeByte CombinationOperator { get; set; }
        internal bool Transposed { get; set; }
        internal ChannelType ReferenceCorner { get; set; }
        /// <summary>
        /// A signed 5-bit value taken from the flags, so it lies in -16..15.
        /// </summary>
        internal int DsOffset { get; set; }
        internal bool RefinementTemplate { get; set; }
        /// <summary>
        /// Null unless refinement uses template 0 (RefinementTemplate false). In that case it holds
        /// 4 signed values, two x,y pairs.
        /// </summary>
        internal sbyte[] RefinementAdaptivePixels { get; set; }
        /// <summary>
        /// The context arrays are created fresh for each region, 512 bytes each. The refinement
        /// arrays exist only when UseRefinement is set and stay null otherwise. SymbolIdContexts
        /// has 1 &lt;&lt; SymbolCodeLength entries, 8 for 5 symbols.
        /// </summary>
        internal byte[] DeltaTContexts { get; set; }
        internal byte[] FirstSContexts { get; set; }
        internal byte[] DeltaSContexts { get; set; }
        internal byte[] CurrentTContexts { get; set; }
        internal byte[] SymbolIdContexts { get; set; }
        internal byte[] RefinementContexts { get; set; }
        internal byte[] RefinementWidthContexts { get; set; }
        internal byte[] RefinementHeightContexts { get; set; }
        internal byte[] RefinementXContexts { get; set; }
        internal byte[] RefinementYContexts { get; set; }
        /// <summary>
        /// Set only when decoding a Huffman coded region. Null for arithmetic coding and when
        /// encoding.
        /// </summary>
        internal HuffmanTable FirstSTable { get; set; }
        internal HuffmanTable DeltaSTable { get; set; }
        internal HuffmanTable DeltaTTable { get; set; }
        internal HuffmanTable SymbolIdTable { get; set; }
        internal HuffmanTable RefinementWidthTable { get; set; }
        internal HuffmanTable RefinementHeightTable { get; set; }
        internal HuffmanTable RefinementXTable { get; set; }
        internal HuffmanTable RefinementYTable { get; set; }
        internal HuffmanTable RefinementSizeTable { get; set; }
    }

    /// <summary>
    /// The parameters of a halftone region (ITU-T T.88, 6.6.2).
    /// </summary>
    internal sealed class GrayScaleParams
    {
        private int width;
        private int height;
        private bool defaultPixel;
        private ModeByte combinationOperator;
        private bool mmr;
        private int template;
        private bool skipEnabled;
        private int gridWidth;
        private int gridHeight;
        private int gridX;
        private int gridY;
        private int vectorX;
        private int vectorY;
        private int patternWidth;
        private int patternHeight;
        /// <summary>
        /// Starts empty so GetNumberOfPatterns gives 0 before patterns are set. A null value would
        /// make that count throw.
        /// </summary>
        private BinaryBitmap[] patterns = new BinaryBitmap[0];

        internal int GetWidth() { return width; }
        internal void SetWidth(int value) { width = value; }
        internal int GetHeight() { return height; }
        internal void SetHeight(int value) { height = value; }
        internal bool GetDefaultPixel() { return defaultPixel; }
        internal void SetDefaultPixel(bool value) { defaultPixel = value; }
        internal ModeByte GetCombinationOperator() { return combinationOperator; }
        internal void SetCombinationOperator(ModeByte value) { combinationOperator = value; }
        internal bool IsMmr() { return mmr; }
        internal void SetMmr(bool value) { mmr = value; }
        internal int GetTemplate() { return template; }
        internal void SetTemplate(int value) { template = value; }
        internal bool IsSkipEnabled() { return skipEnabled; }
        internal void SetSkipEnabled(bool value) { skipEnabled = value; }
        internal int GetGridWidth() { return gridWidth; }
        internal void SetGridWidth(int value) { gridWidth = value; }
        internal int GetGridHeight() { return gridHeight; }
        internal void SetGridHeight(int value) { gridHeight = value; }
        internal int GetGridX() { return gridX; }
        internal void SetGridX(int value) { gridX = value; }
        internal int GetGridY() { return gridY; }
        internal void SetGridY(int value) { gridY = value; }
        internal int GetVectorX() { return vectorX; }
        internal void SetVectorX(int value) { vectorX = value; }
        internal int GetVectorY() { return vectorY; }
        internal void SetVectorY(int value) { vectorY = value; }
        internal int GetPatternWidth() { return patternWidth; }
        internal void SetPatternWidth(int value) { patternWidth = value; }
        internal int GetPatternHeight() { return patternHeight; }
        internal void SetPatternHeight(int value) { patternHeight = value; }
        internal BinaryBitmap[] GetPatterns() { return patterns; }
        internal void SetPatterns(BinaryBitmap[] value) { patterns = value; }
        internal int GetNumberOfPatterns() { return patterns.Length; }
    }

    /// <summary>
    /// The parameters of a gray-scale image decoding (ITU-T T.88, Annex C.2).
    /// </summary>
    internal sealed class HalftoneParams
    {
        private bool mmr;
        private int width;
        private int height;
        private byte bitsPerPixel;
        private int template;
        private bool useSkip;
        private bool enableSkip;
        private BinaryBitmap skipBitmap;

        internal bool IsMmr() { return mmr; }
        internal void SetMmr(bool value) { mmr = value; }
        internal int GetWidth() { return width; }
        internal void SetWidth(int value) { width = value; }
        internal int GetHeight() { return height; }
        internal void SetHeight(int value) { height = value; }
        internal byte GetBitsPerPixel() { return bitsPerPixel; }
        internal void SetBitsPerPixel(byte value) { bitsPerPixel = value; }
        internal int GetTemplate() { return template; }
        internal void SetTemplate(int value) { template = value; }
        internal bool IsUseSkip() { return useSkip; }
        internal void SetUseSkip(bool value) { useSkip = value; }
        internal void SetEnableSkip(bool value) { enableSkip = value; }
        internal BinaryBitmap GetSkipBitmap() { return skipBitmap; }
        internal void SetSkipBitmap(BinaryBitmap value) { skipBitmap = value; }
    }

    /// <summary>
    /// The parameters of a pattern dictionary (ITU-T T.88, 6.7.2).
    /// </summary>
    internal sealed class PatternDictionaryParams
    {
        private bool mmr;
        private int patternWidth;
        private int patternHeight;
        private uint grayMax;
        private int template;

        internal bool IsMmr() { return mmr; }
        internal void SetMmr(bool value) { mmr = value; }
        internal int GetPatternWidth() { return patternWidth; }
        internal void SetPatternWidth(int value) { patternWidth = value; }
        internal int GetPatternHeight() { return patternHeight; }
        internal void SetPatternHeight(int value) { patternHeight = value; }
        internal uint GetGrayMax() { return grayMax; }
        internal void SetGrayMax(uint value) { grayMax = value; }
        internal int GetTemplate() { return template; }
        internal void SetTemplate(int value) { template = value; }
    }

    /// <summary>
    /// The typical prediction contexts of the generic refinement region decoding (ITU-T T.88, 6.3.5.6):
    /// the context in which only the reference pixel at the place of the decoded pixel is set. The
    /// standard writes it 0x0010 (template 0) and 0x0008 (template 1), counting from the reference
    /// pixels; the refinement contexts here hold the 4 pixels of the decoded bitmap in the low bits.
    /// </summary>
    internal static class GrayCode
    {
        /// <summary>
        /// The result depends only on the template flag, never on pixel data.
        /// </summary>
        internal static int GetTypicalPredictionContext(bool template)
        {
            // The standard's values moved up past the 4 decoded-bitmap bits in the low end:
            // template 0 gives 0x0010 << 4 = 0x0100, template 1 gives 0x0008 << 4 = 0x0080. True
            // stands for template 1.
            return template ? 0x0080 : 0x0100;
        }
    }
}
