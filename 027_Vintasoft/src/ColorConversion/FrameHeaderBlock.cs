/*
 * Parses a frame header block at its offset into sample precision, image size and per-component
 * sampling factors. The constructor sets the block length and then parses at once, so the getters
 * are valid as soon as an instance exists. Multi-byte fields are read big-endian, one byte at a
 * time.
 */
using System;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.ImageFiles;
using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg;
using Vintasoft.Imaging.Codecs.ImageFiles.JpegLs;
using Vintasoft.Imaging.Utils;

namespace ColorConversion
{
	internal class FrameHeaderBlock : ImageFileBlock
	{
		private ushort height;

		private ushort width;

		private byte precision;

		private byte componentCount;

		private FrameComponent[] components;

		private JpegLsScanHeader[] scans;

		private Precision precisionMode;

		internal ushort Height()
		{
			return this.height;
		}

		internal ushort Width()
		{
			return this.width;
		}

		internal byte Precision()
		{
			return this.precision;
		}

		internal byte ComponentCount()
		{
			return this.componentCount;
		}

		protected override void Parse()
		{
			base.Source.Position = base.Offset;
			this.precision = base.Source.ReadByte();
			// Precisions above 16 bits are rejected before any other field is read.
			if (this.precision > 16)
			{
				throw new NotSupportedException();
			}
			// Big-endian: bytes 0x01 and 0x2C give a height of 300.
			this.height = (ushort)(base.Source.ReadByte() << 8 | base.Source.ReadByte());
			this.width = (ushort)(base.Source.ReadByte() << 8 | base.Source.ReadByte());
			this.componentCount = base.Source.ReadByte();
			this.components = new FrameComponent[componentCount];
			for (int i = 0; i < componentCount; i++)
			{
				byte componentId = base.Source.ReadByte();
				byte samplingFactors = base.Source.ReadByte();
				// Each component entry is three bytes, and the third is skipped unread.
				base.Source.Position += 1L;
				this.components[i] = new FrameComponent(componentId, samplingFactors);
			}
		}

		internal FrameHeaderBlock(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source, long offset, long length) : base(source, offset)
		{
			base.SetLength(length);
			this.Parse();
		}
	}
}
