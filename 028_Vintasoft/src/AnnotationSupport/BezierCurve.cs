using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace AnnotationSupport
{
    /// <summary>
    /// Provides methods for working with bezier curves.
    /// </summary>
    internal static partial class BezierCurve
    {
    
        #region Methods

        #region INTERNAL

        /// <summary>
        /// Adds the points of the bezier curve to point collection.
        /// </summary>
        /// <param name="start">The start point of bezier curve.</param>
        /// <param name="cp1">The first control point of bezier curve.</param>
        /// <param name="cp2">The second control point of bezier curve.</param>
        /// <param name="end">The end point of bezier curve.</param>
        /// <param name="maxError">The maximum distance between neighbouring points.</param>
        /// <param name="vertexes">Collection at the point of the curve.</param>
        /// <param name="parameters">Parameters of vertices on the curve (from 0 to 1).</param>
        internal static void FlattenBezierByDistance(PointF start, PointF cp1, PointF cp2, PointF end, float maxError, List<PointF> vertexes, List<float> parameters)
        {
            // The control polygon is never shorter than the curve, so this step size tends to
            // overshoot rather than undershoot. For example, a polygon length of 100 with maxError
            // 2 gives a step of 0.02, about 50 segments.
            float startEndDistance = GetPointDistance(start, cp1, cp2, end);
            float parameterStep = maxError / startEndDistance;

            // The limit is squared because GetPointsDistance returns squared distances, which
            // avoids a square root per comparison.
            maxError = maxError * maxError;

            vertexes.Add(start);
            parameters.Add(0);
            PointF previousPoint = start;

            float nextT;
            for (float t = 0; t < 1; t = nextT)
            {
                nextT = t + parameterStep;
                // The step is clamped so the last vertex is exactly the end point with parameter
                // 1, and so the loop terminates.
                if (nextT > 1)
                    nextT = 1;

                PointF point = EvaluateBezier(start, cp1, cp2, end, nextT);
                // The step is halved toward t until the chord from the previous vertex is no
                // longer than maxError.
                while (GetPointsDistance(previousPoint, point) > maxError)
                {
                    nextT = t + (nextT - t) / 2;
                    point = EvaluateBezier(start, cp1, cp2, end, nextT);
                }

                vertexes.Add(point);
                parameters.Add(nextT);
                previousPoint = point;
            }
        }

        /// <summary>
        /// Adds the points of the bezier curve to point collection.
        /// </summary>
        /// <param name="start">The start point of bezier curve.</param>
        /// <param name="cp1">The first control point of bezier curve.</param>
        /// <param name="cp2">The second control point of bezier curve.</param>
        /// <param name="end">The end point of bezier curve.</param>
        /// <param name="minDistance">The minimum distance between neighbouring points.</param>
        /// <param name="maxDistance">The maximum distance between neighbouring points.</param>
        /// <param name="vertexes">Collection at the point of the curve.</param>
        /// <param name="parameters">Parameters of vertices on the curve (from 0 to 1).</param>
        internal static void FlattenBezierByArcLength(PointF start, PointF cp1, PointF cp2, PointF end, float minDistance, float maxDistance, List<PointF> vertexes, List<float> parameters)
        {
            float startEndDistance = GetPointDistance(start, cp1, cp2, end);
            float parameterStep = maxDistance / startEndDistance;

            float maxDistanceSquared = maxDistance * maxDistance;
            float minDistanceSquared = minDistance * minDistance;

            vertexes.Add(start);
            parameters.Add(0);
            PointF previousPoint = start;

            float nextT;
            for (float t = 0; t < 1; t = nextT)
            {
                nextT = t + parameterStep;
                if (nextT > 1)
                    nextT = 1;

                PointF point = EvaluateBezier(start, cp1, cp2, end, nextT);
                float distance = GetPointsDistance(previousPoint, point);
                // The minimum is ignored once nextT reaches 1, so the final segment up to the end
                // point may be shorter than minDistance.
                while (distance > maxDistanceSquared || (distance < minDistanceSquared && nextT < 1))
                {
                    // Too long halves the step back toward t; too short extends it by half of the
                    // current step.
                    if (distance > maxDistanceSquared)
                        nextT = t + (nextT - t) / 2;
                    else
                        nextT = nextT + (nextT - t) / 2;
                    point = EvaluateBezier(start, cp1, cp2, end, nextT);
                    distance = GetPointsDistance(previousPoint, point);
                }
                if (nextT > 1)
                {
                    nextT = 1;
                    point = end;
                }

                vertexes.Add(point);
                parameters.Add(nextT);
                previousPoint = point;
            }
        }

        /// <summary>
        /// Returns the point on the Bezier curve by specified parameter.
        /// </summary>
        /// <param name="start">The start point of bezier curve.</param>
        /// <param name="cp1">The first control point of bezier curve.</param>
        /// <param name="cp2">The second control point of bezier curve.</param>
        /// <param name="end">The end point of bezier curve.</param>
        /// <param name="parameter">A parameter between 0 and 1.</param>
        /// <returns>Calculated point.</returns>
        internal static PointF EvaluateBezier(PointF start, PointF cp1, PointF cp2, PointF end, float parameter)
        {
            // This is the Bernstein form of a cubic Bezier, where parameter 0 yields start and
            // parameter 1 yields end.
            return new PointF(
                (1 - parameter) * (1 - parameter) * (1 - parameter) * start.X + 
                3 * parameter * (1 - parameter) * (1 - parameter) * cp1.X + 
                3 * parameter * parameter * (1 - parameter) * cp2.X + 
                parameter * parameter * parameter * end.X,
                (1 - parameter) * (1 - parameter) * (1 - parameter) * start.Y + 
                3 * parameter * (1 - parameter) * (1 - parameter) * cp1.Y + 
                3 * parameter * parameter * (1 - parameter) * cp2.Y + 
                parameter * parameter * parameter * end.Y);
        }

        /// <summary>
        /// Cuts the part between two parameters out of the Bezier curve.
        /// </summary>
        /// <param name="start">The start point of bezier curve.</param>
        /// <param name="firstControlPoint">The first control point of bezier curve.</param>
        /// <param name="secondControlPoint">The second control point of bezier curve.</param>
        /// <param name="end">The end point of bezier curve.</param>
        /// <param name="startParameter">The start parameter of the part, between 0 and 1.</param>
        /// <param name="endParameter">The end parameter of the part, between 0 and 1.</param>
        internal static void SubdivideBezier(
            ref PointF start, ref PointF firstControlPoint, ref PointF secondControlPoint, ref PointF end, float startParameter, float endParameter)
        {
            // The first split keeps the piece from 0 to endParameter, on which the original
            // startParameter becomes startParameter / endParameter. The second call passes the
            // points in reverse order, so keeping the first part of the reversed curve at 1 -
            // startParameter / endParameter keeps the tail. For example, 0.2 and 0.8 keep 0..0.8,
            // then 0.25..1 of that piece, which is 0.2..0.8 of the original. endParameter must not
            // be 0.
            SplitBezierAt(start, ref firstControlPoint, ref secondControlPoint, ref end, endParameter);
            SplitBezierAt(end, ref secondControlPoint, ref firstControlPoint, ref start, 1 - startParameter / endParameter);
        }

        /// <summary>
        /// Returns the first part of the existing bezier curve split at a parameter.
        /// </summary>
        /// <param name="start">The start point of bezier curve.</param>
        /// <param name="cp1">The first control point of bezier curve.</param>
        /// <param name="cp2">The second control point of bezier curve.</param>
        /// <param name="end">The end point of bezier curve.</param>
        /// <param name="parameter">A parameter between 0 and 1.</param>
        internal static void SplitBezierAt(
           PointF start, ref PointF cp1, ref PointF cp2, ref PointF end, float parameter)
        {
            float x0 = start.X;
            float y0 = start.Y;
            float x1 = cp1.X;
            float y1 = cp1.Y;
            float x2 = cp2.X;
            float y2 = cp2.Y;
            float x3 = end.X;
            float y3 = end.Y;

            // This is de Casteljau's construction: each level linearly interpolates neighbouring
            // points of the level above at the same parameter.
            float x01 = (x1 - x0) * parameter + x0;
            float y01 = (y1 - y0) * parameter + y0;
            float x12 = (x2 - x1) * parameter + x1;
            float y12 = (y2 - y1) * parameter + y1;
            float x23 = (x3 - x2) * parameter + x2;
            float y23 = (y3 - y2) * parameter + y2;

            float xa = (x12 - x01) * parameter + x01;
            float ya = (y12 - y01) * parameter + y01;
            float xb = (x23 - x12) * parameter + x12;
            float yb = (y23 - y12) * parameter + y12;

            float xc = (xb - xa) * parameter + xa;
            float yc = (yb - ya) * parameter + ya;

            // Only the first half is kept. Start stays as it is, cp1 and cp2 become the
            // first-level and second-level points, and end becomes the curve point at the
            // parameter.
            cp1.X = x01;
            cp1.Y = y01;
            cp2.X = xa;
            cp2.Y = ya;
            end.X = xc;
            end.Y = yc;

        }

        /// <summary>
        /// Adds the quadratic bezier curve to graphics path.
        /// </summary>
        /// <param name="gp">GraphicsPath in which sholud put bezier curve.</param>
        /// <param name="x_st">X-coordinate of the start point of bezier curve.</param>
        /// <param name="y_st">Y-coordinate of the start point of bezier curve.</param>
        /// <param name="x_con">X-coordinate of the control point of bezier curve.</param>
        /// <param name="y_con">Y-coordinate of the control point of bezier curve.</param>
        /// <param name="x_end">X-coordinate of the end point of bezier curve.</param>
        /// <param name="y_end">Y-coordinate of the end point of bezier curve.</param>
        internal static void AddBezierSegment(
            GraphicsPath gp, float x_st, float y_st, float x_con, float y_con, float x_end, float y_end)
        {
            // This elevates the quadratic to a cubic: c1 = start + 2/3 (control - start) and c2 =
            // control + 1/3 (end - control). For example, (0,0), (3,3), (6,0) gives c1 = (2,2) and
            // c2 = (4,2).
            gp.AddBezier(
                x_st, y_st, 
                x_st + (x_con - x_st) * 2 / 3, y_st + (y_con - y_st) * 2 / 3, 
                x_con + (x_end - x_con) / 3, y_con + (y_end - y_con) / 3,
                x_end, y_end);
        }

        #endregion

        #region PRIVATE

        /// <summary>
        /// Returns a squared distance between two points.
        /// </summary>
        /// <param name="p1">First point.</param>
        /// <param name="p2">Second point.</param>
        /// <returns>Squared distance between points.</returns>
        private static float GetPointsDistance(PointF p1, PointF p2)
        {
            // PointF is a struct, so these changes alter only the local copy of p1.
            p1.X -= p2.X;
            p1.Y -= p2.Y;
            return p1.X * p1.X + p1.Y * p1.Y;
        }

        /// <summary>
        /// Returns the length of the polyline through the points of the bezier curve.
        /// </summary>
        /// <param name="start">The start point of bezier curve.</param>
        /// <param name="cp1">The first control point of bezier curve.</param>
        /// <param name="cp2">The second control point of bezier curve.</param>
        /// <param name="end">The end point of bezier curve</param>
        /// <returns>Length of the polyline through the points of the bezier curve.</returns>
        private static float GetPointDistance(PointF start, PointF cp1, PointF cp2, PointF end)
        {
            // This sums the lengths of the three sides of the control polygon, which is an upper
            // bound of the curve length.
            return GetDistance(start, cp1) + GetDistance(cp1, cp2) + GetDistance(cp2, end);
        }

       #endregion

        #endregion

    }
}
