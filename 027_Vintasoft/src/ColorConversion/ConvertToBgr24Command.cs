using System;
using System.ComponentModel;
using System.Drawing;

using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageColors;
using Vintasoft.Imaging.ImageProcessing;

namespace ColorConversion
{
	/// <summary>
	/// Converts images with pixel format Indexed1, BlackWhite, Indexed4, Indexed8, Gray8, Gray16,
	/// Bgr555, Bgr565, Bgr24, Bgr32, Bgra32, Bgr48 or Bgra64 to an image with Bgr24 pixel data.
	/// </summary>
	internal class ConvertToBgr24Command : ProcessingCommandBase
	{
		#region Fields

		PixelFormat pixelFormat = PixelFormat.Bgr24;

		#endregion
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ConvertToBgr24Command"/> class.
		/// </summary>
		internal ConvertToBgr24Command()
			: this(PixelFormat.Bgr24)
		{
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="ConvertToBgr24Command"/> class.
		/// </summary>
		/// <param name="pixelFormat">Pixel format of the result image.</param>
		internal ConvertToBgr24Command(PixelFormat pixelFormat)
		{
			this.pixelFormat = pixelFormat;
		}

		#endregion



		#region Properties

		/// <summary>
		/// Gets a name of the command.
		/// </summary>
		[Browsable(false)]
		public override string Name
		{
			get
			{
				return StringTable.GetConvertToBgr24CommandName();
			}
		}

		#endregion



		#region Methods

		/// <summary>
		/// Applies a method that is used to determine the resultant pixel format,
		/// if processing of image with specified pixel format is performed.
		/// </summary>
		/// <param name="inputPixelFormat">Image input pixel format.</param>
		/// <returns>Result pixel format.</returns>
		public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
		{
			// Every supported input maps to Bgr24, whatever format was passed to the constructor.
			// Unsupported inputs report Undefined.
			if (IsPixelFormatSupported(inputPixelFormat))
				return PixelFormat.Bgr24;

			return PixelFormat.Undefined;
		}

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// <returns>
		/// A new object that is a copy of this instance.
		/// </returns>
		public override object Clone()
		{
			ConvertToBgr24Command processingCommand = new ConvertToBgr24Command(pixelFormat);
			// CopyTo carries the base-class settings over to the clone, so it behaves like this
			// instance.
			CopyTo(processingCommand);
			return processingCommand;
		}

		/// <summary>
		/// Processes the specified image.
		/// </summary>
		/// <param name="image">Image that need to be processed.</param>
		/// <returns><b>True</b> - image is changed; <b>false</b> - image is not changed.</returns>
		protected override bool ProcessImageInPlace(VintasoftImage image)
		{
			// image already has the result pixel format
			if (image.PixelFormat == pixelFormat)
				return false;

			int width = image.Width;
			int height = image.Height;

			// create output image
			VintasoftImage outImage = new VintasoftImage(width, height, pixelFormat);
			outImage.Resolution = image.Resolution;

			bool isOk = false;

			// depending on pixel format do the conversion
			switch (image.PixelFormat)
			{
				case PixelFormat.Indexed1:
				case PixelFormat.BlackWhite:
					// The helper returns false when the user cancels, so isOk is true only when
					// the conversion was stopped before finishing.
					isOk = !ProcessIndexed1(image, outImage);
					break;

				case PixelFormat.Indexed4:
				case PixelFormat.Indexed8:
				case PixelFormat.Gray8:
					isOk = !ProcessIndexed8(image, outImage);
					break;

				case PixelFormat.Gray16:
					isOk = !ProcessIndexed16(image, outImage);
					break;

				case PixelFormat.Bgr555:
				case PixelFormat.Bgr565:
					isOk = !ProcessBgr(image, outImage);
					break;

				case PixelFormat.Bgr24:
				case PixelFormat.Bgr32:
				case PixelFormat.Bgra32:
					isOk = !ProcessBgr24(image, outImage);
					break;

				case PixelFormat.Bgr48:
				case PixelFormat.Bgra64:
					isOk = !ProcessBgr16(image, outImage);
					break;
			}

			// Cancelled: the partly filled output is released and the source image is left as it
			// was, so callers see "not changed".
			if (isOk)
			{
				outImage.Dispose();
				return false;
			}

			// Only a fully converted output replaces the source pixels. The source keeps its own
			// data until this point.
			image.SetImage(outImage);

			return true;
		}

		/// <summary>
		/// Applies the method to convert the specified indexed 1 image to Bgr24.
		/// </summary>
		/// <param name="srcImage">Indexed 1 image that must be converted.</param>
		/// <param name="outImage">Image that must be saved as result.</param>
		/// <returns>
		/// <b>True</b> - conversion is completed;
		/// <b>false</b> - conversion is stopped.
		/// </returns>
		private bool ProcessIndexed1(VintasoftImage srcImage, VintasoftImage outImage)
		{
			int width = srcImage.Width;
			int height = srcImage.Height;

			int[] colors = srcImage.Palette.GetAsArray();
			// Palette entries are packed as 0xAARRGGBB, so red is bits 16-23, green is bits 8-15
			// and blue is bits 0-7. For example, 0xFF336699 gives r=0x33, g=0x66, b=0x99.
			byte r1 = (byte)((colors[0] >> 16) & 0xFF);
			byte g1 = (byte)((colors[0] >> 8) & 0xFF);
			byte b1 = (byte)(colors[0] & 0xFF);

			byte r2 = (byte)((colors[1] >> 16) & 0xFF);
			byte g2 = (byte)((colors[1] >> 8) & 0xFF);
			byte b2 = (byte)(colors[1] & 0xFF);

			// Pure black/white palettes take fixed 0/255 paths. Any other two-colour palette is
			// looked up per pixel.
			bool isBlackWhite = srcImage.Palette.IsBlackWhite;
			bool isBlackWhiteInverted = srcImage.Palette.IsBlackWhiteInverted;

			Rectangle rect = new Rectangle(0, 0, width, height);

			PixelManipulator srcM = srcImage.GetPixelManipulator();
			// Serial access reuses one buffer per row. srcPixels and destPixels stay the same
			// arrays while the Read/Write calls refill or flush them.
			srcM.LockPixelsForSerialAccess(rect, BitmapLockMode.Read, srcImage.PixelFormat);
			byte[] srcPixels = srcM.SerialBuffer;

			PixelManipulator destM = outImage.GetPixelManipulator();
			destM.LockPixelsForSerialAccess(rect, BitmapLockMode.Write, PixelFormat.Bgr24);
			byte[] destPixels = destM.SerialBuffer;

			// The first 10% of progress covers setup. Every early return must unlock and close
			// both manipulators, or the images stay locked.
			if (!RaiseProgress(10, true))
			{
				destM.UnlockPixels();
				outImage.ClosePixelManipulator(false);

				srcM.UnlockPixels();
				srcImage.ClosePixelManipulator(false);
				return false;
			}

			// The remaining 90% is spread evenly over the rows. For example, height 300 adds 0.3%
			// per row.
			float percent = 90 / (float)height;
			float percentDone = 10;

			for (int y = 0; y < height; y++)
			{
				srcM.ReadRowAndMoveToNext();
				int i = 0;
				int k = 0;
				// Bits are packed most significant first, so the first pixel of a byte is bit 7
				// (mask 128). The mask resets at the start of every row because each row begins on
				// a byte boundary.
				byte mask = 128;

				if (isBlackWhite)
				{
					for (int x = 0; x < width; x++)
					{
						// if pixel is not 0
						if ((srcPixels[k] & mask) != 0)
						{
							destPixels[i] = 255;
							destPixels[i + 1] = 255;
							destPixels[i + 2] = 255;
						}
						else // if pixel is 0
						{
							destPixels[i] = 0;
							destPixels[i + 1] = 0;
							destPixels[i + 2] = 0;
						}

						mask >>= 1;

						// After 8 pixels the mask shifts out to 0. Move to the next source byte
						// and restart at bit 7.
						if (mask == 0)
						{
							mask = 128;
							k++;
						}

						i += 3;
					}
				}
				else if (isBlackWhiteInverted)
				{
					for (int x = 0; x < width; x++)
					{
						// if pixel is not 0
						if ((srcPixels[k] & mask) != 0)
						{
							destPixels[i] = 0;
							destPixels[i + 1] = 0;
							destPixels[i + 2] = 0;
						}
						else // if pixel is 0
						{
							destPixels[i] = 255;
							destPixels[i + 1] = 255;
							destPixels[i + 2] = 255;
						}

						mask >>= 1;

						if (mask == 0)
						{
							mask = 128;
							k++;
						}

						i += 3;
					}
				}
				else
				{
					for (int x = 0; x < width; x++)
					{
						// if pixel is not 0
						if ((srcPixels[k] & mask) != 0)
						{
							// A set bit selects palette entry 1 and a clear bit selects entry 0.
							// Bytes are written in B, G, R order to match Bgr24.
							destPixels[i] = b2;
							destPixels[i + 1] = g2;
							destPixels[i + 2] = r2;
						}
						else // if pixel is 0
						{
							destPixels[i] = b1;
							destPixels[i + 1] = g1;
							destPixels[i + 2] = r1;
						}

						mask >>= 1;

						if (mask == 0)
						{
							mask = 128;
							k++;
						}

						i += 3;
					}
				}

				// The row must be written before progress is raised, so a cancel after this point
				// never loses the current row.
				destM.WriteRowAndMoveToNext();
				percentDone += percent;
				if (!RaiseProgress(percentDone, true))
				{
					destM.UnlockPixels();
					outImage.ClosePixelManipulator(false);

					srcM.UnlockPixels();
					srcImage.ClosePixelManipulator(false);
					return false;
				}
			}

			destM.UnlockPixels();
			outImage.ClosePixelManipulator(false);

			srcM.UnlockPixels();
			srcImage.ClosePixelManipulator(false);
			return true;
		}

		/// <summary>
		/// Applies the method to convert the specified indexed 4, indexed 8 or gray 8 image to Bgr24.
		/// </summary>
		/// <param name="srcImage">Indexed 4, indexed 8 or gray 8 image that must be converted.</param>
		/// <param name="outImage">Image that must be saved as result.</param>
		/// <returns>
		/// <b>True</b> - conversion is completed;
		/// <b>false</b> - conversion is stopped.
		/// </returns>
		private bool ProcessIndexed8(VintasoftImage srcImage, VintasoftImage outImage)
		{
			int width = srcImage.Width;
			int height = srcImage.Height;

			PixelFormat pixelFormat = srcImage.PixelFormat;
			// Indexed4 rows are expanded to one byte per pixel, so each palette index can be read
			// directly as srcRow[x].
			bool isIndexed4 = pixelFormat == PixelFormat.Indexed4;

			int[] colors = srcImage.Palette.GetAsArray();
			int colorsLength = colors.Length;
			byte[] r = new byte[colorsLength];
			byte[] g = new byte[colorsLength];
			byte[] b = new byte[colorsLength];

			// The palette is split into separate B, G and R lookup tables once, so the inner loop
			// does only array reads.
			for (int i = 0; i < colorsLength; i++)
			{
				Color color = Color.FromArgb(colors[i]);
				r[i] = color.R;
				g[i] = color.G;
				b[i] = color.B;
			}

			Rectangle rect = new Rectangle(0, 0, width, height);

			PixelManipulator srcM = srcImage.GetPixelManipulator();
			srcM.LockBitmapPixels(rect, BitmapLockMode.Read, pixelFormat);

			// An Indexed4 stride holds two pixels per byte. Doubling it gives room for the
			// unpacked one-byte-per-pixel row.
			int srcStride = isIndexed4 ? Math.Abs(srcM.Stride) * 2 : Math.Abs(srcM.Stride);
			byte[] srcRow = new byte[srcStride];

			PixelManipulator destM = outImage.GetPixelManipulator();
			destM.LockBitmapPixels(rect, BitmapLockMode.Write, PixelFormat.Bgr24);

			// Math.Abs is used because a stride can be negative for bottom-up bitmaps, and a
			// buffer length must be positive.
			byte[] destRow = new byte[Math.Abs(destM.Stride)];

			int destCol = 0;

			if (!RaiseProgress(10, true))
			{
				destM.UnlockPixels();
				outImage.ClosePixelManipulator(false);

				srcM.UnlockPixels();
				srcImage.ClosePixelManipulator(false);
				return false;
			}

			float percent = 90 / (float)height;
			float percentDone = 10;


			for (int y = 0; y < height; y++)
			{
				if (isIndexed4)
					srcM.ReadIndexed4Row(width, y, srcRow);
				else
					srcM.ReadRowData(y, srcRow);

				destCol = 0;

				for (int x = 0; x < width; x++)
				{
					// Each pixel value is used as an index into the lookup tables. It must be
					// below the palette length, or the lookup throws.
					byte srcPixelValue = srcRow[x];

					destRow[destCol] = b[srcPixelValue];
					destRow[destCol + 1] = g[srcPixelValue];
					destRow[destCol + 2] = r[srcPixelValue];

					destCol += 3;
				}

				destM.WriteRowData(y, destRow);

				percentDone += percent;
				if (!RaiseProgress(percentDone, true))
				{
					destM.UnlockPixels();
					outImage.ClosePixelManipulator(false);

					srcM.UnlockPixels();
					srcImage.ClosePixelManipulator(false);
					return false;
				}
			}

			destM.UnlockPixels();
			outImage.ClosePixelManipulator(false);

			srcM.UnlockPixels();
			srcImage.ClosePixelManipulator(false);

			return true;
		}

		/// <summary>
		/// Applies the method to convert the specified gray 16 bit image to Bgr24.
		/// </summary>
		/// <param name="srcImage">Gray 16 bit image that must be converted.</param>
		/// <param name="outImage">Image that must be saved as result.</param>
		/// <returns>
		/// <b>True</b> - conversion is completed;
		/// <b>false</b> - conversion is stopped.
		/// </returns>
		private bool ProcessIndexed16(VintasoftImage srcImage, VintasoftImage outImage)
		{
			int width = srcImage.Width;
			int height = srcImage.Height;

			Rectangle rect = new Rectangle(0, 0, width, height);

			PixelManipulator srcM = srcImage.GetPixelManipulator();
			srcM.LockBitmapPixels(rect, BitmapLockMode.Read, PixelFormat.Gray16);

			// A Gray16 row holds 2 bytes per pixel, stored little-endian (low byte first).
			byte[] srcRow = new byte[Math.Abs(srcM.Stride)];

			PixelManipulator destM = outImage.GetPixelManipulator();
			destM.LockBitmapPixels(rect, BitmapLockMode.Write, PixelFormat.Bgr24);

			byte[] destRow = new byte[Math.Abs(destM.Stride)];

			int srcCol = 0;
			int destCol = 0;

			if (!RaiseProgress(10, true))
			{
				destM.UnlockPixels();
				outImage.ClosePixelManipulator(false);

				srcM.UnlockPixels();
				srcImage.ClosePixelManipulator(false);
				return false;
			}

			float percent = 90 / (float)height;
			float percentDone = 10;

			for (int y = 0; y < height; y++)
			{
				srcM.ReadRowData(y, srcRow);
				srcCol = 0;
				destCol = 0;

				for (int x = 0; x < width; x++)
				{
					// convert from 16 bit to 8 bit
					byte r = ColorBase.LinearConvert16BitTo8Bit((ushort)((srcRow[srcCol]) | (srcRow[srcCol + 1] << 8)));
					destRow[destCol] = r;
					destRow[destCol + 1] = r;
					destRow[destCol + 2] = r;

					destCol += 3;
					srcCol += 2;
				}

				destM.WriteRowData(y, destRow);

				percentDone += percent;
				if (!RaiseProgress(percentDone, true))
				{
					destM.UnlockPixels();
					outImage.ClosePixelManipulator(false);

					srcM.UnlockPixels();
					srcImage.ClosePixelManipulator(false);
					return false;
				}
			}

			destM.UnlockPixels();
			outImage.ClosePixelManipulator(false);

			srcM.UnlockPixels();
			srcImage.ClosePixelManipulator(false);

			return true;
		}

		/// <summary>
		/// Applies the method to convert the specified Bgr555 or Bgr565 image to Bgr24.
		/// </summary>
		/// <param name="srcImage">Bgr555 or Bgr565 image that must be converted.</param>
		/// <param name="outImage">Image that must be saved as result.</param>
		/// <returns>
		/// <b>True</b> - conversion is completed;
		/// <b>false</b> - conversion is stopped.
		/// </returns>
		private bool ProcessBgr(VintasoftImage srcImage, VintasoftImage outImage)
		{
			// create layout of 16 bit pixel
			Rgb16Layout layout = new Rgb16Layout(srcImage.PixelFormat);

			int width = srcImage.Width;
			int height = srcImage.Height;

			Rectangle rect = new Rectangle(0, 0, width, height);

			PixelManipulator srcM = srcImage.GetPixelManipulator();
			srcM.LockPixelsForSerialAccess(rect, BitmapLockMode.Read, srcImage.PixelFormat);
			byte[] srcPixels = srcM.SerialBuffer;

			PixelManipulator destM = outImage.GetPixelManipulator();
			destM.LockPixelsForSerialAccess(rect, BitmapLockMode.Write, outImage.PixelFormat);
			byte[] destPixels = destM.SerialBuffer;

			if (!RaiseProgress(10, true))
			{
				destM.UnlockPixels();
				outImage.ClosePixelManipulator(false);

				srcM.UnlockPixels();
				srcImage.ClosePixelManipulator(false);
				return false;
			}

			int i = 0;
			int k = 0;
			float percent = 90 / (float)height;
			float percentDone = 10;
			// Packed 16-bit colour uses 2 bytes per pixel, so rowLength is the count of meaningful
			// bytes in the row, not including stride padding.
			int rowLength = width * 2;

			// Rows are pulled until the manipulator runs out, so the loop does not depend on a row
			// counter.
			while (srcM.TryReadRowAndMoveToNext())
			{
				i = 0;
				k = 0;

				while (k < rowLength)
				{
					// Pixels are little-endian. Blue is always the low 5 bits; green is 5 or 6
					// bits depending on the layout, and red sits above it.
					int rgb16 = srcPixels[k] | (srcPixels[k + 1] << 8);
					int b = rgb16 & 31;
					int g = (rgb16 >> 5) & layout.GreenMask;
					int r = (rgb16 >> layout.GreenShift) & 31;
					// Each channel is widened to 8 bits. For example, a 5-bit value of 31 becomes
					// 255, so full intensity is preserved.
					b = GeometryHelper.ExpandFiveBitTo8(b);
					g = GeometryHelper.ScaleBits(g, layout.GreenBits, 8);
					r = GeometryHelper.ExpandFiveBitTo8(r);
					destPixels[i] = (byte)b;
					destPixels[i + 1] = (byte)g;
					destPixels[i + 2] = (byte)r;

					k += 2;
					i += 3;
				}


				destM.WriteRowAndMoveToNext();
				percentDone += percent;
				if (!RaiseProgress(percentDone, true))
				{
					destM.UnlockPixels();
					outImage.ClosePixelManipulator(false);

					srcM.UnlockPixels();
					srcImage.ClosePixelManipulator(false);
					return false;
				}
			}

			destM.UnlockPixels();
			outImage.ClosePixelManipulator(false);

			srcM.UnlockPixels();
			srcImage.ClosePixelManipulator(false);
			return true;
		}

		/// <summary>
		/// Applies the method to convert the specified Bgr24, Bgr32 or Bgra32 image to Bgr24.
		/// </summary>
		/// <param name="srcImage">Image that must be converted.</param>
		/// <param name="outImage">Image that must be saved as result.</param>
		/// <returns>
		/// <b>True</b> - conversion is completed;
		/// <b>false</b> - conversion is stopped.
		/// </returns>
		private bool ProcessBgr24(VintasoftImage srcImage, VintasoftImage outImage)
		{
			// pixel format in which the source rows are read
			PixelFormat readPixelFormat;

			// bytes per pixel in the read rows
			int srcBytesPerPixel;

			// The source is read as Bgr24 or Bgra32, so the copy loop only has to skip over the
			// optional fourth byte.
			switch (srcImage.PixelFormat)
			{
				case PixelFormat.Bgr24:
				case PixelFormat.Bgr48:
					readPixelFormat = PixelFormat.Bgr24;
					srcBytesPerPixel = 3;
					break;

				case PixelFormat.Bgr32:
				case PixelFormat.Bgra32:
				case PixelFormat.Bgra64:
					readPixelFormat = PixelFormat.Bgra32;
					srcBytesPerPixel = 4;
					break;

				default:
					throw new ImageProcessingException(RestartState.InputImagePixelFormatMismatch, Name, srcImage.PixelFormat);
			}

			int width = srcImage.Width;
			int height = srcImage.Height;

			// converter of the source rows to the output rows
			using (PixelRegionConverter psrc = new PixelRegionConverter(
				new Rectangle(0, 0, width, height),
				srcImage,
				readPixelFormat, outImage, PixelFormat.Bgr24))
			{
				byte[] srcRow = psrc.GetSourceRow();
				byte[] outputRow = psrc.GetOutputRow();
				// w is the output row length in bytes. The loop stops on the output index because
				// the source step can be 3 or 4.
				int w = width * 3;

				// Both branches do the same copy. Keeping the no-progress loop separate avoids a
				// per-row progress call.
				if (IsProgressChangedHandled())
				{
					// Returning from inside the using block still disposes the converter, which
					// releases both images.
					if (!RaiseProgress(10, true))
					{
						return false;
					}

					float percent = 90 / (float)height;
					float percentDone = 10;

					// for each row
					do
					{
						// index in source row
						int index1 = 0;

						// index in output row
						int index2 = 0;

						while (index2 < w)
						{
							// copy B, G and R values
							outputRow[index2] = srcRow[index1];
							outputRow[index2 + 1] = srcRow[index1 + 1];
							outputRow[index2 + 2] = srcRow[index1 + 2];

							// shift index2 to next pixel
							index2 += 3;

							// shift index1 to next pixel
							index1 += srcBytesPerPixel;
						}

						percentDone += percent;
						if (!RaiseProgress(percentDone, true))
						{
							return false;
						}
					} while (psrc.TryReadRow());
				}
				// if progress must not be raised
				else
				{
					// for each row
					do
					{
						// index in source row
						int index1 = 0;

						// index in output row
						int index2 = 0;

						while (index2 < w)
						{
							// copy B, G and R values
							outputRow[index2] = srcRow[index1];
							outputRow[index2 + 1] = srcRow[index1 + 1];
							outputRow[index2 + 2] = srcRow[index1 + 2];

							// shift index2 to next pixel
							index2 += 3;

							// shift index1 to next pixel
							index1 += srcBytesPerPixel;
						}
					} while (psrc.TryReadRow());
				}
			}

			return true;
		}

		/// <summary>
		/// Applies the method to convert the specified Bgr48 or Bgra64 image to Bgr24.
		/// </summary>
		/// <param name="srcImage">Bgr48 or Bgra64 image that must be converted.</param>
		/// <param name="outImage">Image that must be saved as result.</param>
		/// <returns>
		/// <b>True</b> - conversion is completed;
		/// <b>false</b> - conversion is stopped.
		/// </returns>
		private bool ProcessBgr16(VintasoftImage srcImage, VintasoftImage outImage)
		{
			// get the source image pixel format
			PixelFormat srcPixelFormat = srcImage.PixelFormat;

			// output image pixel format
			PixelFormat outPixelFormat;

			// source image bytes per pixel value
			int srcBytesPerPixel;

			switch (srcPixelFormat)
			{
				// The source is read in its own 16-bit format. Bgra64 has 8 bytes per pixel, and
				// its alpha channel is skipped after B, G and R.
				case PixelFormat.Bgr48:
					outPixelFormat = PixelFormat.Bgr48;
					srcBytesPerPixel = 6;
					break;

				case PixelFormat.Bgra64:
					outPixelFormat = PixelFormat.Bgra64;
					srcBytesPerPixel = 8;
					break;

				default:
					throw new ImageProcessingException(RestartState.InputImagePixelFormatMismatch, Name, srcImage.PixelFormat);
			}

			int width = srcImage.Width;
			int height = srcImage.Height;


			// converter of the source rows to the output rows
			using (PixelRegionConverter psrc = new PixelRegionConverter(
				new Rectangle(0, 0, width, height),
				srcImage,
				outPixelFormat, outImage, PixelFormat.Bgr24))
			{
				byte[] srcRow = psrc.GetSourceRow();
				byte[] outputRow = psrc.GetOutputRow();
				int w = width * 3;

				if (IsProgressChangedHandled())
				{
					if (!RaiseProgress(10, true))
					{
						return false;
					}

					float percent = 90 / (float)height;
					float percentDone = 10;

					// for each row
					do
					{
						// index in source row
						int index1 = 0;

						// index in output row
						int index2 = 0;

						while (index2 < w)
						{
							// convert from 16 bit to 8 bit per channel
							outputRow[index2] = ColorBase.LinearConvert16BitTo8Bit(srcRow[index1] | (srcRow[index1 + 1] << 8));
							outputRow[index2 + 1] = ColorBase.LinearConvert16BitTo8Bit(srcRow[index1 + 2] | (srcRow[index1 + 3] << 8));
							outputRow[index2 + 2] = ColorBase.LinearConvert16BitTo8Bit(srcRow[index1 + 4] | (srcRow[index1 + 5] << 8));

							// shift index2 to next pixel
							index2 += 3;

							// shift index1 to next pixel
							index1 += srcBytesPerPixel;
						}

						percentDone += percent;
						if (!RaiseProgress(percentDone, true))
						{
							return false;
						}
					} while (psrc.TryReadRow());
				}
				// if progress must not be raised
				else
				{
					// for each row
					do
					{
						// index in source row
						int index1 = 0;

						// index in output row
						int index2 = 0;

						while (index2 < w)
						{
							// convert from 16 bit to 8 bit per channel
							outputRow[index2] = ColorBase.LinearConvert16BitTo8Bit(srcRow[index1] | (srcRow[index1 + 1] << 8));
							outputRow[index2 + 1] = ColorBase.LinearConvert16BitTo8Bit(srcRow[index1 + 2] | (srcRow[index1 + 3] << 8));
							outputRow[index2 + 2] = ColorBase.LinearConvert16BitTo8Bit(srcRow[index1 + 4] | (srcRow[index1 + 5] << 8));

							// shift index2 to next pixel
							index2 += 3;

							// shift index1 to next pixel
							index1 += srcBytesPerPixel;
						}
					} while (psrc.TryReadRow());
				}
			}

			return true;
		}

#endregion
	}
}
