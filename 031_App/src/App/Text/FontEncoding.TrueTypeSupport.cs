using Vintasoft.Imaging.Pdf.Tree.Fonts;

namespace App.Text
{
    internal partial class FontEncoding
    {
        /// <summary>
        /// Returns a value indicating whether a TrueType font program can take the encoding: every
        /// glyph name of its differences stands for a Unicode character.
        /// </summary>
        internal bool IsTrueTypeFontEncodingSupported()
        {
            foreach (string glyphName in _glyphNames.Values)
            {
                if (SimpleFontEncoding.GlyphNameToUnicode(glyphName) == null)
                    return false;
            }
            return true;
        }
    }
}
