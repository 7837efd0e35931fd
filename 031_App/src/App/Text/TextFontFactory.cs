using System;
using System.Collections.Generic;

using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Fonts;

namespace App.Text
{
    /// <summary>
    /// Makes simple fonts of subset Type 1 and CFF font programs whose built-in encoding gives code i to glyph i.
    /// </summary>
    internal static class TextFontFactory
    {
        /// <summary>
        /// Creates a Type1 font with a CFF program (FontFile3, Type1C) whose glyph i + 1 shows code i.
        /// </summary>
        internal static PdfFont CreateFont(PdfDocument document, string fontName, int firstChar, int lastChar, float[] widths,
            FontObject sourceDescriptor, byte[] fontProgram, PdfCompression compression)
        {
            // The CFF program is stored as given; a FontFile3 stream holding a bare CFF font needs
            // the Subtype Type1C.
            PdfResource fontFile = new PdfResource(document, fontProgram, compression);
            fontFile.StreamObject["Subtype"] = new PdfName("Type1C");
            PdfFont font = CreateFont(document, fontName, firstChar, lastChar, widths, sourceDescriptor, "FontFile3", fontFile);
            // code i shows glyph i + 1 (glyph 0 is .notdef): the encoding names the glyphs
            Dictionary<uint, string> glyphNames = new Dictionary<uint, string>();
            foreach (PathItem glyph in new CffCidFontProgram(fontProgram).GetGlyphTable().GetGlyphs())
            {
                // Example: with firstChar 32, glyph 1 gets code 32 and glyph 2 gets code 33.
                // Glyphs past lastChar and glyphs with no name get no Differences entry.
                uint code = glyph.GetId() - 1 + (uint)firstChar;
                if (glyph.GetId() > 0 && code <= lastChar && glyph.GetName().Length > 0)
                    glyphNames[code] = glyph.GetName();
            }
            // With no named glyph the font keeps no Encoding entry, and the program's built-in
            // encoding applies.
            if (glyphNames.Count > 0)
                font.GetDictionary()["Encoding"] = FontEncoding.Create(document, glyphNames).ToPdfObject(document);
            return font;
        }

        /// <summary>
        /// Creates a Type1 font with a Type 1 program (FontFile) of the three part lengths.
        /// </summary>
        internal static PdfFont CreateFont(PdfDocument document, string fontName, int firstChar, int lastChar, float[] widths,
            FontObject sourceDescriptor, byte[] fontProgram, PdfCompression compression, int length1, int length2, int length3)
        {
            // Length1, Length2 and Length3 are the byte lengths of the clear-text, encrypted and
            // trailing parts of the uncompressed Type 1 program, so they must match fontProgram as
            // given.
            PdfResource fontFile = new PdfResource(document, fontProgram, compression);
            fontFile.StreamObject["Length1"] = new PdfIntegerNumber(length1);
            fontFile.StreamObject["Length2"] = new PdfIntegerNumber(length2);
            fontFile.StreamObject["Length3"] = new PdfIntegerNumber(length3);
            return CreateFont(document, fontName, firstChar, lastChar, widths, sourceDescriptor, "FontFile", fontFile);
        }

        static PdfFont CreateFont(PdfDocument document, string fontName, int firstChar, int lastChar, float[] widths,
            FontObject sourceDescriptor, string fontFileKey, PdfResource fontFile)
        {
            // The copied source descriptor keeps its metrics. Its program keys and CharSet
            // describe the source glyphs, so they are dropped and only the new program remains.
            PdfDictionary descriptor = sourceDescriptor != null ? sourceDescriptor.GetDictionary().CreateCopy(document) : new PdfDictionary(document);
            descriptor.Remove("FontFile");
            descriptor.Remove("FontFile2");
            descriptor.Remove("FontFile3");
            descriptor.Remove("CharSet");
            descriptor["Type"] = new PdfName("FontDescriptor");
            descriptor["FontName"] = new PdfName(fontName);
            // Symbolic is set and Nonsymbolic is cleared because the two are exclusive; codes then
            // go through the program's own encoding.
            descriptor["Flags"] = new PdfIntegerNumber((int)(((FontFlags)descriptor.GetInt("Flags") | FontFlags.Symbolic) & ~FontFlags.Nonsymbolic));
            descriptor[fontFileKey] = fontFile.MakeIndirect();

            Type1Font font = new Type1Font(document);
            PdfDictionary dictionary = font.GetDictionary();
            dictionary["BaseFont"] = new PdfName(fontName);
            dictionary["FirstChar"] = new PdfIntegerNumber(firstChar);
            dictionary["LastChar"] = new PdfIntegerNumber(lastChar);
            dictionary["Widths"] = PdfArray.GetPdfArray(widths);
            // Each call adds a new indirect descriptor, so fonts never share one.
            dictionary["FontDescriptor"] = document.CreateIndirectObject(descriptor).Reference;
            return font;
        }
    }
}
