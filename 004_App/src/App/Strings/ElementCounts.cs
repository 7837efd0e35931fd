/*
 * Plain holder for segment widths plus a start and end index.
 */
namespace App.Strings
{
    internal class ElementCounts
    {
        internal int[] segmentWidths;
        internal int startIndex;
        internal int endIndex;
    }
}
