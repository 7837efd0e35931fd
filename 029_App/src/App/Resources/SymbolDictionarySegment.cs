using System.Collections.Generic;

using Vintasoft.Imaging.Codecs;
using Vintasoft.Imaging.Codecs.ImageFiles;

namespace App.Resources
{
    /// <summary>
    /// The flags of a symbol dictionary segment (ITU-T T.88, 7.4.3.1.1).
    /// </summary>
    internal sealed class SymbolDictionaryFlags
    {
        private readonly ushort value;

        internal SymbolDictionaryFlags(ushort value)
        {
            this.value = value;
        }

        internal ushort GetValue() { return value; }
        internal bool IsHuffman() { return (value & 1) != 0; }
        internal bool IsRefinementAggregate() { return (value & 2) != 0; }
        internal int GetDeltaHeightTableSelection() { return (value >> 2) & 3; }
        internal int GetDeltaWidthTableSelection() { return (value >> 4) & 3; }
        internal bool IsBitmapSizeTableCustom() { return (value & 0x40) != 0; }
        internal bool IsAggregationInstancesTableCustom() { return (value & 0x80) != 0; }
        internal int GetTemplate() { return (value >> 10) & 3; }
        internal bool GetRefinementTemplate() { return (value & 0x1000) != 0; }
    }

    /// <summary>
    /// A symbol dictionary segment (ITU-T T.88, 7.4.3). The encoder codes its new symbols with
    /// arithmetic coding, in height classes, when the segment data is first asked for; read
    /// dictionaries may be arithmetic or Huffman coded.
    /// </summary>
    internal sealed class SymbolDictionarySegment : Jbig2Segment
    {
        #region Fields

        private SymbolDictionaryFlags flags = new SymbolDictionaryFlags(0);
        private sbyte[] adaptiveTemplate;
        private sbyte[] refinementTemplate;
        private BinaryBitmap[] inputSymbols;
        private int newSymbolCount;
        private int exportedSymbolCount;
        private SymbolDictionary dictionary;
        private byte[] codedData;
        private BinaryBitmap[] exportedSymbols;

        #endregion



        #region Constructors

        internal SymbolDictionarySegment(ImageFileSource source, long offset, SegmentHeader header)
            : base(source, offset, header)
        {
        }

        internal SymbolDictionarySegment(Jbig2EncodingState state)
            : base(state)
        {
        }

        #endregion



        #region Methods

        internal void SetFlags(SymbolDictionaryFlags value) { flags = value; }
        internal void SetAdaptiveTemplate(sbyte[] value) { adaptiveTemplate = value; }
        internal void SetRefinementTemplate(sbyte[] value) { refinementTemplate = value; }
        internal void SetInputSymbols(BinaryBitmap[] value) { inputSymbols = value; }
        internal void SetNewSymbolCount(int value) { newSymbolCount = value; }
        internal void SetExportedSymbolCount(int value) { exportedSymbolCount = value; }
        internal void SetDictionary(SymbolDictionary value) { dictionary = value; }

        /// <summary>
        /// Codes the new symbols of the dictionary.
        /// </summary>
        internal void Encode()
        {
            int template = flags.GetTemplate();
            sbyte[] at = GetAdaptivePixels();
            ArithmeticEncoder encoder = new ArithmeticEncoder();
            byte[] heightContexts = new byte[512];
            byte[] widthContexts = new byte[512];
            byte[] exportContexts = new byte[512];
            List<SymbolRef> newSymbols = dictionary.GetNewSymbols();
            int height = 0;
            int i = 0;
            while (i < newSymbols.Count)
            {
                int classHeight = newSymbols[i].GetBitmap().GetHeight();
                IntegerEncoder.Encode(heightContexts, encoder, classHeight - height);
                height = classHeight;
                int width = 0;
                for (; i < newSymbols.Count && newSymbols[i].GetBitmap().GetHeight() == height; i++)
                {
                    BinaryBitmap symbol = newSymbols[i].GetBitmap();
                    IntegerEncoder.Encode(widthContexts, encoder, symbol.GetWidth() - width);
                    width = symbol.GetWidth();
                    for (int y = 0; y < symbol.GetHeight(); y++)
                        for (int x = 0; x < symbol.GetWidth(); x++)
                            encoder.Encode(GenericRegionDecoder.GetContext(symbol, x, y, template, at), symbol.GetPixel(x, y));
                }
                IntegerEncoder.Encode(widthContexts, encoder);
            }

            // export flags, in runs that start with the not exported symbols
            HashSet<BinaryBitmap> exported = new HashSet<BinaryBitmap>(dictionary.GetExportedSymbols());
            List<bool> exportFlags = new List<bool>();
            foreach (BinaryBitmap symbol in dictionary.GetInputSymbols())
                exportFlags.Add(exported.Contains(symbol));
            foreach (SymbolRef symbol in newSymbols)
                exportFlags.Add(true);
            bool current = false;
            int run = 0;
            foreach (bool flag in exportFlags)
            {
                if (flag != current)
                {
                    IntegerEncoder.Encode(exportContexts, encoder, run);
                    current = flag;
                    run = 0;
                }
                run++;
            }
            IntegerEncoder.Encode(exportContexts, encoder, run);
            codedData = encoder.Flush();
        }

        /// <summary>
        /// Codes the new symbols; the buffer is the scratch memory the file gives for it.
        /// </summary>
        internal void Encode(byte[] buffer)
        {
            Encode();
        }

        /// <summary>
        /// Returns the symbols this dictionary exports, decoding it (and the dictionaries it refers to) first.
        /// </summary>
        internal BinaryBitmap[] GetExportedSymbols(Jbig2EncodingState state)
        {
            if (exportedSymbols != null)
                return exportedSymbols;
            if (dictionary != null)
                return exportedSymbols = dictionary.GetExportedSymbols();

            SymbolDictionaryParams symbolParams = new SymbolDictionaryParams();
            if (flags.IsHuffman())
            {
                // the tables chosen by the flags (7.4.3.1.1); the custom ones are the code table
                // segments referred to, in the order of the choices
                Queue<HuffmanTable> tables = new Queue<HuffmanTable>(state.GetReferredTables(this));
                int selection = flags.GetDeltaHeightTableSelection();
                symbolParams.SetDeltaHeightTable(selection == 0 ? ContextTables.GetTableB4() : selection == 1 ? ContextTables.GetTableB5() : tables.Dequeue());
                selection = flags.GetDeltaWidthTableSelection();
                symbolParams.SetDeltaWidthTable(selection == 0 ? ContextTables.GetTableB2() : selection == 1 ? ContextTables.GetTableB3() : tables.Dequeue());
                symbolParams.SetBitmapSizeTable(flags.IsBitmapSizeTableCustom() ? tables.Dequeue() : ContextTables.GetTableB1());
                symbolParams.SetAggregationInstancesTable(flags.IsAggregationInstancesTableCustom() ? tables.Dequeue() : ContextTables.GetTableB1());
            }
            symbolParams.SetHuffman(flags.IsHuffman());
            symbolParams.SetRefinementAggregate(flags.IsRefinementAggregate());
            symbolParams.SetTemplate(flags.GetTemplate());
            symbolParams.SetAdaptivePixels(adaptiveTemplate);
            symbolParams.SetRefinementTemplate(flags.GetRefinementTemplate());
            symbolParams.SetRefinementAdaptivePixels(refinementTemplate);
            symbolParams.SetInputSymbols(state.GetReferredSymbols(this).ToArray());
            symbolParams.SetNumberOfNewSymbols(newSymbolCount);
            exportedSymbols = RegionDecoder.DecodeSymbolDictionary(symbolParams, codedData, new DataSource());
            return exportedSymbols;
        }

        protected override void Parse()
        {
            flags = new SymbolDictionaryFlags(this.Source.ReadUInt16());
            int headerLength = 10;
            if (!flags.IsHuffman())
            {
                int count = flags.GetTemplate() == 0 ? 8 : 2;
                adaptiveTemplate = this.Source.ReadSBytes(count);
                headerLength += count;
            }
            if (flags.IsRefinementAggregate() && !flags.GetRefinementTemplate())
            {
                refinementTemplate = this.Source.ReadSBytes(4);
                headerLength += 4;
            }
            exportedSymbolCount = (int)this.Source.ReadUInt32();
            newSymbolCount = (int)this.Source.ReadUInt32();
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
            if (codedData == null)
                Encode();
            ByteWriter storage = new ByteWriter();
            storage.Write(flags.GetValue(), 2);
            storage.WriteSBytes(GetAdaptivePixels());
            storage.WriteInt32(exportedSymbolCount, 4);
            storage.WriteInt32(newSymbolCount, 4);
            storage.WriteBytes(codedData);
            byte[] data = storage.ToArray();
            length = data.Length;
            return data;
        }

        private sbyte[] GetAdaptivePixels()
        {
            sbyte[] at = new sbyte[flags.GetTemplate() == 0 ? 8 : 2];
            if (adaptiveTemplate != null)
                System.Array.Copy(adaptiveTemplate, at, System.Math.Min(at.Length, adaptiveTemplate.Length));
            return at;
        }

        #endregion
    }
}
