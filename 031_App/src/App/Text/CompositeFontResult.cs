using System;
using System.Collections.Generic;

using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree.Fonts;

namespace App.Text
{
    /// <summary>
    /// The font program of the descendant font of a Type0 font.
    /// </summary>
    internal class CompositeFontResult : FontProgramBase
    {
        Type0Font _font;

        FontProgram _program;

        internal CompositeFontResult(Type0Font font, FontProgram program)
        {
            _font = font;
            _program = program;
        }

        internal FontProgram GetFontProgram()
        {
            return _program;
        }

        /// <summary>
        /// Maps the codes the font describes (its widths and its ToUnicode CMap) to the glyphs of their CIDs.
        /// </summary>
        protected override Dictionary<ulong, PathItem> CreateGlyphsByCode()
        {
            Dictionary<ulong, PathItem> result = new Dictionary<ulong, PathItem>();
            CidFont descendant = _font.GetDescendantFont();
            List<uint> codes = new List<uint>();
            foreach (int cid in descendant.GetWidths().Keys)
                codes.Add((uint)cid);
            if (_font.ToUnicode != null)
                codes.AddRange(_font.ToUnicode.Map.Keys);
            foreach (uint code in codes)
            {
                if (result.ContainsKey(code))
                    continue;
                PathItem glyph = new PathItem((uint)descendant.GetGlyphIndex(code));
                glyph.SetWidth(descendant.GetWidth(code));
                result[code] = glyph;
            }
            return result;
        }
    }
}
