using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Vintasoft.Imaging;
using Vintasoft.Imaging.UI;
using Vintasoft.Imaging.Utils;

namespace ColorConversion
{
    /// <summary>
    /// Stateless geometry, colour-depth and collection helpers; every member is static and no
    /// shared mutable state is kept, apart from the readonly vector below.
    /// </summary>
    internal static class GeometryHelper
    {
        /// <summary>
        /// Conversion from degree to radian.
        /// </summary>
        internal const double RadiansPerDegree = Math.PI / 180.0;
        /// <summary>
        /// PI / 4.
        /// </summary>
        internal const double QuarterPi = Math.PI / 4.0;
        /// <summary>
        /// PI / 2.
        /// </summary>
        internal const double HalfPi = Math.PI / 2.0;
        /// <summary>
        /// PI.
        /// </summary>
        internal const double Pi = Math.PI;
        /// <summary>
        /// sqrt(2).
        /// </summary>
        internal const double Sqrt2 = 1.4142135623730951;
        internal const float Sqrt2Single = 1.4142135f;

        internal static readonly PointF DiagonalUnitVector = new PointF(0.70710677f, 0.70710677f);

        internal static PointF GetAnchorPoint(RectangleF rect, AnchorType anchor)
        {
            switch (anchor)
            {
                case AnchorType.Left:
                // A flag set with Top and Bottom both present cancels out vertically and resolves
                // to the single remaining side. The same holds for Left plus Right in the cases
                // below.
                case AnchorType.Top | AnchorType.Bottom | AnchorType.Left:
                    return new PointF(rect.X, rect.Y + rect.Height / 2);
                case AnchorType.Right:
                case AnchorType.Top | AnchorType.Bottom | AnchorType.Right:
                    return new PointF(rect.X + rect.Width, rect.Y + rect.Height / 2);
                case AnchorType.Bottom:
                case AnchorType.Bottom | AnchorType.Left | AnchorType.Right:
                    return new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height);
                case AnchorType.Top:
                case AnchorType.Top | AnchorType.Left | AnchorType.Right:
                    return new PointF(rect.X + rect.Width / 2, rect.Y);

                case AnchorType.Top | AnchorType.Left:
                    return new PointF(rect.X, rect.Y);
                case AnchorType.Bottom | AnchorType.Left:
                    return new PointF(rect.X, rect.Y + rect.Height);
                case AnchorType.Top | AnchorType.Right:
                    return new PointF(rect.X + rect.Width, rect.Y);
                case AnchorType.Bottom | AnchorType.Right:
                    return new PointF(rect.X + rect.Width, rect.Y + rect.Height);
            }

            // Any other combination, including no flags, all four flags, or Top | Bottom alone,
            // falls back to the centre.
            return new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
        }

        internal static bool BytesEqual(byte[] first, byte[] second)
        {
            // Two null arrays count as equal, while a null and a non-null array do not.
            if (first == null && second == null)
                return true;

            if (first == null || second == null)
                return false;

            if (first.Length != second.Length)
                return false;

            for (int i = 0; i < first.Length; i++)
            {
                if (first[i] != second[i])
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Items are compared by reference (object ==), not with Equals. Boxed value types
        /// therefore never match, and every new item is reported as added.
        /// </summary>
        internal static void SplitDifference<T>(IEnumerable oldItems, IEnumerable newItems, out T[] removedItems, out T[] addedItems)
        {
            if (oldItems == null && newItems == null)
            {
                removedItems = new T[0];
                addedItems = new T[0];
                return;
            }

            if (oldItems == null)
            {
                removedItems = new T[0];
                addedItems = ToList<T>(newItems).ToArray();
                return;
            }

            if (newItems == null)
            {
                removedItems = ToList<T>(oldItems).ToArray();
                addedItems = new T[0];
                return;
            }

            // Starts from the full old list and removes every new item that matches an old one.
            // What is left is the removed set.
            List<T> list1 = ToList<T>(oldItems);
            List<T> list2 = new List<T>();

            foreach (object oi in newItems)
            {
                bool q = true;
                foreach (object ok in oldItems)
                {
                    if (ok == oi)
                    {
                        q = false;
                        break;
                    }
                }

                if (q)
                    list2.Add((T)oi);
                else
                    list1.Remove((T)oi);
            }

            removedItems = list1.ToArray();
            addedItems = list2.ToArray();
        }

        private static List<T> ToList<T>(IEnumerable items)
        {
            List<T> list = new List<T>();
            foreach (object obj in items)
            {
                list.Add((T)obj);
            }
            return list;
        }

        #region sizeOfAxis

        /// <summary>
        /// Obtains the size of one device pixel in the coordinate space of the graphics.
        /// </summary>
        /// <param name="graphics">graphics.</param>
        internal static SizeF GetPixelSize(Graphics graphics)
        {
            // Graphics.Transform returns a copy, which is disposed here. The inverse maps one
            // device pixel back into the graphics' coordinate space.
            using (Matrix transform = graphics.Transform)
            {
                AffineMatrix m = GraphicsUtils.ConvertToAffineMatrix(transform);
                // invert matrix
                m.Invert();
                // obtain basic points
                PointF p0 = PointFAffineTransform.TransformPoint(m, new PointF(0, 0));
                // The unit X step is stored as the width and the unit Y step as the height. Under
                // rotation or unequal scale the two can differ.
                PointF p1 = PointFAffineTransform.TransformPoint(m, new PointF(1, 0));
                PointF p2 = PointFAffineTransform.TransformPoint(m, new PointF(0, 1));
                // measure the distance to OY
                float width = GetDistance(p0, p1);
                // measure the distance to OX
                float height = GetDistance(p0, p2);
                return new SizeF(width, height);
            }
        }
        #endregion

        #region sort

        /// <summary>
        /// Sorts point indices by the distance from the point with the specified index.
        /// </summary>
        internal static void SortByDistance(PointF[] points, int index, double[] distances, int[] indices)
        {

            PointF temppoint = points[index];
            for (int i = 0; i < points.Length; i++)
            {
                indices[i] = i;
                // distances and indices must have at least points.Length elements. The point at
                // index sorts first with a distance of 0.
                distances[i] = GetPreciseDistance(points[i], temppoint);
            }

            // sort 
            Array.Sort(distances, indices);
        }
        #endregion

        #region stuffs for calculature.
        /// <summary>
        /// Returns the integer part of the base 2 logarithm of the value, or 0 if value is less than 2.
        /// </summary>
        /// <param name="value">Value.</param>
        /// <returns></returns>
        internal static int FloorLog2(int value)
        {
            int result = 0;
            // Counts the doublings of 1 that stay ≤ value. For example, 10 gives 1, 2, 4, 8 and so
            // returns 3. Values below 2, zero and negatives all return 0.
            for (int i = 1; i * 2 <= value; i *= 2)
            {
                result++;
            }
            return result;
        }

        /// <summary>
        /// Converts the number from one bit length to another.
        /// </summary>
        /// <param name="value">Value.</param>
        /// <param name="oldBits">Old length in bits.</param>
        /// <param name="newBits">New length in bits.</param>
        /// <returns>Converted value.</returns>
        internal static int ScaleBits(int value, int oldBits, int newBits)
        {
            if (value == 0)
                return 0;

            // The maximum old value maps to the maximum new value, so full intensity stays full.
            // For example, 15 in 4 bits becomes 255 in 8 bits.
            if (value == ((1 << oldBits) - 1))
                return ((1 << newBits) - 1);

            // Widening adds half of the new step to centre the value in its range. For example, 5
            // in 4 bits becomes 5 << 4 + 8 = 88.
            if (oldBits < newBits)
                return ((value << (newBits - oldBits)) + (1 << ((newBits - oldBits) - 1)));

            // Narrowing truncates. For example, 200 in 8 bits becomes 200 >> 4 = 12 in 4 bits.
            return value >> (oldBits - newBits);
        }

        /// <summary>
        /// Converts a value from 5 bits to 8 bits.
        /// </summary>
        /// <param name="value">Value.</param>
        /// <returns>The value with 8 bits length.</returns>
        internal static int ExpandFiveBitTo8(int value)
        {
            if (value == 0)
                return 0;

            if (value == 31)
                return 255;

            // (v << 3) + 4 centres the value in its 8-step range. For example, 10 becomes 84. The
            // end points 0 and 31 are special-cased so that they map to exactly 0 and 255.
            return (value << 3) + 4;
        }

        /// <summary>
        /// Converts a value from 8 bits to 5 bits.
        /// </summary>
        /// <param name="value">Value.</param>
        /// <returns>The value with 5 bits length.</returns>
        internal static int CompressEightBitTo5(int value)
        {
            if (value == 0)
                return 0;

            if (value == 255)
                return 31;

            return value >> 3;
        }

        /// <summary>
        /// Determines whether a point is inside the triangle.
        /// </summary>
        internal static bool IsPointInTriangle(double x1, double y1, double x2, double y2, double x3, double y3, double px, double py)
        {
            // Each d is a signed cross product showing which side of one edge the point lies on.
            // The point is inside when all three have the same sign, whatever the winding order.
            double d1 = (px - x2) * (y1 - y2) + (py - y2) * (x2 - x1);
            double d2 = (px - x3) * (y2 - y3) + (py - y3) * (x3 - x2);
            double d3 = (px - x1) * (y3 - y1) + (py - y1) * (x1 - x3);
            // The 0.001 band counts points on or very close to an edge as inside, in both winding
            // orders.
            return ((d1 <= 0.0010) && (d2 <= 0.0010) && (d3 <= 0.0010)) ||
                   ((d1 > -0.0010) && (d2 > -0.0010) && (d3 > -0.0010));
        }

        /// <summary>
        /// Determines whether a point is inside the triangle.
        /// </summary>
        internal static bool IsPointInTriangle(PointF point1, PointF point2, PointF point3, PointF point)
        {
            return IsPointInTriangle((double)point1.X, (double)point1.Y, (double)point2.X, (double)point2.Y, (double)point3.X, (double)point3.Y, (double)point.X, (double)point.Y);
        }

        /// <summary>
        /// Determines whether a point is inside the quadrangle.
        /// </summary>
        internal static bool IsPointInQuadrilateral(PointF point1, PointF point2, PointF point3, PointF point4, PointF point)
        {
            // Splits the quad along the diagonal from point4 to point2. This only covers the whole
            // shape when the quad is convex or that diagonal lies inside it.
            return IsPointInTriangle(point4, point1, point2, point) || IsPointInTriangle(point4, point3, point2, point);
        }
        #endregion

        #region methodsForGettingOfBounds

        /// <summary>
        /// Finds the bounds of specified points.
        /// </summary>
        /// <param name="point1">Point 1.</param>
        /// <param name="point2">Point 2.</param>
        /// <returns>Bounds.</returns>
        internal static RectangleF RectangleFromPoints(PointF point1, PointF point2)
        {
            float minX, maxX;
            if (point1.X < point2.X)
            {
                minX = point1.X;
                maxX = point2.X;
            }
            else
            {
                minX = point2.X;
                maxX = point1.X;
            }

            float minY, maxY;
            if (point1.Y < point2.Y)
            {
                minY = point1.Y;
                maxY = point2.Y;
            }
            else
            {
                minY = point2.Y;
                maxY = point1.Y;
            }

            return new RectangleF(minX, minY, maxX - minX, maxY - minY);
        }

        internal static RectangleF GetBoundingRect(params PointF[] points)
        {
            // if points not exist
            if (points.Length == 0)
                return RectangleF.Empty;

            float minX, maxX;
            minX = maxX = points[0].X;

            float minY, maxY;
            minY = maxY = points[0].Y;

            // walk for all points
            for (int i = 1; i < points.Length; i++)
            {
                float x = points[i].X;
                float y = points[i].Y;

                if (minX > x)
                    minX = x;
                if (maxX < x)
                    maxX = x;

                if (minY > y)
                    minY = y;
                if (maxY < y)
                    maxY = y;
            }

            return new RectangleF(minX, minY, maxX - minX, maxY - minY);
        }

        /// <summary>
        /// Finds the bounds of specified points.
        /// </summary>
        /// <param name="points">Points.</param>
        /// <returns>Bounds.</returns>
        internal static Rectangle GetBounds(Point[] points)
        {
            if (points.Length == 0) 
                return Rectangle.Empty;

            int minX, maxX;
            minX = maxX = points[0].X;

            int minY, maxY;
            minY = maxY = points[0].Y;

            for (int i = 1; i < points.Length; i++)
            {
                int x = points[i].X;
                int y = points[i].Y;

                // The else-if is valid because minX and maxX start at the same value, and a single
                // value cannot be both below the minimum and above the maximum.
                if (minX > x)
                    minX = x;
                else if (maxX < x)
                    maxX = x;

                if (minY > y)
                    minY = y;
                else if (maxY < y)
                    maxY = y;
            }

            return new Rectangle(minX, minY, maxX - minX, maxY - minY);
        }

        /// <summary>
        /// Finds the bounds of specified rectangle after transformation by specified matrix.
        /// </summary>
        /// <param name="rect">The rectangle.</param>
        /// <param name="matrix">The matrix.</param>
        /// <returns>The bounds.</returns>
        internal static RectangleF GetTransformedBounds(RectangleF rect, Matrix matrix)
        {
            // array of points
            PointF[] pts = new PointF[] {
                    new PointF(rect.X,              rect.Y),
                    new PointF(rect.X + rect.Width, rect.Y),
                    new PointF(rect.X,              rect.Y + rect.Height),
                    new PointF(rect.X + rect.Width, rect.Y + rect.Height)
                };
            // transform points
            matrix.TransformPoints(pts);

            // return new bounds
            return GetBoundingRect(pts);
        }

        /// <summary>
        /// Finds the bounds of specified rectangle.
        /// </summary>
        /// <param name="rect">The rectangle.</param>
        /// <returns>The bounds.</returns>
        internal static RectangleF GetRectangleBounds(RectangleF rect)
        {
            PointF[] array = new PointF[2];
            array[0] = new PointF(rect.X, rect.Y);
            array[1] = new PointF(rect.X + rect.Width, rect.Y + rect.Height);

            return GetBoundingRect(array);
        }

        /// <summary>
        /// Finds the bounds of specified rectangle after transformation by specified matrix.
        /// </summary>
        /// <param name="rect">The rectangle.</param>
        /// <param name="matrix">The matrix.</param>
        /// <returns>The bounds.</returns>
        internal static RectangleF GetTransformedBounds(RectangleF rect, AffineMatrix matrix)
        {

            // array of points
            PointF[] pts = new PointF[] {
                    new PointF(rect.X,              rect.Y),
                    new PointF(rect.X + rect.Width, rect.Y),
                    new PointF(rect.X,              rect.Y + rect.Height),
                    new PointF(rect.X + rect.Width, rect.Y + rect.Height)
                };

            // transform points
            PointFAffineTransform.TransformPoints(matrix, pts);

            // return new bounds
            return GetBoundingRect(pts);
        }

        /// <summary>
        /// Finds the bounds of specified rectangle after transformation by specified transform.
        /// </summary>
        /// <param name="rect">The rectangle.</param>
        /// <param name="transform">The transform.</param>
        /// <returns>The bounds.</returns>
        internal static RectangleF GetTransformedBounds(RectangleF rect, PointFTransform transform)
        {
            PointF pointLT = transform.TransformPoint(new PointF(rect.Left, rect.Top));
            PointF pointRT = transform.TransformPoint(new PointF(rect.Right, rect.Top));
            PointF pointRB = transform.TransformPoint(new PointF(rect.Right, rect.Bottom));
            PointF pointLB = transform.TransformPoint(new PointF(rect.Left, rect.Bottom));
            float minX = Math.Min(Math.Min(pointLT.X, pointRT.X), Math.Min(pointRB.X, pointLB.X));
            float minY = Math.Min(Math.Min(pointLT.Y, pointRT.Y), Math.Min(pointRB.Y, pointLB.Y));
            float width = Math.Max(Math.Max(pointLT.X, pointRT.X), Math.Max(pointRB.X, pointLB.X)) - minX;
            float height = Math.Max(Math.Max(pointLT.Y, pointRT.Y), Math.Max(pointRB.Y, pointLB.Y)) - minY;
            return new RectangleF(minX, minY, width, height);
        }

        /// <summary>
        /// Finds the center of rectangle that contains all points.
        /// </summary>
        /// <param name="points">Points.</param>
        /// <returns>The center of rectangle.</returns>
        internal static PointF GetCenter(PointF[] points)
        {
            RectangleF r = GetBoundingRect(points);
            return new PointF(r.X + r.Width / 2, r.Y + r.Height / 2);
        }

        /// <summary>
        /// Finds the bounds of specified rectangle with floating point coordinates and size
        /// to get the bounds with integer coordinates and size.
        /// </summary>
        /// <param name="rect">The rectangle.</param>
        /// <returns>The rectangle with integer coordinates and size.</returns>
        internal static Rectangle GetEnclosingRectangle(RectangleF rect)
        {
            // The fractional part of X is added to the width so the integer rectangle still
            // reaches the original right edge. For example, X = 1.5 with width 2 gives (1, width
            // 3), which covers up to 4 against the true 3.5.
            float wn = rect.X - (float)Math.Floor(rect.X);
            float hn = rect.Y - (float)Math.Floor(rect.Y);

            return new Rectangle((int)Math.Floor(rect.X), (int)Math.Floor(rect.Y), (int)(rect.Width + 1 + wn), (int)(rect.Height + 1 + hn));
        }

        /// <summary>
        /// Returns maximal rectangle with integer coordinates and size inner inside specified rectangle.
        /// </summary>
        /// <param name="rect">The rectangle.</param>
        /// <returns>The rectangle with integer coordinates and size.</returns>
        internal static Rectangle GetInnerRectangle(RectangleF rect)
        {
            // Normalises a rectangle with negative width or height before rounding inward.
            float l = Math.Min(rect.X, rect.X + rect.Width);
            float r = Math.Max(rect.X, rect.X + rect.Width);

            float t = Math.Min(rect.Y, rect.Y + rect.Height);
            float b = Math.Max(rect.Y, rect.Y + rect.Height);

            // The left or top edge rounds up when it has a fraction, and the right or bottom edge
            // rounds down through the (int) cast. The (int) cast truncates toward zero, so for
            // negative coordinates this is not floor or ceiling.
            int xmin = ((l - (int)l) > float.Epsilon) ? (int)l + 1 : (int)l;
            int xmax = (int)r;
            int ymin = ((t - (int)t) > float.Epsilon) ? (int)t + 1 : (int)t;
            int ymax = (int)b;

            return new Rectangle(xmin, ymin, xmax - xmin, ymax - ymin);
        }

        /// <summary>
        /// Returns the rectangle with integer coordinates and size that contains specified rectangle,
        /// the size is not enlarged when the rectangle is empty and starts at integer coordinates.
        /// </summary>
        /// <param name="rect">The rectangle.</param>
        /// <returns>The rectangle with integer coordinates and size.</returns>
        internal static Rectangle GetOuterRectangle(RectangleF rect)
        {
            float wn = rect.X - (float)Math.Floor(rect.X);
            float hn = rect.Y - (float)Math.Floor(rect.Y);

            // A rectangle that is both empty and at an integer position keeps its size, so an
            // empty rectangle at (2, 3) stays empty and is not widened to 1.
            int width = (int)(wn > 0 || rect.Width > 0 ? rect.Width + 1 + wn : rect.Width);
            int height = (int)(hn > 0 || rect.Height > 0 ? rect.Height + 1 + hn : rect.Height);

            return new Rectangle((int)Math.Floor(rect.X), (int)Math.Floor(rect.Y), width, height);
        }

        #endregion

        #region methodToAddMulAndDir method
        /// <summary>
        /// Adds to point a unit direction, determined by two points, multiplied by the specified distance.
        /// </summary>
        /// <param name="point">Point.</param>
        /// <param name="directionStart">Direction point 1.</param>
        /// <param name="directionEnd">Direction point 2.</param>
        /// <param name="distance">Distance.</param>
        /// <returns>Resultant point.</returns>
        internal static PointF OffsetPointAlongDirection(PointF point, PointF directionStart, PointF directionEnd, double distance)
        {
            double dirx, diry;
            // get direction determined by two given points
            GetUnitDirection(directionStart, directionEnd, out dirx, out diry);

            return OffsetPoint(point, dirx, diry, distance);
        }

        /// <summary>
        /// Adds to specified point another point, that will go in direction determined by given
        /// direction multiplied by specified distance.
        /// </summary>
        /// <param name="point">Point that will have direction added.</param>
        /// <param name="dirx">Direction.</param>
        /// <param name="diry">Direction.</param>
        /// <param name="distance">Multiplicator.</param>
        /// <returns>Point with added distance*direction.</returns>
        internal static PointF OffsetPoint(PointF point, double dirx, double diry, double distance)
        {
            float newx = point.X + (float)(dirx * distance);
            float newy = point.Y + (float)(diry * distance);

            return new PointF(newx, newy);
        }

        /// <summary>
        /// Interpolates point between two other points. Position value must be from 0 to 1.
        /// 0 returns start point, 1 returns end point.
        /// </summary>
        /// <param name="start">Start point.</param>
        /// <param name="end">End point.</param>
        /// <param name="position">Interpolated position.</param>
        /// <returns>Resultant point.</returns>
        internal static PointF InterpolatePoint(PointF start, PointF end, float position)
        {
            return new PointF(start.X + position * (end.X - start.X), start.Y + position * (end.Y - start.Y));
        }

        /// <summary>
        /// Returns middle point between two specified points.
        /// </summary>
        /// <param name="point1">Point 1.</param>
        /// <param name="point2">Point 2.</param>
        /// <returns>Point in the middle between specified points.</returns>
        internal static PointF GetMidpoint(PointF point1, PointF point2)
        {
            return new PointF((point1.X + point2.X) / 2, (point1.Y + point2.Y) / 2);
        }

        /// <summary>
        /// Gets the unit direction represented with two doubles, from start point to end point.
        /// </summary>
        /// <param name="start">first point.</param>
        /// <param name="end">second point.</param>
        /// <param name="dirx">x - direction.</param>
        /// <param name="diry">y - direction.</param>
        internal static void GetUnitDirection(PointF start, PointF end, out double dirx, out double diry)
        {
            GetUnitDirection((double)start.X, (double)start.Y, (double)end.X, (double)end.Y, out dirx, out diry);
        }

        /// <summary>
        /// Obtains unit direction from first point to second point.
        /// </summary>
        /// <param name="x1">First point X.</param>
        /// <param name="y1">First point Y.</param>
        /// <param name="x2">Second point X.</param>
        /// <param name="y2">Second point Y.</param>
        /// <param name="dirx">X direction.</param>
        /// <param name="diry">Y direction.</param>
        internal static void GetUnitDirection(double x1, double y1, double x2, double y2, out double dirx, out double diry)
        {
            dirx = 0;
            diry = 0;
            double deltax = x2 - x1;
            double deltay = y2 - y1;
            // Axis-aligned deltas are handled exactly. When both deltas are 0, deltay < 0 is
            // false, so the direction becomes (0, 1) and not NaN.
            if (deltax == 0 || deltay == 0)
            {
                if (deltax == 0)
                {
                    diry = deltay < 0 ? -1 : 1;
                }
                else
                {
                    dirx = deltax < 0 ? -1 : 1;
                }

                return;
            }

            // For example, a delta of (3, 4) gives a length of 5 and a direction of (0.6, 0.8).
            double length = Math.Sqrt(deltax * deltax + deltay * deltay);
            dirx = deltax / length;
            diry = deltay / length;
        }
        #endregion

        #region methodsForGettingOfDistance and length

        /// <summary>
        /// Calculates distance between two given points.
        /// </summary>
        /// <param name="point1">Point 1.</param>
        /// <param name="point2">Point 2.</param>
        /// <returns>Distance between points.</returns>
        internal static float GetDistance(PointF point1, PointF point2)
        {
            return (float)Math.Sqrt((point1.X - point2.X) * (point1.X - point2.X) + (point1.Y - point2.Y) * (point1.Y - point2.Y));
        }

        /// <summary>
        /// Returns squared distance between two points. This method is faster than GetDistance.
        /// </summary>
        /// <param name="point1">Point 1.</param>
        /// <param name="point2">Point 2.</param>
        /// <returns>Squared distance.</returns>
        internal static float GetSquaredDistance(PointF point1, PointF point2)
        {
            point1.X -= point2.X;
            point1.Y -= point2.Y;
            return point1.X * point1.X + point1.Y * point1.Y;
        }

        /// <summary>
        /// Obtains distance between 2 given points.
        /// </summary>
        /// <param name="point1">Point 1.</param>
        /// <param name="point2">Point 2.</param>
        /// <returns>Distance between points.</returns>
        internal static double GetPreciseDistance(PointF point1, PointF point2)
        {
            return Math.Sqrt((point1.X - point2.X) * (point1.X - point2.X) + (point1.Y - point2.Y) * (point1.Y - point2.Y));
        }

        /// <summary>
        /// Returns length of polyline which consists of given points.
        /// </summary>
        /// <param name="points">Points.</param>
        /// <returns>Length of polyline.</returns>
        internal static float GetPathLength(params PointF[] points)
        {

            float res = 0;
            for (int i = 1; i < points.Length; i++)
            {
                res += GetDistance(points[i - 1], points[i]);
            }
            return res;
        }

        /// <summary>
        /// Obtains length of vector which is formed by two points: from 0 to specified.
        /// </summary>
        /// <param name="vector">Point that determines the end of vector that goes from 0.</param>
        /// <returns>Length of vector.</returns>
        internal static float GetVectorLength(PointF vector)
        {
            return (float)Math.Sqrt(vector.X * vector.X + vector.Y * vector.Y);
        }

        /// <summary>
        /// Returns distance between line, determined by points a,b and a third point: c.
        /// </summary>
        /// <param name="a">Point a.</param>
        /// <param name="b">Point b.</param>
        /// <param name="c">Point c.</param>
        /// <returns>Distance between line ab and point c.</returns>
        internal static float GetDistanceToLine(PointF a, PointF b, PointF c)
        {

            PointF nearestPoint = GetProjectionPoint(a, b, c);

            return GetDistance(nearestPoint, c);
        }

        /// <summary>
        /// Gets squared distance between two points.
        /// </summary>
        /// <param name="x1">x1.</param>
        /// <param name="y1">y1.</param>
        /// <param name="x2">x2.</param>
        /// <param name="y2">y2.</param>
        /// <returns>squared distance.</returns>
        internal static double GetSquaredDistance(double x1, double y1, double x2, double y2)
        {
            return (x1 - x2) * (x1 - x2) + (y1 - y2) * (y1 - y2);
        }

        /// <summary>
        /// Gets distance between two points.
        /// </summary>
        /// <param name="x1">x1.</param>
        /// <param name="y1">y1.</param>
        /// <param name="x2">x2.</param>
        /// <param name="y2">y2.</param>
        /// <returns>Distance.</returns>
        internal static double GetDistance(double x1, double y1, double x2, double y2)
        {
            return Math.Sqrt((x1 - x2) * (x1 - x2) + (y1 - y2) * (y1 - y2));
        }

        /// <summary>
        /// Obtains angle of rotation from first unit vector to second unit vector.
        /// Angle is in radians, from 0 to 2 * PI.
        /// </summary>
        /// <param name="x1">X of first vector.</param>
        /// <param name="y1">Y of first vector.</param>
        /// <param name="x2">X of second vector.</param>
        /// <param name="y2">Y of second vector.</param>
        /// <returns>Angle of rotation.</returns>
        internal static double GetAngleBetweenVectors(double x1, double y1, double x2, double y2)
        {
            // The cross product is the sine of the rotation, which decides whether the rotation is
            // clockwise or counter-clockwise. Both products are clamped to [-1, 1] because
            // rounding in nearly unit vectors can push them outside the domain of Asin and Acos
            // and give NaN.
            double angler = Math.Asin(Math.Max(-1, Math.Min(1, x1 * y2 - x2 * y1)));

            double anglec = Math.Acos(Math.Max(-1, Math.Min(1, x1 * x2 + y1 * y2)));

            // A negative sine maps the angle to the other half-turn, so the result covers [0, 2π].
            // Both inputs must already have unit length.
            if (angler >= 0)
                return anglec;
            else
                return 2 * Math.PI - anglec;
        }

        /// <summary>
        /// Gets angle of rotation in vertex point, from vector to first point to vector to second point.
        /// </summary>
        /// <param name="x">x of vertex.</param>
        /// <param name="y">y of vertex.</param>
        /// <param name="x1">x of first point.</param>
        /// <param name="y1">y of first point.</param>
        /// <param name="x2">x of second point.</param>
        /// <param name="y2">y of second point.</param>
        /// <returns>Angle in radians.</returns>
        internal static double GetAngleAtPoint(double x, double y, double x1, double y1, double x2, double y2)
        {
            x1 -= x;
            y1 -= y;

            x2 -= x;
            y2 -= y;

            // A vertex that coincides with either point gives a zero length, and the division then
            // produces NaN.
            double length1 = Math.Sqrt(x1 * x1 + y1 * y1);
            double length2 = Math.Sqrt(x2 * x2 + y2 * y2);
            return GetAngleBetweenVectors(x1 / length1, y1 / length1, x2 / length2, y2 / length2);
        }
        #endregion

        #region methodForGettingOfAngle

        /// <summary>
        /// Obtains angle of rotation in vertex, formed by vectors from vertex to two other points.
        /// </summary>
        /// <param name="vertex">Vertex.</param>
        /// <param name="point1">First point.</param>
        /// <param name="point2">Second point.</param>
        /// <returns>Angle of rotation in radians.</returns>
        internal static float GetAngle(PointF vertex, PointF point1, PointF point2)
        {
            return (float)GetAngleAtPoint((double)vertex.X, (double)vertex.Y, (double)point1.X, (double)point1.Y, (double)point2.X, (double)point2.Y);
        }

        /// <summary>
        /// Calculates angle of line, described with 2 given points.
        /// This angle is value in degrees from 0 to 180.
        /// </summary>
        /// <param name="point1">Point 1.</param>
        /// <param name="point2">Point 2.</param>
        /// <returns>Angle.</returns>
        internal static float GetLineAngle(PointF point1, PointF point2)
        {
            // Only the line's direction matters. Flipping the vector when dy < 0 keeps the result
            // in [0, 180], so (0,0)-(1,-1) and (1,-1)-(0,0) both give 135.
            float dy = point2.Y - point1.Y;
            if (dy == 0)
                return 0;
            float dx = point2.X - point1.X;
            if (dx == 0)
                return 90;
            if (dy > 0)
                return (float)RadiansToDegrees(Math.Atan2(dy, dx));
            else
                return (float)RadiansToDegrees(Math.Atan2(-dy, -dx));
        }

        /// <summary>
        /// Converts direction and angle into cos and sine-format.
        /// </summary>
        /// <param name="dirx">x dir.</param>
        /// <param name="diry">y dir.</param>
        /// <param name="cos">Cosine.</param>
        /// <param name="sin">Sine.</param>
        /// <param name="angle">Angle in radians.</param>
        internal static void GetCosSinOfAngle(double dirx, double diry, out double cos, out double sin, double angle)
        {
            // Subtracts the direction's own angle from the positive X axis before taking cos and
            // sin, so the angle is measured relative to that direction.
            angle -= GetAngleBetweenVectors(dirx, diry, 1, 0);
            cos = Math.Cos(angle);
            sin = Math.Sin(angle);
        }

        /// <summary>
        /// Converts from radians to degree.
        /// </summary>
        /// <param name="radians">radians value.</param>
        /// <returns>degree.</returns>
        internal static double RadiansToDegrees(double radians)
        {
            return radians / Math.PI * 180;
        }

        /// <summary>
        /// Converts from radians to degree.
        /// </summary>
        /// <param name="radians">radians value.</param>
        /// <returns>degree.</returns>
        internal static float RadiansToDegrees(float radians)
        {
            return (float)(radians / Math.PI * 180);
        }

        /// <summary>
        /// Converts from degree to radians.
        /// </summary>
        /// <param name="degrees">degree.</param>
        /// <returns>radians value.</returns>
        internal static double DegreesToRadians(double degrees)
        {
            return RadiansPerDegree * degrees;
        }

        /// <summary>
        /// Converts from degree to radians.
        /// </summary>
        /// <param name="degrees">degree.</param>
        /// <returns>radians value.</returns>
        internal static float DegreesToRadians(float degrees)
        {
            return (float)RadiansPerDegree * degrees;
        }
        #endregion

        #region methodsForGettingOfRotatedPoint
        /// <summary>
        /// Rotates specified point in one direction around another point.
        /// </summary>
        /// <param name="point">Specified point.</param>
        /// <param name="anchor">Anchor point.</param>
        /// <param name="angle">Angle of rotation.</param>
        /// <returns>Rotated point.</returns>
        internal static PointF RotatePoint(PointF point, PointF anchor, double angle)
        {
            // Angles are in degrees. The sign is negated and sin is added in x, which gives
            // clockwise rotation in a Y-up frame and clockwise on screen with Y down.
            if (angle == 0) return point;
            angle = -DegreesToRadians(angle);
            double sin = Math.Sin(angle);
            double cos = Math.Cos(angle);
            double x = point.X - anchor.X;
            double y = point.Y - anchor.Y;
            double tx = x * cos + y * sin + anchor.X;
            double ty = -x * sin + y * cos + anchor.Y;
            return new PointF((float)tx, (float)ty);
        }

        /// <summary>
        /// Rotates coordinate in one direction around other.
        /// </summary>
        /// <param name="pointX">x.</param>
        /// <param name="pointY">y.</param>
        /// <param name="anchorX">Anchor x.</param>
        /// <param name="anchorY">Anchor y.</param>
        /// <param name="angle">Angle.</param>
        internal static void RotateCoordinates(ref double pointX, ref double pointY, double anchorX, double anchorY, double angle)
        {
            if (angle == 0) return;
            angle = -DegreesToRadians(angle);

            double sin = Math.Sin(angle);
            double cos = Math.Cos(angle);
            double x = pointX - anchorX;
            double y = pointY - anchorY;
            pointX = x * cos + y * sin + anchorX;
            pointY = -x * sin + y * cos + anchorY;
        }

        /// <summary>
        /// Rotates the points, in one direction around another point.
        /// </summary>
        /// <param name="points">Array of points.</param>
        /// <param name="anchor">Anchor point.</param>
        /// <param name="angle">Angle.</param>
        internal static void RotatePoints(PointF[] points, PointF anchor, float angle)
        {
            // The points are rotated in place, and the caller's array is changed.
            if (angle == 0) return;
            angle = -DegreesToRadians(angle);
            double sin = Math.Sin(angle);
            double cos = Math.Cos(angle);
            for (int i = 0; i < points.Length; i++)
            {
                double x = points[i].X - anchor.X;
                double y = points[i].Y - anchor.Y;
                points[i].X = (float)(x * cos + y * sin + anchor.X);
                points[i].Y = (float)(-x * sin + y * cos + anchor.Y);
            }
        }
        #endregion

        #region methodsForTransformation
        /// <summary>
        /// Moves set of points.
        /// </summary>
        /// <param name="points">Points.</param>
        /// <param name="offsetX">Offset X.</param>
        /// <param name="offsetY">Offset Y.</param>
        internal static void TranslatePoints(PointF[] points, float offsetX, float offsetY)
        {
            for (int i = 0; i < points.Length; i++)
            {
                points[i].X += offsetX;
                points[i].Y += offsetY;
            }
        }

        /// <summary>
        /// Moves set of points.
        /// </summary>
        /// <param name="points">Points.</param>
        /// <param name="offset">Offset.</param>
        internal static void TranslatePoints(PointF[] points, PointF offset)
        {
            TranslatePoints(points, offset.X, offset.Y);
        }

        /// <summary>
        /// Scales points.
        /// </summary>
        /// <param name="points">Points.</param>
        /// <param name="scaleX">Extent X.</param>
        /// <param name="scaleY">Extent Y.</param>
        internal static void ScalePoints(PointF[] points, float scaleX, float scaleY)
        {
            for (int i = 0; i < points.Length; i++)
            {
                points[i].X *= scaleX;
                points[i].Y *= scaleY;
            }
        }

        /// <summary>
        /// Scales points.
        /// </summary>
        /// <param name="points">Points.</param>
        /// <param name="scaleX">Extent X.</param>
        /// <param name="scaleY">Extent Y.</param>
        /// <param name="center">Relative point.</param>
        internal static void ScalePointsAroundCenter(PointF[] points, float scaleX, float scaleY, PointF center)
        {
            for (int i = 0; i < points.Length; i++)
            {
                // Shifts each point to the centre, scales it, and shifts it back, so the centre
                // stays fixed.
                points[i].X -= center.X;
                points[i].Y -= center.Y;
                points[i].X *= scaleX;
                points[i].Y *= scaleY;
                points[i].X += center.X;
                points[i].Y += center.Y;
            }
        }
        #endregion

        #region methodsForGettingOfPolygon

        /// <summary>
        /// Obtains polygon made by rectangle by rotating it by specified angle around its center.
        /// </summary>
        /// <param name="rect">Rectangle.</param>
        /// <param name="angle">Angle of rotation.</param>
        /// <returns>Polygon.</returns>
        internal static PointF[] GetRotatedCorners(RectangleF rect, double angle)
        {
            return GetRotatedCorners(rect, angle, new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height / 2));
        }

        /// <summary>
        /// Obtains polygon made by rectangle by rotating it by specified angle around specified point.
        /// </summary>
        /// <param name="rect">Rectangle.</param>
        /// <param name="angle">Angle.</param>
        /// <param name="anchor">Anchor point.</param>
        /// <returns>Polygon.</returns>
        internal static PointF[] GetRotatedCorners(RectangleF rect, double angle, PointF anchor)
        {
            PointF[] polygon = new PointF[] {
                    new PointF(rect.X,              rect.Y),
                    new PointF(rect.X + rect.Width, rect.Y),
                    new PointF(rect.X + rect.Width, rect.Y + rect.Height),
                    new PointF(rect.X,              rect.Y + rect.Height)
                };
            RotatePoints(polygon, anchor, (float)angle);
            return polygon;
        }
        #endregion

        #region methodsForGettingOfIntersection

        /// <summary>
        /// Returns intersection of 2 rectangles. If they don't intersect, they return new
        /// rectangle with 0 size.
        /// </summary>
        /// <param name="rect1">Rectangle 1.</param>
        /// <param name="rect2">Rectangle 2.</param>
        /// <returns>Intersection of rectangles.</returns>
        internal static Rectangle GetIntersection(Rectangle rect1, Rectangle rect2)
        {
            return Rectangle.Intersect(rect1, rect2);
        }

        /// <summary>
        /// Returns intersection of 2 rectangles. If they don't intersect, they return new
        /// rectangle with 0 size.
        /// </summary>
        /// <param name="x1">X1.</param>
        /// <param name="y1">Y1.</param>
        /// <param name="width1">Width1.</param>
        /// <param name="height1">Height1.</param>
        /// <param name="x2">X2.</param>
        /// <param name="y2">Y2.</param>
        /// <param name="width2">Width2.</param>
        /// <param name="height2">Height2.</param>
        /// <param name="x">X.</param>
        /// <param name="y">Y.</param>
        /// <param name="width">Width.</param>
        /// <param name="height">Height.</param>
        internal static void GetIntersectionRectangle(int x1, int y1, int width1, int height1, int x2, int y2, int width2, int height2, out int x, out int y, out int width, out int height)
        {
            int left = Math.Max(x1, x2);
            int right = Math.Min(x1 + width1, x2 + width2);

            int top = Math.Max(y1, y2);
            int bottom = Math.Min(y1 + height1, y2 + height2);

            // Rectangles that only touch still count and give a zero-size result at the touching
            // edge. Disjoint rectangles give all zeros.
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
        #endregion

        #region methodsForGettingOfShortestPath

        /// <summary>
        /// Obtains the projection of a point onto the line determined by two points.
        /// </summary>
        /// <param name="linePoint1">First point of line.</param>
        /// <param name="linePoint2">Second point of line.</param>
        /// <param name="point">Projected point.</param>
        /// <returns>Foot of perpendicular from point to the line.</returns>
        internal static PointF GetProjectionPoint(PointF linePoint1, PointF linePoint2, PointF point)
        {
            double directionX, directionY;
            GetPerpendicularFoot(linePoint1.X, linePoint1.Y, linePoint2.X, linePoint2.Y, point.X, point.Y, out directionX, out directionY);

            return new PointF((float)directionX, (float)directionY);
        }

        /// <summary>
        /// Obtains the foot of perpendicular from a point to the line determined by two points.
        /// </summary>
        /// <param name="x1">Start x.</param>
        /// <param name="y1">Start y.</param>
        /// <param name="x2">End x.</param>
        /// <param name="y2">End y.</param>
        /// <param name="px">Point x.</param>
        /// <param name="py">Point y.</param>
        /// <param name="footX">Foot x.</param>
        /// <param name="footY">Foot y.</param>
        internal static void GetPerpendicularFoot(double x1, double y1, double x2, double y2, double px, double py, out double footX, out double footY)
        {
            // A vertical or horizontal line is handled directly, because the slope formula below
            // would divide by zero or by infinity. When both line points are equal, the first
            // branch applies and the foot lies on x = x1.
            if (x1 == x2)
            {
                footX = x1;
                footY = py;
                return;
            }

            if (y1 == y2)
            {
                footX = px;
                footY = y1;
                return;
            }

            // k is the line's slope and m1 its intercept. The foot is where the perpendicular
            // through (px, py), with slope -1/k, meets the line.
            double k = (y2 - y1) / (x2 - x1);
            double m1 = -k * x1 + y1;
            footX = (px / k + py - m1) / (k + 1 / k);
            footY = (-1 / k) * (footX - px) + py;
        }

        /// <summary>
        /// Calculates the distance between point c and line given by a and b.
        /// </summary>
        /// <param name="a">Point a.</param>
        /// <param name="b">Point b.</param>
        /// <param name="c">Point c.</param>
        /// <returns>Distance between c and ab line.</returns>
        internal static float GetDistanceFromLine(PointF a, PointF b, PointF c)
        {
            return GetDistance(GetProjectionPoint(a, b, c), c);
        }

        /// <summary>
        /// Obtains distance from specified edge (not infinite line).
        /// </summary>
        /// <param name="a">Point a.</param>
        /// <param name="b">Point b.</param>
        /// <param name="c">Point c.</param>
        /// <returns>Distance.</returns>
        internal static float GetDistanceToSegment(PointF a, PointF b, PointF c)
        {
            return GetDistance(c, GetClosestPointOnSegment(a, b, c));
        }

        /// <summary>
        /// Returns nearest point to given point c, that lays on the edge determined by
        /// points a and b.
        /// </summary>
        /// <param name="a">point a.</param>
        /// <param name="b">point b.</param>
        /// <param name="c">point c.</param>
        /// <returns>nearest point.</returns>
        internal static PointF GetClosestPointOnSegment(PointF a, PointF b, PointF c)
        {
            PointF d = GetProjectionPoint(a, b, c); // normal
            float da = GetDistance(a, d);
            float db = GetDistance(b, d);
            float dd = GetDistance(a, b);
            // The projected point lies inside the segment only when it is no farther than the
            // segment length from both ends. Otherwise the nearer endpoint is taken.
            if (da <= dd && db <= dd)
                return d;

            if (da < db)
            {
                return a;
            }
            else
            {
                return b;
            }
        }
        #endregion

        #region method for obtaining of minimal rectangle
        /// <summary>
        /// Finds minimal rectangle that contain all points.
        /// </summary>
        /// <param name="points">Points.</param>
        /// <returns>Result points.</returns>
        internal static PointF[] GetMinimumAreaRectangle(params PointF[] points)
        {
            // remove all redundant points.
            points = GetConvexHull(points);

            // if there are 2 or less points
            if (points.Length <= 2)
            {
                return points;
            }

            PointF[] result = new PointF[4];
            float minArea = float.MaxValue;

            // OK, now find minimal rectangle... 
            for (int i = 0; i < points.Length; i++)
            {
                // 1. get direction
                PointF point1 = points[i];
                // Each hull edge, including the closing edge from the last point back to the
                // first, is tried as one side of the candidate rectangle.
                PointF point2 = (i < points.Length - 1) ? points[i + 1] : points[0];
                // The edge is replaced by the two extreme projections of all hull points onto its
                // line. This gives the full extent of the rectangle side along that edge.
                GetProjectionExtremes(point1, point2, points, out point1, out point2);

                // 2. get boundary point from line
                PointF pointMax = PointF.Empty;
                float maxDist = 0;
                for (int j = 0; j < points.Length; j++)
                {
                    // Finds the hull point farthest from the edge line. That distance is the
                    // rectangle's other side length.
                    float dist = GetDistance(points[j], GetProjectionPoint(point1, point2, points[j]));
                    if (dist > maxDist)
                    {
                        pointMax = points[j];
                        maxDist = dist;
                    }
                }

                // Area = extent along the edge × perpendicular extent. For example, an extent of 4
                // with a farthest point at distance 3 gives an area of 12. Only a strictly smaller
                // area replaces the stored result, so on a tie the first edge wins.
                float area = maxDist * GetDistance(point1, point2);
                // 3. update minimal comp
                if (area < minArea)
                {
                    minArea = area;
                    result[0] = point1;
                    result[1] = point2;
                    // Builds a line through pointMax parallel to the edge, one unit along it. The
                    // two remaining corners are the feet of the perpendiculars from the edge ends
                    // onto that line.
                    PointF translated = OffsetPointAlongDirection(pointMax, point1, point2, 1);
                    result[2] = GetProjectionPoint(pointMax, translated, point2);
                    result[3] = GetProjectionPoint(pointMax, translated, point1);
                }
            }

            return result;
        }

        /// <summary>
        /// Projects the specified points onto the line defined by two points and returns
        /// the projections with minimal and maximal signed position along the line.
        /// </summary>
        /// <param name="linePoint1">First point of line.</param>
        /// <param name="linePoint2">Second point of line.</param>
        /// <param name="points">Points.</param>
        /// <param name="minPoint">Min distance point.</param>
        /// <param name="maxPoint">Max distance point.</param>
        private static void GetProjectionExtremes(PointF linePoint1, PointF linePoint2, PointF[] points, out PointF minPoint, out PointF maxPoint)
        {

            minPoint = GetProjectionPoint(linePoint1, linePoint2, points[0]);
            // Positions are measured from linePoint1. A projection that coincides with linePoint1
            // has a zero-length direction, which GetUnitDirection turns into (0, 1).
            float minDistance = GetSignedDistanceAlongLine(linePoint1, linePoint2, linePoint1, minPoint);
            maxPoint = minPoint;
            float maxDistance = minDistance;

            for (int i = 1; i < points.Length; ++i)
            {
                PointF point = GetProjectionPoint(linePoint1, linePoint2, points[i]);
                float distance = GetSignedDistanceAlongLine(linePoint1, linePoint2, linePoint1, point);

                if (distance < minDistance)
                {
                    minDistance = distance;
                    minPoint = point;
                }

                if (distance > maxDistance)
                {
                    maxDistance = distance;
                    maxPoint = point;
                }
            }
        }

        /// <summary>
        /// Obtains the distance between start and end points, which is negative
        /// if the direction from start to end is opposite to the direction of the line.
        /// </summary>
        /// <param name="linePoint1">Line point 1.</param>
        /// <param name="linePoint2">Line point 2.</param>
        /// <param name="start">Segment start.</param>
        /// <param name="end">Segment end.</param>
        /// <returns>Signed distance.</returns>
        private static float GetSignedDistanceAlongLine(PointF linePoint1, PointF linePoint2, PointF start, PointF end)
        {
            float distance = GetDistance(start, end);
            double directionX, directionY;
            GetUnitDirection((double)linePoint1.X, (double)linePoint1.Y, (double)linePoint2.X, (double)linePoint2.Y, out directionX, out directionY);
            double dirx, diry;
            GetUnitDirection((double)start.X, (double)start.Y, (double)end.X, (double)end.Y, out dirx, out diry);
            // A direction more than 90° away from the line's direction counts as going backwards
            // along the line, so the distance gets a negative sign.
            if (GetAngleBetweenUnitVectors(directionX, directionY, dirx, diry) > HalfPi)
            {
                distance = -distance;
            }

            return distance;
        }

        /// <summary>
        /// Returns angle between 2 normalized 2d-vectors.
        /// </summary>
        /// <param name="x1">x for first normalized dir.</param>
        /// <param name="y1">y for first normalized dir.</param>
        /// <param name="x2">x for second normalized dir.</param>
        /// <param name="y2">y for second normalized dir.</param>
        /// <returns>angle in radians.</returns>
        internal static double GetAngleBetweenUnitVectors(double x1, double y1, double x2, double y2)
        {
            double cos = x1 * x2 + y1 * y2;
            if (cos > 1)
            {
                cos = 1;
            }
            else if (cos < -1)
            {
                cos = -1;
            }

            return Math.Acos(cos);
        }

        /// <summary>
        /// Applies an algorithm called "Jarvis's March, or giftwrapping".
        /// Computes the convex hull of a finite point set using gift wrapping technique.
        /// </summary>
        /// <param name="points">Array of points.</param>
        /// <returns>Array of points, that creates a polygon.</returns>
        internal static PointF[] GetConvexHull(PointF[] points)
        {
            // Inputs of three or fewer points are returned unchanged, as the same array and in the
            // caller's order, with no hull ordering applied.
            if (points.Length < 4) return points;
            int hullCount = 1;
            int[] used = new int[points.Length];

            // (1) Find the bottom-most point
            float xmin = points[0].X, ymax = points[0].Y;
            int leftmost = 0;
            int i = 1;
            for (; i < points.Length; ++i)
            {
                float tempY = points[i].Y;
                // Picks the point with the largest Y, and for ties the largest X, despite the
                // variable names. In screen coordinates this is the lowest point, and the wrap
                // starts from it.
                if (ymax < tempY || (ymax == tempY && xmin < points[i].X))
                {
                    xmin = points[i].X;
                    ymax = tempY;
                    leftmost = i;
                }
            }

            // Start at this known extreme point.
            PointF sp = points[leftmost];

            // (2) Wrap around the points to find the subsequent hull points
            int[] resp = new int[points.Length];
            int pcount = 0;
            // 3 is above any real cosine, so the first unused candidate always replaces it. It is
            // reset to 3 before each wrap step.
            double minc = 3;
            PointF currentp = sp;
            // The first reference direction points from a pseudo-previous point one unit to the
            // right of the start, so the first step is measured against a horizontal line.
            PointF dirp = new PointF(currentp.X + 1, currentp.Y);
            while (true)
            {
                double dirx = (double)currentp.X - dirp.X;
                double diry = (double)currentp.Y - dirp.Y;
                double dirl = dirx * dirx + diry * diry;
                for (i = 0; i < points.Length; ++i)
                {
                    // skip points already used
                    if (used[i] != 0)
                        continue;

                    double newdirx = points[i].X;
                    double newdiry = points[i].Y;
                    dirx = currentp.X - newdirx;
                    diry = currentp.Y - newdiry;
                    double newdir1l = dirx * dirx + diry * diry;
                    dirx = dirp.X - newdirx;
                    diry = dirp.Y - newdiry;
                    // Law of cosines: dirl and newdir1l are the squared lengths from the current
                    // point to the previous hull point and to the candidate, and the last term is
                    // the squared distance between those two. The result is the cosine of the
                    // angle at the current point, so the smallest cosine means the widest turn. A
                    // candidate equal to currentp gives a zero length and a NaN cosine, which
                    // never passes either comparison.
                    double cosd = (dirl + newdir1l - (dirx * dirx + diry * diry)) / Math.Sqrt(dirl * newdir1l);
                    if (cosd < minc)
                    {
                        minc = cosd;
                        pcount = 1;
                        resp[0] = i;
                    }
                    else if (cosd == minc)
                    {
                        resp[pcount++] = i;
                    }
                }
                int finalp;
                // Several candidates at exactly the same angle are collinear with the current
                // point. The farthest one is taken so that the intermediate points drop out of the
                // hull.
                if (pcount > 1)
                {
                    // take farthest
                    finalp = resp[pcount - 1];
                    float maxlength = GetSquaredDistance(currentp, points[finalp]);
                    for (int j = pcount - 2; j >= 0; j--)
                    {
                        float length = GetSquaredDistance(currentp, points[resp[j]]);
                        if (length > maxlength)
                        {
                            maxlength = length;
                            finalp = resp[j];
                        }
                    }
                }
                else
                {
                    finalp = resp[0];
                }
                dirp = currentp;
                currentp = points[finalp];

                // see if we have reached the starting point, and if so do not add it again.
                if (currentp.X == sp.X && currentp.Y == sp.Y)
                    break;
                // used[i] stores the point's position in the hull, which is 1, 2, 3 and so on.
                // Zero means the point is not on the hull, and slot 0 of the result is kept for
                // the start point.
                used[finalp] = hullCount;
                hullCount++;

                pcount = 0;
                minc = 3;
            }

            // finally, output from starting point
            PointF[] result = new PointF[hullCount];
            result[0] = sp;
            for (int j = 0; j < points.Length; j++)
            {
                if (used[j] != 0)
                {
                    // Each hull point is written into its recorded position, so the output runs in
                    // wrap order starting at sp.
                    result[used[j]] = points[j];
                }
            }

            return result;
        }

        /// <summary>
        /// Returns area of triangle formed by 3 given points.
        /// </summary>
        /// <param name="point1">Point1.</param>
        /// <param name="point2">Point2.</param>
        /// <param name="point3">Point3.</param>
        /// <returns>Triangle 2D area.</returns>
        internal static double GetTriangleArea(PointF point1, PointF point2, PointF point3)
        {
            double x1 = GetDistance(point1, point2);
            double x2 = GetDistance(point2, point3);
            double x3 = GetDistance(point3, point1);
            // Heron's formula with s as the half perimeter. For example, sides 3, 4 and 5 give s =
            // 6 and an area of √(6·3·2·1) = 6. Rounding on degenerate triangles can make the
            // product slightly negative and the result NaN.
            double p = (x1 + x2 + x3) / 2;
            return Math.Sqrt(p * (p - x1) * (p - x2) * (p - x3));
        }

        /// <summary>
        /// Returns area of quadrangle - union of two triangles formed by specified points.
        /// </summary>
        /// <param name="point1">Point1.</param>
        /// <param name="point2">Point2.</param>
        /// <param name="point3">Point3.</param>
        /// <param name="point4">Point4.</param>
        /// <returns>Area.</returns>
        internal static double GetQuadrilateralArea(PointF point1, PointF point2, PointF point3, PointF point4)
        {
            // Splits the quad along the diagonal from point1 to point3. For a non-convex quad with
            // a reflex vertex at 2 or 4, this gives the wrong area.
            return GetTriangleArea(point1, point2, point3) + GetTriangleArea(point1, point3, point4);
        }

        /// <summary>
        /// Obtains center of specified quad.
        /// </summary>
        /// <param name="point1">Point1.</param>
        /// <param name="point2">Point2.</param>
        /// <param name="point3">Point3.</param>
        /// <param name="point4">Point4.</param>
        /// <returns>Center of quadrangle.</returns>
        internal static PointF GetCentroid(PointF point1, PointF point2, PointF point3, PointF point4)
        {
            return new PointF((point1.X + point2.X + point3.X + point4.X) / 4, (point1.Y + point2.Y + point3.Y + point4.Y) / 4);
        }

        /// <summary>
        /// Gets the center of specified rectangle.
        /// </summary>
        /// <param name="rect">Rectangle.</param>
        /// <returns>Center of rectangle.</returns>
        internal static PointF GetRectangleCenter(RectangleF rect)
        {
            return new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
        }
        #endregion

        #region method for obtaining of bounds
        /// <summary>
        /// Transforms the location and the opposite corner of specified rectangle by specified matrix.
        /// </summary>
        /// <param name="rect">The rectangle.</param>
        /// <param name="matrix">The matrix.</param>
        /// <returns>The rectangle.</returns>
        internal static RectangleF GetTransformedRectangle(RectangleF rect, Matrix matrix)
        {

            PointF[] pts = new PointF[] {
                    new PointF(rect.X,              rect.Y),
                    new PointF(rect.X + rect.Width, rect.Y + rect.Height)
                };

            // transform these points
            matrix.TransformPoints(pts);

            // get new bounds
            float x1, y1, x2, y2;
            x1 = pts[0].X;
            y1 = pts[0].Y;
            x2 = pts[1].X;
            y2 = pts[1].Y;

            // Only two opposite corners are transformed. Under rotation or shear this is not the
            // bounds, and under a flip the width or height can come out negative.
            return new RectangleF(x1, y1, x2 - x1, y2 - y1);
        }

        /// <summary>
        /// Transforms the location and the opposite corner of specified rectangle by specified matrix.
        /// </summary>
        /// <param name="rect">The rectangle.</param>
        /// <param name="matrix">The matrix.</param>
        /// <returns>The rectangle.</returns>
        internal static RectangleF GetTransformedRectangle(RectangleF rect, AffineMatrix matrix)
        {

            PointF[] pts = new PointF[] {
                    new PointF(rect.X,              rect.Y),
                    new PointF(rect.X + rect.Width, rect.Y + rect.Height)
                };

            // transform these points
            PointFAffineTransform.TransformPoints(matrix, pts);

            // get new bounds
            float x1, y1, x2, y2;
            x1 = pts[0].X;
            y1 = pts[0].Y;
            x2 = pts[1].X;
            y2 = pts[1].Y;

            return new RectangleF(x1, y1, x2 - x1, y2 - y1);
        }

        /// <summary>
        /// Transforms the location and the opposite corner of specified rectangle by specified transform.
        /// </summary>
        /// <param name="rect">The rectangle.</param>
        /// <param name="transform">The transform.</param>
        /// <returns>The rectangle.</returns>
        internal static RectangleF GetTransformedRectangle(RectangleF rect, PointFTransform transform)
        {

            PointF[] pts = new PointF[] {
                    new PointF(rect.X,              rect.Y),
                    new PointF(rect.X + rect.Width, rect.Y + rect.Height)
                };

            // transform these points
            transform.TransformPoints(pts);

            // get new bounds
            float x1, y1, x2, y2;
            x1 = pts[0].X;
            y1 = pts[0].Y;
            x2 = pts[1].X;
            y2 = pts[1].Y;

            return new RectangleF(x1, y1, x2 - x1, y2 - y1);
        }
        #endregion

        #region method for obtaining of translate matrix
        /// <summary>
        /// Obtains affine transformation by which specified "from" rectangle will be transfered to "to" rectangle.
        /// If "from" rectangle was transformed by given matrix, it will be identical to "to" rectangle.
        /// </summary>
        /// <param name="source">"From" rectangle.</param>
        /// <param name="destination">To rectangle.</param>
        /// <returns>Matrix that transfers "from" rectangle to "to" rectangle.</returns>
        internal static AffineMatrix GetAffineMatrixBetween(RectangleF source, RectangleF destination)
        {
            AffineMatrix matrix = new AffineMatrix();
            // Scale first, then find where the source corner lands, then translate it onto the
            // destination corner. A zero-size source gives an infinite scale.
            matrix.Scale(destination.Width / source.Width, destination.Height / source.Height);
            PointF prevLocation = PointFAffineTransform.TransformPoint(matrix, new PointF(source.X, source.Y));
            matrix.Translate(destination.X - prevLocation.X, destination.Y - prevLocation.Y);
            return matrix;
        }
        #endregion

        #region method for obtaining of ABCD rectangle
        /// <summary>
        /// Normalizes specified rectangle, so that it will have non-negative size.
        /// </summary>
        /// <param name="rect">Rectangle.</param>
        /// <returns>Normalized rectangle.</returns>
        internal static RectangleF NormalizeRectangle(RectangleF rect)
        {
            if (rect.Width < 0 || rect.Height < 0)
            {
                float x1 = Math.Min(rect.X, rect.X + rect.Width);
                float y1 = Math.Min(rect.Y, rect.Y + rect.Height);
                float x2 = Math.Max(rect.X, rect.X + rect.Width);
                float y2 = Math.Max(rect.Y, rect.Y + rect.Height);
                return new RectangleF(x1, y1, x2 - x1, y2 - y1);
            }
            else
            {
                return rect;
            }
        }
        #endregion

        #region Rotate Matrix
        /// <summary>
        /// Gets the size of rectangle which, rotated by the given angle, has bounds of the given size.
        /// </summary>
        /// <param name="boundsWidth">Width of bounds.</param>
        /// <param name="boundsHeight">Height of bounds.</param>
        /// <param name="angle">Angle.</param>
        /// <returns>Size of rectangle, or empty size if there is no such rectangle.</returns>
        internal static SizeF GetSizeBeforeRotation(float boundsWidth, float boundsHeight, float angle)
        {
            // C# % keeps the sign, so negative angles stay negative and do not go through the swap
            // below.
            angle = angle % 180;
            if (angle > 90)
            {
                angle -= 90;
                float temp = boundsWidth;
                boundsWidth = boundsHeight;
                boundsHeight = temp;
            }

            // At 45° cos(2θ) is 0 and the division blows up, so the angle is nudged by 0.01° to
            // either side of 45.
            if (Math.Abs(angle - 45) < 0.01)
            {
                if (angle > 45)
                {
                    angle = 45.01f;
                }
                else
                {
                    angle = 44.99f;
                }
            }

            // side a
            double width = (boundsWidth * Math.Cos(DegreesToRadians(angle)) - boundsHeight * Math.Sin(DegreesToRadians(angle))) / Math.Cos(2 * DegreesToRadians(angle));
            // side b
            double height = (boundsHeight * Math.Cos(DegreesToRadians(angle)) - boundsWidth * Math.Sin(DegreesToRadians(angle))) / Math.Cos(2 * DegreesToRadians(angle));
            if (width <= 0 || height <= 0)
                return SizeF.Empty;
            else
                return new SizeF((float)width, (float)height);
        }

        /// <summary>
        /// Gets length between given sizes.
        /// </summary>
        /// <param name="size1">Size 1.</param>
        /// <param name="size2">Size 2.</param>
        /// <returns>Difference between 2 sizes.</returns>
        internal static float GetSizeDistance(SizeF size1, SizeF size2)
        {
            float dw = size1.Width - size2.Width;
            float dh = size1.Height - size2.Height;
            return (float)Math.Sqrt((double)(dw * dw + dh * dh));
        }
        #endregion

        #region scale rect
        /// <summary>
        /// Scales rectangle by some value. After this operation rectangle will have the same center
        /// as old rectangle. The center will not be moved.
        /// </summary>
        /// <param name="rect">Rectangle.</param>
        /// <param name="scaleX">Scale width.</param>
        /// <param name="scaleY">Scale height.</param>
        /// <returns>Scaled rectangle.</returns>
        internal static RectangleF ScaleRectangle(RectangleF rect, float scaleX, float scaleY)
        {
            float neww = rect.Width * scaleX;
            float newh = rect.Height * scaleY;
            // Moves the origin by half of the size change, so the centre stays fixed.
            rect.X += (rect.Width - neww) / 2;
            rect.Y += (rect.Height - newh) / 2;
            rect.Width = neww;
            rect.Height = newh;
            return rect;
        }
        #endregion

        #region rect convert resolution
        /// <summary>
        /// Converts rectangle from the specified resolution to the resolution of 96 DPI.
        /// </summary>
        /// <param name="rect">Rectangle.</param>
        /// <param name="resolution">Resolution.</param>
        /// <returns>Converted rectangle.</returns>
        internal static RectangleF ConvertToDefaultDpi(RectangleF rect, Resolution resolution)
        {
            // For example, at 300 DPI the factor is 0.32, so 300 units become 96.
            float newscaleX = 96.0f / resolution.Horizontal;
            float newscaleY = 96.0f / resolution.Vertical;

            return new RectangleF(rect.X * newscaleX, rect.Y * newscaleY, rect.Width * newscaleX, rect.Height * newscaleY);
        }

        /// <summary>
        /// Converts rectangle from the resolution of 96 DPI to the specified resolution.
        /// </summary>
        /// <param name="rect">Rectangle.</param>
        /// <param name="resolution">Resolution.</param>
        /// <returns>Converted rectangle.</returns>
        internal static RectangleF ConvertFromDefaultDpi(RectangleF rect, Resolution resolution)
        {
            float newscaleX = 96.0f / resolution.Horizontal;
            float newscaleY = 96.0f / resolution.Vertical;

            return new RectangleF(rect.X / newscaleX, rect.Y / newscaleY, rect.Width / newscaleX, rect.Height / newscaleY);
        }
        #endregion

        #region equality methods
        /// <summary>
        /// Compares 2 floating pointed numbers. Allows error of 0.0001.
        /// </summary>
        /// <param name="value1">First number.</param>
        /// <param name="value2">Second number.</param>
        /// <returns>Comparing result.</returns>
        internal static int CompareFloats(float value1, float value2)
        {
            // Values within 0.0001 of each other compare as equal. This tolerance is not
            // transitive.
            if (value2 - value1 > 0.0001f) return -1;
            if (value1 - value2 > 0.0001f) return 1;
            return 0;
        }

        /// <summary>
        /// Checks if specified points are identical. Allows error of 0.0001.
        /// </summary>
        /// <param name="point1">Point 1.</param>
        /// <param name="point2">Point 2.</param>
        /// <returns>True, if points are identical, false elsewhere.</returns>
        internal static bool ArePointsEqual(PointF point1, PointF point2)
        {
            return CompareFloats(point1.X, point2.X) == 0 && CompareFloats(point1.Y, point2.Y) == 0;
        }

        /// <summary>
        /// Compares 2 given points, by checking out if they are located close to each other.
        /// </summary>
        /// <param name="point1">Point 1.</param>
        /// <param name="point2">Point 2.</param>
        /// <param name="maxDistance">Maximal accepted distance.</param>
        /// <returns>True if points are equal, false elsewhere.</returns>
        internal static bool ArePointsNear(PointF point1, PointF point2, float maxDistance)
        {
            // A per-axis (square) check with strict <, so a maxDistance of 0 never matches.
            return Math.Abs(point1.X - point2.X) < maxDistance
                && Math.Abs(point1.Y - point2.Y) < maxDistance;
        }
        #endregion

        #region max-min methods
        /// <summary>
        /// Performs min operation on 2 given doubles.
        /// </summary>
        /// <param name="value1">Arg 1.</param>
        /// <param name="value2">Arg 2.</param>
        /// <returns>Arg 1 if arg1 smaller, arg2 elsewhere.</returns>
        internal static double GetSmaller(double value1, double value2)
        {
            return (value1 < value2) ? value1 : value2;
        }

        /// <summary>
        /// Performs min operation on 2 given floats.
        /// </summary>
        /// <param name="value1">Arg 1.</param>
        /// <param name="value2">Arg 2.</param>
        /// <returns>Arg 1 if arg1 smaller, arg2 elsewhere.</returns>
        internal static float GetSmaller(float value1, float value2)
        {
            return (value1 < value2) ? value1 : value2;
        }

        /// <summary>
        /// Performs max operation on 2 given floats.
        /// </summary>
        /// <param name="value1">Arg 1.</param>
        /// <param name="value2">Arg 2.</param>
        /// <returns>Arg 1 if arg1 bigger, arg2 elsewhere.</returns>
        internal static float GetLarger(float value1, float value2)
        {
            return (value1 > value2) ? value1 : value2;
        }

        /// <summary>
        /// Performs max operation on 2 given doubles.
        /// </summary>
        /// <param name="value1">Arg 1.</param>
        /// <param name="value2">Arg 2.</param>
        /// <returns>Arg 1 if arg1 bigger, arg2 elsewhere.</returns>
        internal static double GetLarger(double value1, double value2)
        {
            return (value1 > value2) ? value1 : value2;
        }

        /// <summary>
        /// Converts double color to byte format.
        /// </summary>
        /// <param name="value">Double.</param>
        /// <returns>Byte.</returns>
        internal static byte ToByteClamped(double value)
        {
            if (value > 255)
                return 255;
            if (value < 0)
                return 0;
            // Truncates toward zero, so 12.9 becomes 12.
            return (byte)value;
        }

        /// <summary>
        /// Clamps the value into the range from min to max.
        /// </summary>
        /// <param name="value">Value.</param>
        /// <param name="min">Minimum.</param>
        /// <param name="max">Maximum.</param>
        /// <returns>Resulted arg.</returns>
        internal static T Clamp<T>(T value, T min, T max) where T : IComparable
        {
            // min and max themselves are returned when they are reached, and max wins when min >
            // max.
            if (value.CompareTo(max) >= 0)
                return max;
            if (value.CompareTo(min) <= 0)
                return min;
            return value;
        }

        /// <summary>
        /// Clamps the point into the specified rectangle.
        /// </summary>
        /// <param name="point">Point.</param>
        /// <param name="rect">Rectangle.</param>
        /// <returns>Clamped point.</returns>
        internal static PointF ClampToRectangle(PointF point, RectangleF rect)
        {
            float x = Clamp<float>(point.X, rect.X, rect.Right);
            float y = Clamp<float>(point.Y, rect.Y, rect.Bottom);
            return new PointF(x, y);
        }

        /// <summary>
        /// Brings the angle in degrees into the range from 0 to 360.
        /// </summary>
        /// <param name="angle">Angle.</param>
        /// <returns>Normalized angle.</returns>
        internal static float NormalizeAngle(float angle)
        {
            if (angle >= 360)
            {
                // Values beyond the int range would overflow the cast below, so they map to 0 and
                // are not reduced.
                if (angle > 2.1474836E+09f)
                {
                    angle = 0;
                }
                else
                {
                    int integerPart = (int)angle;
                    // For example, 725.5 gives 725 % 360 + 0.5 = 5.5.
                    angle = integerPart % 360 + (angle - integerPart);
                }
            }
            else if (angle < 0)
            {
                if (angle < -2.1474836E+09f)
                {
                    angle = 0;
                }
                else
                {
                    int integerPart = (int)angle;
                    // For example, -30.25 gives -30 + 360 - 0.25 = 329.75. Exact multiples such as
                    // -360 land on 360 and are wrapped to 0 below.
                    angle = integerPart % 360 + 360 + (angle - integerPart);
                    if (angle >= 360)
                        angle = 0;
                }
            }
            return angle;
        }

        /// <summary>
        /// Returns the corners of specified rectangle.
        /// </summary>
        /// <param name="rect">Rectangle.</param>
        /// <returns>Corners of rectangle.</returns>
        internal static PointF[] GetCorners(RectangleF rect)
        {
            PointF[] corners = new PointF[4];
            corners[0] = new PointF(rect.X, rect.Y);
            // The corners run counter-clockwise in screen space from the top-left, not in the
            // order used by GetRotatedCorners.
            corners[1] = new PointF(rect.X, rect.Y + rect.Height);
            corners[2] = new PointF(rect.X + rect.Width, rect.Y + rect.Height);
            corners[3] = new PointF(rect.X + rect.Width, rect.Y);
            return corners;
        }

        /// <summary>
        /// Converts the affine matrix to the GDI+ matrix.
        /// </summary>
        /// <param name="matrix">Affine matrix.</param>
        /// <returns>GDI+ matrix.</returns>
        internal static Matrix ToMatrix(AffineMatrix matrix)
        {
            return new Matrix((float)matrix.M11, (float)matrix.M12, (float)matrix.M21, (float)matrix.M22, (float)matrix.OffsetX, (float)matrix.OffsetY);
        }

        /// <summary>
        /// Determines whether the second set of points is the first set moved by one offset.
        /// </summary>
        /// <param name="points1">First points.</param>
        /// <param name="points2">Second points.</param>
        /// <param name="tolerance">Allowed error.</param>
        /// <returns>True if points are translated.</returns>
        internal static bool IsTranslation(PointF[] points1, PointF[] points2, float tolerance)
        {
            PointF offset;
            return IsTranslation(points1, points2, tolerance, out offset);
        }

        /// <summary>
        /// Determines whether the second set of points is the first set moved by one offset.
        /// </summary>
        /// <param name="points1">First points.</param>
        /// <param name="points2">Second points.</param>
        /// <param name="tolerance">Allowed error.</param>
        /// <param name="offset">Offset.</param>
        /// <returns>True if points are translated.</returns>
        internal static bool IsTranslation(PointF[] points1, PointF[] points2, float tolerance, out PointF offset)
        {
            offset = default(PointF);
            if (points1 == null || points2 == null)
                return false;
            if (points1.Length != points2.Length)
                return false;
            // Empty sets give false, even when both are empty.
            if (points1.Length == 0)
                return false;

            // The offset is taken from the first pair, and every other pair must match it within
            // the tolerance on each axis.
            float dx = points2[0].X - points1[0].X;
            float dy = points2[0].Y - points1[0].Y;
            for (int i = 1; i < points1.Length; i++)
            {
                PointF point1 = points1[i];
                PointF point2 = points2[i];
                if (Math.Abs(dx - (point2.X - point1.X)) > tolerance)
                    return false;
                if (Math.Abs(dy - (point2.Y - point1.Y)) > tolerance)
                    return false;
            }

            offset.X = dx;
            offset.Y = dy;
            return true;
        }
        #endregion

        #region obtaining of nearest point on rectangle
        /// <summary>
        /// Obtains nearest anchor point on rectangle to given point.
        /// </summary>
        /// <param name="rect">Rectangle.</param>
        /// <param name="point">Given point.</param>
        /// <returns>Nearest rectangle edge point.</returns>
        internal static PointF GetNearestEdgePoint(RectangleF rect, PointF point)
        {
            float left = Math.Min(rect.Left, rect.Right);
            float right = Math.Max(rect.Left, rect.Right);
            float top = Math.Min(rect.Top, rect.Bottom);
            float bottom = Math.Max(rect.Top, rect.Bottom);

            float x = point.X;
            float y = point.Y;

            PointF leftPoint = new PointF(left, (top + bottom) / 2);
            PointF rightPoint = new PointF(right, (top + bottom) / 2);
            PointF topPoint = new PointF((left + right) / 2, top);
            PointF bottomPoint = new PointF((left + right) / 2, bottom);

            // Snaps only to edge midpoints, not to the nearest point on an edge. Outside a corner,
            // the nearer of the two adjacent midpoints is chosen.
            if (x <= left)
            {
                if (y >= top && y <= bottom)
                    return leftPoint;
                else if (y < top)
                    return (GetDistance(point, leftPoint) < GetDistance(point, topPoint)) ?
                        leftPoint :
                        topPoint;
                else
                    return (GetDistance(point, leftPoint) < GetDistance(point, bottomPoint)) ?
                        leftPoint :
                        bottomPoint;
            }
            else if (x >= right)
            {
                if (y >= top && y <= bottom)
                    return rightPoint;
                else if (y < top)
                    return (GetDistance(point, rightPoint) < GetDistance(point, topPoint)) ?
                        rightPoint :
                        topPoint;
                else
                    return (GetDistance(point, rightPoint) < GetDistance(point, bottomPoint)) ?
                        rightPoint :
                        bottomPoint;

            }
            else
            {
                if (y <= top)
                    return topPoint;
                if (y >= bottom)
                    return bottomPoint;

                // point is inside.
                PointF nearestPoint = leftPoint;
                float minDist = GetDistance(point, leftPoint);

                PointF[] points = new PointF[]
                    {
                        rightPoint,
                        topPoint,
                        bottomPoint
                    };
                foreach (PointF p in points)
                {
                    float dist = GetDistance(point, p);

                    if (dist < minDist)
                    {
                        minDist = dist;
                        nearestPoint = p;
                    }
                }
                return nearestPoint;
            }
        }

        /// <summary>
        /// Inflates rectangle by the signed distance from the rectangle to the given point.
        /// </summary>
        /// <param name="rect">Rectangle.</param>
        /// <param name="point">Point.</param>
        /// <returns>Rectangle.</returns>
        internal static RectangleF InflateByDistanceToPoint(RectangleF rect, PointF point)
        {
            float dist = GetSignedDistance(rect, point);

            return RectangleF.Inflate(rect, dist, dist);
        }

        /// <summary>
        /// Obtains signed distance from specified point to specified rectangle.
        /// </summary>
        /// <param name="rect">Rectangle.</param>
        /// <param name="point">Point.</param>
        /// <returns>Unaccurate distance.</returns>
        private static float GetSignedDistance(RectangleF rect, PointF point)
        {
            float left = Math.Min(rect.Left, rect.Right);
            float right = Math.Max(rect.Left, rect.Right);
            float top = Math.Min(rect.Top, rect.Bottom);
            float bottom = Math.Max(rect.Top, rect.Bottom);

            float x = point.X;
            float y = point.Y;

            // Outside, the distance is a Chebyshev-style maximum of the axis gaps, not the
            // Euclidean distance. Inside, it is the negative of the nearest edge gap, so the
            // inflate shrinks the rectangle.
            if (x <= left)
            {
                if (y >= top && y <= bottom)
                    return left - x;
                else if (y < top)
                    return Math.Max(left - x, top - y);
                else
                    return Math.Max(left - x, y - bottom);
            }
            else if (x >= right)
            {
                if (y >= top && y <= bottom)
                    return x - right;
                else if (y < top)
                    return Math.Max(x - right, top - y);
                else
                    return Math.Max(x - right, y - bottom);
            }
            else
            {
                if (y <= top)
                    return top - y;
                if (y >= bottom)
                    return y - bottom;

                // point is inside.
                return -Math.Min(
                        Math.Min(right - x, x - left),
                        Math.Min(bottom - y, y - top)
                    );
            }
        }
        #endregion

        /// <summary>
        /// Clamps the value into the range from 0 to 255.
        /// </summary>
        /// <param name="value">Value that is checked.</param>
        /// <returns>Valid value.</returns>
        internal static byte ToByteClamped(int value)
        {
            if (value >= 255) return 255;
            if (value <= 0) return 0;
            return (byte)value;
        }

        #region GetUniqueRects
        /// <summary>
        /// Obtains set of rectangles, which cover all parts of the first rectangle that don't intersect
        /// with the second rectangle.
        /// </summary>
        /// <param name="rect1">First rectangle.</param>
        /// <param name="rect2">Second rectangle.</param>
        /// <returns>Set of rectangles.</returns>
        internal static RectangleF[] GetDifferenceRectangles(RectangleF rect1, RectangleF rect2)
        {
            List<RectangleF> result = new List<RectangleF>();
            // Clips rect2 to rect1 first, so the strips never go past rect1.
            rect2 = RectangleF.Intersect(rect1, rect2);

            // offset rectangle and move it to rootPosition.
            float rootX = rect1.X;
            float rootY = rect1.Y;
            rect1.Offset(-rootX, -rootY);
            rect2.Offset(-rootX, -rootY);

            // Left and right strips span the full height, and top and bottom strips span the full
            // width, so the corner areas can appear in two strips. No overlap occurs only with a
            // single strip. Disjoint inputs clip to an empty rect2 at the origin, which still
            // yields strips.
            if (rect2.X > 0)
            {
                result.Add(new RectangleF(0, 0, rect2.X, rect1.Height));
            }
            if (rect2.X + rect2.Width < rect1.Width)
            {
                result.Add(new RectangleF(rect2.X + rect2.Width, 0, rect1.Width - (rect2.X + rect2.Width), rect1.Height));
            }
            if (rect2.Y > 0)
            {
                result.Add(new RectangleF(0, 0, rect1.Width, rect2.Y));
            }
            if (rect2.Y + rect2.Height < rect1.Height)
            {
                result.Add(new RectangleF(0, rect2.Y + rect2.Height, rect1.Width, rect1.Height - (rect2.Y + rect2.Height)));
            }
            for (int q = 0; q < result.Count; q++)
            {
                // return rectangle to its rootPosition.
                RectangleF rect = result[q];
                rect.Offset(rootX, rootY);
                result[q] = rect;
            }

            return result.ToArray();
        }
        #endregion

        #region get padding related methods
        /// <summary>
        /// Returns a padding size for all sides.
        /// </summary>
        /// <param name="padding">Padding.</param>
        /// <returns>Size.</returns>
        internal static float GetPaddingValue(PaddingF padding)
        {
            // A negative All means the sides are set separately, and their mean is used.
            if (padding.All >= 0)
                return padding.All;

            return (padding.Left + padding.Right + padding.Top + padding.Bottom) / 4;
        }
        #endregion

        #region Copy dictionary
        /// <summary>
        /// Creates a copy of the specified dictionary.
        /// </summary>
        /// <typeparam name="KEY"></typeparam>
        /// <typeparam name="VALUE"></typeparam>
        internal static Dictionary<KEY, VALUE> CopyDictionary<KEY, VALUE>(Dictionary<KEY, VALUE> dictionary)
        {
            Dictionary<KEY, VALUE> newdictionary = new Dictionary<KEY, VALUE>();
            // A shallow copy: keys and values are shared, and the comparer is not carried over;
            // the new dictionary uses the default comparer.
            foreach (KeyValuePair<KEY, VALUE> item in dictionary)
                newdictionary.Add(item.Key, item.Value);
            return newdictionary;
        }
        #endregion

        #region method for size of rectangle

        /// <summary>
        /// Shrinks a rectangle around its center, multiplying its size by sqrt(2) / 2.
        /// </summary>
        /// <param name="rect">The source rectangle.</param>
        /// <returns>Shrinked rectangle.</returns>
        internal static RectangleF GetCircumscribedRectangle(RectangleF rect)
        {
            float x = rect.X + rect.Width / 2;
            float y = rect.Y + rect.Height / 2;
            // The result is scaled by √2/2 ≈ 0.707, so a width of 100 becomes about 70.7 around
            // the same centre.
            float w = rect.Width * 1.4142135f / 2;
            float h = rect.Height * 1.4142135f / 2;

            return new RectangleF(x - w / 2, y - h / 2, w, h);
        }

        /// <summary>
        /// Enlarges a rectangle around its center, multiplying its size by sqrt(2).
        /// </summary>
        /// <param name="rect">The source rectangle.</param>
        /// <returns>Enlarged rectangle.</returns>
        internal static RectangleF GetInscribedRectangle(RectangleF rect)
        {
            float x = rect.X + rect.Width / 2;
            float y = rect.Y + rect.Height / 2;
            // The result is scaled by 2/√2 = √2, so a width of 100 becomes about 141.4.
            float w = rect.Width * 2 / 1.4142135f;
            float h = rect.Height * 2 / 1.4142135f;

            return new RectangleF(x - w / 2, y - h / 2, w, h);
        }
        #endregion
    }
}
