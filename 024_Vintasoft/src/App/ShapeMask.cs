using System;
using System.Collections.Generic;

using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

using Vintasoft.Imaging;

namespace App
{
    /// <summary>
    /// Represents binary image as DIB (Device Independent Bitmap).
    /// </summary>
    internal class ShapeMask
    {
        /// <summary>
        /// Represents binary image pixels.
        /// </summary>
        private byte[] pixels;

        /// <summary>
        /// Height of the image, in pixels.
        /// </summary>
        private int height = -1;

        /// <summary>
        /// Width of the image, in pixels.
        /// </summary>
        private int width = -1;

        /// <summary>
        /// Width of the image, in bytes.
        /// </summary>
        private int stride = -1;

        /// <summary>
        /// Brush that is used for filling shape on the image.
        /// </summary>
        private Brush white = new SolidBrush(Color.White);

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="ShapeMask"/> class.
        /// </summary>
        /// <param name="width">Width of the image, in pixels.</param>
        /// <param name="height">Height of the image, in pixels.</param>
        internal ShapeMask(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="ShapeMask"/> class.
        /// </summary>
        /// <param name="rectangle">The DIB image rectangle.</param>
        /// <param name="shapes">The detected shapes.</param>
        internal ShapeMask(Rectangle rectangle, List<DetectedBlock> shapes)
        {
            // An empty list is rejected before any bitmap is created.
            if (shapes.Count == 0)
                throw new NotSupportedException();

            int imageWidth = rectangle.Width;
            int imageHeight = rectangle.Height;
            System.Drawing.Imaging.PixelFormat pixelFormat = System.Drawing.Imaging.PixelFormat.Format24bppRgb;
            using (Bitmap imageBmp = new Bitmap(imageWidth, imageHeight, pixelFormat))
            {
                using (Graphics g = Graphics.FromImage(imageBmp))
                {
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                    // The shapes are drawn in image coordinates, so the origin is shifted so that
                    // the rectangle's top-left corner lands on bitmap pixel (0, 0).
                    g.TranslateTransform(-rectangle.X, -rectangle.Y);
                    int shapesCount = shapes.Count;
                    for (int index = 0; index < shapesCount; index++)
                        shapes[index].Draw(g, white);
                }

                // The bitmap is 24 bits per pixel, so each pixel takes three bytes and the rows
                // are padded to the stride. IsSet indexes the array by width, so it does not line
                // up with this layout.
                BitmapData bitmapData = imageBmp.LockBits(
                    new Rectangle(0, 0, imageWidth, imageHeight),
                    ImageLockMode.ReadOnly,
                    pixelFormat);
                stride = bitmapData.Stride;
                int pixelsLength = stride * imageHeight;
                pixels = new byte[pixelsLength];
                IntPtr ptr = bitmapData.Scan0;
                Marshal.Copy(ptr, pixels, 0, pixelsLength);
                imageBmp.UnlockBits(bitmapData);
            }
        }


        /// <summary>
        /// Fills the shape on binary image.
        /// </summary>
        /// <param name="shape">The shape that must be filled.</param>
        internal void AddShape(DetectedBlock shape)
        {
            // Only the width/height constructor sets these fields, so the rectangle/shapes
            // constructor cannot be used with this method.
            if (width == -1 || height == -1)
                throw new InvalidOperationException();

            RectangleF shapeBounds = shape.ToGraphicsPath().GetBounds();
            Rectangle shapeRect = GeometryMath.ToEnclosingRectangle(shapeBounds);
            Rectangle imageRect = new Rectangle(0, 0, width, height);
            // The shape is clipped to the image. An empty intersection gives a zero-sized bitmap.
            Rectangle iRect = Rectangle.Intersect(shapeRect, imageRect);
            int iWidth = iRect.Width;
            int iHeight = iRect.Height;
            using (VintasoftImage bitmap = new VintasoftImage(iWidth, iHeight, Vintasoft.Imaging.PixelFormat.Bgr24))
            {
                using (Graphics g = bitmap.OpenGraphics())
                {
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                    // Negative offsets are clamped to zero because a shape starting left of or
                    // above the image is already clipped by the intersection.
                    float dx = Math.Max(0, shapeRect.X);
                    float dy = Math.Max(0, shapeRect.Y);
                    if (dx > 0 || dy > 0)
                        g.TranslateTransform(-dx, -dy);
                    shape.Draw(g, white);
                    bitmap.CloseGraphics();
                }

                // The mask is allocated lazily at one byte per pixel with no row padding, so
                // repeated calls add shapes into the same array.
                if (pixels == null)
                    pixels = new byte[width * height];

                PixelManipulator manipulator = bitmap.OpenPixelManipulator();
                manipulator.LockPixels(new Rectangle(0, 0, iWidth, iHeight), Vintasoft.Imaging.BitmapLockMode.Read);
                int rowSize = Math.Abs(manipulator.Stride);
                byte[] rowBytes = new byte[rowSize];
                // The start is the top-left of the clipped area in the unpadded one-byte-per-pixel
                // mask. For example, width 200 and iRect (10, 5) give an offset of 5 * 200 + 10 =
                // 1010.
                int offset = iRect.Y * width + iRect.X;
                for (int y = 0; y < iHeight; y++)
                {
                    manipulator.ReadRowDataUnsafe(y, rowBytes, 0, rowSize);
                    int shifter = 0;
                    for (int x = 0; x < iWidth; x++)
                    {
                        // Only the first byte of each three-byte pixel is tested. A white fill
                        // sets all three channels to 255.
                        if (rowBytes[shifter] == 255)
                            pixels[offset + x] = 255;

                        shifter += 3;
                    }
                    offset += width;
                }
                manipulator.UnlockPixels();
                bitmap.ClosePixelManipulator(false);
            }
        }

        /// <summary>
        /// Returns a value indicating that pixel has value 255.
        /// </summary>
        /// <param name="x">The X coordinate.</param>
        /// <param name="y">The Y coordinate.</param>
        /// <returns>
        /// <b>true</b> if pixel value is 255; otherwise, <b>false</b>.
        /// </returns>
        internal bool IsSet(int x, int y)
        {
            // There is no bounds check. The coordinates must lie inside width by height, and the
            // mask must already have been filled by AddShape.
            return pixels[y * width + x] == 255;
        }

        /// <summary>
        /// Returns a value indicating that a pixel of the mask made from shapes is filled
        /// (the first byte of its three-byte pixel is 255).
        /// </summary>
        /// <param name="x">The X coordinate.</param>
        /// <param name="y">The Y coordinate.</param>
        internal bool IsMaskPixel(int x, int y)
        {
            return pixels[y * stride + x * 3] == 255;
        }

        /// <summary>
        /// Returns a value indicating that the point lies inside the shapes of the mask.
        /// </summary>
        internal bool ContainsPoint(int x, int y)
        {
            return IsMaskPixel(x, y);
        }
    }
}
