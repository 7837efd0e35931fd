using System;
using System.Collections.Generic;
using System.Drawing;

namespace AnnotationSupport
{
    /// <summary>
    /// The helpers of <see cref="LineStyleGeometry"/> that its other members call.
    /// </summary>
    internal static partial class LineStyleGeometry
    {

        /// <summary>
        /// Returns the points without consecutive repeats.
        /// </summary>
        private static PointF[] NormalizePoints(PointF[] points)
        {
            List<PointF> result = new List<PointF>(points.Length);
            foreach (PointF point in points)
            {
                if (result.Count == 0 || result[result.Count - 1] != point)
                    result.Add(point);
            }
            return result.ToArray();
        }

        /// <summary>
        /// Returns the signed turn angle, in radians, at <paramref name="point"/> of the path
        /// <paramref name="previousPoint"/>, <paramref name="point"/>, <paramref name="nextPoint"/>.
        /// </summary>
        private static double GetTurn(PointF previousPoint, PointF point, PointF nextPoint)
        {
            double x1 = point.X - previousPoint.X;
            double y1 = point.Y - previousPoint.Y;
            double x2 = nextPoint.X - point.X;
            double y2 = nextPoint.Y - point.Y;
            return Math.Atan2(x1 * y2 - y1 * x2, x1 * x2 + y1 * y2);
        }

    }
}
