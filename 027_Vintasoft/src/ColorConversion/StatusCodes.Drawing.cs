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
			using (Bitmap gdiBitmap = GdiBitmapAdapter.CopyToBitmap(bitmap, false))
				graphics.DrawImage(gdiBitmap, destRect, sourceRect, GraphicsUnit.Pixel);
			graphics.InterpolationMode = previousMode;
		}
	}
}
