using System;
using System.Collections.Generic;

using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree.Fonts;

namespace App.Text
{
    /// <summary>
    /// The glyph table of a CFF or Type 1 font program: its glyphs and its bytes.
    /// </summary>
    internal class TextShowOperator
    {
        List<PathItem> _glyphs;

        byte[] _data;

        internal TextShowOperator(List<PathItem> glyphs, byte[] data)
        {
            _glyphs = glyphs;
            _data = data;
        }

        internal List<PathItem> GetGlyphs()
        {
            return _glyphs;
        }

        /// <summary>
        /// Writes the font program.
        /// </summary>
        internal void Write(FontStreamWriter writer)
        {
            writer.WriteBytes(_data, 0, _data.Length);
        }
    }
}
