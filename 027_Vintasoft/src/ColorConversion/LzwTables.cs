using System.IO;

namespace ColorConversion
{
    /// <summary>
    /// Contains tables of the LZW compression.
    /// </summary>
    internal class LzwTables
    {
        #region Constants

        /// <summary>
        /// Clear table code.
        /// </summary>
        private const ushort ClearCode = 0x100;

        /// <summary>
        /// End mark code.
        /// </summary>
        private const ushort EndCode = 0x101;

        /// <summary>
        /// Minimum size of one code in bits.
        /// </summary>
        private const byte MinCodeSize = 9;

        /// <summary>
        /// Maximum size of one code in bits.
        /// </summary>
        private const byte MaxCodeSize = 12;

        /// <summary>
        /// Max code number reachable with maximum code size.
        /// </summary>
        private const ushort MaxCode = 4094;

        #endregion

        #region Static

        /// <summary>
        /// List of max codes for code length between minimum and maximum.
        /// </summary>
        private static readonly int[]  MaxCodes;

        #endregion

        #region Static Constructors

        static LzwTables()
        {
            MaxCodes = new int[ 4 ];

            for (int i = 0; i < 3; i++)
                MaxCodes[ i ] = ( 1 << ( MinCodeSize + i ) ) - 1;

            // The 12-bit limit is set directly to 4095.
            MaxCodes[ 3 ] = 4095;
        }

        #endregion


        #region Nested Classes

        /// <summary>
        /// Writes the codes into bytes.
        /// </summary>
        private sealed class LzwCodeWriter
        {
            #region Constants

            /// <summary>
            /// Size of a packet.
            /// </summary>
            private const int PacketSize = 2043;
            #endregion

            #region Fields

            private uint _bits;        // actual bits

            private byte _nextFreeBit;       // next free bit in this block

            private System.IO.Stream _stream;

            private int _packetLength;         // size of a packet;

            private bool _terminate; // indicates when we should terminate

            /// <summary>
            /// The buffer holds 2048 bytes, more than PacketSize.
            /// </summary>
            private byte[] _packet = new byte[ 0x800 ];

            #endregion

            #region Constructors

            /// <summary>
            /// Initialize a new instance of the <see cref="LzwCodeWriter"/> class.
            /// </summary>
            internal LzwCodeWriter(System.IO.Stream  stream)
            {
                _stream    = stream;
                _bits = 0;
                // Bits fill from the top of the 32-bit accumulator down.
                _nextFreeBit = 31;
            }

            #endregion

            #region Methods

            internal int  ReverseBits(int  value, int  bitCount)
            {
                int  i = 0;

                // Bits are counted off until the value is zero; the remaining count pads with low
                // zeros, e.g. value 1 with 3 bits gives 4.
                while (value != 0)
                {
                    i <<= 1;
                    
                    if ((value & 0x01) != 0)
                        i++;
                    
                    value >>= 1;
                    
                    bitCount--;
                }

                i <<= bitCount;
                
                return  i;
            }

            private void FlushPacket()
            {
                _stream.Write( _packet, 0, _packetLength);
                _packetLength = 0;
            }

            #endregion
        }

        #endregion
    }
}
