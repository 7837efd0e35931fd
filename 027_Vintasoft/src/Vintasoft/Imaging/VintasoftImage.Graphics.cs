using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using ColorConversion;

namespace Vintasoft.Imaging
{
    public partial class VintasoftImage
    {

        /// <summary>
        /// The GDI+ copy of the image that the open graphics draws on.
        /// </summary>
        Bitmap _graphicsBitmap;

        /// <summary>
        /// The graphics opened by <see cref="OpenGraphics(bool)"/>.
        /// </summary>
        Graphics _graphics;

        /// <summary>
        /// Opens a <see cref="Graphics"/> that draws on the image, with high quality settings.
        /// </summary>
        public Graphics OpenGraphics()
        {
            return OpenGraphics(true);
        }

        /// <summary>
        /// Opens a <see cref="Graphics"/> that draws on the image; the drawing reaches the image
        /// when <see cref="CloseGraphics(bool)"/> is called.
        /// </summary>
        /// <param name="highQuality"><b>True</b> - the graphics starts with high quality smoothing and interpolation.</param>
        public Graphics OpenGraphics(bool highQuality)
        {
            if (_graphics != null)
                throw new InvalidOperationException();
            _graphicsBitmap = GdiBitmapAdapter.CopyToBitmap(GetVintasoftBitmap(), false);
            _graphics = Graphics.FromImage(_graphicsBitmap);
            if (highQuality)
            {
                _graphics.SmoothingMode = SmoothingMode.HighQuality;
                _graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            }
            return _graphics;
        }

        /// <summary>
        /// Closes the graphics of the image and stores the drawing in the image.
        /// </summary>
        public void CloseGraphics()
        {
            CloseGraphics(true);
        }

        /// <summary>
        /// Closes the graphics of the image.
        /// </summary>
        /// <param name="imageChanged"><b>True</b> - the drawing is stored in the image; <b>false</b> - it is dropped.</param>
        public void CloseGraphics(bool imageChanged)
        {
            if (_graphics == null)
                return;
            _graphics.Dispose();
            _graphics = null;
            Bitmap bitmap = _graphicsBitmap;
            _graphicsBitmap = null;
            if (imageChanged)
                SetImage(new GdiBitmapAdapter(bitmap, true));
            else
                bitmap.Dispose();
        }

        /// <summary>
        /// Draws the whole image into the destination rectangle.
        /// </summary>
        public void Draw(Graphics graphics, Rectangle destRect)
        {
            // without a source rectangle: Mono's print graphics place the source-rectangle overloads in points
            using (Bitmap bitmap = GetAsBitmap())
                graphics.DrawImage(bitmap, destRect);
        }

        /// <summary>
        /// Draws the source rectangle of the image into the destination rectangle.
        /// </summary>
        public void Draw(Graphics graphics, Rectangle destRect, Rectangle srcRect)
        {
            using (Bitmap bitmap = GetAsBitmap())
                graphics.DrawImage(bitmap, destRect, srcRect, GraphicsUnit.Pixel);
        }

        /// <summary>
        /// Draws the source rectangle of the image into the destination rectangle (both may have
        /// fractional coordinates).
        /// </summary>
        public void Draw(Graphics graphics, RectangleF destRect, RectangleF srcRect)
        {
            using (Bitmap bitmap = GetAsBitmap())
                graphics.DrawImage(bitmap, destRect, srcRect, GraphicsUnit.Pixel);
        }

        /// <summary>
        /// Draws the whole image into the parallelogram given by its upper-left, upper-right and
        /// lower-left corners.
        /// </summary>
        public void Draw(Graphics graphics, PointF[] destPoints)
        {
            Draw(graphics, destPoints, new Rectangle(0, 0, Width, Height));
        }

        /// <summary>
        /// Draws the source rectangle of the image into the parallelogram given by its upper-left,
        /// upper-right and lower-left corners.
        /// </summary>
        public void Draw(Graphics graphics, PointF[] destPoints, Rectangle srcRect)
        {
            using (Bitmap bitmap = GetAsBitmap())
                graphics.DrawImage(bitmap, destPoints, srcRect, GraphicsUnit.Pixel);
        }

    }
}
