using System;
using System.Drawing;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Utils;

namespace AnnotationSupport
{
    internal static partial class GeometryUtils
    {
        /// <summary>
        /// Returns the distance from <paramref name="point"/> to the segment from <paramref name="pt1"/> to
        /// <paramref name="pt2"/> (to its nearer end where the foot of the perpendicular is outside the segment).
        /// </summary>
        internal static float GetDistanceFromPointToLine(PointF pt1, PointF pt2, PointF point)
        {
            double dx = pt2.X - pt1.X;
            double dy = pt2.Y - pt1.Y;
            double lengthSquared = dx * dx + dy * dy;
            double t = lengthSquared == 0 ? 0 : ((point.X - pt1.X) * dx + (point.Y - pt1.Y) * dy) / lengthSquared;
            t = Math.Max(0, Math.Min(1, t));
            double x = pt1.X + t * dx - point.X;
            double y = pt1.Y + t * dy - point.Y;
            return (float)Math.Sqrt(x * x + y * y);
        }

        /// <summary>
        /// Converts a rectangle from 96 dpi to the given resolution (the inverse of <see cref="ConvertRectangleTo96Dpi"/>).
        /// </summary>
        internal static RectangleF ConvertImageRectangle(RectangleF rect, Resolution resolution)
        {
            float scaleX = resolution.Horizontal / 96;
            float scaleY = resolution.Vertical / 96;
            return new RectangleF(rect.X * scaleX, rect.Y * scaleY, rect.Width * scaleX, rect.Height * scaleY);
        }
    }
}
