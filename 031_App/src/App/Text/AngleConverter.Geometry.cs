using System;
using System.Drawing;

namespace App.Text
{
    /// <summary>
    /// Geometry helpers (the part the page rendering calls).
    /// </summary>
    internal static partial class AngleConverter
    {
        /// <summary>
        /// Returns the bounding rectangle of the points.
        /// </summary>
        internal static RectangleF GetBoundingRectangle(PointF[] points)
        {
            float minX = points[0].X, minY = points[0].Y, maxX = minX, maxY = minY;
            for (int i = 1; i < points.Length; i++)
            {
                minX = Math.Min(minX, points[i].X);
                minY = Math.Min(minY, points[i].Y);
                maxX = Math.Max(maxX, points[i].X);
                maxY = Math.Max(maxY, points[i].Y);
            }
            return new RectangleF(minX, minY, maxX - minX, maxY - minY);
        }

        /// <summary>
        /// Rounds a size in pixels to a whole number of pixels.
        /// </summary>
        internal static int RoundToPixels(float value)
        {
            return (int)Math.Round(value);
        }
    }
}
