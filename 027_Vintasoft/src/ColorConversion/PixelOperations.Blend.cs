using System;
using System.Drawing;
using System.Runtime.InteropServices;

using Vintasoft.Imaging;

namespace ColorConversion
{
	internal partial class PixelOperations
	{
		/// <summary>
		/// Draws the source rectangle of one bitmap onto another bitmap of the same pixel format at
		/// destPoint. With transparency, source pixels of alpha 0 (Bgra32) or of the transparent
		/// colour (Bgr24/Bgr32, when hasTransparentColor) or of the transparent palette index
		/// (indexed formats) keep the destination pixel, and Bgra32 pixels are mixed by their alpha;
		/// without it the pixels are copied.
		/// </summary>
		/// <returns><b>false</b> if the progress handler cancelled the operation.</returns>
		internal static bool Blend(VintasoftBitmap source, Rectangle sourceRect, VintasoftBitmap dest, Point destPoint,
			bool transparency, bool hasTransparentColor, int transparentColor, int transparentColorIndex,
			EventHandler<ProgressEventArgs> progressHandler)
		{
			// clip the rectangle to both bitmaps
			sourceRect.Intersect(new Rectangle(0, 0, source.Width, source.Height));
			if (destPoint.X < 0)
			{
				sourceRect.X -= destPoint.X;
				sourceRect.Width += destPoint.X;
				destPoint.X = 0;
			}
			if (destPoint.Y < 0)
			{
				sourceRect.Y -= destPoint.Y;
				sourceRect.Height += destPoint.Y;
				destPoint.Y = 0;
			}
			sourceRect.Width = Math.Min(sourceRect.Width, dest.Width - destPoint.X);
			sourceRect.Height = Math.Min(sourceRect.Height, dest.Height - destPoint.Y);
			if (sourceRect.Width <= 0 || sourceRect.Height <= 0)
				return true;

			int bitsPerPixel = VintasoftBitmap.GetBitsPerPixel(source.PixelFormat);
			int rowCount = sourceRect.Height;
			float progressStep = 100f / rowCount;
			bool result = true;
			lock (source)
			{
				long sourceScan0 = source.LockPixels().ToInt64();
				long destScan0 = dest.LockPixels().ToInt64();
				try
				{
					if (bitsPerPixel < 8)
					{
						result = CopyBits(sourceScan0, source.Stride, sourceRect, destScan0, dest.Stride, destPoint, bitsPerPixel,
							transparency ? transparentColorIndex : -1, progressHandler, progressStep);
					}
					else
					{
						int bytesPerPixel = bitsPerPixel / 8;
						int rowLength = sourceRect.Width * bytesPerPixel;
						long sourceAddress = sourceScan0 + (long)sourceRect.Y * source.Stride + (long)sourceRect.X * bytesPerPixel;
						long destAddress = destScan0 + (long)destPoint.Y * dest.Stride + (long)destPoint.X * bytesPerPixel;
						byte[] sourceRow = new byte[rowLength];
						if (transparency && source.PixelFormat == Vintasoft.Imaging.PixelFormat.Bgra32)
							result = BlendRows(sourceRow, rowCount, rowLength, sourceAddress, destAddress, source.Stride, dest.Stride, progressHandler, 0f, 0f, progressStep);
						else if (transparency && hasTransparentColor && source.PixelFormat == Vintasoft.Imaging.PixelFormat.Bgr24)
							result = BlendRows(sourceRow, rowCount, rowLength, sourceAddress, destAddress, source.Stride, dest.Stride, transparentColor, progressHandler, 0f, 0f, progressStep);
						else
						{
							int keyValue = -1;
							if (transparency && hasTransparentColor && source.PixelFormat == Vintasoft.Imaging.PixelFormat.Bgr32)
								keyValue = transparentColor & 0xFFFFFF;
							else if (transparency && bitsPerPixel == 8 && transparentColorIndex >= 0)
								keyValue = transparentColorIndex;
							result = CopyRows(sourceRow, rowCount, rowLength, bytesPerPixel, sourceAddress, destAddress, source.Stride, dest.Stride, keyValue, progressHandler, progressStep);
						}
					}
				}
				finally
				{
					dest.ReleasePixels();
					source.ReleasePixels();
				}
			}
			return result;
		}

		/// <summary>
		/// Copies rows of whole-byte pixels; a pixel equal to keyValue (an 8-bit index or a Bgr32
		/// colour 0xRRGGBB; -1 for none) keeps the destination pixel.
		/// </summary>
		private static bool CopyRows(byte[] sourceRow, int rowCount, int rowLength, int bytesPerPixel, long sourceAddress, long destAddress,
			int sourceStride, int destStride, int keyValue, EventHandler<ProgressEventArgs> progressHandler, float progressStep)
		{
			byte[] destRow = keyValue == -1 ? null : new byte[rowLength];
			float progress = 0f;
			float lastReportedProgress = 0f;
			for (int i = 0; i < rowCount; i++)
			{
				Marshal.Copy(new IntPtr(sourceAddress), sourceRow, 0, rowLength);
				if (destRow != null)
				{
					Marshal.Copy(new IntPtr(destAddress), destRow, 0, rowLength);
					for (int j = 0; j < rowLength; j += bytesPerPixel)
					{
						int value = bytesPerPixel == 1 ? sourceRow[j] : (sourceRow[j + 2] << 16) | (sourceRow[j + 1] << 8) | sourceRow[j];
						if (value == keyValue)
							Buffer.BlockCopy(destRow, j, sourceRow, j, bytesPerPixel);
					}
				}
				Marshal.Copy(sourceRow, 0, new IntPtr(destAddress), rowLength);
				sourceAddress += sourceStride;
				destAddress += destStride;
				progress += progressStep;
				if (!ReportProgress(progressHandler, progress, ref lastReportedProgress))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Copies pixels of 1 or 4 bits; a pixel equal to keyIndex (-1 for none) keeps the
		/// destination pixel.
		/// </summary>
		private static bool CopyBits(long sourceScan0, int sourceStride, Rectangle sourceRect, long destScan0, int destStride, Point destPoint,
			int bitsPerPixel, int keyIndex, EventHandler<ProgressEventArgs> progressHandler, float progressStep)
		{
			int mask = (1 << bitsPerPixel) - 1;
			int pixelsPerByte = 8 / bitsPerPixel;
			int sourceRowLength = Math.Abs(sourceStride);
			int destRowLength = Math.Abs(destStride);
			byte[] sourceRow = new byte[sourceRowLength];
			byte[] destRow = new byte[destRowLength];
			float progress = 0f;
			float lastReportedProgress = 0f;
			for (int i = 0; i < sourceRect.Height; i++)
			{
				IntPtr sourceAddress = new IntPtr(sourceScan0 + (long)(sourceRect.Y + i) * sourceStride);
				IntPtr destAddress = new IntPtr(destScan0 + (long)(destPoint.Y + i) * destStride);
				Marshal.Copy(sourceAddress, sourceRow, 0, sourceRowLength);
				Marshal.Copy(destAddress, destRow, 0, destRowLength);
				for (int x = 0; x < sourceRect.Width; x++)
				{
					int sx = sourceRect.X + x;
					int value = (sourceRow[sx / pixelsPerByte] >> (8 - bitsPerPixel * (sx % pixelsPerByte + 1))) & mask;
					if (value == keyIndex)
						continue;
					int dx = destPoint.X + x;
					int shift = 8 - bitsPerPixel * (dx % pixelsPerByte + 1);
					destRow[dx / pixelsPerByte] = (byte)((destRow[dx / pixelsPerByte] & ~(mask << shift)) | (value << shift));
				}
				Marshal.Copy(destRow, 0, destAddress, destRowLength);
				progress += progressStep;
				if (!ReportProgress(progressHandler, progress, ref lastReportedProgress))
					return false;
			}
			return true;
		}

		private static bool ReportProgress(EventHandler<ProgressEventArgs> progressHandler, float progress, ref float lastReportedProgress)
		{
			if (progressHandler == null || progress - lastReportedProgress <= 1f)
				return true;
			lastReportedProgress = progress;
			ProgressEventArgs progressEventArgs = new ProgressEventArgs((int)Math.Round((double)progress), true);
			progressHandler(null, progressEventArgs);
			return !(progressEventArgs.CanCancel && progressEventArgs.Cancel);
		}

		/// <summary>
		/// Mixes a source channel into a destination channel by the source alpha.
		/// </summary>
		private static byte BlendChannel(byte dest, byte source, byte alpha)
		{
			return (byte)((source * alpha + dest * (MaxByteValue - alpha)) / MaxByteValue);
		}
	}
}
