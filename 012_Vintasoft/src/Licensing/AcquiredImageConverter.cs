/*
 * Converts one scanned image into other forms: a GDI+ Bitmap, a raw pixel array, or an encoded
 * BMP, GIF, PNG, JPEG, TIFF or PDF stream. The image is held as an ImageInfo description, an
 * optional palette and a raw or compressed pixel buffer. CreateBitmap is the hub: raw buffers are
 * copied row by row into a locked bitmap, JPEG data is decoded by GDI+, and CCITT fax data is
 * first wrapped in an in-memory TIFF. Encode picks a branch by the settings type and decodes
 * compressed input to raw pixels only when the target compression differs, working on local copies
 * of the palette and pixel references. The in-place helpers (channel swaps, 48-bit reversal,
 * 16-bit rescaling) walk rows by the cached stride and rowDataLength, which SetPixelData
 * recomputes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Vintasoft.Twain;
using Vintasoft.Twain.ImageEncoders;
using ColorLookup;
using ContentWriters;
using EncodedStrings;
using Imaging;
using Pdf.Document;
using Pdf.Encoding;
using PdfDocuments;

namespace Licensing
{
	/// <summary>
	/// The provider named here is what LicenseManager.Validate in Encode consults for this type.
	/// </summary>
	[LicenseProvider(typeof(VintasoftLicenseProvider))]
	internal sealed class AcquiredImageConverter : IDisposable
	{
		private ImageInfo imageInfo;
		private byte[] palette;
		private byte[] pixelData;
		/// <summary>
		/// Number of pixel bytes processed per row, kept apart from stride so the row padding in
		/// pixelData is skipped.
		/// </summary>
		private int rowDataLength;
		/// <summary>
		/// Byte distance between row starts in pixelData, from imageInfo.GetStride(); every row
		/// loop computes its start as row * stride.
		/// </summary>
		private int stride;
		private int sequence;

		internal AcquiredImageConverter(ImageInfo imageInfo, byte[] palette, byte[] pixelData)
		{
			this.imageInfo = imageInfo;
			this.palette = palette;
			this.pixelData = pixelData;
			// Both row metrics are cached and must be refreshed whenever pixelData or the
			// imageInfo dimensions change; SetPixelData does this.
			this.stride = this.imageInfo.GetStride();
			this.rowDataLength = AcquiredImage.GetPixelBytes(this.imageInfo.Width, this.imageInfo.BitCount);
		}

		[SpecialName]
		internal int GetSequence() 
		{ 
			return this.sequence; 
		}
		[SpecialName]
		internal void SetSequence(int value) 
		{ 
			this.sequence = value; 
		}

		/// <summary>
		/// Only releases the references to the description and buffers; the instance owns no native
		/// handles of its own.
		/// </summary>
		public void Dispose()
		{
			this.imageInfo = null;
			this.palette = null;
			this.pixelData = null;
		}

		/// <summary>
		/// convertTo8Bit affects only 16-bit images, which then become 8bpp indexed with a gray
		/// palette instead of 16bpp grayscale. The caller owns the returned bitmap and must dispose
		/// it.
		/// </summary>
		internal Bitmap CreateBitmap(bool convertTo8Bit)
		{
			int width = this.imageInfo.Width;
			int height = this.imageInfo.Height;
			int bitCount = this.imageInfo.BitCount;
			int dataLength = this.imageInfo.GetDataLength();
			int paletteSize;
			// paletteSize is nonzero only for 1, 4 and 8-bit formats; unsupported bit depths throw
			// here, before any bitmap is created.
			PixelFormat pixelFormat = AcquiredImageConverter.GetPixelFormat(bitCount, out paletteSize);
			if (bitCount == 16)
			{
				if (convertTo8Bit)
				{
					pixelFormat = PixelFormat.Format8bppIndexed;
				}
			}
			Bitmap bitmap = null;
			BitmapData bitmapData;
			// Stays 0 for raw and JPEG input; a nonzero value sends the data through the
			// TIFF-wrapping path after the switch.
			uint ccittGroup = 0u;
			switch (this.imageInfo.Compression)
			{
				case TwainImageCompression.None:
				{
					bitmap = new Bitmap(width, height, pixelFormat);
					bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, pixelFormat);
					if (bitCount == 16)
					{
						this.Copy16BitGrayscale(bitmapData, this.pixelData, convertTo8Bit, dataLength);
					}
					else if (bitCount == 24)
					{
						this.Copy24BitColor(bitmapData);
					}
					else if (bitCount == 32)
					{
						this.Copy32BitColor(bitmapData);
					}
					else if (bitCount == 48)
					{
						this.Copy48BitColor(bitmapData, this.pixelData);
					}
					else
					{
						// 1, 4 and 8-bit rows are copied verbatim. The source advances by the
						// buffer's stride and the destination by the bitmap's stride, since their
						// row padding can differ.
						int sourceOffset = 0;
						IntPtr intPtr = bitmapData.Scan0;
						for (int row = 0; row < this.imageInfo.Height; row++)
						{
							Marshal.Copy(this.pixelData, sourceOffset, intPtr, this.rowDataLength);
							sourceOffset += this.stride;
							intPtr = new IntPtr(intPtr.ToInt64() + bitmapData.Stride);
						}
					}
					bitmap.UnlockBits(bitmapData);
					// The gray palette is applied after UnlockBits. paletteSize is 0 for 16-bit,
					// so the palette block below does not overwrite it.
					if (bitCount == 16)
					{
						if (convertTo8Bit)
						{
							AcquiredImageConverter.SetGrayscalePalette(bitmap);
						}
					}
					break;
				}
				case TwainImageCompression.Jpeg:
					// The MemoryStream is left undisposed because a GDI+ bitmap loaded from a
					// stream needs that stream for its lifetime. If the decoded size differs, it
					// replaces the size reported in imageInfo.
					bitmap = (Bitmap)Image.FromStream(new MemoryStream(this.pixelData));
					this.UpdateImageSize(this.imageInfo, bitmap);
					break;
				case TwainImageCompression.Group31D:
					// Below, only whether ccittGroup is nonzero matters; the specific group number
					// is not passed on.
					ccittGroup = 2u;
					break;
				case TwainImageCompression.Group31DEol:
				case TwainImageCompression.Group32D:
					ccittGroup = 3u;
					break;
				case TwainImageCompression.Group4:
					ccittGroup = 4u;
					break;
				default:
					throw new ImagingException(EncodedStringTable.DecodeAt20296Len60());
			}
			if (ccittGroup != 0u)
			{
				// The precompressed fax data is wrapped in a single-page TIFF in memory so GDI+
				// can decode it; the stream stays open for the bitmap's lifetime.
				MemoryStream memoryStream = new MemoryStream();
				TiffPageWriter tiffWriter = new TiffPageWriter(memoryStream);
				tiffWriter.WritePrecompressedImage(this.imageInfo, this.pixelData);
				memoryStream.Position = 0L;
				bitmap = new Bitmap(memoryStream);
			}
			if (paletteSize > 0)
			{
				// The palette buffer holds 4 bytes per entry, read as red, green and blue plus a
				// fourth byte this code ignores. It is applied only when its entry count matches
				// the format: for example, 1024 bytes for an 8-bit image gives 256 entries. A
				// mismatched palette leaves the bitmap's own palette in place.
				if (paletteSize == this.palette.Length >> 2)
				{
					ColorPalette colorPalette = bitmap.Palette;
					int entryIndex = 0;
					int paletteOffset = 0;
					while (entryIndex < colorPalette.Entries.Length)
					{
						colorPalette.Entries[entryIndex] = Color.FromArgb(this.palette[paletteOffset], this.palette[paletteOffset + 1], this.palette[paletteOffset + 2]);
						entryIndex++;
						paletteOffset += 4;
					}
					bitmap.Palette = colorPalette;
				}
			}
			// Resolution is copied only when a positive horizontal value is known; the vertical
			// value is used as-is.
			if (this.imageInfo.Resolution.Horizontal > 0f)
			{
				bitmap.SetResolution(this.imageInfo.Resolution.Horizontal, this.imageInfo.Resolution.Vertical);
			}
			return bitmap;
		}

		/// <summary>
		/// Returns the pixel memory as GDI+ lays it out, with the full bitmap stride and Height
		/// rows; 16-bit images stay 16bpp because convertTo8Bit is false.
		/// </summary>
		internal byte[] GetPixelBytes()
		{
			byte[] array = null;
			using (Bitmap bitmap = this.CreateBitmap(false))
			{
				BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadOnly, bitmap.PixelFormat);
				array = new byte[Math.Abs(bitmapData.Stride) * bitmapData.Height];
				Marshal.Copy(bitmapData.Scan0, array, 0, array.Length);
				bitmap.UnlockBits(bitmapData);
			}
			// GDI+ stores 24-bit pixels blue first, so bytes 0 and 2 of each pixel are swapped;
			// rows are addressed with this.stride and rowDataLength from imageInfo.
			if (this.imageInfo.BitCount == 24)
			{
				int row = 0;
				int offset = 0;
				while (row < this.imageInfo.Height)
				{
					offset = row * this.stride;
					int position = 0;
					while (position < this.rowDataLength)
					{
						byte b = array[offset + 2];
						array[offset + 2] = array[offset];
						array[offset] = b;
						position += 3;
						offset += 3;
					}
					row++;
				}
			}
			return array;
		}

		/// <summary>
		/// Writes the image to stream in the format chosen by the runtime type of settings; an
		/// unrecognized settings type writes nothing. The stream is rewound to 0 afterwards, which
		/// requires it to be seekable.
		/// </summary>
		internal void Encode(Stream stream, TwainImageEncoderSettings settings)
		{
			// Concurrent Encode calls on the same instance run one at a time.
			lock (this)
			{
				// The license is checked only for images deeper than 8 bits written to a format
				// other than BMP; a failed check throws before anything is written.
				if (this.imageInfo.BitCount > 8 && !(settings is TwainBmpEncoderSettings))
				{
					LicenseManager.Validate(GetType(), this);
				}
				// These are local copies of the references. The decode helpers replace the locals
				// and never the fields, so the instance keeps its original data.
				byte[] imagePalette = this.palette;
				byte[] imageData = this.pixelData;
				TwainImageCompression compression = this.imageInfo.Compression;
				try
				{
					if (settings is TwainBmpEncoderSettings)
					{
						this.SaveBitmap(stream, ImageFormat.Bmp);
					}
					else if (settings is TwainGifEncoderSettings)
					{
						this.SaveBitmap(stream, ImageFormat.Gif);
					}
					else if (settings is TwainPngEncoderSettings)
					{
						this.SaveBitmap(stream, ImageFormat.Png);
					}
					else if (settings is TwainJpegEncoderSettings)
					{
						// Data that is already JPEG is written byte for byte without re-encoding,
						// so JpegQuality is ignored in that case.
						if (compression == TwainImageCompression.Jpeg)
						{
							stream.Write(this.pixelData, 0, this.pixelData.Length);
						}
						else
						{
							// Fax-compressed input is decoded to raw pixels first; any other
							// compression is handed to the encoder as stored.
							if (compression == TwainImageCompression.Group31D || compression == TwainImageCompression.Group31DEol || compression == TwainImageCompression.Group32D || compression == TwainImageCompression.Group4)
							{
								this.DecodeCcittImage(this.imageInfo, ref imagePalette, ref imageData);
							}
							TwainJpegEncoderSettings jpegSettings = (TwainJpegEncoderSettings)settings;
							JpegTiffEncoder jpegEncoder = new JpegTiffEncoder(jpegSettings.JpegQuality, jpegSettings.JpegColorSpace);
							jpegEncoder.Encode(this.imageInfo.Width, this.imageInfo.Height, this.imageInfo.BitCount, this.imageInfo.GetDataLength(), this.imageInfo.Resolution.Horizontal, this.imageInfo.Resolution.Vertical, imagePalette, imageData, stream);
						}
					}
					else if (settings is TwainTiffEncoderSettings)
					{
						int width = this.imageInfo.Width;
						TwainTiffEncoderSettings tiffSettings = (TwainTiffEncoderSettings)settings;
						TiffCompression tiffCompression = tiffSettings.TiffCompression;
						// Compressed input is kept only when the TIFF target can carry it: JPEG
						// when the target is JPEG, and Group 4 when the target is Group 4 or Auto.
						// Group 3 variants are always decoded. After decoding, compression is
						// reset to None so the writer treats imageData as raw.
						switch (compression)
						{
							case TwainImageCompression.Jpeg:
								if (tiffCompression != TiffCompression.JPEG)
								{
									this.DecodeToRawPixels(this.imageInfo, ref imagePalette, ref imageData);
									compression = TwainImageCompression.None;
								}
								break;
							case TwainImageCompression.Group31D:
							case TwainImageCompression.Group31DEol:
							case TwainImageCompression.Group32D:
								this.DecodeCcittImage(this.imageInfo, ref imagePalette, ref imageData);
								compression = TwainImageCompression.None;
								break;
							case TwainImageCompression.Group4:
								if (tiffCompression != TiffCompression.CCITGroup4 && tiffCompression != TiffCompression.Auto)
								{
									this.DecodeCcittImage(this.imageInfo, ref imagePalette, ref imageData);
									compression = TwainImageCompression.None;
								}
								break;
						}
						TiffPageWriter tiffWriter = new TiffPageWriter(stream);
						tiffWriter.WriteImage(width, this.imageInfo.Height, this.imageInfo.BitCount, this.imageInfo.GetDataLength(), this.imageInfo.Resolution.Horizontal, this.imageInfo.Resolution.Vertical, imagePalette, imageData, compression, tiffSettings.TiffCompression, tiffSettings.JpegQuality);
					}
					else if (settings is TwainPdfEncoderSettings)
					{
						using (PdfDocument pdfDocument = new PdfDocument())
						{
							bool isNewDocument = true;
							// A non-empty stream is treated as an existing PDF, and the page is
							// appended through an incremental update. An empty stream gets a new
							// document, PDF/A-conformant when requested.
							if (stream.Length > 0L)
							{
								isNewDocument = false;
							}
							TwainPdfEncoderSettings pdfSettings = (TwainPdfEncoderSettings)settings;
							if (isNewDocument)
							{
								if (pdfSettings.PdfACompatible)
								{
									pdfDocument.CreateNew(PdfConformanceSettings.Default());
								}
								else
								{
									pdfDocument.CreateNew();
								}
							}
							else
							{
								pdfDocument.Open(stream);
							}
							ImageFilter2 filter;
							JpegOptions jpegOptions;
							this.GetPdfCompression(this.imageInfo, pdfSettings, out filter, out jpegOptions);
							// The rule matches the TIFF branch: JPEG input survives only with the
							// JPEG filter, Group 4 only with CCITTFax, and Group 3 is always
							// decoded.
							if (compression == TwainImageCompression.Jpeg && filter != ImageFilter2.JPEG)
							{
								this.DecodeToRawPixels(this.imageInfo, ref imagePalette, ref imageData);
								compression = TwainImageCompression.None;
							}
							if (compression == TwainImageCompression.Group31D || compression == TwainImageCompression.Group31DEol || compression == TwainImageCompression.Group32D || (compression == TwainImageCompression.Group4 && filter != ImageFilter2.CCITTFax))
							{
								this.DecodeCcittImage(this.imageInfo, ref imagePalette, ref imageData);
								compression = TwainImageCompression.None;
							}
							ImageXObject pdfImage = new ImageXObject(pdfDocument, this.imageInfo.Width, this.imageInfo.Height, this.imageInfo.BitCount, this.imageInfo.GetDataLength(), this.imageInfo.Resolution.Horizontal, this.imageInfo.Resolution.Vertical, imagePalette, imageData, compression, filter, jpegOptions);
							pdfDocument.GetPageTreeRoot().GetAddedPages().Add(pdfImage);
							AcquiredImageConverter.SetPdfDocumentInfo(pdfDocument, pdfSettings.PdfDocumentInfo);
							if (isNewDocument)
							{
								pdfDocument.SaveTo(stream);
							}
							else
							{
								pdfDocument.SaveIncrementalUpdate();
							}
							pdfDocument.Close();
						}
					}
				}
				catch (Exception ex)
				{
					// Any failure is traced and rethrown as an ImagingException that carries only
					// the message; the original exception type and stack are not kept.
					TwainEnvironment.TraceDeviceError(string.Format(EncodedStringTable.DecodeAt15204Len38(), ex.Message));
					throw new ImagingException(ex.Message);
				}
				// Dropping the local buffer references before GC.Collect lets any decoded copies
				// be reclaimed at once.
				imagePalette = null;
				imageData = null;
				GC.Collect();
			}
			stream.Position = 0L;
		}

		/// <summary>
		/// Replaces the buffer and recomputes stride and rowDataLength from the current imageInfo,
		/// whose size UpdateImageSize may have changed.
		/// </summary>
		internal void SetPixelData(byte[] data)
		{
			this.pixelData = data;
			this.stride = this.imageInfo.GetStride();
			this.rowDataLength = AcquiredImage.GetPixelBytes(this.imageInfo.Width, this.imageInfo.BitCount);
		}
		/// <summary>
		/// Swaps the first and third bytes of each 3-byte pixel in place, switching between RGB and
		/// BGR order, and leaves the padding past rowDataLength untouched. Applying it twice
		/// restores the data.
		/// </summary>
		internal void SwapRedBlue24()
		{
			byte[] array = this.pixelData;
			int height = this.imageInfo.Height;
			int row = 0;
			int offset = 0;
			while (row < height)
			{
				offset = row * this.stride;
				int position = 0;
				while (position < this.rowDataLength)
				{
					byte b = array[offset + 2];
					array[offset + 2] = array[offset];
					array[offset] = b;
					position += 3;
					offset += 3;
				}
				row++;
			}
		}
		/// <summary>
		/// Performs the same swap for 4-byte pixels; the fourth byte of each pixel stays in place.
		/// </summary>
		internal void SwapRedBlue32()
		{
			byte[] array = this.pixelData;
			int height = this.imageInfo.Height;
			int row = 0;
			int offset = 0;
			while (row < height)
			{
				offset = row * this.stride;
				int position = 0;
				while (position < this.rowDataLength)
				{
					byte b = array[offset + 2];
					array[offset + 2] = array[offset];
					array[offset] = b;
					position += 4;
					offset += 4;
				}
				row++;
			}
		}
		/// <summary>
		/// For 16-bit-per-channel pixels, reverses the three little-endian samples in place and
		/// maps each one through ColorLookupTables.EncodeGamma, so samples A, B, C become f(C),
		/// f(B), f(A). Copy48BitColor applies the same reordering using DecodeGamma.
		/// </summary>
		internal void ReverseRgb48()
		{
			byte[] array = this.pixelData;
			int height = this.imageInfo.Height;
			int row = 0;
			int offset = 0;
			while (row < height)
			{
				offset = row * this.stride;
				int position = 0;
				while (position < this.rowDataLength)
				{
					int first = ColorLookupTables.EncodeGamma((array[offset + 1] << 8) + array[offset]);
					int second = ColorLookupTables.EncodeGamma((array[offset + 3] << 8) + array[offset + 2]);
					int third = ColorLookupTables.EncodeGamma((array[offset + 5] << 8) + array[offset + 4]);
					array[offset] = (byte)third;
					array[offset + 1] = (byte)(third >> 8);
					array[offset + 2] = (byte)second;
					array[offset + 3] = (byte)(second >> 8);
					array[offset + 4] = (byte)first;
					array[offset + 5] = (byte)(first >> 8);
					position += 6;
					offset += 6;
				}
				row++;
			}
		}
		/// <summary>
		/// Rescales each little-endian 16-bit sample in place by 65535/8192, stretching the 0–8192
		/// range that Copy16BitGrayscale writes: 8192 becomes 65535 and 4096 becomes 32767.
		/// </summary>
		internal void NormalizeGrayscale16()
		{
			byte[] array = this.pixelData;
			int height = this.imageInfo.Height;
			int row = 0;
			int offset = 0;
			while (row < height)
			{
				offset = row * this.stride;
				int position = 0;
				while (position < this.rowDataLength)
				{
					int value = (int)(65535f * ((array[offset + 1] << 8) + array[offset]) / 8192f);
					array[offset] = (byte)value;
					array[offset + 1] = (byte)(value >> 8);
					position += 2;
					offset += 2;
				}
				row++;
			}
		}
		/// <summary>
		/// Maps a bit depth to a GDI+ pixel format and sets paletteSize to its entry count for
		/// indexed formats, or 0 otherwise; any other depth throws NotImplementedException.
		/// </summary>
		private static PixelFormat GetPixelFormat(int bitCount, out int paletteSize)
		{
			paletteSize = 0;
			switch (bitCount)
			{
				case 1:
					paletteSize = 2;
					return PixelFormat.Format1bppIndexed;
				case 4:
					paletteSize = 16;
					return PixelFormat.Format4bppIndexed;
				case 8:
					paletteSize = 256;
					return PixelFormat.Format8bppIndexed;
				case 16:
					return PixelFormat.Format16bppGrayScale;
				case 24:
					return PixelFormat.Format24bppRgb;
				case 32:
					return PixelFormat.Format32bppArgb;
				case 48:
					return PixelFormat.Format48bppRgb;
				default:
					throw new NotImplementedException(EncodedStringTable.DecodeAt13478Len54());
			}
		}
		/// <summary>
		/// Fills the palette with evenly spaced grays: 1-bit gets black and white, 4-bit gets i*16
		/// (0 to 240), and 8-bit gets i for 0 to 255. The Palette getter returns a copy, so the
		/// result must be assigned back.
		/// </summary>
		private static void SetGrayscalePalette(Bitmap bitmap)
		{
			ColorPalette palette = bitmap.Palette;
			if (bitmap.PixelFormat == PixelFormat.Format1bppIndexed)
			{
				palette.Entries[0] = Color.Black;
				palette.Entries[1] = Color.White;
			}
			else if (bitmap.PixelFormat == PixelFormat.Format4bppIndexed)
			{
				for (int i = 0; i < palette.Entries.Length; i++)
				{
					palette.Entries[i] = Color.FromArgb(i << 4, i << 4, i << 4);
				}
			}
			else if (bitmap.PixelFormat == PixelFormat.Format8bppIndexed)
			{
				for (int j = 0; j < palette.Entries.Length; j++)
				{
					palette.Entries[j] = Color.FromArgb(j, j, j);
				}
			}
			bitmap.Palette = palette;
		}
		/// <summary>
		/// Reads little-endian 16-bit samples and divides by maxValue, chosen from significantBits:
		/// 10 gives 1023, 12 gives 4095, and anything else gives 65535. With significantBits 12, a
		/// sample of 4095 becomes 255 in 8-bit mode and 8192 in 16-bit mode.
		/// </summary>
		private unsafe void Copy16BitGrayscale(BitmapData bitmapData, byte[] data, bool convertTo8Bit, int significantBits)
		{
			int width = bitmapData.Width;
			float maxValue = 65535f;
			if (significantBits == 10)
			{
				maxValue = 1023f;
			}
			else if (significantBits == 12)
			{
				maxValue = 4095f;
			}
			int row;
			int offset;
			int column;
			if (convertTo8Bit)
			{
				byte* ptr = (byte*)bitmapData.Scan0;
				row = 0;
				offset = 0;
				while (row < bitmapData.Height)
				{
					// Source rows use the buffer's stride, while the destination pointer advances
					// by the bitmap's stride.
					offset = row * this.stride;
					column = 0;
					while (column < width)
					{
						ptr[column] = (byte)(255f * (data[offset] | data[offset + 1] << 8) / maxValue);
						column++;
						offset += 2;
					}
					ptr += bitmapData.Stride;
					row++;
				}
				return;
			}
			ushort* ptr2 = (ushort*)bitmapData.Scan0;
			row = 0;
			offset = 0;
			while (row < bitmapData.Height)
			{
				offset = row * this.stride;
				column = 0;
				while (column < width)
				{
					ptr2[column] = (ushort)(8192f * (data[offset] | data[offset + 1] << 8) / maxValue);
					column++;
					offset += 2;
				}
				// Stride is counted in bytes, so it is halved to move the ushort pointer by one
				// row.
				ptr2 += bitmapData.Stride >> 1;
				row++;
			}
		}
		/// <summary>
		/// Copies each pixel while swapping bytes 0 and 2 into the blue-first order GDI+ uses; the
		/// same offset, built from this.stride, indexes both the source and the bitmap memory.
		/// </summary>
		private unsafe void Copy24BitColor(BitmapData bitmapData)
		{
			int height = this.imageInfo.Height;
			byte* ptr = (byte*)bitmapData.Scan0;
			int row = 0;
			int offset = 0;
			while (row < height)
			{
				offset = row * this.stride;
				int position = 0;
				while (position < this.rowDataLength)
				{
					byte b = this.pixelData[offset + 2];
					byte b2 = this.pixelData[offset + 1];
					byte b3 = this.pixelData[offset];
					ptr[offset] = b;
					ptr[offset + 1] = b2;
					ptr[offset + 2] = b3;
					position += 3;
					offset += 3;
				}
				row++;
			}
		}
		/// <summary>
		/// Works like Copy24BitColor for 4-byte pixels; the fourth byte is copied unchanged.
		/// </summary>
		private unsafe void Copy32BitColor(BitmapData bitmapData)
		{
			int height = this.imageInfo.Height;
			byte* ptr = (byte*)bitmapData.Scan0;
			int row = 0;
			int offset = 0;
			while (row < height)
			{
				offset = row * this.stride;
				int position = 0;
				while (position < this.rowDataLength)
				{
					byte b = this.pixelData[offset + 2];
					byte b2 = this.pixelData[offset + 1];
					byte b3 = this.pixelData[offset];
					byte b4 = this.pixelData[offset + 3];
					ptr[offset] = b;
					ptr[offset + 1] = b2;
					ptr[offset + 2] = b3;
					ptr[offset + 3] = b4;
					position += 4;
					offset += 4;
				}
				row++;
			}
		}
		/// <summary>
		/// Reverses the order of the three little-endian 16-bit samples in each pixel and passes
		/// each one through ColorLookupTables.DecodeGamma; the ushort pointer moves by half the
		/// byte stride per row.
		/// </summary>
		private unsafe void Copy48BitColor(BitmapData bitmapData, byte[] data)
		{
			int width = bitmapData.Width;
			ushort* ptr = (ushort*)bitmapData.Scan0;
			int row = 0;
			int offset = 0;
			while (row < bitmapData.Height)
			{
				offset = row * this.stride;
				int position = 0;
				while (position < width * 3)
				{
					ptr[position] = (ushort)ColorLookupTables.DecodeGamma(data[offset + 5] << 8 | data[offset + 4]);
					ptr[position + 1] = (ushort)ColorLookupTables.DecodeGamma(data[offset + 3] << 8 | data[offset + 2]);
					ptr[position + 2] = (ushort)ColorLookupTables.DecodeGamma(data[offset + 1] << 8 | data[offset]);
					position += 3;
					offset += 6;
				}
				ptr += bitmapData.Stride >> 1;
				row++;
			}
		}
		/// <summary>
		/// The GDI+ encoders receive a bitmap in which 16-bit images have been reduced to 8-bit
		/// gray.
		/// </summary>
		private void SaveBitmap(Stream stream, ImageFormat format)
		{
			using (Bitmap bitmap = this.CreateBitmap(true))
			{
				bitmap.Save(stream, format);
			}
		}
		/// <summary>
		/// Rewrites only the dimensions that differ, so imageInfo matches what the JPEG decoder
		/// produced.
		/// </summary>
		private void UpdateImageSize(ImageInfo info, Bitmap bitmap)
		{
			if (info.Width != bitmap.Width)
			{
				info.SetWidth(bitmap.Width);
			}
			if (info.Height != bitmap.Height)
			{
				info.SetHeight(bitmap.Height);
			}
		}
		/// <summary>
		/// Wraps the fax data in an in-memory TIFF and lets GDI+ decode it, then replaces imageData
		/// with GetStride() * Height bytes copied from the bitmap; imagePalette is left unchanged.
		/// </summary>
		private void DecodeCcittImage(ImageInfo info, ref byte[] imagePalette, ref byte[] imageData)
		{
			using (MemoryStream memoryStream = new MemoryStream())
			{
				TiffPageWriter tiffWriter = new TiffPageWriter(memoryStream);
				tiffWriter.WritePrecompressedImage(info, imageData);
				memoryStream.Position = 0L;
				using (Bitmap bitmap = new Bitmap(memoryStream))
				{
					imageData = new byte[info.GetStride() * info.Height];
					BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, info.Width, info.Height), ImageLockMode.ReadOnly, bitmap.PixelFormat);
					Marshal.Copy(bitmapData.Scan0, imageData, 0, imageData.Length);
					bitmap.UnlockBits(bitmapData);
				}
			}
		}
		/// <summary>
		/// Decodes the instance's own pixelData through CreateBitmap rather than the imageData
		/// argument, and replaces imageData with GetStride() * Height bytes from the bitmap. For
		/// 24-bit images it then swaps bytes 0 and 2 of each pixel out of the blue-first order GDI+
		/// uses.
		/// </summary>
		private void DecodeToRawPixels(ImageInfo info, ref byte[] imagePalette, ref byte[] imageData)
		{
			using (Bitmap bitmap = this.CreateBitmap(false))
			{
				imageData = new byte[info.GetStride() * info.Height];
				BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, info.Width, info.Height), ImageLockMode.ReadOnly, bitmap.PixelFormat);
				Marshal.Copy(bitmapData.Scan0, imageData, 0, imageData.Length);
				bitmap.UnlockBits(bitmapData);
			}
			if (info.BitCount == 24)
			{
				int height = info.Height;
				// Here the row length is Width * 3 rather than rowDataLength.
				int rowLength = info.Width * 3;
				int row = 0;
				int offset = 0;
				while (row < height)
				{
					offset = row * this.stride;
					int position = 0;
					while (position < rowLength)
					{
						byte b = imageData[offset + 2];
						imageData[offset + 2] = imageData[offset];
						imageData[offset] = b;
						position += 3;
						offset += 3;
					}
					row++;
				}
			}
		}
		/// <summary>
		/// Maps the PDF compression setting to an image filter, setting quality only when JPEG is
		/// chosen. Auto picks CCITTFax for 1-bit, LZW for 8-bit and JPEG for any other depth; an
		/// unlisted value leaves the filter Undefined.
		/// </summary>
		private void GetPdfCompression(ImageInfo info, TwainPdfEncoderSettings settings, out ImageFilter2 filter, out JpegOptions jpegOptions)
		{
			filter = ImageFilter2.Undefined;
			jpegOptions = new JpegOptions();
			switch (settings.PdfImageCompression)
			{
				case PdfImageCompression.None:
					filter = ImageFilter2.None;
					break;
				case PdfImageCompression.JPEG:
					filter = ImageFilter2.JPEG;
					jpegOptions.SetQuality(settings.JpegQuality);
					break;
				case PdfImageCompression.CcittFax:
					filter = ImageFilter2.CCITTFax;
					break;
				case PdfImageCompression.LZW:
					filter = ImageFilter2.LZW;
					break;
				case PdfImageCompression.ZIP:
					filter = ImageFilter2.ZIP;
					break;
				case PdfImageCompression.Auto:
				{
					if (info.BitCount == 1)
					{
						filter = ImageFilter2.CCITTFax;
					}
					else if (info.BitCount == 8)
					{
						filter = ImageFilter2.LZW;
					}
					else
					{
						filter = ImageFilter2.JPEG;
						jpegOptions.SetQuality(settings.JpegQuality);
					}
					break;
				}
			}
		}
		/// <summary>
		/// Writes only fields that carry a value, skipping empty strings and DateTime.MinValue, so
		/// an opened document keeps its existing entries for those fields.
		/// </summary>
		private static void SetPdfDocumentInfo(PdfDocument document, PdfDocumentInfo info)
		{
			if (!string.IsNullOrEmpty(info.Author))
			{
				document.GetTrailer().GetInformation().SetAuthor(info.Author);
			}
			if (!string.IsNullOrEmpty(info.Creator))
			{
				document.GetTrailer().GetInformation().SetCreator(info.Creator);
			}
			if (!string.IsNullOrEmpty(info.Keywords))
			{
				document.GetTrailer().GetInformation().SetKeywords(info.Keywords);
			}
			if (!string.IsNullOrEmpty(info.Producer))
			{
				document.GetTrailer().GetInformation().SetProducer(info.Producer);
			}
			if (!string.IsNullOrEmpty(info.Subject))
			{
				document.GetTrailer().GetInformation().SetSubject(info.Subject);
			}
			if (!string.IsNullOrEmpty(info.Title))
			{
				document.GetTrailer().GetInformation().SetTitle(info.Title);
			}
			if (info.CreationDate != DateTime.MinValue)
			{
				document.GetTrailer().GetInformation().SetCreationDate(info.CreationDate);
			}
			if (info.ModificationDate != DateTime.MinValue)
			{
				document.GetTrailer().GetInformation().SetModificationDate(info.ModificationDate);
			}
		}
	}
}
