using System.Drawing;

namespace AnnotationSupport
{
    /// <summary>
    /// The helpers of <see cref="BezierCurve"/> that its other members call.
    /// </summary>
    internal static partial class BezierCurve
    {

        /// <summary>
        /// Returns the distance between two points.
        /// </summary>
        private static float GetDistance(PointF pt1, PointF pt2)
        {
            return GeometryUtils.Distance(pt1, pt2);
        }

    }
}
