using System;
using System.Collections.Generic;

using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree.Fonts;

namespace App.Text
{
    /// <summary>
    /// The glyph procedures of a Type 3 font.
    /// </summary>
    internal class Type3FontProgram : FontProgramBase
    {
        Type3Font _font;

        internal Type3FontProgram(Type3Font font)
        {
            _font = font;
        }

        internal override float GetFontMatrixScale()
        {
            PdfArray matrix = _font.GetDictionary().GetArray("FontMatrix");
            // Only element 0, the horizontal scale, is read. A missing or malformed FontMatrix
            // falls back to 0.001, the value new Type 3 fonts get.
            return matrix != null && matrix.Count == 6 ? matrix.GetFloat(0) : 0.001f;
        }

        protected override Dictionary<ulong, PathItem> CreateGlyphsByCode()
        {
            Dictionary<ulong, PathItem> result = new Dictionary<ulong, PathItem>();
            Vintasoft.Imaging.Pdf.Tree.PdfNamedDictionary<Vintasoft.Imaging.Pdf.Tree.PdfResource> charProcs = _font.GetCharProcs();
            foreach (KeyValuePair<uint, string> name in _font.GetGlyphNames())
            {
                Vintasoft.Imaging.Pdf.Tree.PdfResource charProc;
                // Codes whose glyph name has no procedure in CharProcs get no glyph. Each width is
                // taken from the font by code.
                if (charProcs.TryGetValue(name.Value, out charProc))
                {
                    PathItem glyph = new PathItem(name.Key, name.Value);
                    glyph.SetWidth(_font.GetWidth(name.Key));
                    result[name.Key] = glyph;
                }
            }
            return result;
        }
    }
}
