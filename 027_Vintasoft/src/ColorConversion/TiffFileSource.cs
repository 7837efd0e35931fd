using System;
using System.IO;

using Vintasoft.Imaging.Codecs.ImageFiles;
using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;

namespace ColorConversion
{
    /// <summary>
    /// The source of a TIFF file: reads and writes numbers in the byte order of the file ("II" or
    /// "MM" in its header) and knows the file version (42 = TIFF, 43 = BigTIFF). For a new, empty
    /// file both come from the <see cref="TiffFile"/>.
    /// </summary>
    internal sealed class TiffFileSource : ImageFileSource
    {
        bool _isBigEndian;

        TiffFileVersion _version;

        internal TiffFileSource(Stream stream, TiffFile file)
            : base(stream)
        {
            Init(file);
        }

        internal TiffFileSource(string filename, FileMode mode, FileAccess access, TiffFile file)
            : base(filename, mode, access)
        {
            Init(file);
        }

        void Init(TiffFile file)
        {
            // A new file has no header to read yet, so the byte order and version come from the
            // TiffFile.
            if (IsNewFile)
            {
                _isBigEndian = file.Format == TiffFileFormat.BigEndian;
                _version = file.Version;
                return;
            }
            // A stream shorter than a header keeps the field defaults, so it is treated as
            // little-endian.
            if (Length < 4)
                return;
            Position = 0;
            byte first = ReadByte();
            byte second = ReadByte();
            // Any marker other than "MM" is taken as little-endian.
            _isBigEndian = first == 'M' && second == 'M';
            // Any version other than 43 is read as standard TIFF.
            _version = ReadUInt16() == 43 ? TiffFileVersion.BigTIFF : TiffFileVersion.StandardTIFF;
            // The position is rewound so later reads start at the header again.
            Position = 0;
        }

        internal bool IsBigEndian()
        {
            return _isBigEndian;
        }

        internal bool IsLittleEndian()
        {
            return !_isBigEndian;
        }

        internal TiffFileVersion GetFileVersion()
        {
            return _version;
        }

        /// <summary>
        /// Writes the header of a new file; the offset of the first directory stays 0 until a page
        /// is saved.
        /// </summary>
        internal void StartNewFile()
        {
            Position = 0;
            byte order = _isBigEndian ? (byte)'M' : (byte)'I';
            WriteByte(order);
            WriteByte(order);
            // The standard header is 8 bytes: the order mark, 42 and a 32-bit first-directory
            // offset. The BigTIFF header is 16 bytes: the order mark, 43, the offset size 8, a
            // reserved 0 and a 64-bit offset.
            if (_version == TiffFileVersion.StandardTIFF)
            {
                WriteUInt16(42);
                WriteUInt32(0);
            }
            else
            {
                WriteUInt16(43);
                WriteUInt16(8);
                WriteUInt16(0);
                WriteInt64(0);
            }
        }

        /// <summary>
        /// The array is reversed in place, and the same array is returned.
        /// </summary>
        static byte[] Swap(byte[] bytes)
        {
            Array.Reverse(bytes);
            return bytes;
        }

        /// <summary>
        /// Values in an "MM" file have their bytes reversed; for example, 0x1234 becomes 0x3412.
        /// Values in an "II" file pass through unchanged.
        /// </summary>
        public override short ToInt16(short value)
        {
            return _isBigEndian ? BitConverter.ToInt16(Swap(BitConverter.GetBytes(value)), 0) : value;
        }

        public override ushort ToUInt16(ushort value)
        {
            return _isBigEndian ? BitConverter.ToUInt16(Swap(BitConverter.GetBytes(value)), 0) : value;
        }

        public override int ToInt32(int value)
        {
            return _isBigEndian ? BitConverter.ToInt32(Swap(BitConverter.GetBytes(value)), 0) : value;
        }

        public override uint ToUInt32(uint value)
        {
            return _isBigEndian ? BitConverter.ToUInt32(Swap(BitConverter.GetBytes(value)), 0) : value;
        }

        public override long ToInt64(long value)
        {
            return _isBigEndian ? BitConverter.ToInt64(Swap(BitConverter.GetBytes(value)), 0) : value;
        }

        public override ulong ToUInt64(ulong value)
        {
            return _isBigEndian ? BitConverter.ToUInt64(Swap(BitConverter.GetBytes(value)), 0) : value;
        }

        public override float ToSingle(float value)
        {
            return _isBigEndian ? BitConverter.ToSingle(Swap(BitConverter.GetBytes(value)), 0) : value;
        }

        public override double ToDouble(double value)
        {
            return _isBigEndian ? BitConverter.ToDouble(Swap(BitConverter.GetBytes(value)), 0) : value;
        }
    }
}
