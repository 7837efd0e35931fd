/*
 * Holds one detected region as linear pixel indices plus its bounding rectangle. It draws the
 * region by turning each index back into x and y with the stored row width and filling the polygon
 * those points form.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace App
{
    internal class PixelRegion : DetectedBlock
    {
        int stride;
        int[] indices;
        Rectangle rectangle;

        internal PixelRegion(
            int dibStride,
            int[] indices,
            Rectangle rectangle)
        {
            this.stride = dibStride;
            this.indices = indices;
            this.rectangle = rectangle;
        }

        internal int[] Indices
        {
            get { return this.indices; }
        }

        internal Rectangle Rectangle
        {
            get { return this.rectangle; }
        }

        internal override void Draw(Graphics g, Brush brush)
        {
            int pointsCount = indices.Length;
            Point[] points = new Point[pointsCount];
            for (int pointNum = 0; pointNum < pointsCount; pointNum++)
            {
                int index = indices[pointNum];
                // An index built as row*stride+column splits back here; e.g. index 305 with stride
                // 100 gives point (5, 3).
                points[pointNum] = new Point(index % stride, index / stride);
            }

            g.FillPolygon(brush, points);
        }
    }
}
