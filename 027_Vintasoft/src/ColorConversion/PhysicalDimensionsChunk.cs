/*
 * Converts between a resolution in dots per inch and a 9-byte body of horizontal and vertical
 * pixels per meter plus a unit byte.
 */
using System;
using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.ImageFiles;

namespace ColorConversion
{
	internal partial class PhysicalDimensionsChunk : PngChunk
	{
		private const float MetersPerInch = 0.0254f;

		private Resolution resolution = Vintasoft.Imaging.Resolution.Empty;

		internal PhysicalDimensionsChunk(ImageFileSource source, uint length) : base(source, length, StringTable.PhysicalDimensionsChunkType())
		{
		}

		internal PhysicalDimensionsChunk() : base(StringTable.PhysicalDimensionsChunkType())
		{
			this.SetDataLength(9u);
		}

		internal void Resolution(Resolution value)
		{
			this.resolution = value;
		}

		protected override void Parse()
		{
			uint horizontal = this.Source.ReadUInt32();
			uint vertical = this.Source.ReadUInt32();
			byte unit = this.Source.ReadByte();
			// Only unit 1 (meters) is converted; any other unit leaves the resolution Empty. E.g.
			// 3780 per meter becomes about 96.01 dpi.
			if (unit == 1)
			{
				this.resolution = new Resolution(horizontal * 0.0254f, vertical * 0.0254f);
			}
		}

		protected override void WriteBlockData(ImageFileSource source)
		{
			source.WriteUInt32((uint)Math.Round((double)(this.resolution.Horizontal / 0.0254f)));
			source.WriteUInt32((uint)Math.Round((double)(this.resolution.Vertical / 0.0254f)));
			// Always written in meters; 96 dpi becomes 3779.53, which rounds to 3780.
			source.WriteByte(1);
		}
	}
}
