using System.Collections.Generic;

namespace App.Resources
{
    /// <summary>
    /// The arithmetic (MQ) encoder of ITU-T T.88, Annex E.2, with its own set of contexts.
    /// </summary>
    internal sealed class ArithmeticEncoder
    {
        #region Fields

        private readonly List<byte> output = new List<byte>();
        private uint a = 0x8000;
        private uint c;
        private int ct = 12;
        /// <summary>
        /// One state byte per 16-bit context, all starting at index 0 with MPS 0.
        /// </summary>
        private byte[] contexts = new byte[1 << 16];

        #endregion



        #region Constructors

        internal ArithmeticEncoder()
        {
            // the byte before the first output byte (BPST - 1); it is dropped from the result
            output.Add(0);
        }

        #endregion



        #region Methods

        internal void Encode(int context, int bit)
        {
            Encode(contexts, context, bit);
        }

        internal void Encode(byte[] contextArray, int context, int bit)
        {
            // A state holds the Qe index above the MPS bit; state 0x0B is index 5 with MPS 1.
            int state = contextArray[context];
            int index = state >> 1;
            int mps = state & 1;
            uint qe = MqTables.Qe[index];
            if (bit == mps)
            {
                a -= qe;
                // Renormalization is needed only once A falls below 0x8000; then A and C are
                // exchanged conditionally when A < Qe.
                if ((a & 0x8000) == 0)
                {
                    if (a < qe)
                        a = qe;
                    else
                        c += qe;
                    index = MqTables.NextMps[index];
                    Renormalize();
                }
                else
                {
                    c += qe;
                }
            }
            else
            {
                // Conditional exchange: the smaller interval goes to the LPS.
                a -= qe;
                if (a < qe)
                    c += qe;
                else
                    a = qe;
                // Only states with the switch flag flip the MPS.
                if (MqTables.Switch[index] != 0)
                    mps = 1 - mps;
                index = MqTables.NextLps[index];
                Renormalize();
            }
            contextArray[context] = (byte)((index << 1) | mps);
        }

        /// <summary>
        /// Ends the code (FLUSH with the 0xFF 0xAC marker) and returns the coded bytes.
        /// </summary>
        internal byte[] Flush()
        {
            uint temp = c + a;
            // Sets as many low bits of C as fit in C + A, backing off by 0x8000 when 0xFFFF goes
            // too far.
            c |= 0xFFFF;
            if (c >= temp)
                c -= 0x8000;
            c <<= ct;
            WriteByte();
            c <<= ct;
            WriteByte();
            // A final 0xFF is not repeated before the 0xAC marker.
            if (output[output.Count - 1] != 0xFF)
                output.Add(0xFF);
            output.Add(0xAC);
            // Drops the placeholder byte that the constructor added.
            output.RemoveAt(0);
            return output.ToArray();
        }

        private void Renormalize()
        {
            do
            {
                a <<= 1;
                c <<= 1;
                ct--;
                if (ct == 0)
                    WriteByte();
            }
            while ((a & 0x8000) == 0);
        }

        /// <summary>
        /// BYTEOUT with carry propagation into the last byte.
        /// </summary>
        private void WriteByte()
        {
            int last = output.Count - 1;
            // After 0xFF only 7 bits go out, so the next byte has a free high bit and no carry can
            // reach the 0xFF.
            if (output[last] == 0xFF)
            {
                output.Add((byte)(c >> 20));
                c &= 0xFFFFF;
                ct = 7;
            }
            else if (c < 0x8000000)
            {
                output.Add((byte)(c >> 19));
                c &= 0x7FFFF;
                ct = 8;
            }
            else
            {
                // The carry out of C goes into the last byte; when that makes it 0xFF, the carry
                // bit is cleared and 7 bits go out.
                output[last]++;
                if (output[last] == 0xFF)
                {
                    c &= 0x7FFFFFF;
                    output.Add((byte)(c >> 20));
                    c &= 0xFFFFF;
                    ct = 7;
                }
                else
                {
                    output.Add((byte)(c >> 19));
                    c &= 0x7FFFF;
                    ct = 8;
                }
            }
        }

        #endregion
    }
}
