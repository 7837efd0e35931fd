namespace Vintasoft.Imaging.Codecs.Jpeg2000.DataEncoding
{
    /// <summary>
    /// Integer helpers of the JPEG 2000 codec.
    /// </summary>
    internal static class MathHelper
    {
        /// <summary>
        /// Returns the integer base-2 logarithm (floor) of a positive value.
        /// </summary>
        internal static int Log2(int value)
        {
            int log = 0;
            while ((value >>= 1) != 0)
                log++;
            return log;
        }
    }
}
