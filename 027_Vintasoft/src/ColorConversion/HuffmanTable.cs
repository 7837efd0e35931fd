namespace ColorConversion
{
    /// <summary>
    /// A Huffman table made ready for coding from its DHT specification (ITU-T T.81, Annex C and
    /// F.2.2.3): the code and code length of each symbol for the encoder, and the per-length
    /// smallest code, largest code and value index for the decoder.
    /// </summary>
    internal class HuffmanTable
    {
        private SegmentReader spec;

        private int[] codes;

        private int[] codeLengths;

        private int[] minCode;

        private int[] maxCode;

        private int[] valuePointer;

        internal HuffmanTable(SegmentReader spec, bool hasValues, bool isShared)
        {
            this.spec = spec;
            if (hasValues)
                BuildLookup();
        }

        /// <summary>
        /// The destination identifier (0 to 3) of the table.
        /// </summary>
        internal int GetIndex()
        {
            return spec.GetTableId();
        }

        /// <summary>
        /// Code of each symbol (EHUFCO).
        /// </summary>
        internal int[] GetCodes()
        {
            return codes;
        }

        /// <summary>
        /// Code length of each symbol (EHUFSI); null until the table is built.
        /// </summary>
        internal int[] GetCodeLengths()
        {
            return codeLengths;
        }

        internal int[] GetMinCode()
        {
            return minCode;
        }

        internal int[] GetMaxCode()
        {
            return maxCode;
        }

        internal int[] GetValuePointer()
        {
            return valuePointer;
        }

        internal byte[] GetValues()
        {
            return spec.GetCodeValues();
        }

        /// <summary>
        /// Builds the encoder and decoder tables from the code counts and values.
        /// </summary>
        internal void BuildLookup()
        {
            byte[] counts = spec.GetCodeCounts();
            byte[] values = spec.GetCodeValues();
            int[] huffCodes = new int[values.Length];
            codes = new int[256];
            codeLengths = new int[256];
            minCode = new int[17];
            maxCode = new int[18];
            valuePointer = new int[17];
            int code = 0;
            int k = 0;
            for (int length = 1; length <= 16; length++)
            {
                valuePointer[length] = k;
                minCode[length] = code;
                for (int i = 0; i < counts[length - 1]; i++)
                {
                    huffCodes[k] = code;
                    codes[values[k]] = code;
                    codeLengths[values[k]] = length;
                    k++;
                    code++;
                }
                maxCode[length] = counts[length - 1] == 0 ? -1 : code - 1;
                code <<= 1;
            }
            maxCode[17] = int.MaxValue;
        }
    }
}
