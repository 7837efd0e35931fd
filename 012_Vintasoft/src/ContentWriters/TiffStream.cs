using System.IO;
using EncodedStrings;

namespace ContentWriters
{
    /// <summary>
    /// Provides byte-order aware access to a TIFF stream.
    /// </summary>
    internal class TiffStream
    {

        #region Fields

        private StreamOwnership _ownership;
        private Stream _stream;
        private BinaryReader _reader;
        private BinaryWriter _writer;
        private bool _isLittleEndian;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TiffStream"/> class.
        /// </summary>
        /// <param name="ownership">The ownership of the stream.</param>
        /// <param name="stream">The stream.</param>
        internal TiffStream(StreamOwnership ownership, Stream stream)
        {
            _ownership = ownership;
            _stream = stream;
            _reader = new BinaryReader(_stream);
            _writer = new BinaryWriter(_stream);
            if (!ReadHeader())
                throw new ImageEncodingException(EncodedStringTable.DecodeAt2972Len48());
        }

        #endregion



        #region Methods

        internal Stream GetStream()
        {
            return _stream;
        }

        internal BinaryWriter GetWriter()
        {
            return _writer;
        }

        internal bool IsLittleEndian()
        {
            return _isLittleEndian;
        }

        internal uint GetLength()
        {
            return (uint)_stream.Length;
        }

        internal uint GetPosition()
        {
            return (uint)_stream.Position;
        }

        internal void SetPosition(uint position)
        {
            _stream.Position = position;
        }

        /// <summary>
        /// Reads the byte order of an existing stream.
        /// </summary>
        /// <returns><b>true</b> if the stream is empty or has a valid header; otherwise, <b>false</b>.</returns>
        private bool ReadHeader()
        {
            // New streams are little-endian; an existing stream keeps its own byte order.
            _isLittleEndian = true;
            if (_stream.Length == 0)
                return true;
            // A non-empty stream of 8 bytes or fewer is rejected.
            if (_stream.Length <= 8)
            {
                Finish();
                return false;
            }

            _stream.Position = 0;
            ushort byteOrder = _reader.ReadUInt16();
            // 0x4949 and 0x4D4D are the "II" and "MM" byte-order marks.
            if (byteOrder == 0x4949 || byteOrder == 0x4D4D)
            {
                if (byteOrder == 0x4D4D)
                    _isLittleEndian = false;
                _stream.Position = 0;
                return true;
            }

            Finish();
            return false;
        }

        /// <summary>
        /// Writes the TIFF header.
        /// </summary>
        /// <returns>The position of the first IFD pointer.</returns>
        internal uint WriteHeader()
        {
            _stream.Position = 0;
            WriteUShort(0x4949);
            // 42 is the TIFF magic number; the first IFD pointer starts as 0 at offset 4.
            WriteUShort(42);
            WriteUInt(0);
            return 4;
        }

        /// <summary>
        /// Flushes the stream and closes it if the stream is owned.
        /// </summary>
        internal void Finish()
        {
            _stream.Flush();
            // Closes only when ownership is File; other streams stay open for the caller.
            if (_ownership == StreamOwnership.File)
                _stream.Close();
        }

        internal ushort ReadUShort()
        {
            ushort value = _reader.ReadUInt16();
            if (_isLittleEndian)
                return value;
            // Swaps the two bytes for big-endian files.
            return (ushort)(((value & 0xFF) << 8) + (value >> 8));
        }

        internal void WriteUShort(ushort value)
        {
            if (!_isLittleEndian)
                value = (ushort)(((value & 0xFF) << 8) + (value >> 8));
            _writer.Write(value);
        }

        internal uint ReadUInt()
        {
            uint value = _reader.ReadUInt32();
            if (_isLittleEndian)
                return value;
            // Reverses all four bytes for big-endian files.
            return ((value & 0xFFu) << 24) + ((value & 0xFF00u) << 8) + ((value >> 8) & 0xFF00u) + ((value >> 24) & 0xFFu);
        }

        internal void WriteUInt(uint value)
        {
            if (!_isLittleEndian)
                value = ((value & 0xFFu) << 24) + ((value & 0xFF00u) << 8) + ((value >> 8) & 0xFF00u) + ((value >> 24) & 0xFFu);
            _writer.Write(value);
        }

        /// <summary>
        /// Moves to the IFD pointer and reverts the new page if the stream became too long.
        /// </summary>
        /// <param name="ifdPointerPosition">The position of the pointer to the new IFD.</param>
        /// <param name="ifdOffset">The offset of the new IFD.</param>
        internal void FinalizeStream(uint ifdPointerPosition, uint ifdOffset)
        {
            _stream.Position = ifdPointerPosition;
            // Offsets are 32-bit, so a file over 4 GB cannot be addressed; the new page is cut off
            // and its pointer reset to 0.
            if (_stream.Length > 4294967295L)
            {
                _writer.Write(0);
                _stream.SetLength(ifdOffset);
                _stream.Flush();
                _stream.Position = ifdPointerPosition;
            }
        }

        #endregion

    }
}
