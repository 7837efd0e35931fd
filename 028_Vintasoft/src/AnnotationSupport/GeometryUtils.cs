/*
 * Provides static geometry helpers for annotation code: rotating, translating and scaling PointF
 * arrays, building bounding and transformed rectangles, projecting points onto lines, measuring
 * distances and areas, and comparing values with tolerances. RotatePoints, TranslatePoints and
 * ScalePointsAround overwrite the array they receive, while most other methods return new values.
 * The rectangle transforms share GetBoundingRectangle, the line helpers share
 * GetNormalizedDirection and GetLineIntersection, and GetMinAreaRectangle combines projection,
 * direction and distance helpers. The static members here are constants and one read-only vector,
 * so the methods need no particular call order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Utils;

namespace AnnotationSupport
{
    /// <summary>
    /// Contains functions for working with the mathematics.
    /// </summary>
    internal static partial class GeometryUtils
    {

        #region Constants

        // Radians in one degree.
        internal const double RadiansPerDegree = 0.017453292519943295;
        // Quarter of pi.
        internal const double QuarterPi = 0.7853981633974483;
        // Half of pi.
        internal const double HalfPi = 1.5707963267948966;
        // Pi.
        internal const double Pi = 3.141592653589793;
        // Square root of two.
        internal const double SqrtTwo = 1.4142135623730951;
        // Square root of two as single.
        internal const float SqrtTwoSingle = 1.4142135f;

        #endregion



        #region Methods

        #region Pi

        /// <summary>
        /// Divides by Pi and multiplies by 180; for example, Pi/2 gives 90.
        /// </summary>
        internal static double RadiansToDegrees(double radian)
        {
            return radian / Pi * 180;
        }

        /// <summary>
        /// The arithmetic runs in double and only the result is narrowed to float.
        /// </summary>
        internal static float RadiansToDegreesSingle(float radian)
        {
            return (float)(radian / Pi * 180);
        }

        /// <summary>
        /// Rotates source around center and returns the new point. The angle passes through
        /// ToRadian and is negated, which turns the formulas below into x' = dx·cos a − dy·sin a
        /// and y' = dx·sin a + dy·cos a. For example, with ToRadian(90) = π/2, the point (1, 0)
        /// around (0, 0) becomes (0, 1), a clockwise turn on a y-down screen.
        /// </summary>
        internal static PointF RotatePoint(PointF source, PointF center, double angle)
        {
            // A zero angle returns the input untouched, which avoids rounding from a sin/cos round
            // trip.
            if (angle == 0.0)
                return source;
            angle = -ToRadian(angle);
            double sin = Math.Sin(angle);
            double cos = Math.Cos(angle);
            // Works on offsets from center so the rotation pivots there; the center is added back
            // in the return.
            double x = source.X - center.X;
            double y = source.Y - center.Y;

            return new PointF((float)(x * cos + y * sin + center.X), (float)((-x * sin) + y * cos + center.Y));
        }

        /// <summary>
        /// Applies the same rotation as RotatePoint, but entirely in double, and writes the result
        /// back through x and y.
        /// </summary>
        internal static void RotateCoordinatesByRef(ref double x, ref double y, double centerX, double centerY, double angle)
        {
            if (angle == 0.0)
                return;
            angle = -ToRadian(angle);
            double sin = Math.Sin(angle);
            double cos = Math.Cos(angle);
            double dx = x - centerX;
            double dy = y - centerY;

            // The new x is computed from the saved dx and dy, so overwriting x first does not
            // disturb the y formula.
            x = dx * cos + dy * sin + centerX;
            y = (-dx * sin) + dy * cos + centerY;
        }

        /// <summary>
        /// Rotates every element of source in place with the same formulas as RotatePoint,
        /// computing sin and cos once for the whole array. An empty array is left as it is.
        /// </summary>
        internal static void RotatePoints(PointF[] source, PointF center, float angle)
        {
            if (angle == 0)
                return;

            // The negated radian value is stored back into the float parameter before Math.Sin and
            // Math.Cos widen it to double.
            angle = -ToRadian(angle);
            double sin = Math.Sin(angle);
            double cos = Math.Cos(angle);

            for (int i = 0; i < source.Length; i++)
            {
                double x = source[i].X - center.X;
                double y = source[i].Y - center.Y;

                // Array elements are structs, so the fields are assigned through the indexer to
                // change the stored points rather than copies.
                source[i].X = (float)(x * cos + y * sin + center.X);
                source[i].Y = (float)((-x * sin) + y * cos + center.Y);
            }
        }

        #endregion

        #region Skew

        /// <summary>
        /// Adds scaleX to every X and scaleY to every Y in place, so the parameters act as offsets,
        /// not factors.
        /// </summary>
        internal static void TranslatePoints(PointF[] source, float scaleX, float scaleY)
        {
            for (int i = 0; i < source.Length; i++)
            {
                source[i].X += scaleX;
                source[i].Y += scaleY;
            }
        }

        internal static void TranslatePointsBy(PointF[] source, PointF delta)
        {
            TranslatePoints(source, delta.X, delta.Y);
        }

        /// <summary>
        /// Scales each point in place relative to center: shift by −center, multiply, shift back.
        /// For example, with center (10, 10), scaleX 2 and scaleY 0.5, the point (12, 14) becomes
        /// (14, 12), and center itself stays fixed.
        /// </summary>
        internal static void ScalePointsAround(PointF[] source, float scaleX, float scaleY,
            PointF center)
        {
            for (int i = 0; i < source.Length; i++)
            {
                source[i].X -= center.X;
                source[i].Y -= center.Y;
                source[i].X = (source[i].X * scaleX);
                source[i].Y = (source[i].Y * scaleY);
                source[i].X += center.X;
                source[i].Y += center.Y;
            }
        }

        /// <summary>
        /// Pivots on the rectangle's center, computed as X + Width/2 and Y + Height/2.
        /// </summary>
        internal static PointF[] GetRotatedCorners(RectangleF rect, double angle)
        {
            return GetRotatedCornersAround(rect, angle, new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height / 2));
        }

        /// <summary>
        /// Builds the corners in the order top-left, top-right, bottom-right, bottom-left
        /// (clockwise on a y-down screen), rotates them about pt with RotatePoints and returns the
        /// new array. GetRectangleCornerPoints uses a different corner order.
        /// </summary>
        internal static PointF[] GetRotatedCornersAround(RectangleF rect, double angle, PointF pt)
        {
            PointF[] source = new PointF[] {new PointF(rect.X, rect.Y),
                                            new PointF(rect.X + rect.Width, rect.Y),
                                            new PointF(rect.X + rect.Width, rect.Y + rect.Height),
                                            new PointF(rect.X, rect.Y + rect.Height)
                                        };

            // The double angle is narrowed to float to match the RotatePoints signature.
            RotatePoints(source, pt, (float)angle);

            return source;
        }

        #endregion







        #region Byte array

        /// <summary>
        /// Indicates whether specified byte arrays are equal.
        /// </summary>
        internal static bool BytesEqual(byte[] array1, byte[] array2)
        {
            // if both arrays are null
            if (array1 == null && array2 == null)
                return true;

            // if one of arrays is null
            if (array1 == null || array2 == null)
                return false;

            // Arrays of different length are unequal before any byte is compared; two empty arrays
            // reach the end and are equal.
            if (array1.Length != array2.Length)
                return false;

            for (int i = 0; i < array1.Length; i++)
                if (array1[i] != array2[i])
                    return false;

            return true;
        }

        #endregion








        /// <summary>
        /// Compares two untyped sequences by object reference. addedItems gets each item of newList
        /// with no identical reference in baseList, and removedItems gets the base items that no
        /// item of newList matched. A null list counts as empty, and every item is cast to T, so an
        /// item of another type throws InvalidCastException.
        /// </summary>
        internal static void SplitDifference<T>(IEnumerable baseList, IEnumerable newList, out T[] removedItems, out T[] addedItems)
        {
            if (baseList == null && newList == null)
            {
                removedItems = new T[0];
                addedItems = new T[0];
                return;
            }
            else if (baseList == null)
            {
                removedItems = new T[0];
                addedItems = ConvertList<T>(newList).ToArray();
                return;
            }
            else if (newList == null)
            {
                removedItems = ConvertList<T>(baseList).ToArray();
                addedItems = new T[0];
                return;
            }

            // Starts with every base item as a removal candidate and strikes out each one found
            // again in newList.
            List<T> removedList = ConvertList<T>(baseList);
            List<T> addedList = new List<T>();
            foreach (object annotation in newList)
            {
                bool added = true;
                // baseList is enumerated again for each item of newList, so the cost grows with
                // the product of the two lengths and baseList must support repeated enumeration.
                foreach (object oldAnnotation in baseList)
                    if (oldAnnotation == annotation)
                    {
                        added = false;
                        break;
                    }
                if (added)
                {
                    addedList.Add((T)annotation);
                }
                else
                {
                    // List.Remove drops only the first equal entry, so a base item matched twice
                    // in newList is removed once.
                    removedList.Remove((T)annotation);
                }
            }

            removedItems = removedList.ToArray();
            addedItems = addedList.ToArray();
        }

        /// <summary>
        /// Copies a sequence into a new List&lt;T&gt; with an explicit cast per item; a mismatched
        /// item throws InvalidCastException.
        /// </summary>
        static private List<T> ConvertList<T>(IEnumerable list)
        {
            List<T> newList = new List<T>();
            foreach (object item in list)
            {
                newList.Add((T)item);
            }
            return newList;
        }

        #region Pi

        #region GetPixelSize

        /// <summary>
        /// Returns how many world units one device pixel spans along X and along Y under the
        /// Graphics transform. For example, a transform that scales by 2 yields (0.5, 0.5).
        /// </summary>
        internal static SizeF GetPixelSize(Graphics originalGraphics)
        {
            // Graphics.Transform returns a new Matrix on each read, so disposing it here leaves
            // the Graphics unchanged.
            using (Matrix matrix = originalGraphics.Transform)
            {
                AffineMatrix affineMatrix = GraphicsUtils.ConvertToAffineMatrix(matrix);
                // Inverting maps device coordinates back to world coordinates; the unit steps (1,
                // 0) and (0, 1) from the device origin are then measured in world space.
                affineMatrix.Invert();

                PointF pt0 = PointFAffineTransform.TransformPoint(affineMatrix, new PointF(0, 0));
                PointF pt1 = PointFAffineTransform.TransformPoint(affineMatrix, new PointF(1, 0));
                PointF pt2 = PointFAffineTransform.TransformPoint(affineMatrix, new PointF(0, 1));

                return new SizeF(Distance(pt0, pt1), Distance(pt0, pt2));
            }
        }

        #endregion

        #region SortByDistanceFrom

        /// <summary>
        /// Sorts array of the points by distance between specified point and each point of array.
        /// </summary>
        /// <param name="list">Array.</param>
        /// <param name="leftMostPointIndex">The index of the left most point.</param>
        /// <param name="distances">Sorted distances.</param>
        /// <param name="sortedPointsIndexes">Sorted indexes of the points.</param>
        internal static void SortByDistanceFrom(PointF[] list, int leftMostPointIndex, double[] distances, int[] sortedPointsIndexes)
        {
            // Every point is measured from the point at leftMostPointIndex, which gets distance 0
            // itself. distances and sortedPointsIndexes must hold at least list.Length elements.
            PointF pt0 = list[leftMostPointIndex];

            for (int i = 0; i < list.Length; i++)
            {
                // Fills the indexes with 0..n−1 so that, after sorting, each entry tells which
                // original point a distance came from.
                sortedPointsIndexes[i] = i;
                distances[i] = GetDistance(list[i], pt0);
            }

            // sorting 'distances' and 'sortedPointsIndexes' simultaneously
            Array.Sort(distances, sortedPointsIndexes);
        }

        #endregion

        /// <summary>
        /// Reduces or increases the number of bits of the value.
        /// </summary>
        /// <param name="value">Initial value.</param>
        /// <param name="sourceBits">Bits in the 'value'.</param>
        /// <param name="destBits">Destination bits.</param>
        /// <returns>'value' with 'destBits' bits.</returns>
        internal static int RescaleBits(int value, int sourceBits, int destBits)
        {
            // The extremes map exactly: 0 stays 0 and the all-ones source value maps to the
            // all-ones destination value.
            if (value == 0)
                return 0;
            else if (value == (1 << sourceBits) - 1)
                return (1 << destBits) - 1;
            // Widening shifts left and adds half of the new low range; narrowing shifts right and
            // drops the low bits. For example, 8 to 16 bits turns 128 into (128 << 8) + 128 =
            // 32896, and 16 back to 8 turns 32896 into 128. Equal widths take the shift-by-zero
            // branch and return value.
            if (sourceBits < destBits)
                return (value << (destBits - sourceBits)) + (1 << (destBits - sourceBits - 1));
            else
                return value >> (sourceBits - destBits);
        }

        /// <summary>
        /// Compute bits count.
        /// </summary>
        /// <param name="value">Initial value.</param>
        /// <returns>Bits count.</returns>
        internal static int FloorLog2(int value)
        {
            // Counts how often the power of two can double without exceeding value. For 8 the loop
            // runs with i = 1, 2 and 4, giving 3; 10 also gives 3, and any value below 2 gives 0.
            int bitsCount = 0;
            for (int i = 1; i * 2 <= value; i *= 2)
                bitsCount++;
            return bitsCount;
        }

        /// <summary>
        /// Returns true when (px, py) lies inside or on the triangle p1-p2-p3, for either winding.
        /// Each side value is a cross product whose sign tells on which side of that edge the point
        /// lies, and the point is inside when all three share a sign.
        /// </summary>
        internal static bool AreOrientationsConsistent(double p1x, double p1y, double p2x, double p2y, double p3x, double p3y, double px, double py)
        {
            double side12 = (px - p2x) * (p1y - p2y) + (py - p2y) * (p2x - p1x);
            double side23 = (px - p3x) * (p2y - p3y) + (py - p3y) * (p3x - p2x);
            double side31 = (px - p1x) * (p3y - p1y) + (py - p1y) * (p1x - p3x);
            // The 0.001 margin lets points on or very near an edge pass. For the triangle (0,0),
            // (1,0), (0,1) and the point (0.2, 0.2), the sides are 0.2, 0.6 and 0.2, all above
            // −0.001, so the result is true.
            return side12 <= 0.001 && side23 <= 0.001 && side31 <= 0.001 || side12 > -0.001 && side23 > -0.001 && side31 > -0.001;
        }

        internal static bool SameOrientation(PointF pt0, PointF pt1, PointF pt2, PointF pt)
        {
            return AreOrientationsConsistent(pt0.X, pt0.Y, pt1.X, pt1.Y, pt2.X, pt2.Y, pt.X, pt.Y);
        }

        /// <summary>
        /// Tests pt against two triangles that share the diagonal pt3–pt1: (pt3, pt0, pt1) and
        /// (pt3, pt2, pt1). Together they cover the quadrilateral pt0-pt1-pt2-pt3 when that
        /// diagonal lies inside it.
        /// </summary>
        internal static bool IsPointInTriangle(PointF pt0, PointF pt1, PointF pt2, PointF pt3, PointF pt)
        {
            return SameOrientation(pt3, pt0, pt1, pt) || SameOrientation(pt3, pt2, pt1, pt);
        }

        /// <summary>
        /// Orders the coordinates so width and height are never negative, whichever corner comes
        /// first; for example, (5, 8) and (2, 3) give (2, 3, 3, 5).
        /// </summary>
        internal static RectangleF RectangleFromCorners(PointF start, PointF end)
        {
            float x = Math.Min(start.X, end.X);
            float width = Math.Max(start.X, end.X) - x;
            float y = Math.Min(start.Y, end.Y);
            float height = Math.Max(start.Y, end.Y) - y;

            return new RectangleF(x, y, width, height);
        }

        /// <summary>
        /// Returns RectangleF.Empty for no points; a single point gives a zero-size rectangle at
        /// that point.
        /// </summary>
        internal static RectangleF GetBoundingRectangle(params PointF[] points)
        {
            if (points.Length == 0)
                return RectangleF.Empty;

            float xmin, xmax;
            xmin = xmax = points[0].X;
            float ymin, ymax;
            ymin = ymax = points[0].Y;
            for (int i = 1; i < points.Length; i++)
            {
                float x = points[i].X;
                float y = points[i].Y;

                if (xmin > x)
                    xmin = x;
                if (xmax < x)
                    xmax = x;

                if (ymin > y)
                    ymin = y;
                if (ymax < y)
                    ymax = y;
            }
            return new RectangleF(xmin, ymin, xmax - xmin, ymax - ymin);
        }

        internal static Rectangle GetIntegerBoundingRectangle(Point[] points)
        {
            if (points.Length == 0)
                return Rectangle.Empty;

            int xmin = points[0].X;
            int xmax = xmin;
            int ymin = points[0].Y;
            int ymax = ymin;

            for (int i = 1; i < points.Length; i++)
            {
                int x = points[i].X;
                int y = points[i].Y;

                // The else-if is enough because the minimum never exceeds the maximum, so a value
                // below the minimum cannot also exceed the maximum.
                if (xmin > x)
                    xmin = x;
                else if (xmax < x)
                    xmax = x;

                if (ymin > y)
                    ymin = y;
                else if (ymax < y)
                    ymax = y;
            }

            return new Rectangle(xmin, ymin, xmax - xmin, ymax - ymin);
        }

        /// <summary>
        /// Transforms the four corners through the GDI+ matrix and returns their axis-aligned
        /// bounds, so a rotation enlarges the result until it holds the rotated rectangle. The
        /// corner order does not matter for the bounds.
        /// </summary>
        internal static RectangleF TransformRectangle(RectangleF rect, Matrix matrix)
        {
            // rotated rectangle
            var points = new PointF[]{
                            new PointF(rect.X, rect.Y),
                            new PointF(rect.X + rect.Width, rect.Y),
                            new PointF(rect.X, rect.Y + rect.Height),                        
                            new PointF(rect.X + rect.Width, rect.Y + rect.Height),  
                        };
            matrix.TransformPoints(points);
            return GetBoundingRectangle(points);
        }

        /// <summary>
        /// Returns the same area with negative width or height normalized; for example, (10, 10,
        /// −4, 6) becomes (6, 10, 4, 6).
        /// </summary>
        internal static RectangleF GetRectangleCornersBounds(RectangleF rect)
        {
            var points = new PointF[]{
                            new PointF(rect.X, rect.Y),
                            new PointF(rect.X + rect.Width, rect.Y + rect.Height),
                        };
            return GetBoundingRectangle(points);
        }

        /// <summary>
        /// Works like TransformRectangle, but with the library AffineMatrix and its point
        /// transform.
        /// </summary>
        internal static RectangleF TransformRectangleAffine(RectangleF rect, AffineMatrix matrix)
        {
            var points = new PointF[]{
                            new PointF(rect.X, rect.Y),
                            new PointF(rect.X + rect.Width, rect.Y),
                            new PointF(rect.X, rect.Y + rect.Height),                        
                            new PointF(rect.X + rect.Width, rect.Y + rect.Height),  
                        };
            PointFAffineTransform.TransformPoints(matrix, points);
            return GetBoundingRectangle(points);
        }

        /// <summary>
        /// Maps all four corners through srcToDestTransform and takes their minimum and maximum, so
        /// a mapping that is not axis-aligned still yields a rectangle covering every mapped
        /// corner.
        /// </summary>
        internal static RectangleF TransformRectangleWith(RectangleF rect, PointFTransform srcToDestTransform)
        {
            PointF pointA = srcToDestTransform.TransformPoint(new PointF(rect.Left, rect.Top));
            PointF pointB = srcToDestTransform.TransformPoint(new PointF(rect.Right, rect.Top));
            PointF pointC = srcToDestTransform.TransformPoint(new PointF(rect.Right, rect.Bottom));
            PointF pointD = srcToDestTransform.TransformPoint(new PointF(rect.Left, rect.Bottom));

            float minX = Math.Min(Math.Min(pointA.X, pointB.X), Math.Min(pointC.X, pointD.X));
            float minY = Math.Min(Math.Min(pointA.Y, pointB.Y), Math.Min(pointC.Y, pointD.Y));
            float maxX = Math.Max(Math.Max(pointA.X, pointB.X), Math.Max(pointC.X, pointD.X));
            float maxY = Math.Max(Math.Max(pointA.Y, pointB.Y), Math.Max(pointC.Y, pointD.Y));

            float width = maxX - minX;
            float height = maxY - minY;
            return new RectangleF(minX, minY, width, height);
        }

        /// <summary>
        /// Returns the center of the bounding box, not the mean of the points: (0,0), (1,0) and
        /// (10,0) give (5, 0), not about (3.67, 0).
        /// </summary>
        internal static PointF GetCenterOfPoints(PointF[] points)
        {
            RectangleF rect = GetBoundingRectangle(points);
            return new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
        }

        /// <summary>
        /// Snaps the rectangle outward to whole pixels: X and Y are floored, and the width gains 1
        /// plus the cut-off fraction before truncation. For example, X 2.3 and Width 4.5 give X 2
        /// and Width (int)5.8 = 5, covering 2..7 around the original 2.3..6.8.
        /// </summary>
        internal static Rectangle GetPixelAlignedRectangle(RectangleF rectangle)
        {
            float numx = rectangle.X - (float)Math.Floor(rectangle.X);
            float numy = rectangle.Y - (float)Math.Floor(rectangle.Y);

            return new Rectangle
            (
                (int)Math.Floor(rectangle.X),
                (int)Math.Floor(rectangle.Y),
                (int)(rectangle.Width + 1 + numx),
                (int)(rectangle.Height + 1 + numy)
            );
        }

        #region Points on line

        /// <summary>
        /// Moves pt by length units along the direction from pt1 to pt2; a negative length moves it
        /// the other way.
        /// </summary>
        internal static PointF MoveTowardsByDistance(PointF pt, PointF pt1, PointF pt2, double length)
        {
            double directionCos, directionSin;
            GetDirectionCosines(pt1, pt2, out directionCos, out directionSin);
            return OffsetPoint(pt, directionCos, directionSin, length);
        }

        /// <summary>
        /// Adds length times each direction component to pt; the components from
        /// GetDirectionCosines form a unit vector, so length acts as a distance.
        /// </summary>
        internal static PointF OffsetPoint(PointF pt, double directionCos, double directionSin, double length)
        {
            float newPointX = pt.X + (float)(directionCos * length);
            float newPointY = pt.Y + (float)(directionSin * length);
            return new PointF(newPointX, newPointY);
        }

        /// <summary>
        /// Get new point on line between 
        /// Pt1 and Pt2 coordinates and 
        /// distance <value>distance</value> between Pt1 and Pt2.
        /// </summary>
        /// <returns>New point between points.</returns>
        internal static PointF InterpolatePoint(PointF pt1, PointF pt2, float distance)
        {
            // distance is a fraction of the segment, not an absolute length: 0 gives pt1, 1 gives
            // pt2, 0.5 the midpoint, and values outside 0..1 extrapolate.
            return new PointF(pt1.X + distance * (pt2.X - pt1.X), pt1.Y + distance * (pt2.Y - pt1.Y));
        }

        internal static PointF GetMidpoint(PointF pt1, PointF pt2)
        {
            return new PointF((pt1.X + pt2.X) / 2, (pt1.Y + pt2.Y) / 2);
        }

        internal static void GetDirectionCosines(PointF pt1, PointF pt2, out double directionCos, out double directionSin)
        {
            GetNormalizedDirection(pt1.X, pt1.Y, pt2.X, pt2.Y, out directionCos, out directionSin);
        }

        /// <summary>
        /// Produces the unit vector from pt1 to pt2 as (cos, sin); for example, (0,0) to (3,4)
        /// gives (0.6, 0.8).
        /// </summary>
        internal static void GetNormalizedDirection(double pt1X, double pt1Y, double pt2X, double pt2Y, out double directionCos, out double directionSin)
        {
            directionCos = 0;
            directionSin = 0;
            double dx = pt2X - pt1X;
            double dy = pt2Y - pt1Y;

            // Axis-aligned directions are set exactly to ±1 without a square root. Identical
            // points have dx = dy = 0, fall into the dx == 0 case and yield (0, 1) instead of a
            // division by zero.
            if (dx == 0 || dy == 0)
            {
                if (dx == 0)
                {
                    directionSin = (dy < 0) ? -1 : 1;
                    return;
                }
                else
                {
                    directionCos = (dx < 0) ? -1 : 1;
                    return;
                }
            }

            double distance = Math.Sqrt(dx * dx + dy * dy);
            directionCos = dx / distance;
            directionSin = dy / distance;
        }

        #endregion

        internal static float GetSquaredDistance(PointF p1, PointF p2)
        {
            // p1 is a copy of the caller's struct, so reusing it as scratch leaves the caller's
            // point unchanged. Skipping the square root keeps this cheap for comparing distances.
            p1.X = p1.X - p2.X;
            p1.Y = p1.Y - p2.Y;

            return p1.X * p1.X + p1.Y * p1.Y;
        }

        internal static double GetDistance(PointF pt1, PointF pt2)
        {
            return Math.Sqrt((pt1.X - pt2.X) * (pt1.X - pt2.X) + (pt1.Y - pt2.Y) * (pt1.Y - pt2.Y));
        }

        internal static float GetPathLength(params PointF[] points)
        {
            // Sums the lengths of consecutive segments; fewer than two points give 0.
            float res = 0;
            for (int i = 1; i < points.Length; i++)
            {
                res += Distance(points[i - 1], points[i]);
            }
            return res;
        }

        internal static float GetVectorLength(PointF p1)
        {
            return (float)Math.Sqrt(p1.X * p1.X + p1.Y * p1.Y);
        }

        #region Vector distance

        internal static float GetPerpendicularDistance(PointF p1, PointF p2, PointF np)
        {
            // Measures from np to its foot on the infinite line through p1 and p2, not on the
            // segment, so the foot may fall outside p1..p2.
            PointF p = GetProjectionPoint(p1, p2, np);

            return Distance(p, np);
        }

        internal static double GetSquaredDistanceValues(double x, double y, double x1, double y1)
        {
            return ((x - x1) * (x - x1) + (y - y1) * (y - y1));
        }

        internal static void GetUnitVectorFromAngle(double ox, double oy, out double angCos, out double angSin, double angle)
        {
            // Subtracts the value AngleInRadianBetweenVectors gives for (ox, oy) and the x-axis
            // vector (1, 0) from angle, then returns the cosine and sine of the result.
            angle -= AngleInRadianBetweenVectors(ox, oy, 1, 0);

            angCos = Math.Cos(angle);
            angSin = Math.Sin(angle);
        }

        /// <summary>
        /// Gets angle of vectors in radians.
        /// </summary>
        /// <returns>Angle of vectors (pt1-center) and (pt2-center).</returns>
        internal static double GetAngleBetweenVectors(double centerX, double centerY, double x1, double y1, double x2, double y2)
        {
            // Both points become vectors from the center and are scaled to unit length before
            // AngleInRadianBetweenVectors receives them.
            x1 -= centerX;
            y1 -= centerY;

            x2 -= centerX;
            y2 -= centerY;

            double v = Math.Sqrt(x1 * x1 + y1 * y1);
            double v1 = Math.Sqrt(x2 * x2 + y2 * y2);

            return AngleInRadianBetweenVectors(x1 / v, y1 / v, x2 / v1, y2 / v1);
        }

        #endregion

        #region Intersect

        internal static Rectangle IntersectRectangles(Rectangle rectangle, Rectangle rectangle2)
        {
            // Rectangle.Intersect returns Rectangle.Empty when the two do not overlap.
            return Rectangle.Intersect(rectangle, rectangle2);
        }

        static internal void GetIntersectionBounds(
            int xLeft, int yTop, int width, int height,
            int xLeft2, int yTop2, int width2, int height2,
            out int xLeft3, out int yTop3, out int width3, out int height3)
        {
            // The overlap runs from the larger left edge to the smaller right edge, and likewise
            // vertically. For (0,0,10,10) and (5,5,10,10) this gives (5,5,5,5).
            int xMaxLeft = Math.Max(xLeft, xLeft2);
            int xMinRight = Math.Min(xLeft + width, xLeft2 + width2);
            int yMaxTop = Math.Max(yTop, yTop2);
            int yMinBottom = Math.Min(yTop + height, yTop2 + height2);
            // Rectangles that only touch pass this test and give a zero-width or zero-height
            // result at the shared edge; fully separate ones yield all zeros.
            if (xMinRight >= xMaxLeft && yMinBottom >= yMaxTop)
            {
                xLeft3 = xMaxLeft;
                yTop3 = yMaxTop;
                width3 = xMinRight - xLeft3;
                height3 = yMinBottom - yTop3;
            }
            else
            {
                xLeft3 = 0;
                yTop3 = 0;
                width3 = 0;
                height3 = 0;
            }
        }

        #endregion

        #region Crossing

        /// <summary>
        /// Returns point with coordinates of crossing between line (pt1 - pt2) and 
        /// the perpendicular to this line that goes through point newDest.
        /// </summary>
        internal static PointF GetProjectionPoint(PointF pt1, PointF pt2, PointF newDest)
        {
            double x, y;
            GetLineIntersection(pt1.X, pt1.Y, pt2.X, pt2.Y, newDest.X, newDest.Y, out x, out y);
            return new PointF((float)x, (float)y);
        }

        /// <summary>
        /// Finds the foot of the perpendicular from (newDestX, newDestY) onto the line through pt1
        /// and pt2.
        /// </summary>
        internal static void GetLineIntersection(double pt1x, double pt1y, double pt2x, double pt2y, double newDestX, double newDestY, out double resultX, out double resultY)
        {
            // A vertical line keeps its x and takes the point's y. This branch also catches pt1
            // equal to pt2 and returns (pt1x, newDestY).
            if (pt1x == pt2x)
            {
                resultX = pt1x;
                resultY = newDestY;
                return;
            }

            // A horizontal line keeps its y and takes the point's x; with the vertical case this
            // keeps k1 from being zero or infinite below.
            if (pt1y == pt2y)
            {
                resultX = newDestX;
                resultY = pt1y;
                return;
            }

            // The line is y = k1·x + b1, and the perpendicular through the point has slope −1/k1;
            // equating them gives the resultX formula. For the line through (0,0) and (1,1) and
            // the point (2,0): k1 = 1, b1 = 0, resultX = 1, resultY = 1.
            double k1 = (pt2y - pt1y) / (pt2x - pt1x);
            double b1 = -k1 * pt1x + pt1y;

            resultX = (newDestX / k1 + newDestY - b1) / (k1 + 1 / k1);
            resultY = -1 / k1 * (resultX - newDestX) + newDestY;
        }

        #endregion



        /// <summary>
        /// Tries each edge between consecutive points, in the given order with wrap-around, as the
        /// base of an enclosing rectangle and returns the four corners of the one with the smallest
        /// area. After RemoveRepeatingPoints, input of two or fewer points is returned as it is, so
        /// the result may have fewer than four elements.
        /// </summary>
        internal static PointF[] GetMinAreaRectangle(params PointF[] points)
        {
            points = RemoveRepeatingPoints(points);

            if (points.Length <= 2)
                return points;

            PointF[] result = new PointF[4];
            float minArea = float.MaxValue;
            for (int i = 0; i < points.Length; i++)
            {
                PointF pt1 = points[i];
                PointF pt2 = i < points.Length - 1 ? points[i + 1] : points[0];

                // Replaces pt1 and pt2 with the outermost projections of all points onto this
                // edge's line, so the base spans every point along that direction.
                calcDirectionExtremePoints(pt1, pt2, points, out pt1, out pt2);
                PointF resPtCenter = PointF.Empty;

                // The rectangle's height is the largest distance of any point from the base line,
                // and resPtCenter remembers that point.
                float maxDist = 0;
                for (int j = 0; j < points.Length; j++)
                {
                    PointF pt = GetProjectionPoint(pt1, pt2, points[j]);
                    float dist = Distance(points[j], pt);

                    if (dist > maxDist)
                    {
                        resPtCenter = points[j];
                        maxDist = dist;
                    }
                }

                // The area is height times base length; because the test is strictly less-than,
                // the first edge reaching the minimum wins.
                float res = maxDist * Distance(pt1, pt2);
                if (res < minArea)
                {
                    result[0] = pt1;
                    result[1] = pt2;
                    minArea = res;

                    // A point one unit from resPtCenter in the base direction defines a line
                    // through the farthest point, parallel to the base. Projecting pt2 and pt1
                    // onto it gives the far corners, so result runs pt1, pt2, far pt2, far pt1
                    // around the rectangle.
                    PointF pt22 = MoveTowardsByDistance(resPtCenter, pt1, pt2, 1);

                    result[2] = GetProjectionPoint(resPtCenter, pt22, pt2);
                    result[3] = GetProjectionPoint(resPtCenter, pt22, pt1);
                }
            }

            return result;
        }

        /// <summary>
        /// Projects every point onto the line through pt1 and pt2 and keeps the projection with the
        /// smallest PointFDistanceL2(pt1, pt2, pt1, projection) in output1 and the largest in
        /// output2. pt1 and pt2 are value copies, so the caller may pass its own variables as the
        /// out arguments.
        /// </summary>
        private static void calcDirectionExtremePoints(PointF pt1, PointF pt2, PointF[] points, out PointF output1, out PointF output2)
        {
            // The first point seeds both extremes, so a single point gives the same projection in
            // both outputs.
            output1 = GetProjectionPoint(pt1, pt2, points[0]);
            float resMinPt = PointFDistanceL2(pt1, pt2, pt1, output1);
            output2 = output1;
            float resMaxPt = resMinPt;

            for (int i = 1; i < points.Length; i++)
            {
                PointF pt = GetProjectionPoint(pt1, pt2, points[i]);
                float res = PointFDistanceL2(pt1, pt2, pt1, pt);

                if (res < resMinPt)
                {
                    resMinPt = res;
                    output1 = pt;
                }

                if (res > resMaxPt)
                {
                    resMaxPt = res;
                    output2 = pt;
                }
            }
        }

        #region Triangle and quadrangle square

        /// <summary>
        /// Uses Heron's formula on the three side lengths; for sides 3, 4 and 5 the semi-perimeter
        /// is 6 and the area is sqrt(6·3·2·1) = 6.
        /// </summary>
        internal static double GetTriangleArea(PointF pt1, PointF pt2, PointF pt3)
        {
            double a = Distance(pt1, pt2);
            double b = Distance(pt2, pt3);
            double c = Distance(pt3, pt1);
            double p = (a + b + c) / 2;

            return Math.Sqrt(p * (p - a) * (p - b) * (p - c));
        }

        internal static double GetQuadrilateralArea(PointF pt1, PointF pt2, PointF pt3, PointF pt4)
        {
            // Splits the quadrilateral along the diagonal pt1–pt3 and adds the two triangle areas,
            // which Heron's formula gives without sign.
            return GetTriangleArea(pt1, pt2, pt3) + GetTriangleArea(pt1, pt3, pt4);
        }

        internal static PointF GetAveragePoint(PointF pt1, PointF pt2, PointF pt3, PointF pt4)
        {
            return new PointF((pt1.X + pt2.X + pt3.X + pt4.X) / 4, (pt1.Y + pt2.Y + pt3.Y + pt4.Y) / 4);
        }

        #endregion

        internal static PointF GetRectangleCenter(RectangleF rect)
        {
            return new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
        }





        #region PrepareMatrix

        /// <summary>
        /// Builds a matrix that maps sourceRect onto targetRect. The scale is the ratio of target
        /// size to source size, and the offset is the gap between the target's corner and where the
        /// scale alone places the source's corner. For example, (0,0,100,50) onto (10,20,200,100)
        /// scales by 2 in both axes and offsets by (10, 20).
        /// </summary>
        internal static AffineMatrix CreateRectangleMapping(RectangleF sourceRect, RectangleF targetRect)
        {
            var matrix = new AffineMatrix();
            matrix.Scale(targetRect.Width / sourceRect.Width, targetRect.Height / sourceRect.Height);

            PointF newSourceFinishPoint = PointFAffineTransform.TransformPoint(matrix, new PointF(sourceRect.X, sourceRect.Y));
            matrix.Translate(targetRect.X - newSourceFinishPoint.X, targetRect.Y - newSourceFinishPoint.Y);

            return matrix;
        }

        #endregion

        #region Scale

        /// <summary>
        /// Returns size <value>input</value> of rectangle, rotated by <value>angle</value>.
        /// </summary>
        /// <param name="width">Input width.</param>
        /// <param name="height">Input height.</param>
        /// <param name="angle">Rotation angle.</param>
        /// <returns>Output size.</returns>
        internal static SizeF GetRotatedSizeFromAngle(float width, float height, float angle)
        {
            // Solves for the size of a rectangle whose bounding box after rotation by angle is
            // width by height: from W = w·cos + h·sin and H = w·sin + h·cos follows w = (W·cos −
            // H·sin)/cos 2a. For example, 18.66 by 22.32 at 30 degrees gives back about 10 by 20.
            // The % operator keeps the sign, so negative angles stay negative.
            angle = angle % 180;
            // Above 90 degrees width and height swap roles and the angle drops by 90, which keeps
            // the formulas within 0..90.
            if (angle > 90)
            {
                angle -= 90;
                float temp = width;
                width = height;
                height = temp;
            }
            // At 45 degrees cos 2a is zero and the formulas divide by it, so angles within 0.01 of
            // 45 are pushed to 44.99 or 45.01.
            if (Math.Abs(angle - 45) < 0.01f)
                if (angle > 45)
                    angle = 45.01f;
                else
                    angle = 44.99f;
            double radians = ToRadian(angle);
            double x = (width * Math.Cos(radians) - height * Math.Sin(radians)) / Math.Cos(2 * radians);
            double y = (height * Math.Cos(radians) - width * Math.Sin(radians)) / Math.Cos(2 * radians);
            // A non-positive solution means no rectangle fits those bounds at that angle, and
            // SizeF.Empty reports it.
            if (x <= 0 || y <= 0) return SizeF.Empty;

            return new SizeF((float)x, (float)y);
        }

        /// <summary>
        /// Get Euclidean distance between sizes.
        /// </summary>
        /// <param name="s1">First size.</param>
        /// <param name="s2">Second size.</param>
        /// <returns>Euclidean distance between sizes.</returns>
        internal static float GetSizeDistance(SizeF s1, SizeF s2)
        {
            float dx = s1.Width - s2.Width;
            float dy = s1.Height - s2.Height;
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }

        internal static RectangleF ScaleRectangleAroundCenter(RectangleF rect, float scaleX,
            float scaleY)
        {
            // Keeps the center fixed, because the origin moves by half of the size change. For
            // example, (0,0,10,10) scaled by 2 becomes (−5,−5,20,20), and factors below 1 shrink
            // toward the center.
            float width = rect.Width * scaleX;
            float height = rect.Height * scaleY;
            rect.X = rect.X + (rect.Width - width) / 2;
            rect.Y = rect.Y + (rect.Height - height) / 2;
            rect.Width = width;
            rect.Height = height;
            return rect;
        }

        internal static RectangleF ConvertRectangleTo96Dpi(RectangleF rect, Resolution resolution)
        {
            // Position and size are multiplied by 96 divided by the resolution of the same axis,
            // which expresses the rectangle at 96 DPI.
            float scaleX = 96 / resolution.Horizontal;
            float scaleY = 96 / resolution.Vertical;

            return new RectangleF
            (
                rect.X * scaleX,
                rect.Y * scaleY,
                rect.Width * scaleX,
                rect.Height * scaleY
            );
        }

        #endregion

        internal static int CompareWithTolerance(
            float param1,
            float param2
            )
        {
            // Values within 0.0001 of each other compare as 0; otherwise −1 means param1 is
            // smaller and 1 means it is larger. For example, 1.0 and 1.00005 compare as equal.
            if ((float)(param2 - param1) > 0.0001f)
            {
                return -1;
            }
            else
            {
                if ((float)(param1 - param2) > 0.0001f)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }

        internal static bool AreEqualPoints(
            PointF point1,
            PointF point2
            )
        {
            // Each coordinate is compared separately with CompareWithTolerance, so the points may
            // differ by up to 0.0001 on each axis.
            if ((GeometryUtils.CompareWithTolerance(point1.X, point2.X) == 0) &&
                (GeometryUtils.CompareWithTolerance(point1.Y, point2.Y) == 0))
            {
                return true;
            }
            return false;
        }

        internal static bool ArePointsClose(
            PointF point1,
            PointF point2,
            float error
            )
        {
            // The test is per axis, giving a square neighborhood, and strict, so an error of 0 or
            // less never reports points as close.
            float dX = Math.Abs(point1.X - point2.X);
            float dY = Math.Abs(point1.Y - point2.Y);
            if ((dX < error) && (dY < error))
            {
                return true;
            }
            return false;
        }

        internal static double GetMaximum(double val1, double val2)
        {
            // When the values are equal, val2 is returned.
            if (val1 > val2)
            {
                return val1;
            }
            return val2;
        }

        internal static float GetMaximumSingle(float val1, float val2)
        {
            if (val1 > val2)
            {
                return val1;
            }
            return val2;
        }

        /// <summary>
        /// Values inside 0..255 are truncated toward zero, so 12.9 becomes 12.
        /// </summary>
        internal static byte ClampDoubleToByte(double value)
        {
            if (value > 255)
            {
                return 255;
            }
            else if (value < 0)
            {
                return 0;
            }
            else
            {
                return (byte)value;
            }
        }

        internal static PointF[] GetRectangleCornerPoints(
            RectangleF rectangle
            )
        {
            // The corner order is top-left, bottom-left, bottom-right, top-right, unlike
            // GetRotatedCornersAround.
            PointF[] points = new PointF[4];
            points[0] = new PointF(rectangle.X, rectangle.Y);
            points[1] = new PointF(rectangle.X, rectangle.Y + rectangle.Height);
            points[2] = new PointF(rectangle.X + rectangle.Width, rectangle.Y + rectangle.Height);
            points[3] = new PointF(rectangle.X + rectangle.Width, rectangle.Y);
            return points;
        }

        internal static Matrix ToGdiMatrix(
            AffineMatrix affineMatrix
            )
        {
            // Copies the six affine elements into a new GDI+ Matrix, narrowing each to float; the
            // caller owns the returned Matrix and disposes it.
            Matrix matrix = new Matrix(
                (float)affineMatrix.M11,
                (float)affineMatrix.M12,
                (float)affineMatrix.M21,
                (float)affineMatrix.M22,
                (float)affineMatrix.OffsetX,
                (float)affineMatrix.OffsetY
                );
            return matrix;
        }

        internal static bool AreTranslatedPointSets(
            PointF[] points1,
            PointF[] points2,
            float errorTolerance
            )
        {
            PointF offset;
            // Discards the offset found by TryGetTranslation and keeps only whether one exists.
            return TryGetTranslation(points1, points2, errorTolerance, out offset);
        }

        internal static bool TryGetTranslation(
            PointF[] points1,
            PointF[] points2,
            float errorTolerance,
            out PointF offset
            )
        {
            // Succeeds when every pair points1[i], points2[i] differs by the first pair's offset
            // within errorTolerance on each axis. Null arrays, unequal lengths or empty arrays
            // fail and leave offset at (0, 0). For example, (0,0),(1,1) against (5,5),(6,6.05)
            // with tolerance 0.1 gives offset (5, 5).
            offset = new PointF();

            if ((points1 == null) || (points2 == null))
                return false;
            if (points1.Length != points2.Length)
                return false;
            if (points1.Length == 0)
                return false;

            // calculate offset between x and y coordinate
            float offsetX = points2[0].X - points1[0].X;
            float offsetY = points2[0].Y - points1[0].Y;

            // for each point
            for (int i = 1; i < points1.Length; i++)
            {
                PointF p1 = points1[i];
                PointF p2 = points2[i];

                // Each pair is compared with the first pair's offset, not with its neighbor, so
                // small deviations cannot accumulate along the array.
                float diffX = p2.X - p1.X;
                float diffY = p2.Y - p1.Y;

                // if the points are not equal by x-coordinate
                if (Math.Abs(offsetX - diffX) > errorTolerance)
                    return false;
                // if the points are not equal by y-coordinate
                if (Math.Abs(offsetY - diffY) > errorTolerance)
                    return false;
            }

            // offset is set only after all pairs pass, so a failed call leaves it at (0, 0).
            offset.X = offsetX;
            offset.Y = offsetY;
            return true;
        }

        /// <summary>
        /// Gets the center of the rectangle side that is nearest to the specified point.
        /// </summary>
        /// <param name="rect">Rectangle.</param>
        /// <param name="point">Point.</param>
        /// <returns>Center of the nearest rectangle side.</returns>
        internal static PointF GetNearestEdgePoint(RectangleF rect, PointF point)
        {
            // Min and max normalize rectangles with negative width or height before the regions
            // are tested.
            float left = Math.Min(rect.Left, rect.Right);
            float right = Math.Max(rect.Left, rect.Right);
            float top = Math.Min(rect.Top, rect.Bottom);
            float bottom = Math.Max(rect.Top, rect.Bottom);
            float x = point.X;
            float y = point.Y;

            PointF leftCenter = new PointF(left, (top + bottom) / 2);
            PointF rightCenter = new PointF(right, (top + bottom) / 2);
            PointF topCenter = new PointF((left + right) / 2, top);
            PointF bottomCenter = new PointF((left + right) / 2, bottom);

            // Left of the rectangle, within its vertical span, the left side is nearest; beyond a
            // corner the closer of the two adjacent side centers wins, and a tie goes to the top
            // or bottom center.
            if (x <= left)
            {
                if (y >= top && y <= bottom)
                    return leftCenter;

                if (y < top)
                {
                    if (Distance(point, leftCenter) < Distance(point, topCenter))
                        return leftCenter;
                    return topCenter;
                }

                if (Distance(point, leftCenter) < Distance(point, bottomCenter))
                    return leftCenter;
                return bottomCenter;
            }

            // The same rule, mirrored, for points right of the rectangle.
            if (x >= right)
            {
                if (y >= top && y <= bottom)
                    return rightCenter;

                if (y < top)
                {
                    if (Distance(point, rightCenter) < Distance(point, topCenter))
                        return rightCenter;
                    return topCenter;
                }

                if (Distance(point, rightCenter) < Distance(point, bottomCenter))
                    return rightCenter;
                return bottomCenter;
            }

            // Points strictly between left and right that lie above or below pick the top or
            // bottom center.
            if (y <= top)
                return topCenter;

            if (y >= bottom)
                return bottomCenter;

            // An inside point picks the side center nearest to it, checked in the order left,
            // right, top, bottom; an earlier side is kept on ties.
            PointF nearestPoint = leftCenter;
            float minDistance = Distance(point, leftCenter);
            PointF[] sideCenters = new PointF[] { rightCenter, topCenter, bottomCenter };
            foreach (PointF sideCenter in sideCenters)
            {
                float distance = Distance(point, sideCenter);
                if (distance < minDistance)
                {
                    minDistance = distance;
                    nearestPoint = sideCenter;
                }
            }
            return nearestPoint;
        }

        /// <summary>
        /// Inflates the rectangle uniformly so that its border passes through the specified point.
        /// </summary>
        internal static RectangleF InflateToIncludePoint(RectangleF rect, PointF point)
        {
            // The signed distance grows or shrinks every side by the same amount. For (0,0,10,10)
            // and the point (13,12) the amount is 3, giving (−3,−3,16,16) with its right edge at
            // 13; for the inside point (2,5) it is −2, giving (2,2,6,6) with its left edge at 2.
            float amount = GetSignedOutsideDistance(rect, point);
            return RectangleF.Inflate(rect, amount, amount);
        }

        /// <summary>
        /// Gets the distance from the rectangle to the point outside the rectangle,
        /// or the negative distance to the nearest side if the point is inside the rectangle.
        /// </summary>
        private static float GetSignedOutsideDistance(RectangleF rect, PointF point)
        {
            float left = Math.Min(rect.Left, rect.Right);
            float right = Math.Max(rect.Left, rect.Right);
            float top = Math.Min(rect.Top, rect.Bottom);
            float bottom = Math.Max(rect.Top, rect.Bottom);
            float x = point.X;
            float y = point.Y;

            // Left of the rectangle the result is the horizontal gap, or beyond a corner the
            // larger of the two axis gaps, which is the amount that puts the point on a border
            // after uniform inflation.
            if (x <= left)
            {
                if (y >= top && y <= bottom)
                    return left - x;
                if (y < top)
                    return Math.Max(left - x, top - y);
                return Math.Max(left - x, y - bottom);
            }

            if (x >= right)
            {
                if (y >= top && y <= bottom)
                    return x - right;
                if (y < top)
                    return Math.Max(x - right, top - y);
                return Math.Max(x - right, y - bottom);
            }

            // Between left and right, the distance is the vertical gap alone.
            if (y <= top)
                return top - y;

            if (y >= bottom)
                return y - bottom;

            // Inside, the result is minus the distance to the closest side, so inflating by it
            // moves that side onto the point.
            return -Math.Min(Math.Min(right - x, x - left), Math.Min(bottom - y, y - top));
        }


        internal static byte ClampIntToByte(int value)
        {
            // The bounds here are inclusive, unlike ClampDoubleToByte, but the results agree
            // because 0 and 255 map to themselves either way.
            if (value >= 255)
            {
                return 255;
            }
            else if (value <= 0)
            {
                return 0;
            }
            else
            {
                return (byte)value;
            }
        }

        /// <summary>
        /// Gets the rectangle consisting of parts of given rectangle <value>srcRect</value>,
        /// which are not included in <value>intRect</value> subrectangle.
        /// NOTE. <value>intRect</value> SHOULD be included in <value>srcRect</value>.
        /// </summary>
        /// <param name="srcRect">Source rectangle.</param>
        /// <param name="intRect">Subrectangle.</param>
        /// <returns>Rectangle consisting of parts of given rectangle,
        /// which are not included in another rectangle.</returns>
        internal static RectangleF[] GetRectanglesOutsideIntersection(RectangleF srcRect, RectangleF intRect)
        {
            List<RectangleF> rectList = new List<RectangleF>();

            // intRect is first clipped to srcRect, so the parts of intRect outside srcRect are
            // ignored.
            intRect = RectangleF.Intersect(srcRect, intRect);

            float dX = srcRect.X;
            float dY = srcRect.Y;

            // Working relative to srcRect's origin turns each strip test into a comparison with 0
            // or with the source width and height; the strips are shifted back at the end.
            srcRect.Offset(-dX, -dY);
            intRect.Offset(-dX, -dY);

            // Left and right strips span the full height and top and bottom strips the full width,
            // so the corners of srcRect appear in two strips. For srcRect (10,10,100,100) and
            // intRect (30,30,20,20) the strips are left (10,10,20,100), right (50,10,60,100), top
            // (10,10,100,20) and bottom (10,50,100,60).
            if(intRect.X>0)
                rectList.Add(new RectangleF(0, 0, intRect.X, srcRect.Height));

            if(intRect.X+intRect.Width<srcRect.Width)
                rectList.Add(new RectangleF(intRect.X + intRect.Width, 0, srcRect.Width - (intRect.X + intRect.Width), srcRect.Height));

            if (intRect.Y > 0)
                rectList.Add(new RectangleF(0, 0, srcRect.Width, intRect.Y));

            if (intRect.Y + intRect.Height < srcRect.Height)
                rectList.Add(new RectangleF(0, intRect.Y + intRect.Height, srcRect.Width, srcRect.Height - (intRect.Y + intRect.Height)));
            
            for(int i=0; i<rectList.Count; i++)
            {
                // RectangleF is a struct, so each shifted copy is written back into the list.
                RectangleF rect = rectList[i];
                rect.Offset(dX, dY);
                rectList[i] = rect;
            }
            
            return rectList.ToArray();            
        }

        /// <summary>
        /// Gets the padding value that is common for all sides.
        /// </summary>
        internal static float GetUniformPadding(PaddingF padding)
        {
            // A non-negative All is returned as it is; otherwise the four sides are averaged, so
            // Left 2, Right 4, Top 6 and Bottom 8 give 5.
            if (padding.All >= 0)
                return padding.All;

            return (padding.Left + padding.Right + padding.Top + padding.Bottom) / 4;
        }


        #endregion

        #endregion

        #region Fields

        /// <summary>
        /// Unit vector at 45 degrees from the x-axis, about (0.7071, 0.7071); it depends only on a
        /// constant, so placing it after the methods does not affect its initialization.
        /// </summary>
        internal static readonly PointF UnitDiagonal = 
            new PointF(
        (float)(Math.Cos(45.0 * GeometryUtils.RadiansPerDegree)),
        (float)(Math.Sin(45.0 * GeometryUtils.RadiansPerDegree))
        );

        #endregion

    }
}
