using System;
using System.Drawing;

namespace AnnotationAppearances
{
    internal partial class AngleAppearance
    {
        /// <summary>
        /// Returns the direction from a vertex to a point, in degrees counter-clockwise from the
        /// x axis of the page (from 0 to 360); image points are y-down, so the direction turns the
        /// other way unless the annotation is mirrored vertically.
        /// </summary>
        static float CalcAngle(PointF point, PointF vertex, bool verticalMirrored)
        {
            double dy = verticalMirrored ? point.Y - vertex.Y : vertex.Y - point.Y;
            double angle = Math.Atan2(dy, point.X - vertex.X) / GeometryHelper.DegreesToRadians;
            return (float)(angle < 0 ? angle + 360 : angle);
        }
    }
}
