namespace App.Resources
{
    /// <summary>
    /// The parameters of a generic refinement region decoding (ITU-T T.88, 6.3.2).
    /// </summary>
    internal sealed class RegionParams
    {
        private int width;
        private int height;
        private bool template;
        private BinaryBitmap reference;
        private int referenceDx;
        private int referenceDy;
        private bool typicalPrediction;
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
    /// The parameters of a symbol dictionary decoding (ITU-T T.88, 6.5.2); Huffman coded
    /// dictionaries are not decoded, so their tables stay unset.
    /// </summary>
    internal sealed class SymbolDictionaryParams
    {
        private bool huffman;
        private bool refinementAggregate;
        private int template;
        private sbyte[] adaptivePixels;
        private bool refinementTemplate;
        private sbyte[] refinementAdaptivePixels;
        private BinaryBitmap[] inputSymbols = new BinaryBitmap[0];
        private int numberOfNewSymbols;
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
        internal HuffmanTable GetDeltaWidthTable() { return deltaWidthTable; }
        internal HuffmanTable GetBitmapSizeTable() { return bitmapSizeTable; }
        internal HuffmanTable GetAggregationInstancesTable() { return aggregationInstancesTable; }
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
        internal BinaryBitmap[] Symbols { get; set; }
        internal byte SymbolCodeLength { get; set; }
        internal int LogStrips { get; set; }
        internal int Strips { get; set; }
        internal bool DefaultPixel { get; set; }
        internal ModeByte CombinationOperator { get; set; }
        internal bool Transposed { get; set; }
        internal ChannelType ReferenceCorner { get; set; }
        internal int DsOffset { get; set; }
        internal bool RefinementTemplate { get; set; }
        internal sbyte[] RefinementAdaptivePixels { get; set; }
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
    /// The parameters of a halftone region (ITU-T T.88, 6.6.2); halftone region segments are not parsed yet.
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
        private BinaryBitmap[] patterns = new BinaryBitmap[0];

        internal int GetWidth() { return width; }
        internal int GetHeight() { return height; }
        internal bool GetDefaultPixel() { return defaultPixel; }
        internal ModeByte GetCombinationOperator() { return combinationOperator; }
        internal bool IsMmr() { return mmr; }
        internal int GetTemplate() { return template; }
        internal bool IsSkipEnabled() { return skipEnabled; }
        internal int GetGridWidth() { return gridWidth; }
        internal int GetGridHeight() { return gridHeight; }
        internal int GetGridX() { return gridX; }
        internal int GetGridY() { return gridY; }
        internal int GetVectorX() { return vectorX; }
        internal int GetVectorY() { return vectorY; }
        internal int GetPatternWidth() { return patternWidth; }
        internal int GetPatternHeight() { return patternHeight; }
        internal BinaryBitmap[] GetPatterns() { return patterns; }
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
        internal bool IsUseSkip() { return useSkip; }
        internal void SetUseSkip(bool value) { useSkip = value; }
        internal void SetEnableSkip(bool value) { enableSkip = value; }
        internal BinaryBitmap GetSkipBitmap() { return skipBitmap; }
        internal void SetSkipBitmap(BinaryBitmap value) { skipBitmap = value; }
    }

    /// <summary>
    /// The parameters of a pattern dictionary (ITU-T T.88, 6.7.2); pattern dictionary segments are not parsed yet.
    /// </summary>
    internal sealed class PatternDictionaryParams
    {
        private bool mmr;
        private int patternWidth;
        private int patternHeight;
        private uint grayMax;
        private int template;

        internal bool IsMmr() { return mmr; }
        internal int GetPatternWidth() { return patternWidth; }
        internal int GetPatternHeight() { return patternHeight; }
        internal uint GetGrayMax() { return grayMax; }
        internal int GetTemplate() { return template; }
    }

    /// <summary>
    /// The typical prediction contexts of the generic refinement region decoding (ITU-T T.88, 6.3.5.6).
    /// </summary>
    internal static class GrayCode
    {
        internal static int GetTypicalPredictionContext(bool template)
        {
            return template ? 0x0008 : 0x0010;
        }
    }
}
