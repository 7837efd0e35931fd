/*
 * Holds the fixed 128-byte header of a PCX image, either parsed from a file source or built from
 * an in-memory image. Parsing reads the fields in file order under a lock on the source stream. It
 * builds the palette only when pixels take at most four bits; otherwise the palette is left for
 * SetPalette. The pixel format is computed on first request and cached.
 */
using System;
using System.IO;
using System.Threading;
using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.ImageFiles;
using Vintasoft.Imaging.Codecs.ImageFiles.Pcx;

namespace ColorConversion
{
	internal partial class PcxHeaderBlock : ImageFileBlock
	{
		internal PcxHeaderBlock(ImageFileSource source, long offset) : base(source, offset)
		{
			// The length is fixed before Parse, so the block covers exactly the header bytes.
			base.SetLength(128L);
			this.Parse();
		}

		/// <summary>
		/// Built with no source and offset -1, taking every field from the image. Only 1-bit,
		/// black-white, 4-bit, 8-bit indexed, gray and 24-bit BGR formats are accepted; any other
		/// format throws.
		/// </summary>
		internal PcxHeaderBlock(VintasoftImage image) : base(null, -1L)
		{
			base.SetLength(128L);
			this.SetResolution(image.Resolution);
			this.width = image.Width;
			this.height = image.Height;
			this.version = 5;
			this.encoding = 1;
			// 24-bit BGR is stored as three 8-bit planes. Every other format uses one plane and
			// carries the image's palette.
			if (image.PixelFormat == PixelFormat.Bgr24)
			{
				this.planes = 3;
			}
			else
			{
				this.planes = 1;
				this.palette = image.Palette;
			}
			this.planes = (byte)((image.PixelFormat == PixelFormat.Bgr24) ? 3 : 1);
			switch (image.PixelFormat)
			{
			case PixelFormat.Indexed1:
			case PixelFormat.BlackWhite:
				this.bitsPerPixel = 1;
				break;
			case PixelFormat.Indexed4:
				this.bitsPerPixel = 4;
				break;
			case PixelFormat.Indexed8:
			case PixelFormat.Gray8:
			case PixelFormat.Bgr24:
				this.bitsPerPixel = 8;
				break;
			default:
				throw new NotImplementedException();
			}
			int rowBytes = (int)Math.Ceiling(this.width * this.bitsPerPixel / 8d);
			// Bytes per line for each plane, rounded up to an even count. A width of 101 at 1 bit
			// gives 12.625, so 13 bytes, padded to 14.
			this.bytesPerLine = (ushort)(Math.Ceiling(rowBytes / 2d) * 2d);
			this.paletteType = (ushort)((image.PixelFormat == PixelFormat.Gray8) ? 2 : 1);
		}

		internal void SetResolution(Resolution resolution)
		{
			this.horizontalResolution = resolution.Horizontal;
			this.verticalResolution = resolution.Vertical;
		}

		internal byte GetVersion()
		{
			return this.version;
		}

		internal byte GetEncoding()
		{
			return this.encoding;
		}

		internal byte GetBitsPerPixel()
		{
			return this.bitsPerPixel;
		}

		internal byte GetPlanes()
		{
			return this.planes;
		}

		internal ushort GetPaletteType()
		{
			return this.paletteType;
		}

		internal void SetPalette(Palette palette)
		{
			this.palette = palette;
		}

		internal PixelFormat GetPixelFormat()
		{
			// Undefined serves as the not-yet-computed marker, so ComputePixelFormat runs only
			// until a defined format is stored.
			if (this.pixelFormat == PixelFormat.Undefined)
			{
				this.pixelFormat = this.ComputePixelFormat();
			}
			return this.pixelFormat;
		}

		protected override void Parse()
		{
			Stream stream = base.Source.Stream;
			bool lockTaken = false;
			try
			{
				// The lock keeps other users of the shared stream from moving its position between
				// the seek and the reads below.
				Monitor.Enter(stream, ref lockTaken);
				base.Source.Position = base.Offset;
				// The first header byte must be 10, and only encoding 1 is supported.
				if (base.Source.ReadByte() != 10)
				{
					throw new PcxFileException();
				}
				this.version = base.Source.ReadByte();
				this.encoding = base.Source.ReadByte();
				if (this.encoding != 1)
				{
					throw new NotImplementedException();
				}
				this.bitsPerPixel = base.Source.ReadByte();
				ushort xMin = base.Source.ReadUInt16();
				ushort yMin = base.Source.ReadUInt16();
				ushort xMax = base.Source.ReadUInt16();
				ushort yMax = base.Source.ReadUInt16();
				// The image window is inclusive at both ends: xMin 0 and xMax 639 give a width of
				// 640.
				this.width = xMax - xMin + 1;
				this.height = yMax - yMin + 1;
				float horizontalDpi = Convert.ToSingle(base.Source.ReadUInt16());
				// A zero DPI keeps the screen default set by the field initializer. hasResolution
				// is true only when both values are given.
				if (horizontalDpi > 0f)
				{
					this.horizontalResolution = horizontalDpi;
				}
				float verticalDpi = Convert.ToSingle(base.Source.ReadUInt16());
				if (verticalDpi > 0f)
				{
					this.verticalResolution = verticalDpi;
				}
				this.hasResolution = (horizontalDpi > 0f && verticalDpi > 0f);
				// The 48 bytes are read as 16 RGB triples. The single byte after them is skipped
				// before the plane count.
				byte[] headerPalette = base.Source.ReadBytes(48);
				base.Source.Position += 1L;
				this.planes = base.Source.ReadByte();
				this.bytesPerLine = base.Source.ReadUInt16();
				this.paletteType = base.Source.ReadUInt16();
				int totalBits = this.bitsPerPixel * this.planes;
				// With bits per pixel times planes at most 4, the palette comes from the header.
				// 16 colours are read from the triples, 2 colours use black and white, and other
				// counts such as 4 are rejected. Deeper images get no palette here.
				if (totalBits <= 4)
				{
					int colorCount = 1 << totalBits;
					if (colorCount == 16)
					{
						int[] colors = new int[16];
						int paletteIndex = 0;
						int colorIndex = 0;
						while (colorIndex < 16)
						{
							// OR-ing in -16777216 sets the alpha byte to 255, so each entry is
							// fully opaque.
							colors[colorIndex] = (-16777216 | headerPalette[paletteIndex] << 16 | headerPalette[paletteIndex + 1] << 8 | headerPalette[paletteIndex + 2]);
							colorIndex++;
							paletteIndex += 3;
						}
						this.palette = new Palette(colors);
					}
					else if (colorCount == 2)
					{
						this.palette = Palette.CreateBlackWhitePalette();
					}
					else
					{
						throw new PcxFileException();
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(stream);
				}
			}
		}

		private const int HeaderSize = 128;

		private float horizontalResolution = ImagingEnvironment.ScreenDpiX;

		private float verticalResolution = ImagingEnvironment.ScreenDpiY;

		private bool hasResolution;

		private int width;

		private int height;

		private byte version;

		private byte encoding;

		private byte bitsPerPixel;

		private byte planes;

		private ushort bytesPerLine;

		private ushort paletteType;

		private Palette palette;

		private PixelFormat pixelFormat;
	}
}
