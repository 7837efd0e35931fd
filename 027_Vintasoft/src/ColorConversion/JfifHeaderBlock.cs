/*
 * Parses a JFIF application block for its version, resolution and thumbnail size. If the signature
 * is missing, parsing stops early and the defaults remain: screen resolution, an empty version and
 * a zero thumbnail size. The constructor sets the block length and parses immediately.
 */
using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.ImageFiles;
using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg;

namespace ColorConversion
{
	internal class JfifHeaderBlock : ImageFileBlock
	{
		private int thumbnailWidth;

		private int thumbnailHeight;

		private long thumbnailOffset;

		private Resolution resolution = Resolution.ScreenResolution;

		private string version = "";

		internal int ThumbnailWidth()
		{
			return this.thumbnailWidth;
		}

		internal int ThumbnailHeight()
		{
			return this.thumbnailHeight;
		}

		protected override void Parse()
		{
			base.Source.Position = base.Offset;
			char[] array = base.Source.ReadChars(5);
			// The signature must be the five characters J, F, I, F and NUL.
			if (array[0] != 'J' || array[1] != 'F' || array[2] != 'I' || array[3] != 'F' || array[4] != '\0')
			{
				return;
			}
			byte majorVersion = base.Source.ReadByte();
			byte minorVersion = base.Source.ReadByte();
			this.version = string.Format(StringTable.GetVersionFormat(), majorVersion, minorVersion);
			JfifResolutionUnit jfifResolutionUnit = (JfifResolutionUnit)base.Source.ReadByte();
			int xDensity = base.Source.ReadByte() << 8 | base.Source.ReadByte();
			int yDensity = base.Source.ReadByte() << 8 | base.Source.ReadByte();
			JfifResolutionUnit jfifResolutionUnit2 = jfifResolutionUnit;
			// Aspect-ratio and dots-per-inch units keep the raw densities. Dots per centimetre are
			// scaled by 2.54, so 118 becomes 299.72. Any other unit keeps the default resolution.
			if (jfifResolutionUnit2 != JfifResolutionUnit.PixelAspectRatio && jfifResolutionUnit2 != JfifResolutionUnit.DotsPerInch)
			{
				if (jfifResolutionUnit2 == JfifResolutionUnit.DotsPerCm)
				{
					float cmPerInch = 2.54f;
					this.resolution = new Resolution(xDensity * cmPerInch, yDensity * cmPerInch);
				}
			}
			else
			{
				this.resolution = new Resolution(xDensity, yDensity);
			}
			this.thumbnailWidth = base.Source.ReadByte();
			this.thumbnailHeight = base.Source.ReadByte();
			// Thumbnail data, if present, starts right after its two size bytes.
			this.thumbnailOffset = base.Source.Position;
		}

		internal JfifHeaderBlock(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source, long offset, long length) : base(source, offset)
		{
			base.SetLength(length);
			this.Parse();
		}
	}
}
