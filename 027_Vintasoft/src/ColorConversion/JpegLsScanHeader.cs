/*
 * Parses a JPEG-LS scan header: the component count, an id and table selector for each component,
 * the near value and the interleave mode. It also records where the coded data starts and keeps
 * the owning frame header, which the constructor stores before parsing.
 */
using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.Codecs.ImageFiles;
using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg;
using Vintasoft.Imaging.Codecs.ImageFiles.JpegLs;
using Vintasoft.Imaging.Utils;

namespace ColorConversion
{
	internal partial class JpegLsScanHeader : ImageFileBlock
	{
		private byte componentCount;

		private byte near;

		private ScanComponent[] components;

		private Channel interleaveMode;

		private long dataOffset;

		private long dataEndOffset;

		private PresetParametersBlock presetParameters;

		private FrameHeaderBlock frameHeader;

		internal byte ScanComponentCount()
		{
			return this.componentCount;
		}

		internal long DataOffset()
		{
			return this.dataOffset;
		}

		internal void DataOffset(long value)
		{
			this.dataEndOffset = value;
		}

		protected override void Parse()
		{
			base.Source.Position = base.Offset;
			this.componentCount = base.Source.ReadByte();
			this.components = new ScanComponent[componentCount];
			for (int i = 0; i < componentCount; i++)
			{
				byte componentId = base.Source.ReadByte();
				byte tableSelector = base.Source.ReadByte();
				this.components[i] = new ScanComponent(componentId, tableSelector);
			}
			this.near = base.Source.ReadByte();
			this.interleaveMode = (Channel)base.Source.ReadByte();
			// The byte after the interleave mode is skipped, and coded data begins right after it.
			this.dataOffset = base.Source.Position + 1L;
		}

		/// <summary>
		/// No block length is set here, and Parse runs immediately.
		/// </summary>
		internal JpegLsScanHeader(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source, long offset, FrameHeaderBlock frameHeader) : base(source, offset)
		{
			this.frameHeader = frameHeader;
			this.Parse();
		}
	}
}
