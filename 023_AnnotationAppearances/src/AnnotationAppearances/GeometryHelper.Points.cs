using System;
using System.Drawing;

namespace AnnotationAppearances
{
    internal partial class GeometryHelper
    {
        /// <summary>
        /// Returns the bounding rectangle of points.
        /// </summary>
        internal static RectangleF GetRectangleByPoints(PointF[] points)
        {
            float left = float.MaxValue, top = float.MaxValue, right = float.MinValue, bottom = float.MinValue;
            foreach (PointF point in points)
            {
                left = Math.Min(left, point.X);
                top = Math.Min(top, point.Y);
                right = Math.Max(right, point.X);
                bottom = Math.Max(bottom, point.Y);
            }
            return RectangleF.FromLTRB(left, top, right, bottom);
        }

        /// <summary>
        /// Moves points in place.
        /// </summary>
        internal static void OffsetPoints(PointF[] points, float dx, float dy)
        {
            for (int i = 0; i < points.Length; i++)
                points[i] = new PointF(points[i].X + dx, points[i].Y + dy);
        }

        /// <summary>
        /// Moves points in place so that their bounding rectangle starts at (x, y).
        /// </summary>
        internal static void FixQuadPointsLocation(PointF[] points, float x, float y)
        {
            RectangleF bounds = GetRectangleByPoints(points);
            OffsetPoints(points, x - bounds.X, y - bounds.Y);
        }

        /// <summary>
        /// Returns the distance between two points.
        /// </summary>
        internal static float CalculateDistance(PointF p1, PointF p2)
        {
            return GetDistance(p1, p2);
        }

        /// <summary>
        /// Returns the distance between two points.
        /// </summary>
        internal static float GetDistance(PointF p1, PointF p2)
        {
            float dx = p2.X - p1.X;
            float dy = p2.Y - p1.Y;
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// Returns the projection of a point on the line through p1 and p2.
        /// </summary>
        internal static PointF GetProjectionOfPointToLine(PointF p1, PointF p2, PointF p)
        {
            float dx = p2.X - p1.X;
            float dy = p2.Y - p1.Y;
            float lengthSquared = dx * dx + dy * dy;
            if (lengthSquared == 0)
                return p1;
            float t = ((p.X - p1.X) * dx + (p.Y - p1.Y) * dy) / lengthSquared;
            return new PointF(p1.X + t * dx, p1.Y + t * dy);
        }

        /// <summary>
        /// Returns a value indicating whether the projection of p lies on the segment p1-p2.
        /// </summary>
        internal static bool IsPointInSegment(PointF p, PointF p1, PointF p2, PointF projection)
        {
            float dx = p2.X - p1.X;
            float dy = p2.Y - p1.Y;
            return (projection.X - p1.X) * dx + (projection.Y - p1.Y) * dy >= 0 &&
                (projection.X - p2.X) * dx + (projection.Y - p2.Y) * dy <= 0;
        }
    }
}
