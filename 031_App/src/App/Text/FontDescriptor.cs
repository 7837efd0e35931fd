using System;
using System.Collections.Generic;

using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree.Fonts;

namespace App.Text
{
    /// <summary>
    /// The TrueType font program of a simple font.
    /// </summary>
    internal class FontDescriptor : FontProgramBase
    {
        SimpleFont _font;

        FontProgramData _program;

        int _firstChar;

        int _lastChar;

        float _leading;

        internal FontDescriptor(SimpleFont font, FontProgramData program, int firstChar, int lastChar, float leading)
        {
            _font = font;
            _program = program;
            _firstChar = firstChar;
            _lastChar = lastChar;
            _leading = leading;
        }

        internal FontProgramData GetFontProgramData()
        {
            return _program;
        }

        internal FontProgram GetFontProgram()
        {
            return _program;
        }

        /// <summary>
        /// Maps the codes FirstChar..LastChar (0..255 without Widths) to glyphs: by the Unicode character of
        /// the code, else (symbolic fonts) by the code in the range F000-F0FF or the code itself (9.6.6.4).
        /// </summary>
        protected override Dictionary<ulong, PathItem> CreateGlyphsByCode()
        {
            Dictionary<ulong, PathItem> result = new Dictionary<ulong, PathItem>();
            int first = _firstChar, last = _lastChar;
            if (last < first || last == 0)
            {
                first = 0;
                last = 255;
            }
            for (uint code = (uint)first; code <= last; code++)
            {
                string text = _font.Encoding.GetUnicode(code);
                uint glyph = text.Length == 0 ? 0 : _program.GetGlyphIndex(text[0]);
                if (glyph == 0)
                    glyph = _program.GetGlyphIndex(0xF000 + code);
                if (glyph == 0)
                    glyph = _program.GetGlyphIndex(code);
                if (glyph != 0)
                    result[code] = CreateGlyph(_font, code, (int)glyph);
            }
            return result;
        }
    }
}
