using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree.Fonts
{
    /// <summary>
    /// Makes PDF fonts of TrueType font programs (ISO 32000-1, 9.6.3 and 9.7.4): a simple TrueType font with
    /// WinAnsiEncoding, or a Type0 font with Identity-H encoding whose CIDFontType2 descendant uses the glyph
    /// indices as CIDs; the font program (read by App.Text.FontProgramData) is embedded whole (FontFile2).
    /// </summary>
    internal static class PdfFontFactory
    {
        /// <summary>
        /// Creates a font of the specified type (TrueType or CIDFontType2) from a TrueType font program.
        /// </summary>
        internal static PdfFont CreateFont(PdfDocument document, Stream stream, PdfFontType fontType, PdfCompression compression)
        {
            // The stream is read from its current position to the end. The same bytes are both
            // parsed and embedded.
            MemoryStream memory = new MemoryStream();
            stream.CopyTo(memory);
            byte[] data = memory.ToArray();
            App.Text.FontProgramData program = new App.Text.FontProgramData(data);
            // Scales font units to 1000 per em. For example, with 2048 units per em the scale is
            // 0.48828125, so an advance of 1229 becomes 600.
            float scale = 1000f / program.GetUnitsPerEm();
            string fontName = GetPdfName(program.GetPostScriptName());

            // The descriptor is marked symbolic for every type except the simple TrueType font.
            PdfDictionary descriptor = CreateDescriptor(document, program, fontName, fontType != PdfFontType.TrueType);
            PdfResource fontFile = new PdfResource(document, data, compression);
            // Length1 is the uncompressed program length, whatever compression the stream uses.
            fontFile.StreamObject["Length1"] = new PdfIntegerNumber(data.Length);
            descriptor["FontFile2"] = fontFile.MakeIndirect();
            PdfIndirectReference descriptorReference = document.CreateIndirectObject(descriptor).Reference;

            if (fontType == PdfFontType.TrueType)
            {
                App.Text.TrueTypeFont font = new App.Text.TrueTypeFont(document);
                PdfDictionary dictionary = font.GetDictionary();
                dictionary["BaseFont"] = new PdfName(fontName);
                // Widths hold one entry per code from 32 to 255 (224 entries), in step with
                // FirstChar and LastChar.
                dictionary["FirstChar"] = new PdfIntegerNumber(32);
                dictionary["LastChar"] = new PdfIntegerNumber(255);
                dictionary["Encoding"] = new PdfName("WinAnsiEncoding");
                dictionary["FontDescriptor"] = descriptorReference;
                SimpleFontEncoding encoding = new SimpleFontEncoding("WinAnsiEncoding", false, null);
                PdfArray widths = new PdfArray(document);
                for (uint code = 32; code <= 255; code++)
                {
                    string text = encoding.GetUnicode(code);
                    // A code with no WinAnsi character takes the width of glyph 0.
                    int glyph = text.Length == 0 ? 0 : (int)program.GetGlyphIndex(text[0]);
                    widths.Add(PdfArray.CreateNumber(Math.Round(program.GetAdvanceWidth(glyph) * scale)));
                }
                dictionary["Widths"] = widths;
                return font;
            }
            if (fontType == PdfFontType.CIDFontType2)
            {
                CidFont descendant = new CidFont(document, PdfFontType.CIDFontType2);
                PdfDictionary dictionary = descendant.GetDictionary();
                dictionary["BaseFont"] = new PdfName(fontName);
                dictionary["CIDSystemInfo"] = App.Text.CidFontFactory.CreateIdentitySystemInfo(document);
                dictionary["FontDescriptor"] = descriptorReference;
                // CIDs equal glyph indices, so with Identity-H the content codes are two-byte
                // glyph indices.
                dictionary["CIDToGIDMap"] = new PdfName("Identity");
                // The default width is that of glyph 0, the glyph used for unmapped characters.
                dictionary["DW"] = PdfArray.CreateNumber(Math.Round(program.GetAdvanceWidth(0) * scale));
                ToUnicodeCMap toUnicode = new ToUnicodeCMap();
                toUnicode.AddCodeSpace(0, 0xFFFF, 2);
                Dictionary<int, float> widths = new Dictionary<int, float>();
                foreach (KeyValuePair<uint, uint> entry in program.GetUnicodeMap())
                {
                    // Glyph 0 is skipped, and so are characters above 0xFFFF, since a ToUnicode
                    // entry is built from a single char here.
                    if (entry.Value == 0 || entry.Key > 0xFFFF)
                        continue;
                    // When several characters share a glyph, ToUnicode keeps the first in map
                    // order. The width is the same either way.
                    if (!toUnicode.Map.ContainsKey(entry.Value))
                        toUnicode.Map[entry.Value] = ((char)entry.Key).ToString();
                    widths[(int)entry.Value] = (float)Math.Round(program.GetAdvanceWidth((int)entry.Value) * scale);
                }
                descendant.SetWidths(widths);
                Type0Font font = new Type0Font(document, fontName, descendant);
                font.ToUnicode = toUnicode;
                return font;
            }
            // Any other font type throws.
            throw new NotSupportedException(fontType.ToString());
        }

        /// <summary>
        /// Returns a font descriptor (9.8) of the metrics of a TrueType font program.
        /// </summary>
        internal static PdfDictionary CreateDescriptor(PdfDocument document, App.Text.FontProgramData program, string fontName, bool symbolic)
        {
            float scale = 1000f / program.GetUnitsPerEm();
            short[] boundingBox = program.GetBoundingBox();
            PdfDictionary descriptor = new PdfDictionary(document);
            descriptor["Type"] = new PdfName("FontDescriptor");
            descriptor["FontName"] = new PdfName(fontName);
            descriptor["Flags"] = new PdfIntegerNumber((int)(symbolic ? App.Text.FontFlags.Symbolic : App.Text.FontFlags.Nonsymbolic));
            descriptor["FontBBox"] = new PdfArray(document,
                PdfArray.CreateNumber(Math.Round(boundingBox[0] * scale)), PdfArray.CreateNumber(Math.Round(boundingBox[1] * scale)),
                PdfArray.CreateNumber(Math.Round(boundingBox[2] * scale)), PdfArray.CreateNumber(Math.Round(boundingBox[3] * scale)));
            descriptor["ItalicAngle"] = PdfArray.CreateNumber(program.GetItalicAngle());
            descriptor["Ascent"] = PdfArray.CreateNumber(Math.Round(program.GetAscender() * scale));
            descriptor["Descent"] = PdfArray.CreateNumber(Math.Round(program.GetDescender() * scale));
            descriptor["CapHeight"] = PdfArray.CreateNumber(Math.Round(program.GetAscender() * scale));
            descriptor["StemV"] = new PdfIntegerNumber(80);
            return descriptor;
        }

        /// <summary>
        /// Returns a font name made of the printable characters of a PostScript name that a PDF name keeps.
        /// </summary>
        static string GetPdfName(string postScriptName)
        {
            StringBuilder result = new StringBuilder();
            if (postScriptName != null)
                foreach (char c in postScriptName)
                    if (c > 32 && c < 127 && "[](){}<>/%".IndexOf(c) < 0)
                        result.Append(c);
            return result.Length > 0 ? result.ToString() : "TrueTypeFont";
        }
    }
}
