using System;
using System.Collections.Generic;

using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree.Fonts;

namespace App.Text
{
    /// <summary>
    /// The font program of a font with the font's character codes: which glyph each code shows.
    /// </summary>
    internal abstract class FontProgramBase : IDisposable
    {
        Dictionary<ulong, PathItem> _glyphsByCode;

        /// <summary>
        /// Returns the glyphs of the character codes of the font (id: glyph index, name: glyph name, width).
        /// </summary>
        internal Dictionary<ulong, PathItem> GetGlyphsByCode()
        {
            if (_glyphsByCode == null)
                _glyphsByCode = CreateGlyphsByCode();
            return _glyphsByCode;
        }

        protected abstract Dictionary<ulong, PathItem> CreateGlyphsByCode();

        /// <summary>
        /// Returns the .notdef glyph (glyph 0).
        /// </summary>
        internal PathItem GetNotDefGlyph()
        {
            return new PathItem(0, ".notdef");
        }

        /// <summary>
        /// Returns the scale from glyph space to text space (the first value of the font matrix).
        /// </summary>
        internal virtual float GetFontMatrixScale()
        {
            return 0.001f;
        }

        /// <summary>
        /// Returns the glyph names of the character codes.
        /// </summary>
        internal Dictionary<uint, string> GetGlyphNames()
        {
            Dictionary<uint, string> result = new Dictionary<uint, string>();
            foreach (KeyValuePair<ulong, PathItem> glyph in GetGlyphsByCode())
                if (!string.IsNullOrEmpty(glyph.Value.GetName()))
                    result[(uint)glyph.Key] = glyph.Value.GetName();
            return result;
        }

        public void Dispose()
        {
            _glyphsByCode = null;
        }

        /// <summary>
        /// Returns a glyph of a code of a simple font.
        /// </summary>
        protected static PathItem CreateGlyph(SimpleFont font, uint code, int glyphIndex)
        {
            PathItem glyph = new PathItem((uint)glyphIndex);
            glyph.SetWidth(font.GetWidth(code));
            return glyph;
        }
    }
}
