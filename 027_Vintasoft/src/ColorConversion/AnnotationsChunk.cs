/*
 * Holds annotation bytes, either built in memory from uncompressed bytes or read lazily from an
 * image source. The body starts with a 10-byte header: a format byte, a compression byte and two
 * Int32 fields written as zero. The payload follows, zlib data under compression method 1 and
 * stored as is under method 0.
 */
using System;
using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.ImageFiles;

namespace ColorConversion
{
	internal partial class AnnotationsChunk : PngChunk
	{
		private const int HeaderSize = 10;

		private byte[] compressedData;

		private byte compressionMethod;

		private AnnotationsFormat format;

		internal AnnotationsChunk(ImageFileSource source, uint length) : base(source, length, StringTable.AnnotationsChunkType())
		{
		}

		internal AnnotationsChunk(byte[] data) : base(StringTable.AnnotationsChunkType())
		{
			this.format = AnnotationsFormat.VintasoftBinary;
			this.compressionMethod = 1;
			this.SetUncompressedData(data);
		}

		internal byte[] UncompressedData()
		{
			if (this.compressedData != null)
			{
				return this.Decompress(this.compressedData);
			}
			// Skips the 4-byte length, the 4-byte type and the 10-byte header to land on the
			// payload.
			this.Source.Position = this.Offset + 4L + 4L + 10L;
			return this.Decompress(this.Source.ReadBytes((int)this.DataLength()));
		}

		private byte[] Compress(byte[] data)
		{
			byte method = this.compressionMethod;
			if (method == 0)
			{
				return data;
			}
			if (method != 1)
			{
				throw new NotSupportedException();
			}
			return ZlibHelper.Compress(data, 6);
		}

		protected override void Parse()
		{
			this.format = (AnnotationsFormat)this.Source.ReadByte();
			this.compressionMethod = this.Source.ReadByte();
		}

		protected override void WriteBlockData(ImageFileSource source)
		{
			source.WriteByte((byte)this.format);
			source.WriteByte(this.compressionMethod);
			// Parse reads back only the format and compression bytes, not these two fields.
			source.WriteInt32(0);
			source.WriteInt32(0);
			if (this.compressedData != null)
			{
				source.WriteBytes(this.compressedData);
				if (source.SwitchToThisSource)
				{
					// Once SwitchToThisSource is set the cached bytes are dropped, and
					// UncompressedData then reads from Source.
					this.compressedData = null;
					return;
				}
			}
			else
			{
				source.WriteBytes(this.Compress(this.UncompressedData()));
			}
		}
	}
}
