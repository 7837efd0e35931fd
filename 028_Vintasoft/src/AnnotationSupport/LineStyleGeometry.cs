using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace AnnotationSupport
{
    /// <summary>
    /// Builds graphics paths for the patterned line styles (cloud and triangle).
    /// </summary>
    internal static partial class LineStyleGeometry
    {

        #region Constants

        /// <summary>
        /// The factor of the cloud arc radius relative to the pattern size.
        /// </summary>
        private const float CloudArcRadiusFactor = 0.6f;

        /// <summary>
        /// The additional angle, in degrees, of the cloud arc.
        /// </summary>
        private const float CloudArcExtraAngle = 22.5f;

        /// <summary>
        /// The code of the cloud line style.
        /// </summary>
        internal const ushort CloudStyleCode = 1;

        /// <summary>
        /// The code of the triangle line style.
        /// </summary>
        internal const ushort TriangleStyleCode = 2;

        #endregion



        #region Methods

        /// <summary>
        /// Creates the graphics path of a line with the specified style.
        /// </summary>
        /// <param name="points">Line points.</param>
        /// <param name="lineStyle">The line style code.</param>
        /// <param name="useInterpolation">Indicates whether the line must be interpolated.</param>
        /// <param name="isClosed">Indicates whether the line is closed.</param>
        /// <param name="patternSize">The size of the line style pattern.</param>
        /// <returns>The graphics path of the line.</returns>
        internal static GraphicsPath CreateLinePath(
            PointF[] points,
            ushort lineStyle,
            bool useInterpolation,
            bool isClosed,
            float patternSize)
        {
            // Points are always filtered in this entry point.
            return CreateLinePathFiltered(points, lineStyle, useInterpolation, isClosed, patternSize, true);
        }

        /// <summary>
        /// Creates the graphics path of a line with the specified style.
        /// </summary>
        /// <param name="points">Line points.</param>
        /// <param name="lineStyle">The line style code.</param>
        /// <param name="useInterpolation">Indicates whether the line must be interpolated.</param>
        /// <param name="isClosed">Indicates whether the line is closed.</param>
        /// <param name="patternSize">The size of the line style pattern.</param>
        /// <param name="filterPoints">Indicates whether the points, which are closer than pattern size, must be removed.</param>
        /// <returns>The graphics path of the line.</returns>
        internal static GraphicsPath CreateLinePathFiltered(
            PointF[] points,
            ushort lineStyle,
            bool useInterpolation,
            bool isClosed,
            float patternSize,
            bool filterPoints)
        {
            GraphicsPath path = new GraphicsPath();
            // Filtering runs only for cloud and triangle styles. A point is kept only when it lies
            // at least patternSize from the last kept point; for example, with size 10, a point 9
            // units away is dropped.
            if (filterPoints && points.Length > 1)
            {
                if (lineStyle == CloudStyleCode || lineStyle == TriangleStyleCode)
                {
                    List<PointF> filteredPoints = new List<PointF>();
                    // Squared distances are compared, so no square root is needed.
                    float minSquaredDistance = patternSize * patternSize;
                    filteredPoints.Add(points[0]);
                    PointF lastPoint = points[0];
                    for (int i = 1; i < points.Length; i++)
                    {
                        PointF point = points[i];
                        if (GeometryUtils.GetSquaredDistance(lastPoint, point) >= minSquaredDistance)
                        {
                            filteredPoints.Add(point);
                            lastPoint = point;
                        }
                    }

                    // remove the last point if it is too close to the first point of closed line
                    if (isClosed && filteredPoints.Count >= 3)
                    {
                        int lastIndex = filteredPoints.Count - 1;
                        if (GeometryUtils.GetSquaredDistance(filteredPoints[0], filteredPoints[lastIndex]) < minSquaredDistance)
                            filteredPoints.RemoveAt(lastIndex);
                    }

                    points = filteredPoints.ToArray();
                }
            }

            AddLineStyleFigures(path, points, patternSize, lineStyle, isClosed, useInterpolation);
            return path;
        }

        /// <summary>
        /// Adds the figures of the line style to the graphics path.
        /// </summary>
        /// <param name="path">The graphics path.</param>
        /// <param name="points">Line points.</param>
        /// <param name="patternSize">The size of the line style pattern.</param>
        /// <param name="lineStyle">The line style code.</param>
        /// <param name="isClosed">Indicates whether the line is closed.</param>
        /// <param name="useInterpolation">Indicates whether the line must be interpolated.</param>
        private static void AddLineStyleFigures(
            GraphicsPath path,
            PointF[] points,
            float patternSize,
            ushort lineStyle,
            bool isClosed,
            bool useInterpolation)
        {
            if (points.Length == 0)
                return;

            if (lineStyle != CloudStyleCode && lineStyle != TriangleStyleCode)
                return;

            // Winding fill mode keeps the area inside the overlapping arcs filled when the figure
            // is filled.
            path.FillMode = FillMode.Winding;
            points = NormalizePoints(points);
            // After normalization fewer than two points cannot form a pattern, so the path is left
            // empty.
            if (points.Length < 2)
                return;

            // Orientation is taken from the line points, not the pattern points, and decides on
            // which side the scallops and teeth bulge.
            bool isPositiveOrientation = IsPositiveOrientation(points);
            PointF[] patternPoints = GetPatternPoints(points, useInterpolation, isClosed, patternSize);

            if (lineStyle == CloudStyleCode)
                AddCloudArcs(path, patternPoints, patternSize, isClosed, isPositiveOrientation);
            else
                AddTriangles(path, patternPoints, isClosed, isPositiveOrientation);
        }

        /// <summary>
        /// Returns the points, which are placed along the line with the specified step.
        /// </summary>
        /// <param name="points">Line points.</param>
        /// <param name="useInterpolation">Indicates whether the line must be interpolated.</param>
        /// <param name="isClosed">Indicates whether the line is closed.</param>
        /// <param name="step">The distance between points.</param>
        /// <returns>The points of the pattern.</returns>
        private static PointF[] GetPatternPoints(PointF[] points, bool useInterpolation, bool isClosed, float step)
        {
            PointF[] result = new PointF[0];
            if (useInterpolation)
            {
                using (GraphicsPath curvePath = new GraphicsPath())
                {
                    List<PointF> flattenedPoints = new List<PointF>();

                    // remove the consecutive duplicated points
                    List<PointF> uniquePoints = new List<PointF>();
                    // Repeated consecutive points are removed before AddCurve or AddClosedCurve is
                    // called.
                    uniquePoints.Add(points[0]);
                    for (int i = 1; i < points.Length; i++)
                    {
                        if (points[i] != points[i - 1])
                            uniquePoints.Add(points[i]);
                    }
                    points = uniquePoints.ToArray();

                    if (points.Length <= 2)
                        curvePath.AddLines(points);
                    else if (isClosed)
                        curvePath.AddClosedCurve(points);
                    else
                        curvePath.AddCurve(points);

                    // With fewer than 4 path points there is no Bezier segment. The path points
                    // are then stepped as straight segments.
                    if (curvePath.PointCount < 4)
                    {
                        result = GetPatternPoints(curvePath.PathPoints, false, isClosed, step);
                    }
                    else
                    {
                        PointF[] pathPoints = curvePath.PathPoints;
                        byte[] pathTypes = curvePath.PathTypes;
                        List<float> distances = new List<float>();
                        PointF currentPoint = pathPoints[0];
                        for (int i = 0; i < pathTypes.Length; i++)
                        {
                            byte pointType = (byte)(pathTypes[i] & (byte)PathPointType.PathTypeMask);
                            if (pointType == (byte)PathPointType.Start)
                            {
                                // The current point is reset to the first path point when a figure
                                // starts.
                                currentPoint = pathPoints[0];
                            }
                            else if (pointType == (byte)PathPointType.Bezier && i + 2 < pathTypes.Length)
                            {
                                PointF endPoint = pathPoints[i + 2];
                                // Each Bezier is split into pieces whose arc length stays within
                                // 1% of the step. For a step of 20, that is between 19.8 and 20.2.
                                float tolerance = step / 100;
                                BezierCurve.FlattenBezierByArcLength(
                                    currentPoint, pathPoints[i], pathPoints[i + 1], endPoint,
                                    step - tolerance, step + tolerance,
                                    flattenedPoints, distances);
                                if (distances.Count > 1)
                                    flattenedPoints[flattenedPoints.Count - 1] = endPoint;
                                currentPoint = endPoint;
                                // One cubic Bezier uses three path points after its start, so the
                                // loop skips the two control points it has already consumed.
                                i += 2;
                            }
                        }
                        result = NormalizePoints(flattenedPoints.ToArray());
                    }
                }
            }
            else
            {
                if (isClosed)
                {
                    // A closed line repeats its first point at the end so that the closing segment
                    // also gets pattern points.
                    Array.Resize(ref points, points.Length + 1);
                    points[points.Length - 1] = points[0];
                }

                List<PointF> stepPoints = new List<PointF>();
                for (int i = 1; i < points.Length; i++)
                {
                    PointF startPoint = points[i - 1];
                    PointF endPoint = points[i];
                    stepPoints.Add(startPoint);
                    float segmentLength = (float)GeometryUtils.GetDistance(startPoint, endPoint);
                    // Points go every step along each segment, starting at the segment start. A
                    // segment 45 long with step 20 gives points at 0, 20 and 40. The remaining 5
                    // units are covered by the next segment's start point.
                    int stepCount = (int)Math.Ceiling(segmentLength / step) - 1;
                    if (!isClosed && i == points.Length - 1)
                        stepCount = (int)Math.Floor(segmentLength / step);
                    for (int j = 0; j < stepCount; j++)
                        stepPoints.Add(GeometryUtils.MoveTowardsByDistance(startPoint, startPoint, endPoint, step * (j + 1)));
                }
                result = stepPoints.ToArray();
            }
            return result;
        }

        /// <summary>
        /// Adds the cloud arcs to the graphics path.
        /// </summary>
        /// <param name="path">The graphics path.</param>
        /// <param name="points">The centers of arcs.</param>
        /// <param name="patternSize">The size of the line style pattern.</param>
        /// <param name="isClosed">Indicates whether the line is closed.</param>
        /// <param name="isPositiveOrientation">Indicates whether the points have positive orientation.</param>
        private static void AddCloudArcs(
            GraphicsPath path,
            PointF[] points,
            float patternSize,
            bool isClosed,
            bool isPositiveOrientation)
        {
            if (points.Length < 2)
                return;

            // The arc radius is 0.6 of the pattern size, more than half the spacing of one pattern
            // size, so neighbouring circles overlap and GetCircleIntersection can find their
            // crossing.
            float radius = patternSize * CloudArcRadiusFactor;
            for (int i = 0; i < points.Length; i++)
            {
                PointF center = points[i];

                // get previous point
                PointF previousPoint;
                if (i == 0)
                {
                    // Open ends have no neighbour, so a virtual neighbour is placed one pattern
                    // size beyond the end. This lets the end arcs be shaped like the inner ones.
                    if (isClosed)
                        previousPoint = points[points.Length - 1];
                    else
                        previousPoint = GeometryUtils.MoveTowardsByDistance(center, center, points[i + 1], -patternSize);
                }
                else
                {
                    previousPoint = points[i - 1];
                }

                // get next point
                PointF nextPoint;
                if (i == points.Length - 1)
                {
                    if (isClosed)
                        nextPoint = points[0];
                    else
                        nextPoint = GeometryUtils.MoveTowardsByDistance(center, center, points[i - 1], -patternSize);
                }
                else
                {
                    nextPoint = points[i + 1];
                }

                RectangleF arcRect = new RectangleF(center.X - radius, center.Y - radius, radius * 2, radius * 2);

                PointF startIntersection = GetCircleIntersection(previousPoint, center, radius, isPositiveOrientation);
                // An arc is skipped when its circle does not meet a neighbour's circle, which
                // happens when the points are more than two radii apart or coincide.
                if (startIntersection.IsEmpty)
                    continue;

                float startAngle = GeometryUtils.RadiansToDegreesSingle(
                    GeometryUtils.GetAngleBetween(center, startIntersection, new PointF(center.X + 10, center.Y)));
                // The angle is mirrored to 360 minus the angle so that the start angle can be used
                // with GDI+ arcs, whose angles run clockwise in y-down space.
                startAngle = 360 - startAngle;

                PointF endIntersection = GetCircleIntersection(center, nextPoint, radius, isPositiveOrientation);
                if (endIntersection.IsEmpty)
                    continue;

                float sweepAngle = GeometryUtils.RadiansToDegreesSingle(
                    GeometryUtils.GetAngleBetween(center, startIntersection, endIntersection));
                // The extra 22.5 degrees extends each scallop past the crossing so that
                // neighbouring arcs overlap. For the negative orientation the arc runs the other
                // way round.
                if (isPositiveOrientation)
                {
                    sweepAngle += CloudArcExtraAngle;
                }
                else
                {
                    startAngle += CloudArcExtraAngle;
                    sweepAngle -= 360;
                    sweepAngle -= CloudArcExtraAngle;
                }

                // limit the sweep angle to one full turn
                if (sweepAngle > 360 || sweepAngle < -360)
                {
                    // This keeps the sweep within one full turn. For example, 450 degrees is 1.25
                    // turns, which becomes 90. An exact multiple such as 720 becomes ±360.
                    float turns = sweepAngle / 360;
                    float fraction = turns - (float)Math.Truncate(turns);
                    if (fraction == 0)
                        fraction = Math.Sign(sweepAngle);
                    sweepAngle = 360 * fraction;
                }

                // The extra angle is added as a separate arc before or after the main arc,
                // depending on the orientation. This keeps the main arc's start and end at the
                // intersections.
                if (!isPositiveOrientation)
                    path.AddArc(arcRect, startAngle - CloudArcExtraAngle, CloudArcExtraAngle);
                path.AddArc(arcRect, startAngle, sweepAngle);
                if (isPositiveOrientation)
                    path.AddArc(arcRect, startAngle + sweepAngle, -CloudArcExtraAngle);
            }
        }

        /// <summary>
        /// Returns the intersection point of two circles with the same radius and centers at the specified points.
        /// </summary>
        /// <param name="firstCenter">The center of first circle.</param>
        /// <param name="secondCenter">The center of second circle.</param>
        /// <param name="radius">The radius of circles.</param>
        /// <param name="isPositiveOrientation">Indicates which of two intersection points must be returned.</param>
        /// <returns>The intersection point or <see cref="PointF.Empty"/> if circles do not intersect.</returns>
        private static PointF GetCircleIntersection(
            PointF firstCenter,
            PointF secondCenter,
            float radius,
            bool isPositiveOrientation)
        {
            PointF midpoint = GeometryUtils.GetMidpoint(firstCenter, secondCenter);
            float angle = GeometryUtils.GetLineAngle(firstCenter, secondCenter);
            // Both centers are rotated about their midpoint so that the line between them is
            // horizontal. The result is rotated back at the end.
            firstCenter = GeometryUtils.RotatePoint(firstCenter, midpoint, -angle);
            secondCenter = GeometryUtils.RotatePoint(secondCenter, midpoint, -angle);

            float x1 = firstCenter.X;
            float y1 = firstCenter.Y;
            float x2 = secondCenter.X;
            float y2 = secondCenter.Y;
            float distance = (float)Math.Sqrt(Math.Pow(x1 - x2, 2) + Math.Pow(y1 - y2, 2));
            // Identical centers, or centers more than two radii apart, have no single crossing, so
            // PointF.Empty is returned. A real crossing at the origin would look the same as this
            // empty result.
            if (distance == 0 || distance > radius + radius)
                return PointF.Empty;

            float radiusRatio = radius / distance;
            float half = 0.5f;
            // This is the height of the crossing point above the midpoint, as a fraction of the
            // distance between the centers. With radius 6 and distance 10 it is sqrt(0.36 - 0.25)
            // ≈ 0.33.
            float heightRatio = (float)Math.Sqrt(radiusRatio * radiusRatio - half * half);
            float middleX = x1 + (x2 - x1) * half;
            float middleY = y1 + (y2 - y1) * half;
            float offsetX = (y1 - y2) * heightRatio;
            float offsetY = (x1 - x2) * heightRatio;

            PointF result;
            // The orientation picks which of the two crossings is used, so the scallops bulge to
            // the same side for the whole line.
            if (isPositiveOrientation)
                result = new PointF(middleX + offsetX, middleY + offsetY);
            else
                result = new PointF(middleX - offsetX, middleY - offsetY);

            return GeometryUtils.RotatePoint(result, midpoint, angle);
        }

        /// <summary>
        /// Adds the triangles to the graphics path.
        /// </summary>
        /// <param name="path">The graphics path.</param>
        /// <param name="points">The points of triangle bases.</param>
        /// <param name="isClosed">Indicates whether the line is closed.</param>
        /// <param name="isPositiveOrientation">Indicates whether the points have positive orientation.</param>
        private static void AddTriangles(GraphicsPath path, PointF[] points, bool isClosed, bool isPositiveOrientation)
        {
            PointF previousPoint = points[0];
            // Each apex is the segment end rotated 90 degrees about the segment midpoint. This
            // gives a right isosceles tooth whose height is half the segment length.
            float apexAngle = isPositiveOrientation ? -90 : 90;
            int startIndex = 1;
            // Closed lines start from the last point, so the closing segment also gets a tooth.
            if (isClosed)
            {
                startIndex = 0;
                previousPoint = points[points.Length - 1];
            }

            for (int i = startIndex; i < points.Length; i++)
            {
                PointF point = points[i];
                PointF midpoint = GeometryUtils.GetMidpoint(previousPoint, point);
                PointF apex = GeometryUtils.RotatePoint(point, midpoint, apexAngle);
                path.AddLine(previousPoint, apex);
                path.AddLine(apex, point);
                previousPoint = point;
            }
        }

        /// <summary>
        /// Determines whether the points have positive orientation.
        /// </summary>
        /// <param name="points">The points.</param>
        /// <returns><b>True</b> if the points have positive orientation; otherwise, <b>false</b>.</returns>
        private static bool IsPositiveOrientation(PointF[] points)
        {
            double turnSum = 0;
            if (points.Length > 2)
            {
                PointF previousPoint = points[0];
                for (int i = 1; i < points.Length; i++)
                {
                    PointF point = points[i];
                    PointF nextPoint;
                    // The turn is summed over every vertex, wrapping around, so an open line is
                    // also treated as closed. The sign of the sum decides the orientation.
                    if (i == points.Length - 1)
                        nextPoint = points[0];
                    else
                        nextPoint = points[i + 1];
                    turnSum += GetTurn(previousPoint, point, nextPoint);
                    previousPoint = point;
                }
                turnSum += GetTurn(previousPoint, points[0], points[1]);
            }
            // With two points, or a zero sum, the result is positive orientation.
            return turnSum >= 0;
        }

        #endregion

    }
}
