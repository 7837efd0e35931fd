using System;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Runtime.InteropServices;

using ColorConversion;

namespace Vintasoft.Imaging.ImageProcessing
{
	/// <summary>
	/// Resizes the image: its pixels are resampled to the new width and height.
	/// </summary>
	public class ResizeCommand : ProcessingCommandBase
	{
		#region Fields

		int _imageWidth = 100;

		int _imageHeight = 100;

		InterpolationMode _interpolationMode = InterpolationMode.HighQualityBicubic;

		#endregion


		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ResizeCommand"/> class.
		/// </summary>
		public ResizeCommand()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ResizeCommand"/> class.
		/// </summary>
		/// <param name="width">Width of the resized image.</param>
		/// <param name="height">Height of the resized image.</param>
		public ResizeCommand(int width, int height)
		{
			Width = width;
			Height = height;
		}

		#endregion


		#region Properties

		/// <summary>
		/// Gets the name of processing command.
		/// </summary>
		public override string Name
		{
			get
			{
				return StringTable.GetCommandName();
			}
		}

		/// <summary>
		/// Gets or sets the width of the resized image (1..65535).
		/// </summary>
		public int Width
		{
			get
			{
				return _imageWidth;
			}
			set
			{
				if (value <= 0 || value > 65535)
					throw new ImageProcessingException(string.Format(CultureInfo.InvariantCulture,
						StringTable.GetParameterRangeMessage(), Name, StringTable.GetWidthParameterDescription()));
				_imageWidth = value;
			}
		}

		/// <summary>
		/// Gets or sets the height of the resized image (1..65535).
		/// </summary>
		public int Height
		{
			get
			{
				return _imageHeight;
			}
			set
			{
				if (value <= 0 || value > 65535)
					throw new ImageProcessingException(string.Format(CultureInfo.InvariantCulture,
						StringTable.GetParameterRangeMessage(), Name, StringTable.GetHeightParameterDescription()));
				_imageHeight = value;
			}
		}

		/// <summary>
		/// Gets or sets the interpolation mode: nearest neighbor takes the nearest pixel, any other
		/// mode interpolates linearly between the four nearest pixels.
		/// </summary>
		public InterpolationMode InterpolationMode
		{
			get
			{
				return _interpolationMode;
			}
			set
			{
				_interpolationMode = value;
			}
		}

		#endregion


		#region Methods

		/// <summary>
		/// Gets the pixels format of an output image by the pixels format of an input image.
		/// </summary>
		public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
		{
			return IsPixelFormatSupported(inputPixelFormat) ? inputPixelFormat : PixelFormat.Undefined;
		}

		/// <summary>
		/// Creates a copy of this command.
		/// </summary>
		public override object Clone()
		{
			ResizeCommand clone = new ResizeCommand();
			CopyTo(clone);
			return clone;
		}

		/// <summary>
		/// Copies the parameters of this processing command to the specified processing command.
		/// </summary>
		public override void CopyTo(ProcessingCommandBase command)
		{
			base.CopyTo(command);
			ResizeCommand clone = (ResizeCommand)command;
			clone.Width = Width;
			clone.Height = Height;
			clone.InterpolationMode = InterpolationMode;
		}

		/// <summary>
		/// Processes the specified image in-place.
		/// </summary>
		protected override bool ProcessImageInPlace(VintasoftImage image)
		{
			if (image.Width == Width && image.Height == Height)
				return false;
			VintasoftBitmap source = image.GetVintasoftBitmap();
			VintasoftBitmap result = VintasoftBitmap.Create(Width, Height, source.Resolution, source.PixelFormat, source.Palette.Clone());
			if (!Resample(source, result))
			{
				result.Dispose();
				return false;
			}
			image.SetImage(result);
			return true;
		}

		/// <summary>
		/// Resamples the pixels of source into result; returns false when the processing is canceled.
		/// </summary>
		bool Resample(VintasoftBitmap source, VintasoftBitmap result)
		{
			PixelFormat pixelFormat = source.PixelFormat;
			int bitsPerPixel = VintasoftBitmap.GetBitsPerPixel(pixelFormat);
			// indexed and packed formats keep their pixel values: nearest pixel only
			bool nearest = _interpolationMode == InterpolationMode.NearestNeighbor || bitsPerPixel < 8 ||
				pixelFormat == PixelFormat.Indexed8 || pixelFormat == PixelFormat.Bgr555 || pixelFormat == PixelFormat.Bgr565;
			bool wideChannels = pixelFormat == PixelFormat.Gray16 || pixelFormat == PixelFormat.Bgr48 || pixelFormat == PixelFormat.Bgra64;
			int srcWidth = source.Width;
			int srcHeight = source.Height;
			byte[] srcData = new byte[Math.Abs(source.Stride) * srcHeight];
			byte[] dstData = new byte[Math.Abs(result.Stride) * result.Height];
			int srcStride = Math.Abs(source.Stride);
			int dstStride = Math.Abs(result.Stride);
			lock (source)
			{
				IntPtr pixels = source.LockPixels();
				for (int y = 0; y < srcHeight; y++)
					Marshal.Copy(new IntPtr(pixels.ToInt64() + (long)y * source.Stride), srcData, y * srcStride, srcStride);
				source.ReleasePixels();
			}

			float scaleX = (float)srcWidth / Width;
			float scaleY = (float)srcHeight / Height;
			int bytesPerPixel = bitsPerPixel / 8;
			for (int y = 0; y < Height; y++)
			{
				if (!RaiseProgress(y * 100f / Height, true))
					return false;
				float sy = (y + 0.5f) * scaleY - 0.5f;
				int dstRow = y * dstStride;
				if (nearest)
				{
					int srcRow = Math.Min(srcHeight - 1, (int)((y + 0.5f) * scaleY)) * srcStride;
					for (int x = 0; x < Width; x++)
					{
						int sx = Math.Min(srcWidth - 1, (int)((x + 0.5f) * scaleX));
						if (bitsPerPixel < 8)
						{
							int pixelsPerByte = 8 / bitsPerPixel;
							int mask = (1 << bitsPerPixel) - 1;
							int srcShift = 8 - bitsPerPixel * (sx % pixelsPerByte + 1);
							int value = (srcData[srcRow + sx / pixelsPerByte] >> srcShift) & mask;
							int dstShift = 8 - bitsPerPixel * (x % pixelsPerByte + 1);
							dstData[dstRow + x / pixelsPerByte] |= (byte)(value << dstShift);
						}
						else
						{
							Buffer.BlockCopy(srcData, srcRow + sx * bytesPerPixel, dstData, dstRow + x * bytesPerPixel, bytesPerPixel);
						}
					}
					continue;
				}
				int y0 = Math.Max(0, Math.Min(srcHeight - 1, (int)Math.Floor(sy)));
				int y1 = Math.Min(srcHeight - 1, y0 + 1);
				float fy = Math.Max(0f, Math.Min(1f, sy - y0));
				for (int x = 0; x < Width; x++)
				{
					float sx = (x + 0.5f) * scaleX - 0.5f;
					int x0 = Math.Max(0, Math.Min(srcWidth - 1, (int)Math.Floor(sx)));
					int x1 = Math.Min(srcWidth - 1, x0 + 1);
					float fx = Math.Max(0f, Math.Min(1f, sx - x0));
					if (wideChannels)
					{
						for (int c = 0; c < bytesPerPixel; c += 2)
						{
							float v = Lerp(
								Lerp(ReadUInt16(srcData, y0 * srcStride + x0 * bytesPerPixel + c), ReadUInt16(srcData, y0 * srcStride + x1 * bytesPerPixel + c), fx),
								Lerp(ReadUInt16(srcData, y1 * srcStride + x0 * bytesPerPixel + c), ReadUInt16(srcData, y1 * srcStride + x1 * bytesPerPixel + c), fx), fy);
							int value = (int)(v + 0.5f);
							dstData[dstRow + x * bytesPerPixel + c] = (byte)value;
							dstData[dstRow + x * bytesPerPixel + c + 1] = (byte)(value >> 8);
						}
					}
					else
					{
						for (int c = 0; c < bytesPerPixel; c++)
						{
							float v = Lerp(
								Lerp(srcData[y0 * srcStride + x0 * bytesPerPixel + c], srcData[y0 * srcStride + x1 * bytesPerPixel + c], fx),
								Lerp(srcData[y1 * srcStride + x0 * bytesPerPixel + c], srcData[y1 * srcStride + x1 * bytesPerPixel + c], fx), fy);
							dstData[dstRow + x * bytesPerPixel + c] = (byte)(v + 0.5f);
						}
					}
				}
			}

			IntPtr resultPixels = result.LockPixels();
			for (int y = 0; y < result.Height; y++)
				Marshal.Copy(dstData, y * dstStride, new IntPtr(resultPixels.ToInt64() + (long)y * result.Stride), dstStride);
			result.ReleasePixels();
			return true;
		}

		static float Lerp(float a, float b, float t)
		{
			return a + (b - a) * t;
		}

		static int ReadUInt16(byte[] data, int offset)
		{
			return data[offset] | (data[offset + 1] << 8);
		}

		#endregion
	}
}
