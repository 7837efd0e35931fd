using Vintasoft.Imaging.Codecs;
using Vintasoft.Imaging.Codecs.ImageFiles;

namespace App.Resources
{
    /// <summary>
    /// The flags of a text region segment (ITU-T T.88, 7.4.4.1.1).
    /// </summary>
    internal sealed class TextRegionFlags
    {
        private readonly ushort value;

        internal TextRegionFlags(ushort value)
        {
            this.value = value;
        }

        internal ushort GetValue() { return value; }
        internal bool IsHuffman() { return (value & 1) != 0; }
        internal bool UseRefinement() { return (value & 2) != 0; }
        internal int GetLogStrips() { return (value >> 2) & 3; }
        internal ChannelType GetReferenceCorner() { return (ChannelType)((value >> 4) & 3); }
        internal bool IsTransposed() { return (value & 0x40) != 0; }
        internal ModeByte GetCombinationOperator() { return (ModeByte)((value >> 7) & 3); }
        internal bool GetDefaultPixel() { return (value & 0x200) != 0; }

        internal int GetDsOffset()
        {
            int offset = (value >> 10) & 0x1F;
            return offset > 15 ? offset - 32 : offset;
        }

        internal bool GetRefinementTemplate() { return (value & 0x8000) != 0; }
    }

    /// <summary>
    /// A text region segment (ITU-T T.88, 7.4.4): symbol instances placed on the page, coded with
    /// arithmetic coding.
    /// </summary>
    internal sealed class TextRegionSegment : RegionSegment
    {
        #region Fields

        private TextRegionFlags flags = new TextRegionFlags(0);
        private sbyte[] refinementTemplate;
        private int symbolInstanceCount;
        private SymbolInstanceEncoder instanceEncoder;
        private byte[] codedData;

        #endregion



        #region Constructors

        internal TextRegionSegment(ImageFileSource source, long offset, SegmentHeader header)
            : base(source, offset, header)
        {
        }

        internal TextRegionSegment(Jbig2EncodingState state, int width, int height)
            : base(state, width, height)
        {
        }

        #endregion



        #region Methods

        internal void SetFlags(TextRegionFlags value) { flags = value; }
        internal void SetSymbolInstanceCount(int value) { symbolInstanceCount = value; }
        internal void SetInstanceEncoder(SymbolInstanceEncoder value) { instanceEncoder = value; }

        /// <summary>
        /// Codes the symbol instances; the symbols are those the current symbol dictionary exports.
        /// </summary>
        internal void Encode()
        {
            TextRegionParams textParams = CreateParams(GetEncodingState().GetSymbolDictionary().GetExportedSymbols().Length);
            ArithmeticEncoder encoder = new ArithmeticEncoder();
            instanceEncoder.Encode(textParams, encoder);
            codedData = encoder.Flush();
        }

        /// <summary>
        /// Decodes the region from the symbols of the dictionaries the segment refers to.
        /// </summary>
        internal BinaryBitmap Decode(Jbig2EncodingState state)
        {
            // Huffman coded text regions need the tables of 7.4.4.1.2, which are not all written
            if (flags.IsHuffman() || flags.UseRefinement())
                throw new System.NotSupportedException();
            BinaryBitmap[] symbols = state.GetReferredSymbols(this).ToArray();
            TextRegionParams textParams = CreateParams(symbols.Length);
            textParams.Symbols = symbols;
            DataSource source = new DataSource();
            source.Initialize(codedData);
            SetRegion(RegionDecoder.DecodeTextRegion(textParams, source));
            return GetRegion();
        }

        protected override void Parse()
        {
            base.Parse();
            flags = new TextRegionFlags(this.Source.ReadUInt16());
            int headerLength = 23;
            // the Huffman table selection and the symbol ID table follow: such regions are not decoded
            if (flags.IsHuffman())
                return;
            if (flags.UseRefinement() && !flags.GetRefinementTemplate())
            {
                refinementTemplate = this.Source.ReadSBytes(4);
                headerLength += 4;
            }
            symbolInstanceCount = (int)this.Source.ReadUInt32();
            int dataLength = GetHeader().GetDataLength() - headerLength;
            if (dataLength < 0)
                throw new Jbig2DecoderException(LevelCode.Error);
            codedData = this.Source.ReadBytes(dataLength);
        }

        internal override byte[] GetSegmentData(out int length)
        {
            if (GetRawData() != null)
            {
                length = GetRawData().Length;
                return GetRawData();
            }
            ByteWriter storage = new ByteWriter();
            int regionLength;
            storage.WriteBytes(base.GetSegmentData(out regionLength));
            storage.Write(flags.GetValue(), 2);
            storage.WriteInt32(symbolInstanceCount, 4);
            storage.WriteBytes(codedData);
            byte[] data = storage.ToArray();
            length = data.Length;
            return data;
        }

        private TextRegionParams CreateParams(int symbolCount)
        {
            TextRegionParams textParams = new TextRegionParams();
            int codeLength = 0;
            while ((1 << codeLength) < symbolCount)
                codeLength++;
            textParams.Width = GetWidth();
            textParams.Height = GetHeight();
            textParams.NumberOfInstances = symbolInstanceCount;
            textParams.NumberOfSymbols = symbolCount;
            textParams.SymbolCodeLength = (byte)codeLength;
            textParams.LogStrips = flags.GetLogStrips();
            textParams.Strips = 1 << flags.GetLogStrips();
            textParams.ReferenceCorner = flags.GetReferenceCorner();
            textParams.Transposed = flags.IsTransposed();
            textParams.CombinationOperator = flags.GetCombinationOperator();
            textParams.DefaultPixel = flags.GetDefaultPixel();
            textParams.DsOffset = flags.GetDsOffset();
            textParams.RefinementTemplate = flags.GetRefinementTemplate();
            textParams.RefinementAdaptivePixels = refinementTemplate;
            textParams.DeltaTContexts = new byte[512];
            textParams.FirstSContexts = new byte[512];
            textParams.DeltaSContexts = new byte[512];
            textParams.CurrentTContexts = new byte[512];
            textParams.SymbolIdContexts = new byte[1 << codeLength];
            return textParams;
        }

        #endregion
    }
}
