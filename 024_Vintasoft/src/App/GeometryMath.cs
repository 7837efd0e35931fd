using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Utils;

namespace App
{
    /// <summary>
    /// Static geometry and value helpers; every method is stateless, so no call depends on another
    /// having run first.
    /// </summary>
    static class GeometryMath
    {
        /// <summary>
        /// Check if two byte arrays are same.
        /// </summary>
        /// <param name="x">First array.</param>
        /// <param name="y">Second array.</param>
        /// <returns>True, if two byte arrays are same; otherwise, false.</returns>
        internal static bool ArraysEqual(byte[] x, byte[] y)
        {
            if (x == null && y == null) return true;
            if (x == null || y == null) return false;
            if (x.Length != y.Length)
                return false;
            for (int i = 0; i < x.Length; i++)
            {
                if (x[i] != y[i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Calculates added and deleted items of two collections.
        /// </summary>
        /// <param name="currentCollection">The collection to be compared with original collection.</param>
        /// <param name="originalCollection">The original collection.</param>
        /// <param name="addedItems">The added items (exists in the "currentCollection" collection but do not exists in the "originalCollection" collection).</param>
        /// <param name="removedItems">The removed items (exists in the "originalCollection" collection but do not exists in the "currentCollection" collection).</param>
        internal static void SymmetricDifference<T>(System.Collections.IEnumerable currentCollection,
            System.Collections.IEnumerable originalCollection, out T[] addedItems, out T[] removedItems)
        {
            if (currentCollection == null && originalCollection == null)
            {
                addedItems = new T[0];
                removedItems = new T[0];
            }
            else if (currentCollection == null)
            {
                addedItems = new T[0];
                removedItems = GetGenericCollection<T>(originalCollection).ToArray();
            }
            else if (originalCollection == null)
            {
                addedItems = GetGenericCollection<T>(currentCollection).ToArray();
                removedItems = new T[0];
            }
            else
            {
                List<T> addedItemsList = GetGenericCollection<T>(currentCollection);
                List<T> removedItemsList = new List<T>();
                foreach (object item in originalCollection)
                {
                    bool isNew = true;
                    foreach (object item2 in currentCollection)
                    {
                        // The == here compares object references. Boxed value types never match,
                        // so every item is reported as both removed and added.
                        if (item2 == item)
                        {
                            isNew = false;
                            break;
                        }
                    }

                    if (isNew)
                    {
                        removedItemsList.Add((T)item);
                    }
                    else
                    {
                        // Remove takes out only the first equal item, so duplicates in the current
                        // collection can stay listed as added.
                        addedItemsList.Remove((T)item);
                    }
                }
                addedItems = addedItemsList.ToArray();
                removedItems = removedItemsList.ToArray();
            }
        }

        /// <summary>
        /// Converts collection to generic collection.
        /// </summary>
        /// <typeparam name="T">Type of items in collection.</typeparam>
        /// <param name="collection">Collection.</param>
        /// <returns>Generic collection.</returns>
        private static List<T> GetGenericCollection<T>(System.Collections.IEnumerable collection)
        {
            List<T> genericCollection = new List<T>();
            foreach (object item in collection)
            {
                genericCollection.Add((T)item);
            }
            return genericCollection;
        }

        #region В С І Я К А    Р І З Н И Ц Я

        #region Size

        internal static SizeF GetGraphicsScale(Graphics g)
        {
            // Graphics.Transform returns a copy, which is disposed here.
            using (Matrix m = g.Transform)
            {
                AffineMatrix mA = GraphicsUtils.ConvertToAffineMatrix(m);
                // The inverted matrix maps one device unit back to world units. The distances from
                // the mapped origin give the world size of one pixel: width is measured along X,
                // height along Y.
                mA.Invert();
                PointF o = PointFAffineTransform.TransformPoint(mA, new PointF(0, 0));
                PointF p1 = PointFAffineTransform.TransformPoint(mA, new PointF(0, 1));
                PointF p2 = PointFAffineTransform.TransformPoint(mA, new PointF(1, 0));
                return new SizeF(GetDistance(o, p2), GetDistance(o, p1));
            }
        }

        #endregion

        #region Bits

        /// <summary>
        /// Returns the integer part of the binary logarithm of value
        /// </summary>
        internal static int Log2Floor(int value)
        {
            int result = 0;
            // Doubling stops once the power would pass value. Example: 10 gives powers 1, 2, 4, 8,
            // so the result is 3. Zero, negative values and 1 all return 0.
            for (int power = 1; power * 2 <= value; power *= 2)
                result++;
            return result;
        }

        /// <summary>
        /// Converts value with sourceBits bits to value with targetBits bits
        /// </summary>
        internal static int ScaleBits(int value, int sourceBits, int targetBits)
        {
            if (value == 0)
                return 0;
            // Full scale maps to full scale, so white stays white.
            if (value == (1 << sourceBits) - 1)
                return (1 << targetBits) - 1;
            if (sourceBits < targetBits)
                return (value << targetBits - sourceBits) + (1 << targetBits - sourceBits - 1);
            return value >> sourceBits - targetBits;
        }

        /// <summary>
        /// Converts 5-bit value to 8-bit value
        /// </summary>
        internal static int Expand5To8Bit(int value)
        {
            if (value == 0)
                return 0;
            if (value == 31)
                return 255;
            // Same centring as ScaleBits. Example: 16 gives 128 + 4 = 132.
            return (value << 3) + 4;
        }

        /// <summary>
        /// Converts 8-bit value to 5-bit value
        /// </summary>
        internal static int Reduce8To5Bit(int value)
        {
            if (value == 0)
                return 0;
            if (value == 255)
                return 31;
            return value >> 3;
        }

        #endregion

        #region PointF[] operations

        /// <summary>
        /// Sorts indices of the points by distance to one of the points in the array
        /// </summary>
        internal static void SortByDistance(PointF[] points, int index, double[] values, int[] positions)
        {
            PointF o = points[index];
            for (int i = 0; i < points.Length; i++)
            {
                positions[i] = i;
                values[i] = GetDistanceDouble(points[i], o);
            }
            // Sorts the distances and reorders positions with them, so positions[k] is the index
            // of the k-th nearest point. Both arrays must hold at least points.Length items.
            Array.Sort<double, int>(values, positions);
        }

        /// <summary>
        /// Returns true, if point p lies in the triangle (x0, y0), (x1, y1), (x2, y2)
        /// </summary>
        internal static bool IsPointInTriangle(double x0, double y0, double x1, double y1, double x2, double y2, double px, double py)
        {
            double d0 = (px - x1) * (y0 - y1) + (py - y1) * (x1 - x0);
            double d1 = (px - x2) * (y1 - y2) + (py - y2) * (x2 - x1);
            double d2 = (px - x0) * (y2 - y0) + (py - y0) * (x0 - x2);
            // Each d is the side of one edge that the point lies on. The point is inside if all
            // three share a sign, for either winding, with a 0.001 tolerance so points on an edge
            // count as inside.
            return (d0 <= 0.001 && d1 <= 0.001 && d2 <= 0.001) || (d0 > -0.001 && d1 > -0.001 && d2 > -0.001);
        }

        /// <summary>
        /// Returns true, if point lies in the triangle p0, p1, p2
        /// </summary>
        internal static bool IsPointInTriangleF(PointF p0, PointF p1, PointF p2, PointF point)
        {
            return IsPointInTriangle(p0.X, p0.Y, p1.X, p1.Y, p2.X, p2.Y, point.X, point.Y);
        }

        /// <summary>
        /// Returns true, if point lies in the quadrilateral p0, p1, p2, p3
        /// </summary>
        internal static bool IsPointInQuadrilateral(PointF p0, PointF p1, PointF p2, PointF p3, PointF point)
        {
            // The quadrilateral is split along the diagonal p3 to p1. This is exact only when that
            // diagonal lies inside the shape.
            return IsPointInTriangleF(p3, p0, p1, point) || IsPointInTriangleF(p3, p2, p1, point);
        }

        /// <summary>
        /// Returns rectangle that has two specified points as opposite corners
        /// </summary>
        internal static RectangleF RectangleFromPoints(PointF p1, PointF p2)
        {
            float left = Math.Min(p1.X, p2.X);
            float top = Math.Min(p1.Y, p2.Y);
            float right = Math.Max(p1.X, p2.X);
            float bottom = Math.Max(p1.Y, p2.Y);
            return new RectangleF(left, top, right - left, bottom - top);
        }

        /// <summary>
        /// Returns bounding rectangle of the points
        /// </summary>
        internal static RectangleF GetBoundingRect(params PointF[] points)
        {
            if (points.Length == 0)
                return RectangleF.Empty;
            float left, right;
            left = right = points[0].X;
            float top, bottom;
            top = bottom = points[0].Y;
            for (int i = 1; i < points.Length; i++)
            {
                float x = points[i].X;
                float y = points[i].Y;
                if (left > x)
                    left = x;
                if (right < x)
                    right = x;
                if (top > y)
                    top = y;
                if (bottom < y)
                    bottom = y;
            }
            return new RectangleF(left, top, right - left, bottom - top);
        }

        /// <summary>
        /// Returns bounding rectangle of the points
        /// </summary>
        internal static Rectangle GetBoundingRectangleInt(Point[] points)
        {
            if (points.Length == 0)
                return Rectangle.Empty;
            int left = points[0].X;
            int right = left;
            int top = points[0].Y;
            int bottom = top;
            for (int i = 1; i < points.Length; i++)
            {
                int x = points[i].X;
                int y = points[i].Y;
                if (left > x)
                    left = x;
                else if (right < x)
                    right = x;
                if (top > y)
                    top = y;
                else if (bottom < y)
                    bottom = y;
            }
            return new Rectangle(left, top, right - left, bottom - top);
        }

        /// <summary>
        /// Returns center of bounding rectangle of the points
        /// </summary>
        internal static PointF GetPointsCenter(PointF[] points)
        {
            RectangleF rect = GetBoundingRect(points);
            return new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
        }

        #endregion

        #region PointF operations

        /// <summary>
        /// Returns point moved from p along direction l0-l1 by distance
        /// </summary>
        internal static PointF GetPointAlongLine(PointF p, PointF l0, PointF l1, double distance)
        {
            double dx, dy;
            GetUnitDirection(l0, l1, out dx, out dy);
            return OffsetPoint(p, dx, dy, distance);
        }

        /// <summary>
        /// Returns point moved from p along direction (dx, dy) by distance
        /// </summary>
        internal static PointF OffsetPoint(PointF p, double dx, double dy, double distance)
        {
            float x = p.X + (float)(dx * distance);
            float y = p.Y + (float)(dy * distance);
            return new PointF(x, y);
        }

        /// <summary>
        /// Linear interpolation between p0 and p1
        /// </summary>
        internal static PointF InterpolatePoint(PointF p0, PointF p1, float t)
        {
            return new PointF(p0.X + t * (p1.X - p0.X), p0.Y + t * (p1.Y - p0.Y));
        }

        internal static PointF GetMidPoint(PointF p0, PointF p1)
        {
            return new PointF((p0.X + p1.X) / 2, (p0.Y + p1.Y) / 2);
        }

        /// <summary>
        /// Returns unit vector of direction from p0 to p1
        /// </summary>
        internal static void GetUnitDirection(PointF p0, PointF p1, out double dx, out double dy)
        {
            GetUnitDirectionValues(p0.X, p0.Y, p1.X, p1.Y, out dx, out dy);
        }

        /// <summary>
        /// Returns unit vector of direction from (x0, y0) to (x1, y1)
        /// </summary>
        internal static void GetUnitDirectionValues(double x0, double y0, double x1, double y1, out double dx, out double dy)
        {
            dx = 0;
            dy = 0;
            double vx = x1 - x0;
            double vy = y1 - y0;
            // Axis-aligned vectors get an exact ±1 component with no square root. A zero vector
            // falls into the vx == 0 branch and comes back as (0, 1).
            if (vx == 0 || vy == 0)
            {
                if (vx == 0)
                {
                    dy = vy < 0 ? -1 : 1;
                    return;
                }
                dx = vx < 0 ? -1 : 1;
                return;
            }
            double length = Math.Sqrt(vx * vx + vy * vy);
            dx = vx / length;
            dy = vy / length;
        }

        #region Distance

        /// <summary>
        /// The Euclidean distance
        /// </summary>
        internal static float GetDistance(PointF p1, PointF p2)
        {
            return (float)Math.Sqrt((p1.X - p2.X) * (p1.X - p2.X) + (p1.Y - p2.Y) * (p1.Y - p2.Y));
        }

        /// <summary>
        /// The Euclidean distance without a sqrt performed
        /// </summary>
        internal static float GetSquaredDistance(PointF p1, PointF p2)
        {
            p1.X -= p2.X;
            p1.Y -= p2.Y;
            return p1.X * p1.X + p1.Y * p1.Y;
        }

        /// <summary>
        /// The Euclidean distance in double
        /// </summary>
        internal static double GetDistanceDouble(PointF p1, PointF p2)
        {
            return Math.Sqrt((p1.X - p2.X) * (p1.X - p2.X) + (p1.Y - p2.Y) * (p1.Y - p2.Y));
        }

        /// <summary>
        /// Sums the Euclidean distances of the lines of the broken line represented by points
        /// </summary>
        internal static float GetPolylineLength(params PointF[] points)
        {
            float result = 0;
            for (int i = 1; i < points.Length; i++)
                result += GetDistance(points[i - 1], points[i]);
            return result;
        }

        /// <summary>
        /// Euclidean norm
        /// </summary>
        internal static float GetVectorLength(PointF vector)
        {
            return (float)Math.Sqrt(vector.X * vector.X + vector.Y * vector.Y);
        }

        #endregion

        #region PointF.Nearest(values)

        /// <summary>
        /// The distance between point p and the line l0-l1
        /// </summary>
        internal static float GetPointLineDistance(PointF l0, PointF l1, PointF p)
        {
            PointF nearest = GetProjectionPoint(l0, l1, p);
            return GetDistance(nearest, p);
        }

        /// <summary>
        /// The squared distance between two points (double)
        /// </summary>
        internal static double GetSquaredDistanceDouble(double x0, double y0, double x1, double y1)
        {
            return (x0 - x1) * (x0 - x1) + (y0 - y1) * (y0 - y1);
        }

        /// <summary>
        /// The distance between two points (double)
        /// </summary>
        internal static double GetDistanceBetween(double x0, double y0, double x1, double y1)
        {
            return Math.Sqrt((x0 - x1) * (x0 - x1) + (y0 - y1) * (y0 - y1));
        }

        /// <summary>
        /// Gets angle in range [0, 2*PI) from unit vector p0 to unit vector p1
        /// </summary>
        internal static double GetAngleBetweenVectors(double p0_x, double p0_y, double p1_x, double p1_y)
        {
            // The cross product gives the sine, which picks the half-turn. The dot product gives
            // the cosine. Both are clamped to [-1, 1] so rounding cannot make Asin or Acos return
            // NaN.
            double asin = Math.Asin(Math.Max(-1, Math.Min(1, p0_x * p1_y - p1_x * p0_y)));
            double acos = Math.Acos(Math.Max(-1, Math.Min(1, p0_x * p1_x + p0_y * p1_y)));
            // A positive or zero sine keeps the angle in [0, PI]. A negative sine maps the angle
            // to (PI, 2PI). Example: from (1, 0) to (0, -1) the cross product is -1 and acos =
            // PI/2, so the result is 3PI/2.
            if (asin >= 0)
                return acos;
            else
                return 2 * Math.PI - acos;
        }

        /// <summary>
        /// Gets angle between vectors p,p0 and p,p1
        /// </summary>
        internal static double GetAngleAtPoint(double p_x, double p_y, double p0_x, double p0_y, double p1_x, double p1_y)
        {
            p0_x -= p_x;
            p0_y -= p_y;
            p1_x -= p_x;
            p1_y -= p_y;
            // A point that coincides with p gives a zero length, and the division below then gives
            // NaN.
            double p0_length = Math.Sqrt(p0_x * p0_x + p0_y * p0_y);
            double p1_length = Math.Sqrt(p1_x * p1_x + p1_y * p1_y);
            return GetAngleBetweenVectors(p0_x / p0_length, p0_y / p0_length, p1_x / p1_length, p1_y / p1_length);
        }

        /// <summary>
        /// Gets angle between vectors p,p0 and p,p1
        /// </summary>
        internal static float GetInnerAngle(PointF p, PointF p0, PointF p1)
        {
            return (float)GetAngleAtPoint(p.X, p.Y, p0.X, p0.Y, p1.X, p1.Y);
        }

        /// <summary>
        /// Returns the angle (degree) between line p0-p1 and OX
        /// </summary>
        internal static float GetDirectionAngle(PointF p0, PointF p1)
        {
            float dy = p1.Y - p0.Y;
            // A horizontal line returns 0 before atan2 is called, so the result does not depend on
            // the sign of dx.
            if (dy == 0)
                return 0;
            float dx = p1.X - p0.X;
            if (dx == 0)
                return 90;
            // Negating both components when dy < 0 flips the line, so the angle always lands in
            // [0, 180] whichever way p0 and p1 are ordered. Example: from (0, 0) to (1, -1) it
            // gives 135.
            if (dy > 0)
                return (float)RadiansToDegrees(Math.Atan2(dy, dx));
            return (float)RadiansToDegrees(Math.Atan2(-dy, -dx));
        }

        /// <summary>
        /// Rotates unit vector OX by angle (radian) less the angle of vector (x, y)
        /// </summary>
        /// <param name="cos">The resulting cos of angle</param>
        /// <param name="sin">The resulting sin of angle</param>
        /// <param name="angle">The angle which should be rotated</param>
        internal static void GetRotatedUnitVector(double x, double y, out double cos, out double sin, double angle)
        {
            // Subtracting the angle of (x, y) measured from +X gives the rotation relative to that
            // vector. The vector is expected to be a unit vector, as GetAngleBetweenVectors
            // requires.
            angle -= GetAngleBetweenVectors(1, 0, x, y);
            cos = Math.Cos(angle);
            sin = Math.Sin(angle);
        }

        /// <summary>
        /// Converts angle insisting in radian to degree angle
        /// </summary>
        internal static double RadiansToDegrees(double radian)
        {
            return radian / Math.PI * 180;
        }

        /// <summary>
        /// Converts angle insisting in radian to degree angle
        /// </summary>
        internal static float RadiansToDegreesF(float radian)
        {
            return (float)(radian / Math.PI * 180);
        }

        /// <summary>
        /// Converts degree angle to angle insisting in radian
        /// </summary>
        internal static double DegreesToRadians(double degree)
        {
            return Math.PI / 180 * degree;
        }

        /// <summary>
        /// Converts degree angle to angle insisting in radian
        /// </summary>
        internal static float DegreesToRadiansF(float degree)
        {
            return (float)DegreesToRadiansFactor * degree;
        }

        /// <summary>
        /// Rotate point p around the pc by angle (degree)
        /// </summary>
        internal static PointF RotatePoint(PointF p, PointF pc, double angle)
        {
            // A zero angle returns the input unchanged, so no float rounding from sin and cos is
            // added.
            if (angle == 0) return p;
            // The angle is negated, so in Y-down image coordinates a positive angle turns
            // clockwise on screen.
            angle = -DegreesToRadians(angle); //Convert degrees to Radians
            double sin = Math.Sin(angle);
            double cos = Math.Cos(angle);
            double dx = p.X - pc.X;
            double dy = p.Y - pc.Y;
            return new PointF((float)(dx * cos + dy * sin + pc.X), (float)(-dx * sin + dy * cos + pc.Y));
        }

        /// <summary>
        /// Rotate point p around the pc by angle (degree)
        /// </summary>
        internal static void RotatePointByRef(ref double px, ref double py, double pcx, double pcy, double angle)
        {
            if (angle == 0) return;
            angle = -DegreesToRadians(angle); //Convert degrees to Radians
            double sin = Math.Sin(angle);
            double cos = Math.Cos(angle);
            double dx = px - pcx;
            double dy = py - pcy;
            px = (dx * cos + dy * sin + pcx);
            py = (-dx * sin + dy * cos + pcy);
        }

        /// <summary>
        /// Rotate p along pc by angle (degree)
        /// </summary>
        internal static void RotatePoints(PointF[] p, PointF pc, float angle)
        {
            if (angle == 0) return;
            angle = -DegreesToRadiansF(angle); //Convert degrees to Radians
            double sin = Math.Sin(angle);
            double cos = Math.Cos(angle);
            {
                double dx, dy;
                for (int i = 0; i < p.Length; i++)
                {
                    dx = p[i].X - pc.X;
                    dy = p[i].Y - pc.Y;
                    p[i].X = (float)(dx * cos + dy * sin + pc.X);
                    p[i].Y = (float)(-dx * sin + dy * cos + pc.Y);
                }
            }
        }

        /// <summary>
        /// Translates the x- and y- components of PointF
        /// </summary>
        internal static void TranslatePoints(PointF[] p, float x, float y)
        {
            for (int i = 0; i < p.Length; i++)
            {
                p[i].X += x;
                p[i].Y += y;
            }
        }

        /// <summary>
        /// Translates the x- and y- components of PointF
        /// </summary>
        internal static void TranslatePointsBy(PointF[] p, PointF offset)
        {
            TranslatePoints(p, offset.X, offset.Y);
        }

        /// <summary>
        /// Scales series of PointF
        /// </summary>
        internal static void ScalePoints(PointF[] p, float x, float y)
        {
            for (int i = 0; i < p.Length; i++)
            {
                p[i].X *= x;
                p[i].Y *= y;
            }
        }

        /// <summary>
        /// Scales series of PointF by pc coordinates
        /// </summary>
        internal static void ScalePointsAround(PointF[] p, float x, float y, PointF pc)
        {
            for (int i = 0; i < p.Length; i++)
            {
                p[i].X -= pc.X;
                p[i].Y -= pc.Y;
                p[i].X *= x;
                p[i].Y *= y;
                p[i].X += pc.X;
                p[i].Y += pc.Y;
            }
        }

        /// <summary>
        /// Returns corners of rectangle rotated around its center by angle (degree)
        /// </summary>
        internal static PointF[] GetRotatedRectanglePoints(RectangleF rect, double angle)
        {
            return GetRotatedRectanglePointsAround(rect, angle, new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height / 2));
        }

        /// <summary>
        /// Returns corners of rectangle rotated around pc by angle (degree)
        /// </summary>
        internal static PointF[] GetRotatedRectanglePointsAround(RectangleF rect, double angle, PointF pc)
        {
            PointF[] points = new PointF[4]
            {
                new PointF(rect.X, rect.Y),
                new PointF(rect.X + rect.Width, rect.Y),
                new PointF(rect.X + rect.Width, rect.Y + rect.Height),
                new PointF(rect.X, rect.Y + rect.Height)
            };
            RotatePoints(points, pc, (float)angle);
            return points;
        }

        #endregion

        #endregion

        #region Projection

        /// <summary>
        /// The point of the line l0-l1 which is the nearest to p
        /// </summary>
        internal static PointF GetProjectionPoint(PointF l0, PointF l1, PointF p)
        {
            double x, y;
            GetIntersectionPoint(l0.X, l0.Y, l1.X, l1.Y, p.X, p.Y, out x, out y);
            return new PointF((float)x, (float)y);
        }

        /// <summary>
        /// Returns the foot of the perpendicular from (px, py) to the line (x0, y0)-(x1, y1)
        /// </summary>
        internal static void GetIntersectionPoint(double x0, double y0, double x1, double y1, double px, double py, out double x, out double y)
        {
            // A vertical line gives an infinite slope, so the foot is taken straight from the
            // line's X and the point's Y.
            if (x0 == x1)
            {
                x = x0;
                y = py;
                return;
            }
            // A horizontal line gives a zero slope, and 1/k below would divide by zero, so this
            // case is also handled directly.
            if (y0 == y1)
            {
                x = px;
                y = y0;
                return;
            }
            double k = (y1 - y0) / (x1 - x0);
            double b = -k * x0 + y0;
            // Intersection of y = kx + b with the perpendicular through p, whose slope is -1/k.
            // Example: k = 1, b = 0, p = (2, 0) gives x = (2 + 0 - 0) / 2 = 1 and y = 1.
            x = (px / k + py - b) / (k + 1 / k);
            y = -1 / k * (x - px) + py;
        }

        /// <summary>
        /// The distance between point p and the line l0-l1
        /// </summary>
        internal static float GetProjectionDistance(PointF l0, PointF l1, PointF p)
        {
            return GetDistance(GetProjectionPoint(l0, l1, p), p);
        }

        /// <summary>
        /// The distance between point p and the segment l0-l1
        /// </summary>
        internal static float GetDistanceToSegment(PointF l0, PointF l1, PointF p)
        {
            return GetDistance(p, GetNearestPointOnSegment(l0, l1, p));
        }

        /// <summary>
        /// The point of the segment l0-l1 which is the nearest to p
        /// </summary>
        internal static PointF GetNearestPointOnSegment(PointF l0, PointF l1, PointF p)
        {
            PointF projection = GetProjectionPoint(l0, l1, p);
            float d0 = GetDistance(l0, projection);
            float d1 = GetDistance(l1, projection);
            float length = GetDistance(l0, l1);
            // The projection lies inside the segment only if it is no farther than the segment
            // length from both ends. Otherwise the nearer end is returned.
            if (d0 <= length && d1 <= length)
                return projection;
            if (d0 < d1)
                return l0;
            return l1;
        }

        #endregion

        #region Convex hull

        /// <summary>
        /// Finds the rectangle of minimal area that contains given points
        /// </summary>
        /// <param name="points">Points which should be bounded</param>
        /// <returns>Array of points that are coordinates of vertexes of bounding rectangle</returns>
        internal static PointF[] GetMinimumAreaRectangle(params PointF[] points)
        {
            // Only hull vertices can touch the minimal box, so the search runs over the hull
            // edges.
            points = GetConvexHull(points);
            // With two points or fewer there is no area to minimise, and the hull is returned as
            // it is.
            if (points.Length <= 2)
                return points;

            PointF[] boundingRect = new PointF[4];

            float minArea = Single.MaxValue;
            for (int i = 0; i < points.Length; i++)
            {
                PointF p0 = points[i];
                PointF p1 = ((i < points.Length - 1) ? (points[i + 1]) : (points[0]));
                // p0 and p1 are moved to the extreme projections of all hull points on this edge's
                // line, so the segment covers the whole extent along the edge.
                GetTangentLinePoints(p0, p1, points, out p0, out p1);

                PointF farestPointFromTangent = PointF.Empty;
                float farestTangentPointDistance = 0;
                for (int j = 0; j < points.Length; j++)
                {
                    float distToNorm = GetDistance(points[j], GetProjectionPoint(p0, p1, points[j]));
                    if (distToNorm > farestTangentPointDistance)
                    {
                        farestPointFromTangent = points[j];
                        farestTangentPointDistance = distToNorm;
                    }
                }

                // Box area for this edge: the extent along the edge times the greatest
                // perpendicular distance of any hull point.
                float area = farestTangentPointDistance * GetDistance(p0, p1);
                if (area < minArea)
                {
                    boundingRect[0] = p0;
                    boundingRect[1] = p1;

                    minArea = area;

                    // A second point one unit along the edge direction from the farthest point
                    // defines the line parallel to the edge, which becomes the opposite side of
                    // the box.
                    PointF shiftedFarestPointFromTangent = GetPointAlongLine(farestPointFromTangent, p0, p1, 1);

                    // Corners 2 and 3 are projections of p1 and p0 onto that parallel line, so the
                    // four corners go around the box in order.
                    boundingRect[2] = GetProjectionPoint(farestPointFromTangent, shiftedFarestPointFromTangent, p1);
                    boundingRect[3] = GetProjectionPoint(farestPointFromTangent, shiftedFarestPointFromTangent, p0);
                }
            }
            // If every area equals Single.MaxValue or more, no candidate is stored and all four
            // corners stay at the default (0, 0).
            return boundingRect;
        }

        /// <summary>
        /// Returns the extreme projections of the points onto the line l0-l1
        /// </summary>
        /// <param name="l0">Point of the line of convex hull</param>
        /// <param name="l1">Point of the line of convex hull</param>
        /// <param name="points">Points that convex hull contains</param>
        /// <param name="p0">First point of tangent line</param>
        /// <param name="p1">Second point of tangent line</param>
        private static void GetTangentLinePoints(PointF l0, PointF l1, PointF[] points, out PointF p0, out PointF p1)
        {
            // The seed is the projection of points[0], so min and max start from a real point and
            // not from zero.
            p0 = GetProjectionPoint(l0, l1, points[0]);
            // The signed distance is measured from l0 along the direction l0 to l1, so projections
            // behind l0 come out negative.
            float minDistFromX = GetSignedDistance(l0, l1, l0, p0);
            p1 = p0;
            float maxDistFromX = minDistFromX;
            for (int i = 1; i < points.Length; i++)
            {
                PointF p_i = GetProjectionPoint(l0, l1, points[i]);
                float distFromX = GetSignedDistance(l0, l1, l0, p_i);
                if (distFromX < minDistFromX)
                {
                    minDistFromX = distFromX;
                    p0 = p_i;
                }
                if (distFromX > maxDistFromX)
                {
                    maxDistFromX = distFromX;
                    p1 = p_i;
                }
            }
        }

        /// <summary>
        /// Calculates distance between origin and point, negative if direction from origin to point is opposite to direction l0-l1
        /// </summary>
        private static float GetSignedDistance(PointF l0, PointF l1, PointF origin, PointF point)
        {
            float result = GetDistance(origin, point);
            double v1x, v1y;
            double v2x, v2y;
            GetUnitDirectionValues(l0.X, l0.Y, l1.X, l1.Y, out v1x, out v1y);
            GetUnitDirectionValues(origin.X, origin.Y, point.X, point.Y, out v2x, out v2y);
            // Direction is judged by the angle between unit vectors. Anything over 90 degrees
            // counts as opposite. The zero vector gets direction (0, 1) from
            // GetUnitDirectionValues, so a projection equal to origin is still classed by that
            // direction.
            if (GetAngleFromDot(v1x, v1y, v2x, v2y) > Math.PI / 2)
                result = -result;
            return result;
        }

        /// <summary>
        /// Gets angle between unit vectors (x, y) and (p, q)
        /// </summary>
        internal static double GetAngleFromDot(double x, double y, double p, double q)
        {
            double temp = x * p + y * q;
            if (temp > 1)
                temp = 1;
            else if (temp < -1)
                temp = -1;
            return Math.Acos(temp);
        }

        /// <summary>
        /// Converts points cloud to points chains that can be used as boundary of figure
        /// </summary>
        internal static PointF[] GetConvexHull(params PointF[] cloud)
        {
            // Clouds of fewer than four points are returned unchanged, without being put into hull
            // order or having interior points removed.
            if (cloud.Length < 4) return cloud;
            int n = 1;
            // mask[i] holds the output position of cloud[i] once it joins the hull; zero means not
            // used yet, so the start point is never marked and the walk can return to it.
            int[] mask = new int[cloud.Length];

            float resX = cloud[0].X, resY = cloud[0].Y;
            int l = 0; //The index of the extremal point
            // Finds index of extremal point
            for (int i = 1; i < cloud.Length; i++)
            {
                float tY = cloud[i].Y;
                // The start is the point with the largest Y, and the largest X among ties, so it
                // always lies on the hull.
                if (resY < tY || (resY == tY && resX < cloud[i].X)) //Finds one of the most right bottom elements
                {
                    resX = cloud[i].X;
                    resY = tY;
                    l = i;
                }
            }
            PointF end = cloud[l];

            int[] r = new int[cloud.Length];
            int c = 0;

            // A cosine never exceeds 1, so the starting value 3 lets the first unused point always
            // win the comparison.
            double min = 3; //Cos of angle between prev and cur vectors
            PointF cur = end;
            // The imaginary previous point lies one unit to the right, so the first turn is
            // measured against the +X direction.
            PointF pred = new PointF(cur.X + 1, cur.Y);
            while (true)
            {
                double x1 = cur.X - pred.X, y1 = cur.Y - pred.Y;
                double lenSqr00 = x1 * x1 + y1 * y1;
                for (int i = 0; i < cloud.Length; i++)//For all points find the angle
                {
                    if (mask[i] == 0) //It is not used yet
                    {
                        double x2 = cloud[i].X;
                        double y2 = cloud[i].Y;

                        x1 = cur.X - x2;
                        y1 = cur.Y - y2;
                        double lenSqr01 = x1 * x1 + y1 * y1;

                        x1 = pred.X - x2;
                        y1 = pred.Y - y2;
                        double lenSqr11 = x1 * x1 + y1 * y1;

                        // Law of cosines at cur between the incoming edge and the edge to point i.
                        // The smallest cosine is the widest turn, and that point comes next on the
                        // hull.
                        double cos = (lenSqr00 + lenSqr01 - lenSqr11) / Math.Sqrt(lenSqr00 * lenSqr01);
                        if (cos < min)
                        {
                            min = cos;
                            c = 1;
                            r[0] = i;
                        }
                        else if (cos == min)
                            r[c++] = i;
                    }
                }
                int next;
                if (c > 1)
                {
                    next = r[c - 1];//next - the index of a point of the set of extremal points
                    float max = GetSquaredDistance(cur, cloud[next]);
                    for (int i = c - 2; i >= 0; i--)//Finds the farest vector in given angle
                    {
                        float dist = GetSquaredDistance(cur, cloud[r[i]]);
                        if (dist > max)
                        {
                            max = dist;
                            next = r[i];
                        }
                    }
                }
                else
                    next = r[0];

                pred = cur;
                cur = cloud[next];

                // The walk ends when it comes back to the start coordinates. A second point with
                // the same coordinates as the start would also end it.
                if ((cur.X == end.X && cur.Y == end.Y)) break;//Continues until end is found
                mask[next] = n++;
                c = 0;
                min = 3;
            }

            // n counts the start plus every marked point, and mask values run from 1 to n-1, so
            // each slot of result is filled once.
            PointF[] result = new PointF[n];
            result[0] = end;
            for (int i = 0; i < cloud.Length; i++)
                if (mask[i] != 0)
                    result[mask[i]] = cloud[i];
            return result;
        }

        #endregion

        #region Triangulation

        /// <summary>
        /// Calculates area of triangle
        /// </summary>
        internal static double GetTriangleArea(PointF p0, PointF p1, PointF p2)
        {
            double a = GetDistance(p0, p1), b = GetDistance(p1, p2), c = GetDistance(p2, p0);
            double p = (a + b + c) / 2;
            return Math.Sqrt(p * (p - a) * (p - b) * (p - c));
        }

        internal static double GetQuadrilateralArea(PointF p0, PointF p1, PointF p2, PointF p3)
        {
            return GetTriangleArea(p0, p1, p2) + GetTriangleArea(p0, p2, p3);
        }

        internal static PointF GetQuadCentroid(PointF p0, PointF p1, PointF p2, PointF p3)
        {
            return new PointF((p0.X + p1.X + p2.X + p3.X) / 4, (p0.Y + p1.Y + p2.Y + p3.Y) / 4);
        }

        internal static PointF GetRectangleCenter(RectangleF rect)
        {
            return new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
        }

        #endregion

        #region RectangleF

        /// <summary>
        /// Returns rectangle with integer coordinates that contains the specified rectangle
        /// </summary>
        internal static Rectangle ToEnclosingRectangle(RectangleF rect)
        {
            // The fractional offset dx is added to the width, so the right edge stays covered
            // after X is floored. Example: X 2.3, width 4 gives X 2 and width (int)5.3 = 5.
            float dx = rect.X - (float)Math.Floor(rect.X);
            float dy = rect.Y - (float)Math.Floor(rect.Y);
            return new Rectangle((int)Math.Floor(rect.X), (int)Math.Floor(rect.Y), (int)(rect.Width + 1 + dx), (int)(rect.Height + 1 + dy));
        }

        /// <summary>
        /// Returns rectangle with integer coordinates that contains the specified rectangle
        /// </summary>
        internal static Rectangle ToPixelRectangle(RectangleF rect)
        {
            float dx = rect.X - (float)Math.Floor(rect.X);
            float dy = rect.Y - (float)Math.Floor(rect.Y);
            // A rectangle with zero width on a whole-number X keeps its zero width and does not
            // grow one pixel.
            int width = (int)(dx > 0 || rect.Width > 0 ? rect.Width + 1 + dx : rect.Width);
            int height = (int)(dy > 0 || rect.Height > 0 ? rect.Height + 1 + dy : rect.Height);
            return new Rectangle((int)Math.Floor(rect.X), (int)Math.Floor(rect.Y), width, height);
        }

        internal static Rectangle IntersectRectangles(Rectangle rect1, Rectangle rect2)
        {
            return Rectangle.Intersect(rect1, rect2);
        }

        /// <summary>
        /// Calculates intersection of two rectangles, returns empty rectangle if they do not intersect
        /// </summary>
        internal static void GetIntersectionRectangle(int x1, int y1, int width1, int height1,
            int x2, int y2, int width2, int height2,
            out int x, out int y, out int width, out int height)
        {
            int left = Math.Max(x1, x2);
            int right = Math.Min(x1 + width1, x2 + width2);
            int top = Math.Max(y1, y2);
            int bottom = Math.Min(y1 + height1, y2 + height2);
            // Touching edges (right == left) give a zero-size rectangle at the touch point. A gap
            // gives (0, 0, 0, 0).
            if (right >= left && bottom >= top)
            {
                x = left;
                y = top;
                width = right - x;
                height = bottom - y;
                return;
            }
            x = 0;
            y = 0;
            width = 0;
            height = 0;
        }

        #region RectangleF bounds transform

        /// <summary>
        /// Returns bounding rectangle of the rectangle transformed by "matrix"
        /// </summary>
        internal static RectangleF TransformRectangleMatrix(RectangleF rect, Matrix matrix)
        {
            PointF[] points = new PointF[4]
            {
                new PointF(rect.X, rect.Y),
                new PointF(rect.X + rect.Width, rect.Y),
                new PointF(rect.X, rect.Y + rect.Height),
                new PointF(rect.X + rect.Width, rect.Y + rect.Height)
            };
            matrix.TransformPoints(points);
            return GetBoundingRect(points);
        }

        /// <summary>
        /// Returns rectangle with non-negative width and height
        /// </summary>
        internal static RectangleF GetRectangleBounds(RectangleF rect)
        {
            PointF[] points = new PointF[2] { new PointF(rect.X, rect.Y), new PointF(rect.X + rect.Width, rect.Y + rect.Height) };
            return GetBoundingRect(points);
        }

        /// <summary>
        /// Returns bounding rectangle of the rectangle transformed by "matrix"
        /// </summary>
        internal static RectangleF TransformRectangleAffine(RectangleF rect, AffineMatrix matrix)
        {
            PointF[] points = new PointF[4]
            {
                new PointF(rect.X, rect.Y),
                new PointF(rect.X + rect.Width, rect.Y),
                new PointF(rect.X, rect.Y + rect.Height),
                new PointF(rect.X + rect.Width, rect.Y + rect.Height)
            };
            PointFAffineTransform.TransformPoints(matrix, points);
            return GetBoundingRect(points);
        }

        /// <summary>
        /// Returns bounding rectangle of the rectangle transformed by "transform"
        /// </summary>
        internal static RectangleF TransformRectangleBounds(RectangleF rect, PointFTransform transform)
        {
            PointF p0 = transform.TransformPoint(new PointF(rect.Left, rect.Top));
            PointF p1 = transform.TransformPoint(new PointF(rect.Right, rect.Top));
            PointF p2 = transform.TransformPoint(new PointF(rect.Right, rect.Bottom));
            PointF p3 = transform.TransformPoint(new PointF(rect.Left, rect.Bottom));
            float left = Math.Min(Math.Min(p0.X, p1.X), Math.Min(p2.X, p3.X));
            float top = Math.Min(Math.Min(p0.Y, p1.Y), Math.Min(p2.Y, p3.Y));
            float width = Math.Max(Math.Max(p0.X, p1.X), Math.Max(p2.X, p3.X)) - left;
            float height = Math.Max(Math.Max(p0.Y, p1.Y), Math.Max(p2.Y, p3.Y)) - top;
            return new RectangleF(left, top, width, height);
        }

        #endregion

        #region RectangleF.(matrix, AffineMatrix, PointFTransform) TransformPoints

        /// <summary>
        /// Apply "matrix" to the specified rectangle
        /// </summary>
        internal static RectangleF TransformRectangleWithMatrix(RectangleF rect, Matrix matrix)
        {
            // Only two corners are mapped, so the result is exact only for transforms without
            // rotation or shear, and the width or height can come out negative.
            PointF[] points = new PointF[2] { new PointF(rect.X, rect.Y), new PointF(rect.X + rect.Width, rect.Y + rect.Height) };
            matrix.TransformPoints(points);
            float left = points[0].X;
            float top = points[0].Y;
            float right = points[1].X;
            float bottom = points[1].Y;
            return new RectangleF(left, top, right - left, bottom - top);
        }

        /// <summary>
        /// Apply "matrix" to the specified rectangle
        /// </summary>
        internal static RectangleF TransformRectangleWithAffine(RectangleF rect, AffineMatrix matrix)
        {
            PointF[] points = new PointF[2] { new PointF(rect.X, rect.Y), new PointF(rect.X + rect.Width, rect.Y + rect.Height) };
            PointFAffineTransform.TransformPoints(matrix, points);
            float left = points[0].X;
            float top = points[0].Y;
            float right = points[1].X;
            float bottom = points[1].Y;
            return new RectangleF(left, top, right - left, bottom - top);
        }

        /// <summary>
        /// Apply "transform" to the specified rectangle
        /// </summary>
        /// <param name="rect">Rectangle</param>
        /// <param name="transform">Transform</param>
        internal static RectangleF TransformRectangleWithTransform(RectangleF rect, PointFTransform transform)
        {
            PointF[] points = new PointF[2] { new PointF(rect.X, rect.Y), new PointF(rect.X + rect.Width, rect.Y + rect.Height) };
            transform.TransformPoints(points);
            float left = points[0].X;
            float top = points[0].Y;
            float right = points[1].X;
            float bottom = points[1].Y;
            return new RectangleF(left, top, right - left, bottom - top);
        }

        #endregion

        #region RectangleF transform (TransformRectangle)

        /// <summary>
        /// Returns affine transform that scales one rectangle to another reactangle.
        /// </summary>
        /// <param name="srcRect">Source rectangle (must have positive width and height).</param>
        /// <param name="destRect">Destination rectangle (must have positive width and height).</param>
        /// <returns>Matrix of affine transformation.</returns>
        internal static AffineMatrix CreateRectangleMapping(RectangleF srcRect, RectangleF destRect)
        {
            AffineMatrix mAffine = new AffineMatrix();
            // Scale first, then translate by where the scaled source corner landed, so the source
            // top-left lands exactly on the destination top-left. A zero source width or height
            // divides by zero.
            mAffine.Scale(destRect.Width / srcRect.Width, destRect.Height / srcRect.Height);
            PointF srcRectScaledLeftTop = PointFAffineTransform.TransformPoint(mAffine, new PointF(srcRect.X, srcRect.Y));
            mAffine.Translate(destRect.X - srcRectScaledLeftTop.X, destRect.Y - srcRectScaledLeftTop.Y);
            return mAffine;
        }

        /// <summary>
        /// Returns rectangle with non-negative width and height if rectangle has negative width or height
        /// </summary>
        internal static RectangleF FixNegativeRectangle(RectangleF rect)
        {
            if (rect.Width < 0 || rect.Height < 0)
            {
                float left = Math.Min(rect.X, rect.X + rect.Width);
                float top = Math.Min(rect.Y, rect.Y + rect.Height);
                float right = Math.Max(rect.X, rect.X + rect.Width);
                float bottom = Math.Max(rect.Y, rect.Y + rect.Height);
                return new RectangleF(left, top, right - left, bottom - top);
            }
            return rect;
        }

        internal static SizeF GetBoundingSizeAtAngle(float width, float height, float angle)
        {
            // The bounding box repeats every 180 degrees. Above 90, sides are swapped and the
            // angle is reduced. A negative angle stays negative after %.
            angle %= 180;
            float temp;
            if (angle > 90)
            {
                angle -= 90;
                temp = width;
                width = height;
                height = temp;
            }
            // cos(2·angle) is zero at 45 degrees, so angles within 0.01 of 45 are moved off it to
            // avoid dividing by zero.
            if (Math.Abs(angle - 45) < 0.01f)
            {
                if (angle > 45)
                    angle = 45.01f;
                else
                    angle = 44.99f;
            }
            double newWidth, newHeight;
            double angleRad = DegreesToRadiansF(angle);
            // Solves w·cos + h·sin = W and w·sin + h·cos = H for the inner size w, h. A
            // non-positive result means no such size exists, and the method returns Empty.
            newWidth = (width * Math.Cos(angleRad) - height * Math.Sin(angleRad)) / Math.Cos(2 * angleRad);
            newHeight = (height * Math.Cos(angleRad) - width * Math.Sin(angleRad)) / Math.Cos(2 * angleRad);
            if (newWidth <= 0 || newHeight <= 0)
                return SizeF.Empty;
            return new SizeF((float)newWidth, (float)newHeight);
        }

        /// <summary>
        /// Returns the Euclidean distance between two sizes
        /// </summary>
        internal static float GetSizeDistance(SizeF size1, SizeF size2)
        {
            float dw = size1.Width - size2.Width;
            float dh = size1.Height - size2.Height;
            return (float)Math.Sqrt(dw * dw + dh * dh);
        }

        /// <summary>
        /// Scales rectangle around its center
        /// </summary>
        internal static RectangleF ScaleRectangleAroundCenter(RectangleF rect, float scaleX, float scaleY)
        {
            float width = rect.Width * scaleX;
            float height = rect.Height * scaleY;
            rect.X += (rect.Width - width) / 2;
            rect.Y += (rect.Height - height) / 2;
            rect.Width = width;
            rect.Height = height;
            return rect;
        }

        #endregion

        #region Convert size

        /// <summary>
        /// Scales rectangle from specified resolution to resolution of 96x96.
        /// </summary>
        internal static RectangleF ScaleRectangleToResolution(RectangleF rect, Resolution res)
        {
            // Example: at 300 dpi the factor is 0.32, so 300 units become 96. A zero resolution
            // divides by zero.
            float n1 = 96 / (float)res.Horizontal;
            float n2 = 96 / (float)res.Vertical;
            return new RectangleF(rect.X * n1, rect.Y * n2, rect.Width * n1, rect.Height * n2);
        }

        /// <summary>
        /// Scales rectangle from 96x96 resolution to specified resolution
        /// </summary>
        internal static RectangleF ScaleRectangleFromResolution(RectangleF rect, Resolution res)
        {
            float n1 = 96 / (float)res.Horizontal;
            float n2 = 96 / (float)res.Vertical;
            return new RectangleF(rect.X / n1, rect.Y / n2, rect.Width / n1, rect.Height / n2);
        }
        #endregion

        #endregion

        #region Comparison
        /// <summary>
        /// Compare two floatings with constant precision
        /// </summary>
        internal static int CompareFloats(float f1, float f2)
        {
            // Differences within 0.0001 count as equal, so this comparison is not transitive.
            if (f2 - f1 > 0.0001f) return -1;
            if (f1 - f2 > 0.0001f) return 1;
            return 0;
        }

        /// <summary>
        /// Returns true, if two points have the same coordinates with constant precision
        /// </summary>
        internal static bool ArePointsEqual(PointF p1, PointF p2)
        {
            return CompareFloats(p1.X, p2.X) == 0 && CompareFloats(p1.Y, p2.Y) == 0;
        }

        /// <summary>
        /// Returns true, if two points have the same coordinates with given precision
        /// </summary>
        internal static bool ArePointsClose(PointF p1, PointF p2, float eps)
        {
            return (Math.Abs(p1.X - p2.X) < eps && Math.Abs(p1.Y - p2.Y) < eps);
        }

        #endregion

        #region Backup stuff

        /// <summary>
        /// These return the smaller value despite the name.
        /// </summary>
        internal static double GetMaxDouble(double x, double y)
        {
            return (x < y) ? x : y;
        }

        internal static float GetMaxFloat(float x, float y)
        {
            return (x < y) ? x : y;
        }

        /// <summary>
        /// These return the larger value despite the name.
        /// </summary>
        internal static float GetMinFloat(float x, float y)
        {
            return (x > y) ? x : y;
        }

        internal static double GetMinDouble(double x, double y)
        {
            return (x > y) ? x : y;
        }

        internal static byte ClampToByte(double value)
        {
            if (value > 255)
                return 255;
            else if (value < 0)
                return 0;
            else
                return (byte)value;
        }

        /// <summary>
        /// Converts angle to less then 360 identity
        /// </summary>
        internal static float NormalizeAngle(float angle)
        {
            if (angle >= 360)
            {
                // Values past the int range are set to 0 so the (int) cast below cannot overflow.
                if (angle > 2147483648f)
                    angle = 0;
                else
                {
                    int angleInt = (int)angle;
                    int angleIntMod = angleInt % 360;
                    // Only the integer part goes through %, and the fraction is added back.
                    // Example: 725.5 gives 5 + 0.5 = 5.5.
                    angle = angleIntMod + (angle - angleInt);
                }
            }
            else if (angle < 0)
            {
                if (angle < -2147483648f)
                    angle = 0;
                else
                {
                    int angleInt = (int)angle;
                    // % keeps the sign, so 360 is added. Example: -30.5 gives -30 + 360 - 0.5 =
                    // 329.5. An exact -360 gives 360 and is set to 0 below.
                    int angleIntMod = angleInt % 360 + 360;
                    angle = angleIntMod + (angle - angleInt);
                    if (angle >= 360)
                        angle = 0;
                }
            }
            return angle;
        }

        internal static PointF[] GetRectangleCorners(RectangleF rect)
        {
            return new PointF[4]
            {
                new PointF(rect.X, rect.Y),
                new PointF(rect.X, rect.Y + rect.Height),
                new PointF(rect.X + rect.Width, rect.Y + rect.Height),
                new PointF(rect.X + rect.Width, rect.Y)
            };
        }

        internal static Matrix ToGdiMatrix(AffineMatrix m)
        {
            return new Matrix((float)m.M11, (float)m.M12, (float)m.M21, (float)m.M22, (float)m.OffsetX, (float)m.OffsetY);
        }

        /// <summary>
        /// Check if two point arrays differ by a translation within given precision
        /// </summary>
        internal static bool ArePointsMatching(PointF[] points1, PointF[] points2, float eps)
        {
            PointF tmp;
            return ArePointsMatchingWithOffset(points1, points2, eps, out tmp);
        }

        /// <summary>
        /// Tries to find the translation vector between two arrays 
        /// </summary>
        internal static bool ArePointsMatchingWithOffset(PointF[] points1, PointF[] points2, float eps, out PointF translation)
        {
            translation = default(PointF);
            if (points1 == null || points2 == null) return false;
            if (points1.Length != points2.Length) return false;
            if (points1.Length == 0) return false;
            // The offset is taken from the first pair, and every other pair must match it within
            // eps on each axis. Empty or null arrays never match.
            float dx = points2[0].X - points1[0].X;
            float dy = points2[0].Y - points1[0].Y;
            for (int i = 1; i < points1.Length; i++)
            {
                PointF car1 = points1[i];
                PointF car2 = points2[i];
                if (Math.Abs(dx - (car2.X - car1.X)) > eps)
                    return false;
                if (Math.Abs(dy - (car2.Y - car1.Y)) > eps)
                    return false;
            }
            translation.X = dx; translation.Y = dy; return true;
        }

        internal static PointF GetNearestPointOnRectangle(RectangleF r, PointF v)
        {
            float l = Math.Min(r.Left, r.Right);
            float r1 = Math.Max(r.Left, r.Right);
            float u = Math.Min(r.Top, r.Bottom);
            float d = Math.Max(r.Top, r.Bottom);

            float x = v.X;
            float y = v.Y;

            // Only the midpoints of the four edges are candidates, not the nearest point on an
            // edge.
            PointF rl = new PointF(l, (u + d) / 2);
            PointF rr = new PointF(r1, (u + d) / 2);
            PointF ru = new PointF((l + r1) / 2, u);
            PointF rd = new PointF((l + r1) / 2, d);
            if (x <= l)
            {
                if (y >= u && y <= d) return rl;
                else if (y < u)
                {
                    if (GetDistance(v, rl) < GetDistance(v, ru))
                        return rl;
                    else
                        return ru;
                }
                else
                {
                    if (GetDistance(v, rl) < GetDistance(v, rd))
                        return rl;
                    else
                        return rd;
                }
            }
            else if (x >= r1)
            {
                if (y >= u && y <= d) return rr;
                else if (y < u)
                {
                    if (GetDistance(v, rr) < GetDistance(v, ru))
                        return rr;
                    else
                        return ru;
                }
                else
                {
                    if (GetDistance(v, rr) < GetDistance(v, rd))
                        return rr;
                    else
                        return rd;
                }
            }
            else
            {
                if (y <= u) return ru;
                else if (y >= d) return rd;

                PointF nv = rl;
                float min = GetDistance(v, rl);
                float min_d;
                foreach (PointF vt in new PointF[] { rr, ru, rd })
                {
                    min_d = GetDistance(v, vt);
                    if (min_d < min) { min = min_d; nv = vt; }
                }
                return nv;
            }
        }

        internal static RectangleF InflateRectangleToPoint(RectangleF r, PointF point)
        {
            float c = GetSignedDistanceToRectangle(r, point);
            return RectangleF.Inflate(r, c, c);
        }

        private static float GetSignedDistanceToRectangle(RectangleF r, PointF point)
        {
            float l = Math.Min(r.Left, r.Right);
            float ri = Math.Max(r.Left, r.Right);
            float t = Math.Min(r.Top, r.Bottom);
            float b = Math.Max(r.Top, r.Bottom);

            float x = point.X;
            float y = point.Y;

            // Outside the rectangle the larger axis gap is used, so inflating by it reaches the
            // point. Inside, the distance to the nearest edge is negated, so inflating by it
            // shrinks the rectangle to that edge.
            if (x <= l)
            {
                if (y >= t && y <= b) return l - x;
                else if (y < t) return Math.Max(l - x, t - y);
                else return Math.Max(l - x, y - b);
            }
            else if (x >= ri)
            {
                if (y >= t && y <= b) return x - ri;
                else if (y < t) return Math.Max(x - ri, t - y);
                else return Math.Max(x - ri, y - b);
            }
            else
            {
                if (y <= t) return t - y;
                else if (y >= b) return y - b;
                else return -Math.Min(Math.Min(ri - x, x - l), Math.Min(b - y, y - t));
            }
        }

        internal static byte ClampIntToByte(int value)
        {
            if (value >= 255)
                return 255;
            else if (value <= 0)
                return 0;
            else
                return (byte)value;
        }

        internal static RectangleF[] SubtractRectangle(RectangleF rBig, RectangleF rSmall)
        {
            List<RectangleF> result = new List<RectangleF>();
            // The small rectangle is clipped to the big one first, so the strips never reach past
            // rBig. If they do not overlap, Intersect gives Empty at (0, 0), and that clip depends
            // on the origin.
            rSmall = RectangleF.Intersect(rBig, rSmall);
            float dx = rBig.X;
            float dy = rBig.Y;
            // The work is done relative to rBig's corner and shifted back afterwards. Left and
            // right strips take the full height, and top and bottom strips take the full width, so
            // the corner areas overlap.
            rBig.Offset(-dx, -dy);
            rSmall.Offset(-dx, -dy);

            if (rSmall.X > 0)
                result.Add(new RectangleF(0, 0, rSmall.X, rBig.Height));
            if (rSmall.X + rSmall.Width < rBig.Width)
                result.Add(new RectangleF(rSmall.X + rSmall.Width, 0, rBig.Width - (rSmall.X + rSmall.Width), rBig.Height));
            if (rSmall.Y > 0)
                result.Add(new RectangleF(0, 0, rBig.Width, rSmall.Y));
            if (rSmall.Y + rSmall.Height < rBig.Height)
                result.Add(new RectangleF(0, rSmall.Y + rSmall.Height, rBig.Width, rBig.Height - (rSmall.Y + rSmall.Height)));

            for (int i = 0; i < result.Count; i++)
            {
                RectangleF rect = result[i];
                rect.Offset(dx, dy);
                result[i] = rect;
            }

            return result.ToArray();
        }

        internal static float GetUniformPadding(PaddingF padding)
        {
            // A non-negative All means uniform padding. Otherwise the four sides are averaged.
            if (padding.All >= 0) return padding.All;
            return (padding.Left + padding.Right + padding.Top + padding.Bottom) / 4;
        }

        #endregion

        #endregion

        #region Constants
        internal const double DegreesToRadiansFactor = Math.PI / 180;
        internal static readonly PointF UnitDiagonal = new PointF((float)(1 / (Math.Sqrt(2))), (float)(1 / (Math.Sqrt(2))));
        internal const double QuarterPi = (Math.PI / 4);
        internal const double HalfPi = Math.PI / 2;
        internal const double Pi = Math.PI;
        /// <summary>
        /// Literal value of the square root of 2, so it can be a const.
        /// </summary>
        internal const double Sqrt2 = 1.4142135623730951;
        internal const float Sqrt2F = 1.4142135f;
        #endregion
    }
}
