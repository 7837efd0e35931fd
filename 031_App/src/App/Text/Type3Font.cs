using System.Collections.Generic;

using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Fonts;

namespace App.Text
{
    /// <summary>
    /// A Type 3 font (ISO 32000-1, 9.6.5): glyphs drawn by the content streams of CharProcs.
    /// </summary>
    internal class Type3Font : SimpleFont
    {
        /// <summary>
        /// Wraps an existing Type 3 font dictionary.
        /// </summary>
        internal Type3Font(PdfDocument document, PdfBasicObject value)
            : base(document, value)
        {
        }

        /// <summary>
        /// Initializes a new Type 3 font with the glyph space of 1/1000 of text space.
        /// </summary>
        internal Type3Font(PdfDocument document)
            : base(document, PdfFontType.Type3)
        {
            // An all-zero FontBBox tells readers to make no assumptions about glyph extents. The
            // 0.001 FontMatrix makes 1000 glyph units one text space unit. CharProcs starts empty.
            PdfDictionary dictionary = GetDictionary();
            dictionary["FontBBox"] = new PdfArray(document, PdfArray.CreateNumber(0), PdfArray.CreateNumber(0), PdfArray.CreateNumber(0), PdfArray.CreateNumber(0));
            dictionary["FontMatrix"] = PdfArray.GetPdfArray(new float[] { 0.001f, 0, 0, 0.001f, 0, 0 });
            dictionary["CharProcs"] = new PdfDictionary(document);
        }

        /// <summary>
        /// Sets the encoding (a Differences array).
        /// </summary>
        internal new FontEncoding Encoding
        {
            set
            {
                // A null value removes the Encoding entry. Either way the cached data is dropped,
                // so codes and glyph names are read again.
                if (value == null)
                    GetDictionary().Remove("Encoding");
                else
                    GetDictionary()["Encoding"] = value.ToPdfObject(Document);
                ResetCachedData();
            }
        }

        /// <summary>
        /// Returns the glyph names of the codes (the Differences of the encoding).
        /// </summary>
        internal Dictionary<uint, string> GetGlyphNames()
        {
            return FontEncoding.ReadGlyphNames(GetDictionary().GetDictionary("Encoding"));
        }

        /// <summary>
        /// An empty CharProcs dictionary is created and stored when absent, so the returned
        /// dictionary is always backed by the font's own entry.
        /// </summary>
        internal PdfNamedDictionary<PdfResource> GetCharProcs()
        {
            PdfDictionary charProcs = GetDictionary().GetDictionary("CharProcs");
            if (charProcs == null)
            {
                charProcs = new PdfDictionary(Document);
                GetDictionary()["CharProcs"] = charProcs;
            }
            return new PdfNamedDictionary<PdfResource>(Document, charProcs, delegate(PdfBasicObject value) { return new PdfResource(Document, value); });
        }

        internal float[] GetWidths()
        {
            PdfArray widths = GetDictionary().GetArray("Widths");
            // A font without Widths gives an empty array, not null.
            return widths == null ? new float[0] : widths.GetFloats();
        }

        internal int GetFirstChar()
        {
            return FirstChar;
        }

        internal PdfResources GetFontResources()
        {
            PdfBasicObject resources = GetDictionary()["Resources"];
            // Returns null when the font has no Resources entry.
            return resources == null ? null : new PdfResources(Document, resources);
        }

        internal void SetResources(PdfResources resources)
        {
            GetDictionary()["Resources"] = resources.BasicObject;
        }

        internal void SetFirstChar(int value)
        {
            GetDictionary()["FirstChar"] = new PdfIntegerNumber(value);
        }

        internal void SetLastChar(int value)
        {
            GetDictionary()["LastChar"] = new PdfIntegerNumber(value);
        }

        internal void SetWidths(float[] widths)
        {
            GetDictionary()["Widths"] = PdfArray.GetPdfArray(widths);
            // Widths change glyph advances, so the cached data is dropped.
            ResetCachedData();
        }
    }
}
