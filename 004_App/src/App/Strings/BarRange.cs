/*
 * Describes one bar run found on a scan line: its two end positions, a direction flag, an order
 * number, the owning decoder, the scan line kind and a width in pixels. Contains compares two such
 * runs after putting each one's ends into left-to-right order.
 */
using System.Text;
using Vintasoft.Barcode;
using Vintasoft.Barcode.BarcodeInfo;


namespace App.Strings
{
    internal class BarRange
    {
        internal int StartPosition;
        internal int EndPosition;
        internal bool IsReversed;
        internal int Order;
        internal BarcodeDecoder Decoder;
        internal ScanLineKind Segment;
        internal int ModuleWidth;

        internal BarRange(int point1, int point2, BarcodeDecoder refLine, ScanLineKind bar, bool isBlack, int length)
        {
            StartPosition = point1;
            EndPosition = point2;
            // The width counts both end pixels, so ends 5 and 9 give 5, and equal ends give 1; the
            // order of the two points does not matter.
            ModuleWidth = GeometryHelper.AbsInt(point1 - point2) + 1;
            Order = length;
            Decoder = refLine;
            IsReversed = isBlack;
            Segment = bar;
        }

        /// <summary>
        /// Puts each range into left/right order using IsReversed, then reports whether barInfo2
        /// lies inside barInfo1. Its left end may touch barInfo1's left end, but its right end must
        /// stay strictly before barInfo1's right end. With barInfo1 at 10..20, a range 10..15 is
        /// inside, but 12..20 is not.
        /// </summary>
        internal static bool Contains(BarRange barInfo1, BarRange barInfo2)
        {
            int interval1LeftPoint;
            int interval1RightPoint;
            if (barInfo1.IsReversed)
            {
                interval1LeftPoint = barInfo1.EndPosition;
                interval1RightPoint = barInfo1.StartPosition;
            }
            else
            {
                interval1LeftPoint = barInfo1.StartPosition;
                interval1RightPoint = barInfo1.EndPosition;
            }

            int seqPoint;
            int seqPoint2;
            if (barInfo2.IsReversed)
            {
                seqPoint = barInfo2.EndPosition;
                seqPoint2 = barInfo2.StartPosition;
            }
            else
            {
                seqPoint = barInfo2.StartPosition;
                seqPoint2 = barInfo2.EndPosition;
            }

            return seqPoint >= interval1LeftPoint && seqPoint < interval1RightPoint &&
                   seqPoint2 > interval1LeftPoint && seqPoint2 < interval1RightPoint;
        }
    }
}
