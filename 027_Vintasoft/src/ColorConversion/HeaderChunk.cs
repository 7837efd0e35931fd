/*
 * Describes image geometry and sample layout as a 13-byte body. Width and height come first as
 * 4-byte values, then bit depth, color type, a compression byte, filter method and interlace
 * method. The chunk is either filled from a VintasoftImage, mapping pixel format to bit depth and
 * color type, or parsed from a source. WriteBlockData writes the fields back in the same order,
 * and ColorType can be replaced after construction.
 */
using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.ImageFiles;
using Vintasoft.Imaging.Codecs.Encoders;

namespace ColorConversion
{
	internal class HeaderChunk : PngChunk
	{
		private uint width;

		private uint height;

		private byte bitDepth;

		private ScanFlag colorType;

		private PngFilterMethod filterMethod;

		private ToggleState interlaceMethod;

		internal HeaderChunk(VintasoftImage image) : base(StringTable.HeaderChunkType())
		{
			this.width = (uint)image.Width;
			this.height = (uint)image.Height;
			// Formats outside this list throw with the format name appended, so the second switch
			// only sees formats it handles; e.g. Bgra64 gives depth 16 and TruecolorAlpha.
			switch (image.PixelFormat)
			{
			case PixelFormat.BlackWhite:
			case PixelFormat.Indexed1:
				this.bitDepth = 1;
				break;
			case PixelFormat.Indexed4:
				this.bitDepth = 4;
				break;
			case PixelFormat.Indexed8:
			case PixelFormat.Gray8:
			case PixelFormat.Bgr24:
			case PixelFormat.Bgra32:
				this.bitDepth = 8;
				break;
			case PixelFormat.Gray16:
			case PixelFormat.Bgr48:
			case PixelFormat.Bgra64:
				this.bitDepth = 16;
				break;
			default:
				throw new ImageFileException(StringTable.UnsupportedPixelFormatMessage() + image.PixelFormat.ToString());
			}
			switch (image.PixelFormat)
			{
			case PixelFormat.BlackWhite:
				// A BlackWhite image maps to grayscale only when its palette is black and white;
				// otherwise it is written as indexed.
				if (image.Palette.IsBlackWhite)
				{
					this.colorType = ScanFlag.Grayscale;
				}
				else
				{
					this.colorType = ScanFlag.Indexed;
				}
				break;
			case PixelFormat.Indexed1:
			case PixelFormat.Indexed4:
			case PixelFormat.Indexed8:
				this.colorType = ScanFlag.Indexed;
				break;
			case PixelFormat.Gray8:
			case PixelFormat.Gray16:
				this.colorType = ScanFlag.Grayscale;
				break;
			case PixelFormat.Bgr24:
			case PixelFormat.Bgr48:
				this.colorType = ScanFlag.Truecolor;
				break;
			case PixelFormat.Bgra32:
			case PixelFormat.Bgra64:
				this.colorType = ScanFlag.TruecolorAlpha;
				break;
			}
			// Headers built from an image start non-interlaced with filter method None.
			this.interlaceMethod = ToggleState.Off;
			this.filterMethod = PngFilterMethod.None;
			this.SetDataLength(13u);
		}

		internal HeaderChunk(ImageFileSource source, uint length) : base(source, length, StringTable.HeaderChunkType())
		{
		}

		internal uint Width()
		{
			return this.width;
		}

		internal uint Height()
		{
			return this.height;
		}

		internal byte BitDepth()
		{
			return this.bitDepth;
		}

		internal ScanFlag ColorType()
		{
			return this.colorType;
		}

		internal void ColorType(ScanFlag value)
		{
			this.colorType = value;
		}

		internal PngFilterMethod FilterMethod()
		{
			return this.filterMethod;
		}

		internal ToggleState InterlaceMethod()
		{
			return this.interlaceMethod;
		}

		protected override void Parse()
		{
			this.width = this.Source.ReadUInt32();
			this.height = this.Source.ReadUInt32();
			byte[] values = this.Source.ReadBytes(5);
			this.bitDepth = values[0];
			this.colorType = (ScanFlag)values[1];
			// values[2], the compression byte, is skipped here and written as 0.
			this.filterMethod = (PngFilterMethod)values[3];
			this.interlaceMethod = (ToggleState)values[4];
		}

		protected override void WriteBlockData(ImageFileSource source)
		{
			source.WriteUInt32(this.width);
			source.WriteUInt32(this.height);
			byte[] value = new byte[]
			{
				this.bitDepth,
				(byte)this.colorType,
				0,
				(byte)this.filterMethod,
				(byte)this.interlaceMethod
			};
			source.WriteBytes(value);
		}
	}
}
