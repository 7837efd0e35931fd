/*
 * Gives a symbology a fixed column count of 65 through GetColumnCount, which overrides the
 * SymbologyBase member so callers holding the base type get this value. The class also keeps a
 * static read-only jagged array of two-value rows and several private integer constants. None of
 * these depend on instance state, so every instance reports the same values. In the shown rows,
 * the first value of each pair lies between 0 and 9 and the second between 0 and 12. The array
 * reference is readonly, but its inner arrays can still be changed in place by code in this class.
 */
namespace App.Strings
{
    /// <summary>
    /// Holds a fixed table of value pairs and the column count of the symbology.
    /// </summary>
    internal class PairTable : SymbologyBase
    {
        /// <summary>
        /// As a private const, this value is substituted at compile time wherever this class reads
        /// it. It takes no field storage and cannot change at run time, so altering it means
        /// rebuilding this class.
        /// </summary>
        private const int ShiftCommand = 9;

        /// <summary>
        /// Holds zero, which sets it apart from every other constant declared here, since all of
        /// those are positive.
        /// </summary>
        private const int LatchEci = 0;

        /// <summary>
        /// The number of columns.
        /// </summary>
        private const int ColumnCount = 65;

        /// <summary>
        /// EscapeCharacter and LatchByte hold the consecutive values 129 and 130. A comparison
        /// against one of them never matches the other, and both are larger than any value stored
        /// in the pair table.
        /// </summary>
        private const int EscapeCharacter = 129;

        private const int LatchByte = 130;

        /// <summary>
        /// Holds 10, one more than the largest first value of a pair in the table. A zero-based
        /// index that stays below this limit therefore covers 0 through 9.
        /// </summary>
        private const int AlphanumericLimiter = 10;

        /// <summary>
        /// 8191 equals 2 to the 13th power minus one, the largest value that fits in 13 unsigned
        /// bits. As a plain int constant, comparisons against it need no conversion.
        /// </summary>
        private const int NumericLimiter = 8191;

        /// <summary>
        /// The value pairs, indexed by code.
        /// </summary>
        private static readonly int[][] Pairs = new int[][] {
                new int[] {7, 2},
                new int[] {4, 3},
                new int[] {1, 10},
                new int[] {0, 0},
                new int[] {9, 12},
                new int[] {2, 8},
                new int[] {5, 5},
                new int[] {6, 11},
                new int[] {8, 9},
                new int[] {3, 1},
                new int[] {0, 1},
                new int[] {5, 12},
                new int[] {2, 5},
                new int[] {1, 8},
                new int[] {4, 4},
                new int[] {9, 11},
                new int[] {6, 3},
                new int[] {8, 10},
                new int[] {3, 9},
                new int[] {7, 6},
                new int[] {5, 11},
                new int[] {1, 4},
                new int[] {8, 5},
                new int[] {2, 12},
                new int[] {9, 10},
                new int[] {0, 2},
                new int[] {7, 1},
                new int[] {6, 7},
                new int[] {3, 6},
                new int[] {4, 9},
                new int[] {0, 3},
                new int[] {8, 6},
                new int[] {6, 4},
                new int[] {2, 7},
                new int[] {1, 1},
                new int[] {9, 9},
                new int[] {7, 10},
                new int[] {5, 2},
                new int[] {4, 0},
                new int[] {3, 8},
                new int[] {6, 2},
                new int[] {0, 4},
                new int[] {8, 11},
                new int[] {1, 0},
                new int[] {9, 8},
                new int[] {3, 12},
                new int[] {2, 6},
                new int[] {7, 7},
                new int[] {5, 1},
                new int[] {4, 10},
                new int[] {1, 12},
                new int[] {6, 9},
                new int[] {7, 3},
                new int[] {8, 0},
                new int[] {5, 8},
                new int[] {9, 7},
                new int[] {4, 6},
                new int[] {2, 10},
                new int[] {3, 4},
                new int[] {0, 5},
                new int[] {8, 4},
                new int[] {5, 7},
                new int[] {7, 11},
                new int[] {1, 9},
                new int[] {6, 0},
                new int[] {9, 6},
                new int[] {0, 6},
                new int[] {4, 8},
                new int[] {2, 1},
                new int[] {3, 2},
                new int[] {5, 9},
                new int[] {8, 12},
                new int[] {4, 11},
                new int[] {6, 1},
                new int[] {9, 5},
                new int[] {7, 4},
                new int[] {3, 3},
                new int[] {1, 2},
                new int[] {0, 7},
                new int[] {2, 0},
                new int[] {1, 3},
                new int[] {4, 1},
                new int[] {6, 10},
                new int[] {3, 5},
                new int[] {8, 7},
                new int[] {9, 4},
                new int[] {2, 11},
                new int[] {5, 6},
                new int[] {0, 8},
                new int[] {7, 12},
                new int[] {4, 2},
                new int[] {8, 1},
                new int[] {5, 10},
                new int[] {3, 0},
                new int[] {9, 3},
                new int[] {0, 9},
                new int[] {6, 5},
                new int[] {2, 4},
                new int[] {7, 8},
                new int[] {1, 7},
                new int[] {5, 0},
                new int[] {4, 5},
                new int[] {2, 3},
                new int[] {0, 10},
                new int[] {6, 12},
                new int[] {9, 2},
                new int[] {3, 11},
                new int[] {1, 6},
                new int[] {8, 8},
                new int[] {7, 9},
                new int[] {5, 4},
                new int[] {0, 11},
                new int[] {1, 5},
                new int[] {2, 2},
                new int[] {9, 1},
                new int[] {4, 12},
                new int[] {8, 3},
                new int[] {6, 6},
                new int[] {7, 0},
                new int[] {3, 7},
                new int[] {4, 7},
                new int[] {7, 5},
                new int[] {0, 12},
                new int[] {1, 11},
                new int[] {2, 9},
                new int[] {9, 0},
                new int[] {6, 8},
                new int[] {5, 3},
                new int[] {3, 10},
                new int[] {8, 2}
        };

        /// <summary>
        /// Gets the number of columns.
        /// </summary>
        /// <returns>The number of columns.</returns>
        internal override int GetColumnCount()
        {
            // Returns the constant directly, so the result is 65 on every call and for every
            // instance. Nothing here is derived from the pair table or from the other constants,
            // so editing them leaves the column count unchanged.
            return ColumnCount;
        }
    }
}
