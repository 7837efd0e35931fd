/*
 * Code lengths range from 2 to 13 bits, and the end marker is eleven zero bits followed by a one.
 */
namespace ColorConversion
{
    internal static class CodeLimits
    {
        #region Fields

        internal const int MinCodeBits = 2;
        internal const int MaxCodeBits = 13;

        internal const byte CodeShift = 6;
        internal readonly static BitCode EndMarker = new BitCode(12, 1);

        #endregion


    }
}
