using System;
using System.Drawing;

namespace AnnotationAppearances
{
    internal partial class GeometryHelper
    {
        /// <summary>
        /// Represents 1 degree in radians.
        /// </summary>
        internal const double DegreesToRadians = Math.PI / 180;
        /// <summary>
        /// Represents PI/2 in radians.
        /// </summary>
        internal const double HalfPi = Math.PI / 2;

        /// <summary>
        /// Returns the distance from a point to a line segment.
        /// </summary>
        internal static float DistanceToLineSegment(PointF p1, PointF p2, PointF p)
        {
            // The projection lands on the infinite line through p1 and p2, so it may fall outside
            // the segment.
            PointF projection = GetProjectionOfPointToLine(p1, p2, p);
            if (IsPointInSegment(p, p1, p2, projection))
                return GetDistance(projection, p);
            // When the projection is outside the segment, the nearest point is whichever endpoint
            // is closer.
            return Math.Min(GetDistance(p1, p), GetDistance(p2, p));
        }
    }
}
