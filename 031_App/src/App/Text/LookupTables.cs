/*
 * Holds shared integer lookup data for text handling as static read-only fields, some as flat
 * arrays and some as dictionaries keyed by an int.
 */
namespace App.Text {
    using System.Collections.Generic;

    internal static partial class LookupTables {
        /// <summary>
        /// Readonly stops only reassignment of the field after type initialization; the array's
        /// elements are not made immutable by it.
        /// </summary>
        public static readonly int[] PrimaryIndices;

        /// <summary>
        /// Indexing a key this dictionary lacks throws KeyNotFoundException, so TryGetValue suits
        /// uncertain keys.
        /// </summary>
        public static readonly Dictionary<int, int[]> GroupsFirst;

        public static readonly Dictionary<int, int[]> GroupsSecond;

        public static readonly Dictionary<int, int[]> GroupsThird;

        public static readonly int[] SectionOneFirst;

        public static readonly int[] SectionOneSecond;

        public static readonly int[] SectionTwoFirst;

        public static readonly int[] SectionTwoSecond;

        public static readonly int[] SectionThree;

        public static readonly int[] SectionFour;

        public static readonly int[] SectionFive;

        public static readonly int[] SectionSix;

        public static readonly int[] SectionSeven;

        public static readonly int[] SectionEight;

        public static readonly int[] SectionNine;

        public static readonly int[] ExtraFirst;

        public static readonly int[] ExtraSecond;
    }
}
