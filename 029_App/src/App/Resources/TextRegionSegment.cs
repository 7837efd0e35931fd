using System.Collections.Generic;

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
        /// <summary>
        /// Bits 2 and 3, so LogStrips is 0 to 3.
        /// </summary>
        internal int GetLogStrips() { return (value >> 2) & 3; }
        internal ChannelType GetReferenceCorner() { return (ChannelType)((value >> 4) & 3); }
        internal bool IsTransposed() { return (value & 0x40) != 0; }
        internal ModeByte GetCombinationOperator() { return (ModeByte)((value >> 7) & 3); }
        internal bool GetDefaultPixel() { return (value & 0x200) != 0; }

        internal int GetDsOffset()
        {
            // Bits 10 to 14 read as a 5-bit two's complement value: 0x1F gives -1, 16 gives -16,
            // 15 stays 15.
            int offset = (value >> 10) & 0x1F;
            return offset > 15 ? offset - 32 : offset;
        }

        internal bool GetRefinementTemplate() { return (value & 0x8000) != 0; }
    }

    /// <summary>
    /// A text region segment (ITU-T T.88, 7.4.4): symbol instances placed on the page, coded with
    /// arithmetic or Huffman coding, optionally refined.
    /// </summary>
    internal sealed class TextRegionSegment : RegionSegment
    {
        #region Fields

        private TextRegionFlags flags = new TextRegionFlags(0);
        private ushort huffmanFlags;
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
            // The symbol count sets the ID code length, so it must equal the count the decoder
            // gets from the referred dictionaries.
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
            BinaryBitmap[] symbols = state.GetReferredSymbols(this).ToArray();
            TextRegionParams textParams = CreateParams(symbols.Length);
            textParams.Symbols = symbols;
            byte[] data = codedData;
            if (flags.IsHuffman())
            {
                // the tables chosen by the Huffman flags (7.4.4.1.2); the custom ones are the code
                // table segments referred to, in the order of the choices
                Queue<HuffmanTable> tables = new Queue<HuffmanTable>(state.GetReferredTables(this));
                // SelectTable picks a standard table when the selection is below their count, and
                // the next custom table otherwise. These calls run in the order the custom tables
                // are referred to, so they must not be reordered.
                textParams.FirstSTable = SelectTable(huffmanFlags & 3, tables, ContextTables.GetTableB6(), ContextTables.GetTableB7());
                textParams.DeltaSTable = SelectTable((huffmanFlags >> 2) & 3, tables, ContextTables.GetTableB8(), ContextTables.GetTableB9(), ContextTables.GetTableB10());
                textParams.DeltaTTable = SelectTable((huffmanFlags >> 4) & 3, tables, ContextTables.GetTableB11(), ContextTables.GetTableB12(), ContextTables.GetTableB13());
                textParams.RefinementWidthTable = SelectTable((huffmanFlags >> 6) & 3, tables, ContextTables.GetTableB14(), ContextTables.GetTableB15());
                textParams.RefinementHeightTable = SelectTable((huffmanFlags >> 8) & 3, tables, ContextTables.GetTableB14(), ContextTables.GetTableB15());
                textParams.RefinementXTable = SelectTable((huffmanFlags >> 10) & 3, tables, ContextTables.GetTableB14(), ContextTables.GetTableB15());
                textParams.RefinementYTable = SelectTable((huffmanFlags >> 12) & 3, tables, ContextTables.GetTableB14(), ContextTables.GetTableB15());
                // A 1-bit choice: 0 gives table B1, 1 gives the next custom table.
                textParams.RefinementSizeTable = SelectTable((huffmanFlags >> 14) & 1, tables, ContextTables.GetTableB1());

                // the symbol ID table comes first in the data; the coded instances start at the next byte
                ArithmeticDecoder reader = ArithmeticDecoder.Create(data, data.Length, false);
                textParams.SymbolIdTable = ReadSymbolIdTable(reader, symbols.Length);
                reader.AlignToByte();
                // The instances are the bytes from the reader's position on. Max keeps a position
                // past the end from giving a negative size.
                data = new byte[System.Math.Max(0, codedData.Length - reader.GetBytePosition())];
                System.Array.Copy(codedData, codedData.Length - data.Length, data, 0, data.Length);
            }
            DataSource source = new DataSource();
            source.Initialize(data);
            SetRegion(RegionDecoder.DecodeTextRegion(textParams, source));
            return GetRegion();
        }

        protected override void Parse()
        {
            base.Parse();
            flags = new TextRegionFlags(this.Source.ReadUInt16());
            // 23 covers what is read before the optional fields: the region information read by
            // base.Parse (17), 2 flag bytes and the 4-byte instance count.
            int headerLength = 23;
            if (flags.IsHuffman())
            {
                huffmanFlags = this.Source.ReadUInt16();
                headerLength += 2;
            }
            // Refinement adaptive pixels follow only when refinement uses template 0.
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
            // Smallest n with 2^n >= symbolCount: 0 or 1 symbol give 0, 2 give 1, 5 give 3, 9 give
            // 4.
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
            textParams.UseRefinement = flags.UseRefinement();
            textParams.IsHuffman = flags.IsHuffman();
            if (flags.UseRefinement())
            {
                // Refinement contexts exist only when refinement is used and stay null otherwise.
                textParams.RefinementContexts = new byte[512];
                textParams.RefinementWidthContexts = new byte[512];
                textParams.RefinementHeightContexts = new byte[512];
                textParams.RefinementXContexts = new byte[512];
                textParams.RefinementYContexts = new byte[512];
            }
            textParams.DeltaTContexts = new byte[512];
            textParams.FirstSContexts = new byte[512];
            textParams.DeltaSContexts = new byte[512];
            textParams.CurrentTContexts = new byte[512];
            // One context byte per possible ID value, 8 for 5 symbols.
            textParams.SymbolIdContexts = new byte[1 << codeLength];
            return textParams;
        }

        private static HuffmanTable SelectTable(int selection, Queue<HuffmanTable> customTables, params HuffmanTable[] standardTables)
        {
            // If fewer custom tables are referred to than chosen, Dequeue on the empty queue
            // throws InvalidOperationException.
            return selection < standardTables.Length ? standardTables[selection] : customTables.Dequeue();
        }

        /// <summary>
        /// Reads the symbol ID Huffman table of the segment data: the prefix lengths of 35 run codes, then the
        /// code length of each symbol, coded with the run codes; 32 repeats the previous length 3 to 6
        /// times, 33 and 34 give 3 to 10 and 11 to 138 zero lengths.
        /// </summary>
        private static HuffmanTable ReadSymbolIdTable(ArithmeticDecoder reader, int symbolCount)
        {
            HuffmanTable runCodes = new HuffmanTable();
            // Each run code i gets a 4-bit prefix length, 0 to 15.
            for (int i = 0; i < 35; i++)
                runCodes.GetLines().Add(new HuffmanLine(i, (byte)reader.ReadBits(4), 0, 0));
            int[] lengths = new int[symbolCount];
            int index = 0;
            while (index < symbolCount)
            {
                int code;
                runCodes.DecodeValue(reader, out code);
                // Codes 0 to 31 are literal code lengths for the next symbol.
                if (code < 32)
                {
                    lengths[index++] = code;
                    continue;
                }
                // Code 32 repeats the previous length, so as the first code it reads lengths[-1]
                // and throws IndexOutOfRangeException. A repeat running past symbolCount throws as
                // well.
                int length = code == 32 ? lengths[index - 1] : 0;
                // Ranges: 32 gives 3 plus 2 bits, 3 to 6; 33 gives 3 plus 3 bits, 3 to 10; 34
                // gives 11 plus 7 bits, 11 to 138. For example, 33 followed by bits 101 gives 8
                // zero lengths.
                int repeat = code == 32 ? 3 + (int)reader.ReadBits(2) : code == 33 ? 3 + (int)reader.ReadBits(3) : 11 + (int)reader.ReadBits(7);
                for (int i = 0; i < repeat; i++)
                    lengths[index++] = length;
            }
            HuffmanTable table = new HuffmanTable();
            for (int i = 0; i < symbolCount; i++)
                table.GetLines().Add(new HuffmanLine(i, (byte)lengths[i], 0, 0));
            return table;
        }

        #endregion
    }
}
