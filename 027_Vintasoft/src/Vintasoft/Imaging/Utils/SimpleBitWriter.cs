namespace Vintasoft.Imaging.Utils
{
    /// <summary>
    /// Writes values of <see cref="DataSize"/> bits to a byte buffer, most significant bit first.
    /// </summary>
    public class SimpleBitWriter
    {
        /// <summary>
        /// The buffer.
        /// </summary>
        internal byte[] _buffer;

        /// <summary>
        /// The index of the byte being written.
        /// </summary>
        internal int _byteIndex;

        /// <summary>
        /// The bits of the byte being written that are not stored yet.
        /// </summary>
        internal long _pendingBits;

        /// <summary>
        /// The number of bits in <see cref="_pendingBits"/>.
        /// </summary>
        internal int _pendingBitCount;

        /// <summary>
        /// Whether the bits in <see cref="_pendingBits"/> are stored already.
        /// </summary>
        internal bool _isFlushed;

        int _dataSize = 8;

        public SimpleBitWriter(byte[] buffer, int offset)
        {
            _buffer = buffer;
            _byteIndex = offset;
        }

        /// <summary>
        /// Gets or sets the number of bits of one value.
        /// </summary>
        public int DataSize
        {
            get { return _dataSize; }
            set { _dataSize = value; }
        }

        /// <summary>
        /// Writes the low <see cref="DataSize"/> bits of the value.
        /// </summary>
        public void WriteBits(int value)
        {
            _pendingBits = (_pendingBits << _dataSize) | (uint)(value & ((1 << _dataSize) - 1));
            _pendingBitCount += _dataSize;
            while (_pendingBitCount >= 8)
            {
                _pendingBitCount -= 8;
                _buffer[_byteIndex++] = (byte)(_pendingBits >> _pendingBitCount);
            }
            _pendingBits &= (1L << _pendingBitCount) - 1;
            _isFlushed = false;
        }

        /// <summary>
        /// Stores the bits of an incomplete byte.
        /// </summary>
        public virtual void Flush()
        {
            if (!_isFlushed && _pendingBitCount > 0)
            {
                _buffer[_byteIndex] = (byte)(_pendingBits << (8 - _pendingBitCount));
                _isFlushed = true;
            }
        }
    }
}
