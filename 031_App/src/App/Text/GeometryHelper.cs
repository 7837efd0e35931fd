using System.Drawing;

namespace App.Text
{
    /// <summary>
    /// Geometry helpers of the annotation appearances.
    /// </summary>
    internal static partial class GeometryHelper
    {
        /// <summary>
        /// Moves points by an offset, in place.
        /// </summary>
        internal static void TranslatePoints(PointF[] points, float dx, float dy)
        {
            for (int i = 0; i < points.Length; i++)
                points[i] = new PointF(points[i].X + dx, points[i].Y + dy);
        }

        /// <summary>
        /// Returns the rectangle that two corner points span.
        /// </summary>
        internal static RectangleF CreateRectangle(PointF point1, PointF point2)
        {
            return RectangleF.FromLTRB(
                System.Math.Min(point1.X, point2.X), System.Math.Min(point1.Y, point2.Y),
                System.Math.Max(point1.X, point2.X), System.Math.Max(point1.Y, point2.Y));
        }
    }
}
