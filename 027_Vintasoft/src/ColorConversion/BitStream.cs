/*
 * Packs variable-length codes most-significant-bit first into a byte stream. CcittBitWriter ORs
 * each code into a 32-bit cache from the top down. When the cache fills, it writes the cache as
 * four big-endian bytes and carries the code's remaining low bits into a fresh cache. Flush must
 * be called after the last code to emit the partly filled cache and flush the stream; a second
 * call throws.
 */
using System;
using System.IO;

namespace ColorConversion
{
    /// <summary>
    /// Bits holds the code right-aligned in its low Length bits. Any bit set above Length would be
    /// ORed over bits already in the cache, so those bits must be zero.
    /// </summary>
    public struct BitCode
    {
        public uint Bits;
        public byte Length;

        internal BitCode(byte nBits, uint bits)
        {
            this.Length = nBits;
            this.Bits = bits;
        }

        internal static readonly BitCode Empty = new BitCode(0, 0U);
    }
    internal struct Token
    {
        internal readonly int Value;
        internal readonly bool IsLast;
        internal Token(int value, bool isLast)
        {
            Value = value;
            IsLast = isLast;
        }
    }
    internal sealed class CcittBitWriter
    {
        /// <summary>
        /// cache fills from bit 31 downward; cacheBitCount is the index of the next free bit, so
        /// cacheBitCount + 1 bits remain free and 31 means empty.
        /// </summary>
        uint cache;
        int cacheBitCount;

        Stream innerStream;

        bool isDisposed;

        byte[] buffer = new byte[4];

        #region Constructor

        internal CcittBitWriter(Stream stream)
        {
            innerStream = stream;
            cache = 0U;
            cacheBitCount = 31;
        }

        #endregion


        #region Methods

        #region Writes

        internal void WriteBits(BitCode code)
        {
            int leftBitCount = code.Length;
            uint leftBits = code.Bits;
            while (true)
            {
                // Negative means the code fits and is shifted left so its top bit lands at
                // cacheBitCount; for example, cacheBitCount 31 and length 12 give -20, filling
                // bits 31..20 and leaving cacheBitCount 19.
                int nextCacheBitCount = leftBitCount - 1 - this.cacheBitCount;
                if (nextCacheBitCount < 0)//bits fits in cache
                {
                    this.cache |= leftBits << -nextCacheBitCount;
                }
                else//bits not fit to cache
                {
                    this.cache |= leftBits >> nextCacheBitCount;
                }

                if (this.cacheBitCount >= leftBitCount)
                {
                    this.cacheBitCount -= leftBitCount;
                    break;
                }

                WriteCache(this.cache);
                this.cache = 0;

                // An exact fill leaves nothing to carry, so the cache restarts empty.
                if (this.cacheBitCount + 1 == leftBitCount)
                {
                    this.cacheBitCount = 31;
                    break;
                }

                // For example, cacheBitCount 3 and length 10 put the top 4 bits into bits 3..0 and
                // leave 6; the next pass shifts left by 26, dropping the written bits, and ends at
                // cacheBitCount 25.
                leftBitCount -= this.cacheBitCount;
                leftBitCount--;
                this.cacheBitCount = 31;
            }
        }

        internal void WriteBits(uint bits, byte count)
        {
            while (true)
            {
                int nextCacheBitCount = count - 1 - this.cacheBitCount;
                if (nextCacheBitCount < 0)//bits fits in cache
                {
                    this.cache |= bits << -nextCacheBitCount;
                }
                else//bits not fit to cache
                {
                    this.cache |= bits >> nextCacheBitCount;
                }

                if (this.cacheBitCount >= count)
                {
                    this.cacheBitCount -= count;
                    break;
                }

                WriteCache(this.cache);
                this.cache = 0;

                if (this.cacheBitCount + 1 == count)
                {
                    this.cacheBitCount = 31;
                    break;
                }

                count -= (byte)this.cacheBitCount;
                count--;
                this.cacheBitCount = 31;
            }
        }

        #endregion

        internal void Flush()
        {
            if (isDisposed)
                throw new InvalidOperationException(StringTable.kul());
            // Only bytes holding used bits are written, and unused low bits stay zero. 31 -
            // cacheBitCount bits are used, so cacheBitCount 10 means 21 bits and three bytes; 31
            // writes nothing.
            if (this.cacheBitCount<7)
            {
                WriteCache(cache);
            }
            else if (this.cacheBitCount<15)
            {
                this.innerStream.WriteByte((byte)((cache >> 24) & 0xFF));
                this.innerStream.WriteByte((byte)((cache >> 16) & 0xFF));
                this.innerStream.WriteByte((byte)((cache >> 8) & 0xFF));
            }
            else if (this.cacheBitCount < 23)
            {
                this.innerStream.WriteByte((byte)((cache >> 24) & 0xFF));
                this.innerStream.WriteByte((byte)((cache >> 16) & 0xFF));
            }
            else if (this.cacheBitCount < 31)
            {
                this.innerStream.WriteByte((byte)((cache >> 24) & 0xFF));
            }

            this.innerStream.Flush();
            this.isDisposed = true;
        }
        #endregion

        #region Mothods
        /// <summary>
        /// Big-endian order keeps the first written bit as the top bit of the first byte.
        /// </summary>
        private void WriteCache(uint value)
        {
            this.buffer[0] = (byte)((value >> 24) & 0xFF);
            this.buffer[1] = (byte)((value >> 16) & 0xFF);
            this.buffer[2] = (byte)((value >> 8) & 0xFF);
            this.buffer[3] = (byte)(value & 0xFF);
            this.innerStream.Write(this.buffer, 0, 4);
        }
        #endregion
    }
}
