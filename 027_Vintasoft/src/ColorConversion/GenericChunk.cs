/*
 * Carries an opaque body, kept in memory when built from bytes and otherwise read from the source
 * on each request.
 */
using Vintasoft.Imaging.Codecs.ImageFiles;

namespace ColorConversion
{
	internal class GenericChunk : PngChunk
	{
		private byte[] data;

		internal GenericChunk(ImageFileSource source, uint length) : base(source, length, StringTable.GenericChunkType())
		{
		}

		internal GenericChunk(byte[] data) : base(StringTable.GenericChunkType())
		{
			this.data = data;
			this.SetDataLength((uint)data.Length);
		}

		protected override byte[] GetData()
		{
			if (this.data != null)
			{
				return this.data;
			}
			return this.ReadData();
		}

		protected override void Write(ImageFileSource source)
		{
			base.Write(source);
			// When SwitchToThisSource is set the cached bytes are dropped, so GetData reads from
			// the source.
			if (source.SwitchToThisSource)
			{
				this.data = null;
			}
		}
	}
}
