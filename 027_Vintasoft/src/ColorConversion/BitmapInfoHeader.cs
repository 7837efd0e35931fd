/*
 * Reads and writes the info header of a BMP file, including the colour masks or palette that
 * follow it. The first constructor parses an existing header straight from an image file source.
 * Parsing works out the pixel layout: the 16-bit RGB format, whether the masks are non-standard,
 * and the palette with opaque alpha. The second constructor builds an unbacked header from an
 * image and sizes the block for the masks or palette it will need. Write then emits the 40-byte
 * header, any extension bytes copied from the original source, and the palette or standard masks.
 */
using System;
using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs;
using Vintasoft.Imaging.Codecs.ImageFiles;
using Vintasoft.Imaging.Codecs.ImageFiles.Bmp;

namespace ColorConversion
{
	internal partial class BitmapInfoHeader : ImageFileBlock
	{
		/// <summary>
		/// Factor between pixels per metre, as stored in the file, and dots per inch; Parse divides
		/// by the same literal and Write multiplies by it.
		/// </summary>
		internal const double InchesPerMeter = 39.370078740157474;

		const int RedMask565 = 0xF800;//redMaskFor565
		const int GreenMask565 = 0x7E0;//greenMaskFor565
		const int BlueMask565 = 0x1F;//blueMaskFor565

		const int RedMask555 = 0x7C00;//redMaskFor555
		const int GreenMask555 = 0x3E0;//greenMaskFor555
		const int BlueMask555 = 0x1F;//blueMaskFor555

		/// <summary>
		/// Declared header size; Parse may lower it to 40 when the extended header would overlap
		/// the pixel data.
		/// </summary>
		uint headerSize; 

		uint pixelDataOffset; 

		int width; 

		int height; 

		BlockSize bitCount; 

		ElementType compression; 

		uint imageSize; 

		double horizontalResolution; 
		double verticalResolution; 
		bool hasResolution; 

		int[] palette;

		/// <summary>
		/// Layout of 16-bit pixels; Parse defaults it to RGB555 for 16-bit headers without
		/// bit-field masks.
		/// </summary>
		Orientation rgbFormat;

		bool isCustomMasked; 

		int redMask;
		int greenMask;
		int blueMask; 
		bool hasAlphaMask; 

		int alphaMask;

		int reserved;

		#region .ctor

		/// <summary>
		/// The caller has already read the 32-bit size field, so the block's offset is moved 4
		/// bytes back to include it; Parse then reads on from the current position.
		/// </summary>
		internal BitmapInfoHeader(ImageFileSource source, uint headerSize, uint pixelDataOffset)
			: 
			base(source, source.Position - 4)
		{
			this.headerSize = headerSize; 
			this.pixelDataOffset = pixelDataOffset; 
			this.Parse();
		}

		/// <summary>
		/// Creates a header with no source (offset -1) for writing; the height comes separately
		/// from the image, and unsupported pixel formats throw ArgumentException.
		/// </summary>
		internal BitmapInfoHeader(VintasoftImage image, int height, bool useRle)
			: 
			base(null, -1)
		{

			this.headerSize = 40;
			this.width = image.Width; 
			this.height = height; 
			this.horizontalResolution = image.Resolution.Horizontal;
			this.verticalResolution = image.Resolution.Vertical;
			this.hasResolution = true; 
			this.compression = ElementType.RGB; 
			switch (image.PixelFormat)
			{
				case PixelFormat.Indexed1:
				case PixelFormat.BlackWhite: 
					this.bitCount = BlockSize.Bpp1; 
					break;
				case PixelFormat.Indexed4: 
					this.bitCount = BlockSize.Bpp4; 
					break;
				case PixelFormat.Indexed8: 
				case PixelFormat.Gray8: 
					this.bitCount = BlockSize.Bpp8; 
					break;
				case PixelFormat.Bgr555:
				case PixelFormat.Bgr565: 
					this.bitCount = BlockSize.Bpp16; 
					break;
				case PixelFormat.Bgr24:
                    this.bitCount = BlockSize.Bpp24; 
				    break;
                case PixelFormat.Bgr32:
                case PixelFormat.Bgra32: 
					this.bitCount = BlockSize.Bpp32; 
					break;
				default: 
					throw new ArgumentException(image.PixelFormat.ToString());
			}
			// RLE compression is applied only at 8 bits per pixel; other depths keep RGB unless
			// the next switch picks BitFields.
			if ((useRle && this.bitCount == BlockSize.Bpp8))
			{
				this.compression = ElementType.Rle8; 
			}
			// The block length starts at the bare header and grows below by 12 bytes of masks or
			// by 4 bytes per palette entry.
			base.SetLength(this.headerSize);
			switch (image.PixelFormat)
			{
				case PixelFormat.Bgr32: 
					this.compression = ElementType.BitFields; 
					this.isCustomMasked = false;
					base.SetLength(this.headerSize + 12u); 
					break;
				case PixelFormat.Bgr555: 
					this.rgbFormat = Orientation.RGB555; 
					break;
				case PixelFormat.Bgr565: 
					this.rgbFormat = Orientation.RGB565; 
					this.compression = ElementType.BitFields; 
					base.SetLength(this.headerSize + 12u); 
					break;
				case PixelFormat.Indexed8:
				case PixelFormat.Gray8:
				case PixelFormat.Indexed1:
				case PixelFormat.BlackWhite:
				case PixelFormat.Indexed4:
					// The palette gets 2^BitsPerPixel entries, e.g. 16 for Indexed4; copying the
					// smaller count leaves any extra entries zero when the image palette is
					// shorter.
					this.palette = new int[1 << image.BitsPerPixel];
					Array.Copy(image.Palette.GetAsArray(), this.palette, Math.Min(this.palette.Length, image.Palette.ColorCount));
					base.SetLength((uint)(this.headerSize + this.palette.Length * 4)); 
					break;
			}
		}

		#endregion


		/// <summary>
		/// True only for 32-bit BitFields headers whose masks are exactly 0xFF0000, 0xFF00 and
		/// 0xFF.
		/// </summary>
		internal bool IsStandardBitFields32
		{
			get
			{
				return (this.BitCount == BlockSize.Bpp32 && this.Compression == ElementType.BitFields && 
					(!this.IsCustomMasked)); 
			}
		}

		/// <summary>
		/// True when pixels use masks that none of the recognised layouts covers; for example, a
		/// 32-bit AlphaBitFields header qualifies because its compression is neither RGB nor
		/// BitFields.
		/// </summary>
		internal bool RequiresMaskConversion
		{
			get
			{
				return (this.Compression != ElementType.RGB
					&& this.RgbFormat != Orientation.RGB555
					&& this.RgbFormat != Orientation.RGB565
					&& this.RgbFormat != Orientation.BGR565
					&& (this.Compression != ElementType.BitFields || 
					this.IsCustomMasked)); 
			}
		}

		#region Properties

		internal int GreenMask2
		{
			get
			{
				return (this.greenMask); 
			}
		}

		internal int BlueMask2
		{
			get
			{
				return (this.blueMask);
			}
		}

		internal bool HasAlphaMask2
		{
			get
			{
				return (this.hasAlphaMask); 
			}
		}

		internal int AlphaMask2
		{
			get
			{
				return (this.alphaMask);
			}
		}

		internal int Width2
		{
			set
			{
				this.width = value; 
			}

		}

		internal double VerticalResolution2
		{
			// A non-positive stored resolution is replaced by the screen DPI and kept, so later
			// reads return that value.
			get
			{
				if (this.verticalResolution <= 0)
				{
					this.verticalResolution = ImagingEnvironment.ScreenDpiY;
				}
				return (this.verticalResolution);
			}
			set
			{
				this.verticalResolution = value; 
			}

		}

		internal bool IsCustomMasked
		{
			get
			{
				return (this.isCustomMasked); 
			}
		}

		#endregion

		protected override void Parse()
		{

			this.width = base.Source.ReadInt32();
			this.height = base.Source.ReadInt32();
			// Skips the 2-byte planes field.
			base.Source.Position = base.Source.Position + 2;
			this.bitCount = (BlockSize)((int)base.Source.ReadUInt16()); 
			this.compression = (ElementType)((int)base.Source.ReadUInt32());
			this.imageSize = base.Source.ReadUInt32();
			// The file stores pixels per metre, so 3780 becomes about 96 DPI.
			this.horizontalResolution = base.Source.ReadInt32();
			this.horizontalResolution /= 39.370078740157474;
			this.verticalResolution = base.Source.ReadInt32();
			this.verticalResolution /= 39.370078740157474;
			this.hasResolution = true;
			uint colorsUsed = base.Source.ReadUInt32();
			// An oversized header that would run into the pixel data is treated as 40 bytes when
			// 40 still fits; e.g. offset 14, size 56, data at 66 gives 70 >= 66 and 54 <= 66, so
			// masks are read from 54.
			if ((this.headerSize > 40 &&
				((ulong)(Offset + (long)((ulong)this.headerSize)) >= pixelDataOffset) && 
				(((ulong)(Offset + 40)) <= pixelDataOffset)))
				this.headerSize = 40; 
			base.SetLength(this.headerSize);
			// Seeks past the header, and past any unread extension, to where masks or palette
			// begin.
			base.Source.Position = this.Offset + (long)((ulong)this.headerSize);
			switch (this.bitCount)
			{
				case BlockSize.Bpp32: 
				case BlockSize.Bpp16:
				{
					if ((this.compression == ElementType.BitFields))
					{
						base.SetLength(this.headerSize + 12u);
						this.redMask = base.Source.ReadInt32();
						this.greenMask = base.Source.ReadInt32();
						this.blueMask = base.Source.ReadInt32();
						if ((this.bitCount == BlockSize.Bpp16)) 
						{
							// Only the three known 16-bit mask sets get a named format; any other
							// set is Custom and marked custom-masked.
							if (
								(((this.redMask == 0x7C00) && (this.greenMask == 992)) && (this.blueMask == 0x1F)))
							{
								this.rgbFormat = Orientation.RGB555;
							}
							else
							{
								if (((this.redMask == 0xF800) && (this.greenMask == 0x7E0)) && 
									(this.blueMask == 0x1F))
								{
									this.rgbFormat = Orientation.RGB565;
								}
								else
								{
									if ((((this.redMask == 0x1F) && (this.greenMask == 0x7E0)) && 
										(this.blueMask == 0xF800)))
									{
										this.rgbFormat = Orientation.BGR565;
									}
									else
									{
										this.rgbFormat = Orientation.Custom;
										this.isCustomMasked = true;
									}
								}
							}
						}
                        else if ((this.bitCount == BlockSize.Bpp32)) 
						{
							// Any 32-bit mask set other than the standard 8-bit red, green and
							// blue channels counts as custom.
							if (
								(((this.redMask != 0xff0000) || (this.greenMask != 0xff00)) || (this.blueMask != 0xff)))
							{
								this.isCustomMasked = true; 
							}
						}
					}
					else if (((this.compression == ElementType.AlphaBitFields)))
					{
						// Alpha bit fields add a fourth mask, so 16 bytes follow the header and
						// the layout is always treated as custom.
						base.SetLength(this.headerSize + 16u);
					   
						this.redMask = base.Source.ReadInt32();
						this.greenMask = base.Source.ReadInt32();
						this.blueMask = base.Source.ReadInt32();
						this.alphaMask = base.Source.ReadInt32();
						this.isCustomMasked = true;
                        this.hasAlphaMask = true;
						if ((this.bitCount == BlockSize.Bpp16)) 
						{
							this.rgbFormat = Orientation.Custom;
						}
					}
					break;
				}
				case BlockSize.Bpp8:
				case BlockSize.Bpp4: 
				case BlockSize.Bpp2: 
				case BlockSize.Bpp1: 
				{
					// 2 << (bits - 1) equals 2^bits, e.g. 256 for 8-bit; a smaller non-zero
					// colours-used count shrinks the palette to that count.
					int paletteSize = 2 << ((int)(this.BitCount - 1));
					if (((colorsUsed != 0) && (((colorsUsed < paletteSize)))))
						paletteSize = (int)colorsUsed; 
					this.palette = new int[paletteSize];
					for (int i = 0; i < this.palette.Length; i++) 
					{
						// Forces the top byte of each entry to 0xFF so every palette colour is
						// opaque.
						this.palette[i] = base.Source.ReadInt32() | -16777216;
					}
					base.SetLength((uint)(this.headerSize + this.palette.Length * 4));
					break;
				}
			} 
			// A 16-bit header without bit-field masks falls back to the 5-5-5 layout.
			if (
				(((this.bitCount == BlockSize.Bpp16) && (this.rgbFormat == Orientation.Undefined))))
			{
					this.rgbFormat = Orientation.RGB555;
				} 
		} 

		protected override void Write(ImageFileSource source)
		{
			source.WriteUInt32(this.headerSize);
			source.WriteInt32(this.width);
			source.WriteInt32(this.height);
			source.WriteUInt16(1);
			source.WriteUInt16((ushort)this.bitCount);
			source.WriteUInt32((uint)this.compression);
			source.WriteUInt32(this.imageSize);
			source.WriteInt32((int)Math.Round(horizontalResolution * 39.370078740157474));
			source.WriteInt32((int)Math.Round(verticalResolution * 39.370078740157474));
			uint colorsUsed = 0;
			// Colours-used is written only when the palette is not full size; the depth test comes
			// first so the palette is never touched above 8 bits.
			if ((((ushort)this.BitCount <= 8) && ((1 << (ushort)this.BitCount) != this.palette.Length)))
			{
				colorsUsed = (uint)this.palette.Length; 
			}
			source.WriteUInt32(colorsUsed);
			source.WriteUInt32(0);
			// Extension bytes beyond the first 40 are copied unchanged from the block's own
			// source, not from the target.
			if (((!base.IsVirtual && (headerSize > 40uL))))
			{
				base.Source.Position = base.Offset + 40L;
				byte[] buffer = base.Source.ReadBytes(((int)((ulong)this.headerSize)) - 40);
				source.WriteBytes(buffer);
			}
			switch (this.bitCount)
			{
				case BlockSize.Bpp1: 
				case BlockSize.Bpp4: 
				case BlockSize.Bpp8: 
				{
					
					for (int i = 0; i < this.palette.Length; i++)
					{
						source.WriteInt32(this.palette[i]);
					}
					break;
				}
				case BlockSize.Bpp16: 
				{
					// Only RGB565 writes masks, matching the 12 extra bytes the constructor
					// reserves for Bgr565.
					if (this.rgbFormat == Orientation.RGB565)
					{
						source.WriteInt32(0xF800);
						source.WriteInt32(0x7E0);
						source.WriteInt32(0x1F);
					}
					break; 
				}
				 
				case BlockSize.Bpp32: 
				{
					// Only standard 32-bit bit fields write masks here; custom masks are not
					// emitted.
					if (((this.compression == ElementType.BitFields) && (!this.isCustomMasked)))
					{
						source.WriteInt32(0xff0000);
						source.WriteInt32(0xff00);
						source.WriteInt32(0xff); 
					}
					break; 
				}
			
			}
		}
	}
}
