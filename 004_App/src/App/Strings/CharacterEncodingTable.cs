/*
 * Builds two fixed lookup tables from integer keys to the 36 characters 0–9 and A–Z, plus a
 * reverse table from character to key. All three are filled once in the static constructor, before
 * any member of the type is used. The class also reports a fixed column count through its
 * SymbologyBase override.
 */
namespace App.Strings
{
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    internal class CharacterEncodingTable : SymbologyBase
    {
        private const int BarsPerCharacter = 4;
        private const int TableSize = 6;
        private const int CodeLimit = 41;
        /// <summary>
        /// Keyed by the integer patterns listed in the static constructor; each of the 36
        /// characters appears exactly once, so every value is unique.
        /// </summary>
        private static Dictionary<int, char> PatternToCharacter;
        /// <summary>
        /// Filled by SystemHelper.Invert from PatternToCharacter; since no character repeats there,
        /// swapping keys and values leaves one entry per character.
        /// </summary>
        private static Dictionary<char, int> CharacterToPattern;
        /// <summary>
        /// Keys form six blocks of six consecutive numbers (0–5, 10–15, up to 50–55), written as
        /// mixed decimal and hex literals; for example 0x15 is 21, the second key of the block
        /// starting at 20, and maps to '6'.
        /// </summary>
        private static Dictionary<int, char> IndexToCharacter;

        static CharacterEncodingTable()
        {
            // Capacity 37 is one more than the 36 entries added, so filling the dictionary never
            // triggers a resize.
            Dictionary<int, char> dictionary = new Dictionary<int, char>(37);
            dictionary.Add(110011, '0');
            dictionary.Add(110101, '1');
            dictionary.Add(110110, '2');
            dictionary.Add(111001, '3');
            dictionary.Add(111010, '4');
            dictionary.Add(111100, '5');
            dictionary.Add(1010011, '6');
            dictionary.Add(1010101, '7');
            dictionary.Add(1010110, '8');
            dictionary.Add(1011001, '9');
            dictionary.Add(1011010, 'A');
            dictionary.Add(1011100, 'B');
            dictionary.Add(1100011, 'C');
            dictionary.Add(1100101, 'D');
            dictionary.Add(1100110, 'E');
            dictionary.Add(1101001, 'F');
            dictionary.Add(1101010, 'G');
            dictionary.Add(1101100, 'H');
            dictionary.Add(10010011, 'I');
            dictionary.Add(10010101, 'J');
            dictionary.Add(10010110, 'K');
            dictionary.Add(10011001, 'L');
            dictionary.Add(10011010, 'M');
            dictionary.Add(10011100, 'N');
            dictionary.Add(10100011, 'O');
            dictionary.Add(10100101, 'P');
            dictionary.Add(10100110, 'Q');
            dictionary.Add(10101001, 'R');
            dictionary.Add(10101010, 'S');
            dictionary.Add(10101100, 'T');
            dictionary.Add(11000011, 'U');
            dictionary.Add(11000101, 'V');
            dictionary.Add(11000110, 'W');
            dictionary.Add(11001001, 'X');
            dictionary.Add(11001010, 'Y');
            dictionary.Add(11001100, 'Z');
            PatternToCharacter = dictionary;
            // Must come after PatternToCharacter is assigned, because the inversion reads that
            // table.
            CharacterToPattern = SystemHelper.Invert<int, char>(PatternToCharacter);
            Dictionary<int, char> dictionary2 = new Dictionary<int, char>(37);
            dictionary2.Add(0, 'Z');
            dictionary2.Add(1, 'U');
            dictionary2.Add(2, 'V');
            dictionary2.Add(3, 'W');
            dictionary2.Add(4, 'X');
            dictionary2.Add(5, 'Y');
            // Each block's first key holds the last character of a run of six, while the other
            // five keys hold the run's first five; here 10 maps to '5' and 11–15 map to '0'–'4'.
            dictionary2.Add(10, '5');
            dictionary2.Add(11, '0');
            dictionary2.Add(12, '1');
            dictionary2.Add(13, '2');
            dictionary2.Add(14, '3');
            dictionary2.Add(15, '4');
            dictionary2.Add(20, 'B');
            dictionary2.Add(0x15, '6');
            dictionary2.Add(0x16, '7');
            dictionary2.Add(0x17, '8');
            dictionary2.Add(0x18, '9');
            dictionary2.Add(0x19, 'A');
            dictionary2.Add(30, 'H');
            dictionary2.Add(0x1f, 'C');
            dictionary2.Add(0x20, 'D');
            dictionary2.Add(0x21, 'E');
            dictionary2.Add(0x22, 'F');
            dictionary2.Add(0x23, 'G');
            dictionary2.Add(40, 'N');
            dictionary2.Add(0x29, 'I');
            dictionary2.Add(0x2a, 'J');
            dictionary2.Add(0x2b, 'K');
            dictionary2.Add(0x2c, 'L');
            dictionary2.Add(0x2d, 'M');
            dictionary2.Add(50, 'T');
            dictionary2.Add(0x33, 'O');
            dictionary2.Add(0x34, 'P');
            dictionary2.Add(0x35, 'Q');
            dictionary2.Add(0x36, 'R');
            dictionary2.Add(0x37, 'S');
            IndexToCharacter = dictionary2;
        }

        [SpecialName]
        internal override int GetColumnCount()
        {
            // Always returns 166, written as 0xa6; it does not depend on the tables above.
            return 0xa6;
        }
    }
}
