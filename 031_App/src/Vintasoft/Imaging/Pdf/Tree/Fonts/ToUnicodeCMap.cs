using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Vintasoft.Imaging.Pdf.Tree.Fonts
{
    /// <summary>
    /// A ToUnicode CMap (ISO 32000-1, 9.10.3): the code space ranges of a font's codes and the Unicode
    /// text of its codes (bfchar and bfrange mappings).
    /// </summary>
    internal sealed partial class ToUnicodeCMap
    {
        #region Fields

        /// <summary>
        /// Codes to Unicode text; a duplicate code in the stream keeps the text read last.
        /// </summary>
        readonly Dictionary<uint, string> _map = new Dictionary<uint, string>();

        /// <summary>
        /// Built on the first TryGetCode call from the map as it is then.
        /// </summary>
        Dictionary<string, uint> _reverse;

        /// <summary>
        /// Each entry is { low, high, code length in bytes }.
        /// </summary>
        readonly List<uint[]> _codeSpaces = new List<uint[]>();

        #endregion

        #region Properties

        /// <summary>
        /// Gets the mappings of codes to Unicode text.
        /// </summary>
        internal Dictionary<uint, string> Map
        {
            get { return _map; }
        }

        /// <summary>
        /// Gets the largest code length (in bytes) of the code space ranges (0 when there are none).
        /// </summary>
        internal int CodeSpaceLength
        {
            // The largest length wins when ranges of different lengths are mixed.
            get
            {
                int result = 0;
                foreach (uint[] range in _codeSpaces)
                    result = Math.Max(result, (int)range[2]);
                return result;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds a code space range (codes of the length in bytes from low to high).
        /// </summary>
        internal void AddCodeSpace(uint low, uint high, int length)
        {
            _codeSpaces.Add(new uint[] { low, high, (uint)length });
        }

        /// <summary>
        /// Returns the Unicode text of a code.
        /// </summary>
        internal bool TryGetUnicode(uint code, out string text)
        {
            return _map.TryGetValue(code, out text);
        }

        /// <summary>
        /// Returns the first code mapped to a Unicode text.
        /// </summary>
        internal bool TryGetCode(string text, out uint code)
        {
            if (_reverse == null)
            {
                Dictionary<string, uint> reverse = new Dictionary<string, uint>();
                foreach (KeyValuePair<uint, string> entry in _map)
                    if (!reverse.ContainsKey(entry.Value) || entry.Key < reverse[entry.Value])
                        reverse[entry.Value] = entry.Key;
                _reverse = reverse;
            }
            return _reverse.TryGetValue(text, out code);
        }

        /// <summary>
        /// Reads a code from string bytes by the code space ranges: the shortest length whose range holds it.
        /// </summary>
        internal int ReadCode(byte[] data, int offset, int defaultLength, out uint code)
        {
            code = 0;
            // The code grows one byte at a time, and the first length whose range of that same
            // length holds the value wins. A 1-byte range therefore takes precedence over a 2-byte
            // range starting with the same byte. At most 4 bytes are read, the width of a uint.
            for (int length = 1; length <= 4 && offset + length <= data.Length; length++)
            {
                code = (code << 8) | data[offset + length - 1];
                foreach (uint[] range in _codeSpaces)
                    if (range[2] == length && code >= range[0] && code <= range[1])
                        return length;
            }
            // No range matched: defaultLength bytes are taken, cut to the bytes left but never
            // fewer than 1, so a caller always advances. For example, defaultLength 2 at the last
            // byte gives 1.
            int n = Math.Max(1, Math.Min(defaultLength, data.Length - offset));
            code = 0;
            for (int i = 0; i < n; i++)
                code = (code << 8) | data[offset + i];
            return n;
        }

        /// <summary>
        /// Parses the data of a ToUnicode CMap stream.
        /// </summary>
        internal static ToUnicodeCMap Parse(byte[] data)
        {
            ToUnicodeCMap result = new ToUnicodeCMap();
            List<string> tokens = Tokenize(data);
            for (int i = 0; i < tokens.Count; i++)
            {
                switch (tokens[i])
                {
                    case "begincodespacerange":
                        // Tokens come in low/high pairs. The byte length comes from the hex digit
                        // count of low, rounded up: "<0000>" is (6 - 2 + 1) / 2 = 2 bytes, and
                        // "<123>" is also 2.
                        for (i++; i + 1 < tokens.Count && tokens[i] != "endcodespacerange"; i += 2)
                            result.AddCodeSpace(HexToCode(tokens[i]), HexToCode(tokens[i + 1]), (tokens[i].Length - 2 + 1) / 2);
                        break;
                    case "beginbfchar":
                        // Tokens come in code/text pairs; a later mapping of the same code
                        // replaces an earlier one.
                        for (i++; i + 1 < tokens.Count && tokens[i] != "endbfchar"; i += 2)
                            result._map[HexToCode(tokens[i])] = HexToText(tokens[i + 1]);
                        break;
                    case "beginbfrange":
                        // Tokens come in triples of low, high, and a text or "[".
                        for (i++; i + 2 < tokens.Count && tokens[i] != "endbfrange"; i += 3)
                        {
                            uint low = HexToCode(tokens[i]);
                            uint high = HexToCode(tokens[i + 1]);
                            if (tokens[i + 2] == "[")
                            {
                                // Array form: each string maps the next code up from low. The
                                // number of strings, not high, sets how many codes are mapped.
                                int j = i + 3;
                                for (uint code = low; j < tokens.Count && tokens[j] != "]"; code++, j++)
                                    result._map[code] = HexToText(tokens[j]);
                                // After continue, i += 3 puts i just past "]" (j - 2 + 3 = j + 1).
                                i = j - 2;
                                continue;
                            }
                            string text = HexToText(tokens[i + 2]);
                            // The code >= low test ends the loop when code++ wraps past
                            // 0xFFFFFFFF.
                            for (uint code = low; code <= high && code >= low; code++)
                            {
                                result._map[code] = text;
                                // the last character counts up with the code
                                if (text.Length > 0)
                                    text = text.Substring(0, text.Length - 1) + (char)(text[text.Length - 1] + 1);
                            }
                        }
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Writes this map as the data of a ToUnicode CMap stream.
        /// </summary>
        internal byte[] ToBytes()
        {
            // At least 1 byte when there are no code space ranges. The single range written covers
            // every code of that length, e.g. <0000> <FFFF> for 2 bytes.
            int length = Math.Max(1, CodeSpaceLength);
            StringBuilder text = new StringBuilder();
            text.Append("/CIDInit /ProcSet findresource begin\n12 dict begin\nbegincmap\n");
            text.Append("/CIDSystemInfo << /Registry (Adobe) /Ordering (UCS) /Supplement 0 >> def\n");
            text.Append("/CMapName /Adobe-Identity-UCS def\n/CMapType 2 def\n");
            text.Append("1 begincodespacerange\n<").Append(new string('0', 2 * length)).Append("> <")
                .Append(new string('F', 2 * length)).Append(">\nendcodespacerange\n");
            List<uint> codes = new List<uint>(_map.Keys);
            codes.Sort();
            // Mappings are written in blocks of at most 100, the limit of a bfchar block.
            for (int start = 0; start < codes.Count; start += 100)
            {
                int count = Math.Min(100, codes.Count - start);
                text.Append(count.ToString(CultureInfo.InvariantCulture)).Append(" beginbfchar\n");
                for (int i = start; i < start + count; i++)
                {
                    // Codes are padded to 2 * length hex digits; a code wider than that is written
                    // with more digits.
                    text.Append('<').Append(codes[i].ToString("X" + (2 * length), CultureInfo.InvariantCulture)).Append("> <");
                    foreach (char c in _map[codes[i]])
                        text.Append(((int)c).ToString("X4", CultureInfo.InvariantCulture));
                    text.Append(">\n");
                }
                text.Append("endbfchar\n");
            }
            text.Append("endcmap\nCMapName currentdict /CMap defineresource pop\nend\nend\n");
            return System.Text.Encoding.ASCII.GetBytes(text.ToString());
        }

        /// <summary>
        /// Splits CMap data into hex strings (with their brackets), brackets of arrays and other words.
        /// </summary>
        static List<string> Tokenize(byte[] data)
        {
            List<string> tokens = new List<string>();
            int i = 0;
            while (i < data.Length)
            {
                char c = (char)data[i];
                if (c == '%')
                {
                    while (i < data.Length && data[i] != '\n' && data[i] != '\r')
                        i++;
                }
                else if (c == '<' && i + 1 < data.Length && data[i + 1] != '<')
                {
                    StringBuilder hex = new StringBuilder("<");
                    // Non-hex characters inside the string are dropped. A string with no '>' ends
                    // at the end of the data.
                    for (i++; i < data.Length && data[i] != '>'; i++)
                        if (Uri.IsHexDigit((char)data[i]))
                            hex.Append((char)data[i]);
                    tokens.Add(hex.Append('>').ToString());
                    i++;
                }
                else if (c == '[' || c == ']')
                {
                    tokens.Add(c.ToString());
                    i++;
                }
                else if (char.IsWhiteSpace(c) || c == '<' || c == '>')
                {
                    i++;
                }
                else
                {
                    int start = i;
                    // A word ends at white space or at any delimiter this tokenizer handles.
                    while (i < data.Length && !char.IsWhiteSpace((char)data[i]) && "<>[]%".IndexOf((char)data[i]) < 0)
                        i++;
                    tokens.Add(System.Text.Encoding.ASCII.GetString(data, start, i - start));
                }
            }
            return tokens;
        }

        static uint HexToCode(string token)
        {
            string hex = token.Trim('<', '>');
            // An empty string gives 0; more than 8 digits are cut to the first 8 to fit a uint.
            return hex.Length == 0 ? 0 : uint.Parse(hex.Length > 8 ? hex.Substring(0, 8) : hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture);
        }

        static string HexToText(string token)
        {
            string hex = token.Trim('<', '>');
            StringBuilder text = new StringBuilder();
            // Every 4 hex digits are one UTF-16 code unit, and 1 to 3 leftover digits are dropped.
            // A string of exactly 2 digits is read as one unit.
            for (int i = 0; i + 4 <= hex.Length; i += 4)
                text.Append((char)int.Parse(hex.Substring(i, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture));
            if (hex.Length == 2)
                text.Append((char)int.Parse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture));
            return text.ToString();
        }

        #endregion
    }
}
