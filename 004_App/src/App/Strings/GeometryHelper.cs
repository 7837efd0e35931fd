using System;
using System.Drawing;

namespace App.Strings
{
    /// <summary>
    /// Number and plane geometry helpers of the settings and the region.
    /// </summary>
    internal static class GeometryHelper
    {
        internal static int ClampInt(int value, int min, int max)
        {
            return Math.Max(min, Math.Min(max, value));
        }

        internal static double ClampDouble(double value, double min, double max)
        {
            return Math.Max(min, Math.Min(max, value));
        }

        /// <summary>
        /// The value when it lies in min..max, otherwise the fallback.
        /// </summary>
        internal static int ValueInRangeOr(int value, int min, int max, int fallback)
        {
            return value >= min && value <= max ? value : fallback;
        }

        internal static bool IsEven(int value)
        {
            return value % 2 == 0;
        }

        internal static int RoundToInt(double value)
        {
            return (int)Math.Round(value);
        }

        /// <summary>
        /// part as a percentage of whole.
        /// </summary>
        internal static double Percentage(double whole, double part)
        {
            return part * 100.0 / whole;
        }

        internal static Point RoundToPoint(PointF point)
        {
            return new Point(RoundToInt(point.X), RoundToInt(point.Y));
        }

        internal static double Distance(Point a, Point b)
        {
            return Math.Sqrt((double)(b.X - a.X) * (b.X - a.X) + (double)(b.Y - a.Y) * (b.Y - a.Y));
        }

        /// <summary>
        /// Unit vector from a to b; zero when the points coincide.
        /// </summary>
        internal static void DirectionVector(Point a, Point b, out double x, out double y)
        {
            UnitDirection(b.X - a.X, b.Y - a.Y, out x, out y);
        }

        /// <summary>
        /// Unit vector from a to b; zero when the points coincide.
        /// </summary>
        internal static void DirectionVectorF(PointF a, PointF b, out double x, out double y)
        {
            UnitDirection(b.X - a.X, b.Y - a.Y, out x, out y);
        }

        /// <summary>
        /// Unit vector along the sum of two vectors.
        /// </summary>
        internal static void UnitDirectionFromSum(double x0, double y0, double x1, double y1, out double x, out double y)
        {
            UnitDirection(x0 + x1, y0 + y1, out x, out y);
        }

        static void UnitDirection(double dx, double dy, out double x, out double y)
        {
            double length = Math.Sqrt(dx * dx + dy * dy);
            x = length == 0 ? 0 : dx / length;
            y = length == 0 ? 0 : dy / length;
        }

        /// <summary>
        /// The point moved by distance along the unit vector (x, y).
        /// </summary>
        internal static Point OffsetPoint(Point point, double x, double y, double distance)
        {
            return new Point(RoundToInt(point.X + x * distance), RoundToInt(point.Y + y * distance));
        }

        /// <summary>
        /// The point moved by distance along the unit vector (x, y).
        /// </summary>
        internal static PointF OffsetPointF(PointF point, double x, double y, double distance)
        {
            return new PointF((float)(point.X + x * distance), (float)(point.Y + y * distance));
        }

        internal static Point MidPoint(Point a, Point b)
        {
            return new Point((a.X + b.X) / 2, (a.Y + b.Y) / 2);
        }

        /// <summary>
        /// Angle in radians from the vector (x0, y0) to the vector (x1, y1), in -pi..pi.
        /// </summary>
        internal static double SignedAngleBetween(double x0, double y0, double x1, double y1)
        {
            return Math.Atan2(x0 * y1 - y0 * x1, x0 * x1 + y0 * y1);
        }

        internal static double RadiansToDegrees(double radians)
        {
            return radians * 180.0 / Math.PI;
        }

        /// <summary>
        /// The angle in degrees brought into 0..360.
        /// </summary>
        internal static double NormalizeDegrees(double degrees)
        {
            degrees %= 360.0;
            return degrees < 0 ? degrees + 360.0 : degrees;
        }

        /// <summary>
        /// Angle in radians at the vertex between the rays to a and to b.
        /// </summary>
        internal static double AngleAtVertex(Point vertex, Point a, Point b)
        {
            return Math.Abs(SignedAngleBetween(a.X - vertex.X, a.Y - vertex.Y, b.X - vertex.X, b.Y - vertex.Y));
        }

        /// <summary>
        /// The smaller of two values divided by the larger; 1 when both are zero.
        /// </summary>
        internal static double RatioSmallerOverLarger(double a, double b)
        {
            double max = Math.Max(a, b);
            return max == 0 ? 1 : Math.Min(a, b) / max;
        }

        internal static bool IsApproximatelyEqual(double a, double b, double tolerance)
        {
            return Math.Abs(a - b) <= tolerance;
        }

        /// <summary>
        /// Orders points by Y, then by X.
        /// </summary>
        internal static int ComparePointsByYThenX(Point a, Point b)
        {
            return a.Y != b.Y ? a.Y.CompareTo(b.Y) : a.X.CompareTo(b.X);
        }

        /// <summary>
        /// Intersection of the line through a0, a1 with the line through b0, b1; empty when they are parallel.
        /// </summary>
        internal static PointF LineIntersectionF(Point a0, Point a1, Point b0, Point b1)
        {
            double d = (double)(a1.X - a0.X) * (b1.Y - b0.Y) - (double)(a1.Y - a0.Y) * (b1.X - b0.X);
            if (d == 0)
                return PointF.Empty;
            double t = ((double)(b0.X - a0.X) * (b1.Y - b0.Y) - (double)(b0.Y - a0.Y) * (b1.X - b0.X)) / d;
            return new PointF((float)(a0.X + t * (a1.X - a0.X)), (float)(a0.Y + t * (a1.Y - a0.Y)));
        }

        static double Cross(Point o, Point a, Point b)
        {
            return (double)(a.X - o.X) * (b.Y - o.Y) - (double)(a.Y - o.Y) * (b.X - o.X);
        }

        /// <summary>
        /// True when the segment a0-a1 crosses the segment b0-b1.
        /// </summary>
        internal static bool SegmentsIntersectPoints(Point a0, Point a1, Point b0, Point b1)
        {
            double d1 = Cross(b0, b1, a0), d2 = Cross(b0, b1, a1), d3 = Cross(a0, a1, b0), d4 = Cross(a0, a1, b1);
            return d1 * d2 <= 0 && d3 * d4 <= 0;
        }

        static bool PointInTriangle(Point a, Point b, Point c, Point p)
        {
            double d1 = Cross(a, b, p), d2 = Cross(b, c, p), d3 = Cross(c, a, p);
            return !((d1 < 0 || d2 < 0 || d3 < 0) && (d1 > 0 || d2 > 0 || d3 > 0));
        }

        /// <summary>
        /// True when the point lies in any triangle formed by three of the four corners.
        /// </summary>
        internal static bool PointInAnyTriangle(Point leftTop, Point rightTop, Point leftBottom, Point rightBottom, Point point)
        {
            return PointInTriangle(leftTop, rightTop, leftBottom, point) || PointInTriangle(rightTop, rightBottom, leftBottom, point)
                || PointInTriangle(leftTop, rightTop, rightBottom, point) || PointInTriangle(leftTop, rightBottom, leftBottom, point);
        }

        /// <summary>
        /// Area of the quadrilateral leftTop, rightTop, rightBottom, leftBottom.
        /// </summary>
        internal static double QuadrilateralArea(Point leftTop, Point rightTop, Point leftBottom, Point rightBottom)
        {
            return Math.Abs(Cross(leftTop, rightTop, rightBottom) + Cross(leftTop, rightBottom, leftBottom)) / 2;
        }

        /// <summary>
        /// Centre of the circle through three points; the first point when they are on one line.
        /// </summary>
        internal static Point CircumCenter(Point a, Point b, Point c)
        {
            double d = 2 * ((double)a.X * (b.Y - c.Y) + (double)b.X * (c.Y - a.Y) + (double)c.X * (a.Y - b.Y));
            if (d == 0)
                return a;
            double a2 = (double)a.X * a.X + (double)a.Y * a.Y, b2 = (double)b.X * b.X + (double)b.Y * b.Y, c2 = (double)c.X * c.X + (double)c.Y * c.Y;
            return new Point(RoundToInt((a2 * (b.Y - c.Y) + b2 * (c.Y - a.Y) + c2 * (a.Y - b.Y)) / d),
                RoundToInt((a2 * (c.X - b.X) + b2 * (a.X - c.X) + c2 * (b.X - a.X)) / d));
        }

        /// <summary>
        /// The point turned around the centre by the angle in degrees.
        /// </summary>
        internal static PointF RotateAround(PointF point, PointF center, double degrees)
        {
            double radians = degrees * Math.PI / 180.0, cos = Math.Cos(radians), sin = Math.Sin(radians);
            double dx = point.X - center.X, dy = point.Y - center.Y;
            return new PointF((float)(center.X + dx * cos - dy * sin), (float)(center.Y + dx * sin + dy * cos));
        }
    }
}
