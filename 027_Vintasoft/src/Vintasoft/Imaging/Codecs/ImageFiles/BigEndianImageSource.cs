using System.IO;

namespace Vintasoft.Imaging.Codecs.ImageFiles
{
    /// <summary>
    /// Big endian image source.
    /// </summary>
    public class BigEndianImageSource : ImageFileSource
    {

        #region Consructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BigEndianImageSource"/> class with specified path,
        /// mode and access string.
        /// </summary>
        /// <param name="filename">A string that contains the name of the file to be accessed.</param>
        /// <param name="mode">A constant that determines how to open or create the file.</param>
        /// <param name="access">A constant that determines how the file can be accessed by the file object.</param>
        /// <exception cref="System.ArgumentNullException">The <b>filename</b> is <see langword="null"/>.</exception>
        /// <exception cref="System.ArgumentException">
        /// The file was opened with a <see langword="FileAccess.Read"/> access
        /// and file mode is not equal to <see langword="FileMode.Open"/> or <see langword="FileMode.OpenOrCreate"/>.
        /// </exception>
        public BigEndianImageSource(string filename, FileMode mode, FileAccess access)
            : base(filename, mode, access)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="BigEndianImageSource"/> class with specified stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <exception cref="System.ArgumentNullException">The <b>stream</b> is <see langword="null"/>.</exception>
        /// <exception cref="System.ArgumentException">The <b>stream</b> is closed.</exception>
        public BigEndianImageSource(Stream stream)
            : base(stream)
        { }

        #endregion



        #region Methods

        #region Public

        /// <summary>
        /// Returns a specified 16-bit signed integer value converted from the current source byte order 
        /// to the byte order used by Intel-based microcomputers.
        /// </summary>
        /// <param name="value">The number to be converted.</param>
        /// <returns>A 16-bit signed integer whose value is 
        /// equivalent to <b>value</b>, but which is ordered in the way that 
        /// the Intel-based microcomputer architecture stores 16-bit signed integers.</returns>
        public override short ToInt16(short value)
        {
            // Swaps the two bytes, for example 0x1234 becomes 0x3412; masking after the shift
            // drops the sign bits that an arithmetic shift of a negative value brings in.
            return (short)((((value >> 8) & 0xFF) | ((value & 0xFF) << 8)));
        }

        /// <summary>
        /// Returns a specified 16-bit unsigned integer value converted from the current source byte order 
        /// to the byte order used by Intel-based microcomputers.
        /// </summary>
        /// <param name="value">The number to be converted.</param>
        /// <returns>A 16-bit unsigned integer whose value is 
        /// equivalent to <b>value</b>, but which is ordered in the way that 
        /// the Intel-based microcomputer architecture stores 16-bit unsigned integers.</returns>
        [System.CLSCompliant(false)]
        public override ushort ToUInt16(ushort value)
        {
            return value = (ushort)(((value >> 8) & 0xFF) | ((value & 0xFF) << 8));
        }

        /// <summary>
        /// Returns a specified 32-bit signed integer value converted from the current source byte order 
        /// to the byte order used by Intel-based microcomputers.
        /// </summary>
        /// <param name="value">The number to be converted.</param>
        /// <returns>A 32-bit signed integer whose value is 
        /// equivalent to <b>value</b>, but which is ordered in the way that 
        /// the Intel-based microcomputer architecture stores 32-bit signed integers.</returns>
        public override int ToInt32(int value)
        {
            // Reverses all four bytes, for example 0x11223344 becomes 0x44332211; the masks clear
            // sign-extended bits from the right shifts.
            return value = ((value >> 24) & 0xFF) | ((value >> 8) & 0xFF00) | ((value & 0xFF00) << 8) | ((value & 0xFF) << 24);
        }

        /// <summary>
        /// Returns a specified 32-bit unsigned integer value converted from the current source byte order 
        /// to the byte order used by Intel-based microcomputers.
        /// </summary>
        /// <param name="value">The number to be converted.</param>
        /// <returns>A 32-bit unsigned integer whose value is 
        /// equivalent to <b>value</b>, but which is ordered in the way that 
        /// the Intel-based microcomputer architecture stores 32-bit unsigned integers.</returns>
        [System.CLSCompliant(false)]
        public override uint ToUInt32(uint value)
        {
            return value = ((value >> 24) & 0xFF) | ((value >> 8) & 0xFF00) | ((value & 0xFF00) << 8) | ((value & 0xFF) << 24);
        }

        /// <summary>
        /// Returns a specified 64-bit signed integer value converted from the current source byte order 
        /// to the byte order used by Intel-based microcomputers.
        /// </summary>
        /// <param name="value">The number to be converted.</param>
        /// <returns>A 64-bit signed integer whose value is 
        /// equivalent to <b>value</b>, but which is ordered in the way that 
        /// the Intel-based microcomputer architecture stores 64-bit signed integers.</returns>
        public override long ToInt64(long value)
        {
            // Moves each of the eight bytes to its mirror position, for example 0x0102030405060708
            // becomes 0x0807060504030201.
            return value = ((value >> 56) & 0xFFL) | ((value >> 40) & 0xFF00L) |
              ((value >> 24) & 0xFF0000L) | ((value >> 8) & 0xFF000000L) |
              ((value & 0xFF000000L) << 8) | ((value & 0xFF0000L) << 24) |
              ((value & 0xFF00L) << 40) | ((value & 0xFFL) << 56);
        }

        /// <summary>
        /// Returns a specified 64-bit unsigned integer value converted from the current source byte order 
        /// to the byte order used by Intel-based microcomputers.
        /// </summary>
        /// <param name="value">The number to be converted.</param>
        [System.CLSCompliant(false)]
        public override ulong ToUInt64(ulong value)
        {
            return value = ((value >> 56) & 0xFFUL) | ((value >> 40) & 0xFF00UL) |
              ((value >> 24) & 0xFF0000UL) | ((value >> 8) & 0xFF000000UL) |
              ((value & 0xFF000000UL) << 8) | ((value & 0xFF0000UL) << 24) |
              ((value & 0xFF00UL) << 40) | ((value & 0xFFUL) << 56);
        }

        /// <summary>
        /// Returns a specified single-precision floating-point value converted from the current source byte order 
        /// to the byte order used by Intel-based microcomputers.
        /// </summary>
        /// <param name="value">The number to be converted.</param>
        /// <returns>A single-precision floating-pont number whose value is equivalent to value, 
        /// but which is ordered in the way that the Intel-based microcomputer architecture stores 
        /// single-precision floating-point numbers.</returns>
        public override float ToSingle(float value)
        {
            // The float goes through its four raw bytes so the bit pattern is reversed exactly,
            // with no numeric conversion.
            int size = 4;
            using (MemoryStream ms = new MemoryStream(size))
            {
                BinaryWriter bw = new BinaryWriter(ms);
                bw.Write(value);

                byte[] bytes = new byte[size];
                ms.Position = 0;
                ms.Read(bytes, 0, size);
                // BinaryWriter writes little-endian, so reversing the buffer gives the opposite
                // byte order.
                System.Array.Reverse(bytes);

                ms.Position = 0;
                ms.Write(bytes, 0, size);
                // The stream is rewound so the reader reads the four reversed bytes from the
                // start.
                ms.Position = 0;

                BinaryReader br = new BinaryReader(ms);
                value = br.ReadSingle();

                bw.Close();
                br.Close();
            }
            return value;
        }

        /// <summary>
        /// Returns a specified double-precision floating-point value converted from the current source byte order 
        /// to the byte order used by Intel-based microcomputers.
        /// </summary>
        /// <param name="value">The number to be converted.</param>
        /// <returns>A double-precision floating-pont number whose value is equivalent to value, 
        /// but which is ordered in the way that the Intel-based microcomputer architecture 
        /// stores double-precision floating-point numbers.</returns>
        public override double ToDouble(double value)
        {
            // The double takes the same byte-reversal path as ToSingle, over eight bytes.
            int size = sizeof(double);
            using (MemoryStream ms = new MemoryStream(size))
            {
                BinaryWriter bw = new BinaryWriter(ms);
                bw.Write(value);

                byte[] bytes = new byte[size];
                ms.Position = 0;
                ms.Read(bytes, 0, size);
                System.Array.Reverse(bytes);

                ms.Position = 0;
                ms.Write(bytes, 0, size);
                ms.Position = 0;

                BinaryReader br = new BinaryReader(ms);
                value = br.ReadDouble();

                bw.Close();
                br.Close();
            }
            return value;
        }

        #endregion

        #endregion

    }
}
