using System;
using System.Collections.Generic;
using System.Drawing;

namespace AnnotationSupport
{
    /// <summary>
    /// The helpers of <see cref="GeometryUtils"/> that its other members and the annotation
    /// classes call.
    /// </summary>
    internal static partial class GeometryUtils
    {

        /// <summary>
        /// Converts degrees to radians.
        /// </summary>
        internal static double ToRadian(double degrees)
        {
            return degrees * Pi / 180;
        }

        /// <summary>
        /// Converts degrees to radians.
        /// </summary>
        internal static float ToRadian(float degrees)
        {
            return (float)(degrees * Pi / 180);
        }

        /// <summary>
        /// Converts degrees to radians.
        /// </summary>
        internal static float DegreesToRadians(float degrees)
        {
            return (float)(degrees * Pi / 180);
        }

        /// <summary>
        /// Returns the distance between two points.
        /// </summary>
        internal static float Distance(PointF pt1, PointF pt2)
        {
            float dx = pt2.X - pt1.X;
            float dy = pt2.Y - pt1.Y;
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// Returns the signed length of the projection of the vector (<paramref name="pt3"/>,
        /// <paramref name="pt4"/>) on the direction (<paramref name="pt1"/>, <paramref name="pt2"/>).
        /// </summary>
        internal static float PointFDistanceL2(PointF pt1, PointF pt2, PointF pt3, PointF pt4)
        {
            double directionCos, directionSin;
            GetNormalizedDirection(pt1.X, pt1.Y, pt2.X, pt2.Y, out directionCos, out directionSin);
            return (float)((pt4.X - pt3.X) * directionCos + (pt4.Y - pt3.Y) * directionSin);
        }

        /// <summary>
        /// Returns the angle, in radians, from the vector (x1, y1) to the vector (x2, y2).
        /// </summary>
        internal static double AngleInRadianBetweenVectors(double x1, double y1, double x2, double y2)
        {
            return Math.Atan2(y2, x2) - Math.Atan2(y1, x1);
        }

        /// <summary>
        /// Returns the angle, in radians from 0 to 2 pi, from the direction (center, pt1) to the
        /// direction (center, pt2), in the direction of growing GDI+ angles.
        /// </summary>
        internal static float GetAngleBetween(PointF center, PointF pt1, PointF pt2)
        {
            double angle = Math.Atan2(pt2.Y - center.Y, pt2.X - center.X) - Math.Atan2(pt1.Y - center.Y, pt1.X - center.X);
            if (angle < 0)
                angle += 2 * Pi;
            return (float)angle;
        }

        /// <summary>
        /// Returns the angle, in degrees, of the line from <paramref name="pt1"/> to <paramref name="pt2"/>.
        /// </summary>
        internal static float GetLineAngle(PointF pt1, PointF pt2)
        {
            return (float)RadiansToDegrees(Math.Atan2(pt2.Y - pt1.Y, pt2.X - pt1.X));
        }

        /// <summary>
        /// Brings an angle, in degrees, into 0 &lt;= angle &lt; 360.
        /// </summary>
        internal static float NormalizeAngle(float angle)
        {
            angle %= 360;
            if (angle < 0)
                angle += 360;
            return angle;
        }

        /// <summary>
        /// Returns the points without the points that repeat an earlier one.
        /// </summary>
        internal static PointF[] RemoveRepeatingPoints(PointF[] points)
        {
            List<PointF> result = new List<PointF>(points.Length);
            foreach (PointF point in points)
            {
                if (!result.Contains(point))
                    result.Add(point);
            }
            return result.ToArray();
        }

    }
}
