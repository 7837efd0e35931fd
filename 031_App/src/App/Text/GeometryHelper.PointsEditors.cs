using System;
using System.Drawing;

namespace App.Text
{
    /// <summary>
    /// Geometry helpers of the points editors (free text callout lines).
    /// </summary>
    internal static partial class GeometryHelper
    {
        /// <summary>
        /// Moves points by an offset, in place.
        /// </summary>
        internal static void TranslatePoints(PointF[] points, PointF offset)
        {
            TranslatePoints(points, offset.X, offset.Y);
        }

        /// <summary>
        /// Returns the point of the border of a rectangle nearest to a point.
        /// </summary>
        internal static PointF GetNearestBorderPoint(RectangleF rect, PointF point)
        {
            float x = Math.Min(Math.Max(point.X, rect.Left), rect.Right);
            float y = Math.Min(Math.Max(point.Y, rect.Top), rect.Bottom);
            if (x > rect.Left && x < rect.Right && y > rect.Top && y < rect.Bottom)
            {
                // a point inside goes to the nearest side
                float left = x - rect.Left, right = rect.Right - x, top = y - rect.Top, bottom = rect.Bottom - y;
                float nearest = Math.Min(Math.Min(left, right), Math.Min(top, bottom));
                if (nearest == left)
                    x = rect.Left;
                else if (nearest == right)
                    x = rect.Right;
                else if (nearest == top)
                    y = rect.Top;
                else
                    y = rect.Bottom;
            }
            return new PointF(x, y);
        }

        /// <summary>
        /// Returns the rectangle that the centre of a rectangle and a point span.
        /// </summary>
        internal static RectangleF CreateRectangleFromCenter(RectangleF rect, PointF point)
        {
            return CreateRectangle(new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height / 2), point);
        }
    }
}
