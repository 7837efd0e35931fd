/*
 * Turns a text list such as "1,3,5-7" into a sorted array of distinct integers, checked against an
 * inclusive Min..Max window. The constructor trims stray separators once. Parse splits on commas
 * and expands each "a-b" range, and any malformed piece or out-of-window value makes it throw
 * InvalidOperationException. The static helpers build a parser, set the bounds and parse in one
 * call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace NETCommon
{
    public class RangeParser
    {
        public RangeParser(string input)
        {
            // Stray separators at the ends are dropped, e.g. " ,1-5,- " becomes "1-5"; input must
            // not be null.
            this.input = input.Trim().Trim(',').Trim('-').Trim().Trim(',');
        }

        public RangeParser(): this(string.Empty)
            { }

        /// <summary>
        /// -1 means no upper bound. Min defaults to 1, so 0 is rejected unless Min is lowered.
        /// </summary>
        private int max = -1;
        private int min = 1;

        public int Min {
            get { return min; }
            set {
                if (value < 0 )
                    throw new ArgumentOutOfRangeException("Min");
                if (max != -1 && value > max)
                    throw new ArgumentOutOfRangeException("Min");
                min = value;
            }
        }

        public int Max
        {
            get { return max; }
            set
            {
                // Values of zero or below skip the check, so -1 can restore the unbounded state.
                if (value < min && value > 0)
                    throw new ArgumentOutOfRangeException("Max");

                max = value;
            }
        }

        private string input = string.Empty;


        public int[] Parse()
        {
            if (string.IsNullOrEmpty(input))
                throw new InvalidOperationException();
            // 1,2,3,4,5 | 1-5 | 1,2,3,5-7,8-10
            string[] working = input.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            List<int> fnal = new List<int>();

            for ( int i = 0; i< working.Length; i++)
            {
                string part = working[i].Trim();
                // IsNumeric admits only digits, so a sign makes a part a range candidate: "-3"
                // then splits into one piece and is rejected. A whitespace-only piece trims to "",
                // passes IsNumeric and then fails TryParse.
                if (IsNumeric(part))
                {
                    int res = 0;
                    // TryParse still fails on digit strings too large for int, e.g. "99999999999".
                    if (int.TryParse(part, NumberStyles.Integer, CultureInfo.InvariantCulture, out res))
                    {
                        if (!fnal.Contains(res))
                            fnal.Add(res);
                    }
                    else
                        throw new InvalidOperationException();
                }
                else
                {
                    // RemoveEmptyEntries makes "5--7" read as 5-7, while "1-2-3" gives three
                    // pieces and throws.
                    string[] subsplit = part.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);

                    if (subsplit.Length != 2)
                        throw new InvalidOperationException();

                    string f = subsplit[0].Trim();
                    string l = subsplit[1].Trim();

                    if (!IsNumeric(f) || !IsNumeric(l))
                        throw new InvalidOperationException();

                    int ff = 0;
                    int ll = 0;
                    if (!int.TryParse(f, NumberStyles.Integer, CultureInfo.InvariantCulture, out ff))
                        throw new InvalidOperationException();
                    if (!int.TryParse(l, NumberStyles.Integer, CultureInfo.InvariantCulture, out ll))
                        throw new InvalidOperationException();

                    if (ff > ll)
                        throw new InvalidOperationException();

                    // Range ends are checked before the loop, so a range outside the window is
                    // rejected without being expanded.
                    if (ff < min || (max != -1 && ll > max))
                        throw new InvalidOperationException();

                    // A long counter allows ll to equal int.MaxValue; an int counter would wrap
                    // after its last increment and never exceed ll.
                    for ( long j= ff; j<= ll; j++)
                    {
                        if (!fnal.Contains((int)j))
                            fnal.Add((int)j);
                    }
                }
            }

            // Ranges are bounds-checked before expansion; single numbers are checked here. One value outside
            // Min..Max fails the whole input.
            foreach (int l in fnal)
            {
                if (l < min)
                    throw new InvalidOperationException();
                if (max != -1 && l > max)
                    throw new InvalidOperationException();
            }

            // Sorting after collection gives ascending order whatever the input order, e.g.
            // "5-7,1,6" yields 1,5,6,7.
            fnal.Sort();

            return fnal.ToArray();
        }

        static bool IsNumeric(string input)
        {
            foreach (char c in input)
            {
                if (c < '0' || c > '9')
                    return false;
            }

            return true;
        }
        #region Static Utilities
        public static int[] Parse(string input)
        {
            RangeParser p = new RangeParser(input);
            return p.Parse();
        }
        public static int[] Parse(string input, int min, int max)
        {
            RangeParser p = new RangeParser(input);
            // The fields are set directly, so the Min and Max setter checks do not run; a min
            // above a max other than -1 makes every value fail in Parse.
            p.min = min;
            p.max = max;
            return p.Parse();
        }
        public static Dictionary<int, int> ParseToDict(string input, int min, int max)
        {
            RangeParser p = new RangeParser(input);
            p.min = min;
            p.max = max;
            Dictionary<int, int> dict = new Dictionary<int, int>();
            foreach (int i in p.Parse())
            {
                // Each key maps to itself, giving a set-like lookup of the parsed values.
                dict[i] = i;
            }
            return dict;
        }
        #endregion
    }
}
