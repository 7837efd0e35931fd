using System.Collections.Generic;

namespace Vintasoft.Imaging.Pdf.Tree.Fonts
{
    /// <summary>
    /// The Unicode text of the codes of a simple font's encoding (ISO 32000-1, 9.6.6 and Annex D):
    /// a base encoding (WinAnsiEncoding, StandardEncoding, MacRomanEncoding) changed by a Differences array.
    /// </summary>
    internal sealed class SimpleFontEncoding
    {
        /// <summary>
        /// The characters of the codes 128 to 159 of WinAnsiEncoding (0 where the code has none).
        /// </summary>
        static readonly char[] WinAnsiHigh = new char[]
        {
            '\u20AC', '\0', '\u201A', '\u0192', '\u201E', '\u2026', '\u2020', '\u2021',
            '\u02C6', '\u2030', '\u0160', '\u2039', '\u0152', '\0', '\u017D', '\0',
            '\0', '\u2018', '\u2019', '\u201C', '\u201D', '\u2022', '\u2013', '\u2014',
            '\u02DC', '\u2122', '\u0161', '\u203A', '\u0153', '\0', '\u017E', '\u0178',
        };

        readonly string[] _codeToUnicode = new string[256];

        readonly Dictionary<string, uint> _unicodeToCode = new Dictionary<string, uint>();

        /// <summary>
        /// Initializes the encoding of a base encoding name (null: the font's built-in encoding, taken as WinAnsi
        /// for text fonts and as the codes themselves for symbolic fonts) and the Differences array.
        /// </summary>
        internal SimpleFontEncoding(string baseEncoding, bool symbolic, BasicTypes.PdfArray differences)
        {
            for (uint code = 0; code < 256; code++)
                _codeToUnicode[code] = GetBaseUnicode(baseEncoding, symbolic, code);
            if (differences != null)
            {
                uint code = 0;
                for (int i = 0; i < differences.Count; i++)
                {
                    BasicTypes.PdfNumber number = differences.Get(i) as BasicTypes.PdfNumber;
                    if (number != null)
                    {
                        code = (uint)number.ValueAsInt;
                        continue;
                    }
                    string name = differences.GetName(i);
                    if (code < 256 && name != null)
                    {
                        string text = GlyphNameToUnicode(name);
                        if (text != null)
                            _codeToUnicode[code] = text;
                    }
                    code++;
                }
            }
            for (uint code = 255; code >= 32 && code <= 255; code--)
                if (_codeToUnicode[code].Length > 0)
                    _unicodeToCode[_codeToUnicode[code]] = code;
        }

        /// <summary>
        /// Returns the Unicode text of a code.
        /// </summary>
        internal string GetUnicode(uint code)
        {
            return code < 256 ? _codeToUnicode[code] : string.Empty;
        }

        /// <summary>
        /// Returns the code of a Unicode character.
        /// </summary>
        internal bool TryGetCode(char c, out uint code)
        {
            return _unicodeToCode.TryGetValue(c.ToString(), out code);
        }

        /// <summary>
        /// Returns the character of a code in a base encoding.
        /// </summary>
        static string GetBaseUnicode(string baseEncoding, bool symbolic, uint code)
        {
            if (code < 32)
                return string.Empty;
            if (baseEncoding == null && symbolic)
                return ((char)code).ToString();
            switch (baseEncoding)
            {
                case "StandardEncoding":
                    if (code == 39)
                        return "\u2019";
                    if (code == 96)
                        return "\u2018";
                    return code < 127 ? ((char)code).ToString() : string.Empty;
                case "MacRomanEncoding":
                    return code < 127 ? ((char)code).ToString() : string.Empty;
                default:
                    if (code == 127)
                        return string.Empty;
                    if (code >= 128 && code < 160)
                        return WinAnsiHigh[code - 128] == '\0' ? string.Empty : WinAnsiHigh[code - 128].ToString();
                    return ((char)code).ToString();
            }
        }

        /// <summary>
        /// Returns the text of a glyph name of the forms "uniXXXX", "uXXXX[XX]" or a single character, or null.
        /// </summary>
        internal static string GlyphNameToUnicode(string name)
        {
            int value;
            if (name.Length == 7 && name.StartsWith("uni") && TryParseHex(name.Substring(3), out value))
                return ((char)value).ToString();
            if (name.Length >= 5 && name.Length <= 7 && name[0] == 'u' && TryParseHex(name.Substring(1), out value) && value <= 0x10FFFF)
                return char.ConvertFromUtf32(value);
            if (name.Length == 1)
                return name;
            return null;
        }

        static bool TryParseHex(string text, out int value)
        {
            return int.TryParse(text, System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out value);
        }
    }
}
