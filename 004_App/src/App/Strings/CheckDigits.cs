/*
 * Holds two static lookups over integer data. One maps a value to a 1-based group number, using a
 * threshold table chosen by a length of 15, 16, 17 or 26. The other scans an array of widths for
 * the first five-entry window whose proportions pass a fixed ratio test. The two methods share no
 * state and can be called in any order.
 */
using System;

namespace App.Strings
{
    internal class CheckDigits
    {
        private const int WindowLength = 5;

        /// <summary>
        /// Walks the thresholds for the given length in ascending order and returns the position of
        /// the first one the value is below. For length 16 and value 500, 500 is not below 161 but
        /// is below 961, so the result is 2. Negative values fall in group 1. A value at or above
        /// the last threshold, or any length other than the four handled, reaches the throw.
        /// </summary>
        private static int GetGroupIndex(int value, int length)
        {
            int symbolLength = length;
            switch (symbolLength)
            {
                case 15:
                {
                    if (value < 0x150)
                    {
                        return 1;
                    }
                    if (value < 1036)
                    {
                        return 2;
                    }
                    if (value < 0x5e4)
                    {
                        return 3;
                    }
                    if (value < 1597)
                    {
                        return 4;
                    }
                    break;
                }
                case 16:
                {
                    if (value < 0xa1)
                    {
                        return 1;
                    }
                    if (value < 0x3c1)
                    {
                        return 2;
                    }
                    if (value < 0x7df)
                    {
                        return 3;
                    }
                    if (value < 2715)
                    {
                        return 4;
                    }
                    if (value < 2841)
                    {
                        return 5;
                    }
                    break;
                }
                case 17:
                {
                    if (value < 0x15c)
                    {
                        return 1;
                    }
                    if (value < 0x56c)
                    {
                        return 2;
                    }
                    if (value < 0xb84)
                    {
                        return 3;
                    }
                    if (value < 0xf94)
                    {
                        return 4;
                    }
                    if (value < 0x1060)
                    {
                        return 5;
                    }
                    break;
                }
                case 26:
                {
                    if (value < 183064)
                    {
                        return 1;
                    }
                    if (value < 820064)
                    {
                        return 2;
                    }
                    if (value < 1000776)
                    {
                        return 3;
                    }
                    if (value < 1491021)
                    {
                        return 4;
                    }
                    if (value < 1979845)
                    {
                        return 5;
                    }
                    if (value < 1996939)
                    {
                        return 6;
                    }
                    if (value < 2013571)
                    {
                        return 7;
                    }
                    break;
                }
            }
            throw new System.ArgumentException();
        }

        /// <summary>
        /// Returns the first start index at which widths[start..start+4] pass the ratio test, or -1
        /// once fewer than five entries remain before end. end must not exceed widths.Length, or
        /// the reads run past the array.
        /// </summary>
        internal static int FindWindowStart(int[] widths, int start, int end)
        {
            while (end - start >= 5)
            {
                int fourth = widths[start + 3];
                int fifth = widths[start + 4];
                int sum = widths[start] + widths[start + 1] + widths[start + 2];
                // The first three widths must total at least 13 and lie between 5 and 8 times the
                // sum of the last two, inclusive. For 5,5,5,1,1 the total 15 falls in 10..16 and
                // the window matches, while 6,6,6,1,1 gives 18 and fails.
                if (sum >= 13 && sum >= (fourth + fifth) * 5 && sum <= (fourth + fifth) * 8)
                {
                    return start;
                }
                // Advancing by two keeps every candidate start at the same parity as the starting
                // index, so windows beginning at odd offsets from it are never tested.
                start += 2;
            }
            return -1;
        }

    }
}
