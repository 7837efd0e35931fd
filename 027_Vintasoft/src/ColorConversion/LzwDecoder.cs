using System;
using System.IO;

namespace ColorConversion
{
    /// <summary>
    /// Gif LZW decoder.
    /// 
    /// Created for indexed 8 bit.
    /// </summary>
    internal partial class LzwDecoder
    {
        #region Fields

        private const int MaxTableSize = 4096;
        private const int ReverseTableCount = 11;

        private int[]    _prefixes      = new int[MaxTableSize];
        private int[]    _suffixes = new int[MaxTableSize];

        private int  _entryCount;       // entries actually used
        private int  _lastCode;
        private byte[]  _inputBuffer;
        private byte[]  _outputBuffer;
        
        private System.IO.Stream  _outputStream;

        private int  _bufferLength;       // buffer length
        private int  _readPosition;
        private int  _writePosition;       // where can next string be written
        private int  _currentDepth;       // current depth
        private int  _bitPosition;
        private int  _lastDepthSize;       // size of last saved depth for increasing
        /// <summary>
        /// Max data for given bits used.
        /// </summary>
        internal int[]     CodeSizeThresholds = new int[]
            { 
                8, 16, 32, 64, 128, 256, 512, 1024, 2048, 2048
            };
        private int    _thresholdIndex;     // index to CodeSizeThresholds
        private int    _clearCode;
        private int    _endCode;

        private int  _savedCount;       // count of saved bytes

        #endregion


        #region Static

        /// <summary>
        /// Array of bytes containing reversed bits.
        /// </summary>
        private static byte[]  _reversedBytes = null;
        
        /// <summary>
        /// Array of tables containing reversed bits for values in range: 0 - length of bytes list.
        /// </summary>
        private static int[][]  _reversedBitTables = null;

        #endregion

        private int[]  _bitMasks = new int[]
            {
                0x0000, 0x0001, 0x0003, 0x0007, 0x000F, 0x001F, 
                0x003F, 0x007F, 0x00FF, 0x01FF, 0x03FF, 0x07FF,
                0x0FFF, 0x1FFF, 0x3FFF
            };

        
        private int[]  _stack = new int[MaxTableSize];
        private byte[]  _saveBuffer = new byte[MaxTableSize];
        
        
        #region Constructors
        
        /// <summary>
        /// Initializes a new instance of the <see cref="LzwDecoder"/> class.
        /// </summary>
        internal LzwDecoder()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LzwDecoder"/> class.
        /// </summary>
        internal LzwDecoder( bool value )
        {
        }

        static LzwDecoder()
        {
            _reversedBytes = new byte[256];
            for (int i = 0; i < _reversedBytes.Length; i++)
            {
                // Table of each byte value with its 8 bits reversed.
                _reversedBytes[i] = (byte)ReverseBits( i, 8 );
            }
            
            _reversedBitTables = new int[11][];
            // Index 0 is left null; tables exist for widths 1 to 10 bits.
            for (int j = 1; j < 11; j++)
            {
                int[] table = new int[1 << j];
                _reversedBitTables[j] = table;

                for (int k = 0; k < table.Length; k++)
                {
                    table[k] = ReverseBits( k, j );
                }
            }
        }

        #endregion


        #region Methods

        /// <summary>
        /// Adds a new entry to the string table.
        /// </summary>
        /// <param name="prefix">Prefix code of the entry.</param>
        /// <param name="suffix">Suffix value of the entry.</param>
        /// <returns><b>false</b> if the prefix code is not yet in the table; otherwise, <b>true</b>.</returns>
        private bool AddEntry(int prefix, int suffix)
        {
            // A prefix that is not yet defined is rejected so that WriteString never follows an
            // unset entry.
            if (prefix >= _entryCount)
                return false;


            // When the table holds 4096 entries, new entries are dropped but the call still
            // succeeds.
            if (_entryCount < MaxTableSize)
            {
                // enough space in the table
                _prefixes[_entryCount] = prefix;
                _suffixes[_entryCount++] = suffix;

                // Reaching a threshold widens codes by one bit; the repeated final 2048 keeps the
                // width from growing past the limit.
                if (_entryCount == CodeSizeThresholds[_thresholdIndex])
                {
                    _currentDepth++;
                    _thresholdIndex++;
                }
            }
            return true;
        }

        private void FlushSaveBuffer()
        {
            _outputStream.Write( _saveBuffer, 0, _savedCount );
            _savedCount = 0;
        }

        private void WriteString(int index)
        {
            int depth = 0;
            do
            {
                _stack[depth++] = index;
                index = _prefixes[index];
            } while (index >= 0);
            // Walking prefixes gives the string in reverse, so the stack is emitted backwards.
            for (int i = depth - 1; i >= 0; i--)
                _outputBuffer[_writePosition++] = (byte) _suffixes[_stack[i]];
        }

        #endregion
    }
}
