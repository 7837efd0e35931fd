using System.Drawing;
using System.Drawing.Drawing2D;
using Vintasoft.Imaging;

namespace ColorConversion
{
	internal partial class StatusCodes
	{
		/// <summary>
		/// Draws a rectangle of a bitmap into a rectangle of a graphics with specified interpolation mode.
		/// </summary>
		internal static void DrawTo(Graphics graphics, VintasoftBitmap bitmap, Rectangle sourceRect, Rectangle destRect, InterpolationMode interpolationMode)
		{
			InterpolationMode previousMode = graphics.InterpolationMode;
			graphics.InterpolationMode = interpolationMode;
			// The whole bitmap is drawn where the source rectangle maps to, clipped to destRect: Mono's print surface
			// takes the destination of the overload with a source rectangle in points, whatever the page unit.
			float scaleX = (float)destRect.Width / sourceRect.Width, scaleY = (float)destRect.Height / sourceRect.Height;
			Region clip = graphics.Clip;
			graphics.SetClip(destRect, CombineMode.Intersect);
			using (Bitmap gdiBitmap = GdiBitmapAdapter.CopyToBitmap(bitmap, false))
				graphics.DrawImage(gdiBitmap, destRect.X - sourceRect.X * scaleX, destRect.Y - sourceRect.Y * scaleY, gdiBitmap.Width * scaleX, gdiBitmap.Height * scaleY);
			graphics.Clip = clip;
			graphics.InterpolationMode = previousMode;
		}
	}
}
