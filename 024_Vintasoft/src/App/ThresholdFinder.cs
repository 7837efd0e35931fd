/*
 * Finds gray-level cut points from counts: BuildHistogram turns a slice of positive integer values
 * into a histogram and sample count, OtsuThreshold splits such a histogram where between-class
 * variance peaks, and ComputeInputRange trims a 256-entry level table into InputMin and InputMax
 * on a ChannelRemapSettings.
 */
using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageProcessing.Color;

namespace App
{
    internal class ThresholdFinder
    {
        /// <summary>
        /// Отримайте поріг, ґрунтуючись на гістограмі.
        /// </summary>
        internal static int OtsuThreshold(int[] histogram, int totalCount)
        {
            int length = histogram.Length;

            double weightedSum = 0;
            for (int i = 0; i < length; i++)
            {
                // Each level is weighted as i + 1; the same offset also enters cumulativeSum, so
                // it cancels in the numerator and does not move the threshold.
                weightedSum += (i + 1) * (double)histogram[i];
            }
            double mean = weightedSum / totalCount;

            double cumulativeCount = 0;
            double cumulativeSum = 0;
            double numerator = 0;
            double denominator = 0;
            double variance = 0;
            double maxVariance = 0;
            int threshold = 0;
            for (int i = 0; i < length; i++)
            {
                cumulativeCount += histogram[i];
                if (cumulativeCount != 0)
                {
                    // Once every sample lies at or below the cut, the denominator would be zero,
                    // so the scan stops.
                    if (cumulativeCount == totalCount)
                        break;

                    cumulativeSum += (i + 1) * (double)histogram[i];
                    numerator = mean * cumulativeCount - cumulativeSum;
                    denominator = cumulativeCount * (totalCount - cumulativeCount);
                    // Between-class variance up to a constant factor; e.g. histogram {2,0,2} gives
                    // mean 2 and, at i = 0, numerator 2, denominator 4, variance 1, so 0 is
                    // returned.
                    variance = numerator * numerator / denominator;

                    if (variance > maxVariance)
                    {
                        maxVariance = variance;
                        threshold = i;
                    }
                }
            }

            return threshold;
        }

        /// <summary>
        /// Отримайте гістограму.
        /// </summary>
        internal static int[] BuildHistogram(int[] values, int startIndex, int endIndex, out int count)
        {
            int max = 0;
            for (int i = startIndex; i < endIndex; i++)
                if (max < values[i])
                    max = values[i];

            int[] hist = new int[max + 1];
            count = 0;
            for (int i = startIndex; i < endIndex; i++)
            {
                // Zero and negative values are skipped, so bin 0 stays empty and count covers only
                // positive values; an empty range gives a one-bin histogram and count 0.
                if (values[i] > 0)
                {
                    hist[values[i]]++;
                    count++;
                }
            }
            return hist;
        }

        internal static void ComputeInputRange(double[] levels, double lowLimit, double highLimit, ChannelRemapSettings settings)
        {
            int inputMin = 0;
            // inputMin ends as the last index of the leading run of levels below lowLimit, or 0 if
            // there is none.
            for (int i = 0; i < 256; i++)
            {
                if (!(levels[i] < lowLimit))
                    break;
                inputMin = i;
            }
            settings.InputMin = inputMin;

            int inputMax = 255;
            // inputMax ends as the first index of the trailing run below highLimit, or 255 if
            // there is none.
            for (int i = 255; i >= 0; i--)
            {
                if (!(levels[i] < highLimit))
                    break;
                inputMax = i;
            }
            settings.InputMax = inputMax;
        }
    }
}
