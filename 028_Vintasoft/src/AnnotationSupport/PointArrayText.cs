using System;
using System.Text;
using System.Drawing;
using System.Globalization;

namespace AnnotationSupport
{
    /// <summary>
    /// Converts arrays of points to strings and back.
    /// </summary>
    internal static class PointArrayText
    {
        /// <summary>
        /// Converts array of <see cref="PointF"/> structures to <see cref="string"/>.
        /// </summary>
        /// <param name="arrOfPoints">
        /// Array of <see cref="PointF"/> structures.
        /// </param>
        /// <returns>
        /// Array of <see cref="PointF"/> structures represented by string.
        /// </returns>
        internal static string FormatPoints(PointF[] arrOfPoints)
        {
            // Output is "x;y;x;y..." in invariant culture with no trailing semicolon; an empty
            // array gives an empty string.
            StringBuilder sb = new StringBuilder();
            int arrOfPointsLength = arrOfPoints.Length;
            int lastIndex = arrOfPointsLength - 1;
            if (arrOfPointsLength > 0)
            {
                for (int i = 0; i < lastIndex; i++)
                {
                    sb.Append(arrOfPoints[i].X.ToString(CultureInfo.InvariantCulture) +
                        StringTable.Semicolon() +
                        arrOfPoints[i].Y.ToString(CultureInfo.InvariantCulture) +
                        StringTable.Semicolon());
                }
                sb.Append(arrOfPoints[lastIndex].X.ToString(CultureInfo.InvariantCulture) +
                        StringTable.Semicolon() +
                        arrOfPoints[lastIndex].Y.ToString(CultureInfo.InvariantCulture));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Converts <see cref="string"/> to array of <see cref="PointF"/> structures.
        /// </summary>
        /// <param name="pointString">
        /// Array of <see cref="PointF"/> structures represented by string.
        /// </param>
        /// <returns>
        /// Array of <see cref="PointF"/> structures.
        /// </returns>
        internal static PointF[] ParsePoints(string pointString)
        {
            // Expects the format produced by FormatPoints. An odd trailing value is ignored
            // because of the division by 2, and an empty string yields an empty array.
            string[] strPoint = pointString.Split(new char[] { ';' });
            PointF[] arrPoint = new PointF[strPoint.Length / 2];

            for (int i = 0; i < arrPoint.Length * 2; i += 2)
            {
                arrPoint[i / 2] = new PointF(float.Parse(strPoint[i], CultureInfo.InvariantCulture), float.Parse(strPoint[i + 1], CultureInfo.InvariantCulture));
            }

            return arrPoint;
        }
    }
}
