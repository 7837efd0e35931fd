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
        internal byte[] css;

        /// <summary>
        /// The index of the byte being written.
        /// </summary>
        internal int cst;

        /// <summary>
        /// The bits of the byte being written that are not stored yet.
        /// </summary>
        internal long csu;

        /// <summary>
        /// The number of bits in <see cref="csu"/>.
        /// </summary>
        internal int csv;

        /// <summary>
        /// Whether the bits in <see cref="csu"/> are stored already.
        /// </summary>
        internal bool csx;

        int _dataSize = 8;

        public SimpleBitWriter(byte[] buffer, int offset)
        {
            css = buffer;
            cst = offset;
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
            csu = (csu << _dataSize) | (uint)(value & ((1 << _dataSize) - 1));
            csv += _dataSize;
            while (csv >= 8)
            {
                csv -= 8;
                css[cst++] = (byte)(csu >> csv);
            }
            csu &= (1L << csv) - 1;
            csx = false;
        }

        /// <summary>
        /// Stores the bits of an incomplete byte.
        /// </summary>
        public virtual void Flush()
        {
            if (!csx && csv > 0)
            {
                css[cst] = (byte)(csu << (8 - csv));
                csx = true;
            }
        }
    }
}
