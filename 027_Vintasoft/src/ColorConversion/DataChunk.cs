/*
 * Holds image data bytes, either set directly, which also updates the data length, or read from
 * the source on first access and then cached.
 */
using Vintasoft.Imaging.Codecs.ImageFiles;

namespace ColorConversion
{
	internal class DataChunk : PngChunk
	{
		private byte[] imageData;

		internal DataChunk(ImageFileSource source, uint length) : base(source, length, StringTable.DataChunkType())
		{
		}

		internal DataChunk() : base(StringTable.DataChunkType())
		{
		}

		internal byte[] ImageData()
		{
			if (this.imageData == null)
			{
				this.imageData = this.ReadData();
			}
			return this.imageData;
		}

		internal void ImageData(byte[] data)
		{
			this.imageData = data;
			this.SetDataLength((uint)this.imageData.Length);
		}

		internal byte[] ReadTruecolorData()
		{
			// Returns the raw bytes only when the data length is 6 or 2; any other length yields
			// null.
			if (this.DataLength() == 6L || this.DataLength() == 2L)
			{
				return this.ReadData();
			}
			return null;
		}

		protected override byte[] GetData()
		{
			return this.ImageData();
		}
	}
}
