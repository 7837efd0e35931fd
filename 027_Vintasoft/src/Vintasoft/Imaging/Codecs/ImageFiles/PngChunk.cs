using System.IO;

using ICSharpCode.SharpZipLib.Checksum;

namespace Vintasoft.Imaging.Codecs.ImageFiles
{
    /// <summary>
    /// A chunk of a PNG file: data length (4 bytes), chunk type (4 bytes), data and CRC (4 bytes).
    /// </summary>
    internal abstract class PngChunk : ImageFileBlock
    {
        string _chunkType;

        uint _dataLength;

        /// <summary>
        /// Initializes a new chunk, which is not stored in a file yet.
        /// </summary>
        /// <param name="chunkType">The chunk type.</param>
        protected PngChunk(string chunkType)
            : base(null, -1L)
        {
            _chunkType = chunkType;
        }

        /// <summary>
        /// Initializes a chunk of a file; the source is positioned after the length and type fields.
        /// </summary>
        /// <param name="source">The file source.</param>
        /// <param name="dataLength">The length of the chunk data.</param>
        /// <param name="chunkType">The chunk type.</param>
        protected PngChunk(ImageFileSource source, uint dataLength, string chunkType)
            : base(source, source.Position - 8)
        {
            _chunkType = chunkType;
            _dataLength = dataLength;
            SetLength(12L + dataLength);
            Parse();
        }

        /// <summary>
        /// Gets the chunk type.
        /// </summary>
        internal string ChunkType
        {
            get { return _chunkType; }
        }

        /// <summary>
        /// Gets the length of the chunk data.
        /// </summary>
        internal long DataLength()
        {
            return _dataLength;
        }

        /// <summary>
        /// Sets the length of the chunk data.
        /// </summary>
        protected void SetDataLength(uint length)
        {
            _dataLength = length;
            SetLength(12L + length);
        }

        /// <summary>
        /// Reads the chunk data from the source.
        /// </summary>
        protected byte[] ReadData()
        {
            lock (Source.Stream)
            {
                Source.Position = Offset + 8;
                return Source.ReadBytes((int)_dataLength);
            }
        }

        /// <summary>
        /// Returns the chunk data.
        /// </summary>
        protected virtual byte[] GetData()
        {
            return ReadData();
        }

        protected override void Parse()
        {
        }

        /// <summary>
        /// Writes the chunk data.
        /// </summary>
        protected virtual void WriteBlockData(ImageFileSource source)
        {
            source.WriteBytes(GetData());
        }

        /// <summary>
        /// Writes the chunk: length, type, data and the CRC of type and data.
        /// </summary>
        protected override void Write(ImageFileSource source)
        {
            byte[] data;
            using (MemoryStream stream = new MemoryStream())
            {
                BigEndianImageSource dataSource = new BigEndianImageSource(stream);
                WriteBlockData(dataSource);
                data = stream.ToArray();
            }
            byte[] type = new byte[_chunkType.Length];
            for (int i = 0; i < type.Length; i++)
                type[i] = (byte)_chunkType[i];
            Crc32 crc = new Crc32();
            crc.Update(type);
            crc.Update(data);
            _dataLength = (uint)data.Length;
            SetLength(12L + data.Length);
            source.WriteUInt32((uint)data.Length);
            source.WriteBytes(type);
            source.WriteBytes(data);
            source.WriteUInt32((uint)crc.Value);
        }
    }
}
