/*
 * Keeps an unrecognized chunk's type and returns its raw bytes from the source unchanged.
 */
using Vintasoft.Imaging.Codecs.ImageFiles;

namespace ColorConversion
{
	internal class UnknownChunk : PngChunk
	{
		internal UnknownChunk(ImageFileSource source, uint length, string chunkType) : base(source, length, chunkType)
		{
		}

		protected override byte[] GetData()
		{
			return this.ReadData();
		}
	}
}
