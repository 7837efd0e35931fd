namespace ColorConversion
{
    /// <summary>
    /// Statistics of a histogram.
    /// </summary>
    internal static class Placeholder
    {
        /// <summary>
        /// Returns the median level of a histogram: the first level at which the count of pixels
        /// up to it reaches half of all pixels.
        /// </summary>
        internal static int GetLocationPercentile(int[] histogram, int numberOfPixels)
        {
            long half = (numberOfPixels + 1) / 2;
            long sum = 0;
            for (int level = 0; level < histogram.Length; level++)
            {
                sum += histogram[level];
                if (sum >= half)
                    return level;
            }
            return histogram.Length - 1;
        }
    }
}
