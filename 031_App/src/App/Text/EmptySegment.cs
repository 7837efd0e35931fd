using System;
using System.Collections.Generic;

using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree.Fonts;

namespace App.Text
{
    /// <summary>
    /// Converts the TrueType font program of a font to a CFF font program.
    /// </summary>
    internal class EmptySegment
    {
        internal CffCidFontProgram Convert(PdfFont font, FontProgramBase fontProgram, bool scaleCharOutlineToDefaultCoordinateSpace)
        {
            FontProgramData trueType = null;
            if (fontProgram is FontDescriptor)
                trueType = ((FontDescriptor)fontProgram).GetFontProgramData();
            else if (fontProgram is CompositeFontResult)
                trueType = ((CompositeFontResult)fontProgram).GetFontProgram() as FontProgramData;
            if (trueType == null)
                throw new NotSupportedException("Only TrueType font programs are converted to CFF.");
            string name = Vintasoft.Imaging.Pdf.PdfFontManager.RemoveSubsetPrefix(font.FontName ?? "Font");
            if (fontProgram is FontDescriptor)
                SetGlyphNameEncoding((SimpleFont)font, fontProgram.GetGlyphsByCode());
            return new CffCidFontProgram(CffCidFontProgram.FromTrueType(trueType, name, scaleCharOutlineToDefaultCoordinateSpace));
        }

        /// <summary>
        /// Gives a simple font the encoding of the glyph names of the converted program (glyph i is named
        /// "g" + i), so that its codes keep their glyphs, and a ToUnicode CMap that keeps their text.
        /// </summary>
        static void SetGlyphNameEncoding(SimpleFont font, Dictionary<ulong, PathItem> glyphs)
        {
            Dictionary<uint, string> glyphNames = new Dictionary<uint, string>();
            ToUnicodeCMap toUnicode = font.ToUnicode == null ? new ToUnicodeCMap() : null;
            foreach (KeyValuePair<ulong, PathItem> glyph in glyphs)
            {
                glyphNames[(uint)glyph.Key] = "g" + glyph.Value.GetId();
                string text = font.GetUnicode((uint)glyph.Key);
                if (toUnicode != null && text.Length > 0)
                    toUnicode.Map[(uint)glyph.Key] = text;
            }
            PdfDictionary encoding = FontEncoding.Create(font.Document, glyphNames).ToPdfObject(font.Document);
            font.GetDictionary()["Encoding"] = encoding;
            if (toUnicode != null)
                font.ToUnicode = toUnicode;
            FontObject descriptor = font.FontObject;
            if (descriptor != null)
                descriptor.Flags = (descriptor.Flags | FontFlags.Symbolic) & ~FontFlags.Nonsymbolic;
            font.ResetCachedData();
        }
    }
}
