namespace App.Resources
{
    /// <summary>
    /// The arithmetic (MQ) decoder of ITU-T T.88, Annex E.3, with its own set of contexts.
    /// A context state is a byte: the probability index shifted left by one, and the MPS bit.
    /// </summary>
    internal sealed class DataSource
    {
        #region Fields

        private byte[] data;
        private int position;
        private uint c;
        private uint a;
        private int ct;
        private byte[] contexts = new byte[1 << 16];

        #endregion



        #region Constructors

        internal DataSource()
        {
        }

        /// <summary>
        /// Creates a decoder for data nested in the data of the specified decoder; it has contexts of its own.
        /// </summary>
        internal DataSource(DataSource parent)
        {
        }

        #endregion



        #region Methods

        /// <summary>
        /// Starts decoding of the specified data (INITDEC) and resets the contexts.
        /// </summary>
        internal void Initialize(byte[] data)
        {
            this.data = data;
            System.Array.Clear(contexts, 0, contexts.Length);
            position = 0;
            c = (uint)GetByte(0) << 16;
            ReadByte();
            c <<= 7;
            ct -= 7;
            a = 0x8000;
        }

        internal byte[] GetData()
        {
            return data;
        }

        /// <summary>
        /// Decodes one bit in the specified context of this decoder.
        /// </summary>
        internal int DecodeBit(int context)
        {
            return DecodeBit(contexts, context);
        }

        /// <summary>
        /// Decodes one bit in a context of the specified context array.
        /// </summary>
        internal int DecodeBit(byte[] contextArray, int context)
        {
            int state = contextArray[context];
            int index = state >> 1;
            int mps = state & 1;
            uint qe = MqTables.Qe[index];
            int bit;
            a -= qe;
            if ((c >> 16) < qe)
            {
                // LPS_EXCHANGE
                if (a < qe)
                {
                    bit = mps;
                    index = MqTables.NextMps[index];
                }
                else
                {
                    bit = 1 - mps;
                    if (MqTables.Switch[index] != 0)
                        mps = 1 - mps;
                    index = MqTables.NextLps[index];
                }
                a = qe;
            }
            else
            {
                c -= qe << 16;
                if ((a & 0x8000) != 0)
                    return mps;
                // MPS_EXCHANGE
                if (a < qe)
                {
                    bit = 1 - mps;
                    if (MqTables.Switch[index] != 0)
                        mps = 1 - mps;
                    index = MqTables.NextLps[index];
                }
                else
                {
                    bit = mps;
                    index = MqTables.NextMps[index];
                }
            }
            contextArray[context] = (byte)((index << 1) | mps);
            do
            {
                if (ct == 0)
                    ReadByte();
                a <<= 1;
                c <<= 1;
                ct--;
            }
            while ((a & 0x8000) == 0);
            return bit;
        }

        /// <summary>
        /// BYTEIN: past the end of data the decoder reads 0xFF bytes.
        /// </summary>
        private void ReadByte()
        {
            if (GetByte(position) == 0xFF)
            {
                if (GetByte(position + 1) > 0x8F)
                {
                    c += 0xFF00;
                    ct = 8;
                }
                else
                {
                    position++;
                    c += (uint)GetByte(position) << 9;
                    ct = 7;
                }
            }
            else
            {
                position++;
                c += (uint)GetByte(position) << 8;
                ct = 8;
            }
        }

        private int GetByte(int index)
        {
            if (index < data.Length)
                return data[index];
            return 0xFF;
        }

        #endregion
    }

    /// <summary>
    /// The probability estimation table of the MQ coder (ITU-T T.88, Table E.1).
    /// </summary>
    internal static class MqTables
    {
        internal static readonly uint[] Qe = new uint[]
        {
            0x5601, 0x3401, 0x1801, 0x0AC1, 0x0521, 0x0221, 0x5601, 0x5401, 0x4801, 0x3801, 0x3001, 0x2401,
            0x1C01, 0x1601, 0x5601, 0x5401, 0x5101, 0x4801, 0x3801, 0x3401, 0x3001, 0x2801, 0x2401, 0x2201,
            0x1C01, 0x1801, 0x1601, 0x1401, 0x1201, 0x1101, 0x0AC1, 0x09C1, 0x08A1, 0x0521, 0x0441, 0x02A1,
            0x0221, 0x0141, 0x0111, 0x0085, 0x0049, 0x0025, 0x0015, 0x0009, 0x0005, 0x0001, 0x5601
        };

        internal static readonly byte[] NextMps = new byte[]
        {
            1, 2, 3, 4, 5, 38, 7, 8, 9, 10, 11, 12, 13, 29, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24,
            25, 26, 27, 28, 29, 30, 31, 32, 33, 34, 35, 36, 37, 38, 39, 40, 41, 42, 43, 44, 45, 45, 46
        };

        internal static readonly byte[] NextLps = new byte[]
        {
            1, 6, 9, 12, 29, 33, 6, 14, 14, 14, 17, 18, 20, 21, 14, 14, 15, 16, 17, 18, 19, 19, 20, 21,
            22, 23, 24, 25, 26, 27, 28, 29, 30, 31, 32, 33, 34, 35, 36, 37, 38, 39, 40, 41, 42, 43, 46
        };

        internal static readonly byte[] Switch = new byte[]
        {
            1, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0,
            0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0
        };
    }
}
