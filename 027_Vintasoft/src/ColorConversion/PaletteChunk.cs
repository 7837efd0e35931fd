/*
 * Stores palette colors as packed ints and converts them to and from three bytes per entry (red,
 * green, blue) in the chunk body.
 */
using Vintasoft.Imaging.Codecs.ImageFiles;

namespace ColorConversion
{
	internal partial class PaletteChunk : PngChunk
	{
		private int[] palette;

		internal PaletteChunk(ImageFileSource source, uint length) : base(source, length, StringTable.PaletteChunkType())
		{
		}

		internal PaletteChunk() : base(StringTable.PaletteChunkType())
		{
		}

		internal void Palette(int[] colors)
		{
			this.palette = colors;
			this.SetDataLength((uint)(this.palette.Length * 3));
		}

		protected override void Parse()
		{
			byte[] data = this.Source.ReadBytes((int)this.DataLength());
			// Entry count is the byte length divided by three.
			this.palette = new int[data.Length / 3];
			int index = 0;
			for (int i = 0; i < data.Length; i += 3)
			{
				// Sets alpha to 255; e.g. bytes 10, 20, 30 become 0xFF0A141E.
				this.palette[index++] = (-16777216 | data[i] << 16 | data[i + 1] << 8 | data[i + 2]);
			}
		}

		protected override byte[] GetData()
		{
			byte[] data = new byte[this.palette.Length * 3];
			// Unpacks each int into three bytes and drops alpha.
			for (int i = 0; i < data.Length; i += 3)
			{
				int color = this.palette[i / 3];
				data[i] = (byte)(color >> 16);
				data[i + 1] = (byte)(color >> 8);
				data[i + 2] = (byte)color;
			}
			return data;
		}
	}
}
