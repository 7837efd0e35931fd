using System;
using System.Collections.Generic;

namespace ColorConversion
{
    /// <summary>
    /// Collects output bytes in a list of growing blocks.
    /// </summary>
    internal class OutputBuffer : IDisposable
    {

        #region Fields

        private List<byte[]> blocks;

        private List<int> blockLengths;

        private int blockSize;

        /// <summary>
        /// Each new block grows by blockSize / growthDivisor; a divisor of 0 keeps the size fixed.
        /// </summary>
        private int growthDivisor;

        private int length;

        private byte[] buffer;

        private int position;

        #endregion



        #region Constructors

        internal OutputBuffer()
            : this(4096)
        {
        }

        /// <summary>
        /// With the default divisor of 4, block sizes run 4096, 5120, 6400, 8000, each a quarter
        /// larger than the last.
        /// </summary>
        internal OutputBuffer(int blockSize)
            : this(blockSize, 4)
        {
        }

        internal OutputBuffer(int blockSize, int growthDivisor)
        {
            blocks = new List<byte[]>();
            blockLengths = new List<int>();
            this.blockSize = blockSize;
            position = 0;
            this.growthDivisor = growthDivisor;
            buffer = new byte[this.blockSize];
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the total count of written bytes.
        /// </summary>
        internal int Length
        {
            get
            {
                return length;
            }
        }

        /// <summary>
        /// Gets the current block.
        /// </summary>
        internal byte[] Buffer
        {
            get
            {
                return buffer;
            }
        }

        /// <summary>
        /// Gets the write position in the current block.
        /// </summary>
        internal int Position
        {
            get
            {
                return position;
            }
        }

        /// <summary>
        /// Gets the count of free bytes in the current block.
        /// </summary>
        internal int Remaining
        {
            get
            {
                return buffer.Length - position;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Marks the specified count of bytes in the current block as written.
        /// </summary>
        internal void Advance(int count)
        {
            // Callers write into Buffer at Position and then call Advance. Count must not exceed
            // Remaining, because a new block starts only when the current one is filled exactly.
            length += count;
            position += count;
            if (position == buffer.Length)
                StartNewBlock();
        }

        /// <summary>
        /// Stores the current block, if it is not empty, and starts a new one.
        /// </summary>
        internal void StartNewBlock()
        {
            // An empty current block is kept in place, so no zero-length block is ever stored.
            if (position > 0)
            {
                blocks.Add(buffer);
                // The used length is recorded because a block stored by a direct call may be only
                // partly filled.
                blockLengths.Add(position);
                if (growthDivisor != 0)
                    blockSize += blockSize / growthDivisor;
                buffer = new byte[blockSize];
                position = 0;
            }
        }

        /// <summary>
        /// Returns all written bytes as one array.
        /// </summary>
        internal byte[] ToArray()
        {
            byte[] result = new byte[length];
            int offset = 0;
            for (int i = 0; i < blocks.Count; i++)
            {
                System.Buffer.BlockCopy(blocks[i], 0, result, offset, blockLengths[i]);
                offset += blockLengths[i];
            }
            // The current block is copied last, up to Position, so the result holds exactly Length
            // bytes.
            System.Buffer.BlockCopy(buffer, 0, result, offset, position);
            return result;
        }

        public void Dispose()
        {
            buffer = null;
            blocks.Clear();
            blockLengths = null;
        }

        #endregion

    }
}
