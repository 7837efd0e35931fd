/*
 * Represents the empty end chunk; its length is zero and it writes no body bytes.
 */
using Vintasoft.Imaging.Codecs.ImageFiles;

namespace ColorConversion
{
	internal class EndChunk : PngChunk
	{
		internal EndChunk(ImageFileSource source) : base(source, 0u, StringTable.EndChunkType())
		{
		}

		internal EndChunk() : base(StringTable.EndChunkType())
		{
			this.SetDataLength(0u);
		}

		protected override byte[] GetData()
		{
			return new byte[0];
		}
	}
}
