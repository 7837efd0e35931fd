using System;
using System.Collections.Generic;

using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Processing;
using Vintasoft.Imaging.Pdf.Tree.Fonts;
using Vintasoft.Imaging.Processing.Analyzers;

namespace App.Text
{
    // Analyzers of fonts (ISO 19005-1 clause 6.3; ISO 19005-2 clause 6.2.11). They read the font
    // dictionary, its descriptor and, for TrueType programs, the cmap table of the program.

    /// <summary>
    /// Reads the parts of a font dictionary the font checks need.
    /// </summary>
    internal static class FontDictionaryReader
    {
        internal static PdfDictionary Font(PdfFont font) { return font.GetDictionary(); }

        internal static string Subtype(PdfFont font) { return Font(font).GetName("Subtype"); }

        /// <summary>The descendant CIDFont of a Type0 font, or the font itself.</summary>
        internal static PdfDictionary Descendant(PdfFont font)
        {
            PdfArray descendants = PdfAnalyzers.GetEntry(Font(font), "DescendantFonts") as PdfArray;
            return descendants != null && descendants.Count > 0 ? PdfBasicObject.Extract(descendants[0]) as PdfDictionary : Font(font);
        }

        internal static PdfDictionary Descriptor(PdfFont font) { return PdfAnalyzers.GetEntry(Descendant(font), "FontDescriptor") as PdfDictionary; }

        internal static PdfStream FontFile(PdfFont font)
        {
            PdfDictionary descriptor = Descriptor(font);
            if (descriptor == null)
                return null;
            return (PdfAnalyzers.GetEntry(descriptor, "FontFile") ?? PdfAnalyzers.GetEntry(descriptor, "FontFile2") ?? PdfAnalyzers.GetEntry(descriptor, "FontFile3")) as PdfStream;
        }

        internal static bool IsEmbedded(PdfFont font) { return Subtype(font) == "Type3" || FontFile(font) != null; }

        internal static bool IsSubset(PdfFont font)
        {
            string name = Descendant(font).GetName("BaseFont");
            return name != null && name.Length > 7 && name[6] == '+';
        }

        /// <summary>The Symbolic flag (bit 3) of the descriptor.</summary>
        internal static bool IsSymbolic(PdfFont font) { return (PdfAnalyzers.GetInt(Descriptor(font), "Flags") & 4) != 0; }

        internal static bool IsEmbeddedTrueType(PdfFont font) { return Subtype(font) == "TrueType" && Descriptor(font) != null && PdfAnalyzers.GetEntry(Descriptor(font), "FontFile2") is PdfStream; }

        /// <summary>The (platform, encoding) pairs of the cmap subtables of the embedded TrueType program.</summary>
        internal static List<int[]> CmapSubtables(PdfFont font)
        {
            List<int[]> result = new List<int[]>();
            PdfStream file = PdfAnalyzers.GetEntry(Descriptor(font), "FontFile2") as PdfStream;
            byte[] data = file == null ? null : file.GetDecodedData();
            if (data == null || data.Length < 12)
                return result;
            int tableCount = (data[4] << 8) | data[5];
            for (int i = 0; i < tableCount && 12 + i * 16 + 16 <= data.Length; i++)
            {
                int record = 12 + i * 16;
                if (data[record] != 'c' || data[record + 1] != 'm' || data[record + 2] != 'a' || data[record + 3] != 'p')
                    continue;
                int offset = (data[record + 8] << 24) | (data[record + 9] << 16) | (data[record + 10] << 8) | data[record + 11];
                if (offset + 4 > data.Length)
                    break;
                int count = (data[offset + 2] << 8) | data[offset + 3];
                for (int j = 0; j < count && offset + 4 + j * 8 + 4 <= data.Length; j++)
                    result.Add(new int[] { (data[offset + 4 + j * 8] << 8) | data[offset + 5 + j * 8], (data[offset + 6 + j * 8] << 8) | data[offset + 7 + j * 8] });
            }
            return result;
        }

        internal static bool HasCmap(PdfFont font, int platform, int encoding) { return CmapSubtables(font).Exists(s => s[0] == platform && s[1] == encoding); }

        internal static bool HasDifferences(PdfFont font)
        {
            PdfDictionary encoding = PdfAnalyzers.GetEntry(Font(font), "Encoding") as PdfDictionary;
            return encoding != null && encoding.ContainsKey("Differences");
        }

        /// <summary>The CIDSystemInfo of a dictionary (Registry, Ordering, Supplement), or null.</summary>
        internal static string[] SystemInfo(PdfDictionary dictionary)
        {
            PdfDictionary info = dictionary == null ? null : PdfAnalyzers.GetEntry(dictionary, "CIDSystemInfo") as PdfDictionary;
            return info == null ? null : new string[] { info.GetString("Registry"), info.GetString("Ordering"), PdfAnalyzers.GetInt(info, "Supplement").ToString() };
        }
    }

    /// <summary>A font predicate read from the font of processing params.</summary>
    internal abstract class FontParamsPredicate : PdfPredicate<PdfFontProcessingParams>
    {
        protected override bool Analyze(PdfFontProcessingParams target) { return Analyze(target.Font); }
        protected abstract bool Analyze(PdfFont font);
    }

    /// <summary>The font program is not embedded (ISO 19005-1, 6.3.4).</summary>
    internal class FontEmbeddingAnalyzer : FontParamsPredicate
    {
        protected override bool Analyze(PdfFont font) { return !FontDictionaryReader.IsEmbedded(font); }
    }

    /// <summary>The embedded TrueType program has no glyph table (loca/glyf or CFF), so it cannot hold the glyphs used.</summary>
    internal class FontSubsetAnalyzer : FontParamsPredicate
    {
        protected override bool Analyze(PdfFont font)
        {
            if (!FontDictionaryReader.IsEmbeddedTrueType(font))
                return false;
            byte[] data = ((PdfStream)PdfAnalyzers.GetEntry(FontDictionaryReader.Descriptor(font), "FontFile2")).GetDecodedData();
            return data == null || PdfAnalyzers.IndexOf(data, "glyf", 0) < 0;
        }
    }

    /// <summary>True when a simple font that is not one of the standard 14 has its Widths (ISO 19005-1, 6.3.6).</summary>
    internal class FontGlyphAnalyzer : FontParamsPredicate
    {
        protected override bool Analyze(PdfFont font)
        {
            string subtype = FontDictionaryReader.Subtype(font);
            if (subtype == "Type0" || subtype == "Type3" || !FontDictionaryReader.IsEmbedded(font))
                return true;
            return FontDictionaryReader.Font(font).ContainsKey("Widths");
        }
    }

    /// <summary>True unless an embedded Type 1 subset lacks the CharSet of its descriptor (ISO 19005-1, 6.3.5).</summary>
    internal class FontCMapAnalyzer : FontParamsPredicate
    {
        protected override bool Analyze(PdfFont font)
        {
            PdfDictionary descriptor = FontDictionaryReader.Descriptor(font);
            return FontDictionaryReader.Subtype(font) != "Type1" || descriptor == null || !descriptor.ContainsKey("FontFile")
                || !FontDictionaryReader.IsSubset(font) || descriptor.ContainsKey("CharSet");
        }
    }

    /// <summary>True unless the CharSet of a Type 1 font is not a string of glyph names (ISO 19005-1, 6.3.5).</summary>
    internal class FontCMapEmbeddingAnalyzer : FontParamsPredicate
    {
        protected override bool Analyze(PdfFont font)
        {
            PdfDictionary descriptor = FontDictionaryReader.Descriptor(font);
            PdfBasicObject charSet = descriptor == null ? null : PdfAnalyzers.GetEntry(descriptor, "CharSet");
            return charSet == null || (charSet is PdfString && ((PdfString)charSet).ValueAsTextString.StartsWith("/"));
        }
    }

    /// <summary>True unless an embedded CIDFont subset lacks the CIDSet of its descriptor (ISO 19005-1, 6.3.5).</summary>
    internal class FontCidSystemInfoAnalyzer : FontParamsPredicate
    {
        protected override bool Analyze(PdfFont font)
        {
            PdfDictionary descriptor = FontDictionaryReader.Descriptor(font);
            return FontDictionaryReader.Subtype(font) != "Type0" || descriptor == null || FontDictionaryReader.FontFile(font) == null
                || !FontDictionaryReader.IsSubset(font) || descriptor.ContainsKey("CIDSet");
        }
    }

    /// <summary>The embedded program is an OpenType font (FontFile3 of Subtype OpenType), which PDF/A-1 does not allow.</summary>
    internal class FontFileAnalyzer : FontParamsPredicate
    {
        protected override bool Analyze(PdfFont font)
        {
            PdfDictionary descriptor = FontDictionaryReader.Descriptor(font);
            PdfStream file = descriptor == null ? null : PdfAnalyzers.GetEntry(descriptor, "FontFile3") as PdfStream;
            return file != null && file.GetName("Subtype") == "OpenType";
        }
    }

    /// <summary>True when the font dictionary is well formed: a known Subtype and, but for Type 3, a BaseFont.</summary>
    internal class FontWModeAnalyzer : FontParamsPredicate
    {
        static readonly string[] subtypes = { "Type0", "Type1", "MMType1", "Type3", "TrueType" };
        protected override bool Analyze(PdfFont font)
        {
            string subtype = FontDictionaryReader.Subtype(font);
            return Array.IndexOf(subtypes, subtype) >= 0 && (subtype == "Type3" || FontDictionaryReader.Font(font).GetName("BaseFont") != null);
        }
    }

    /// <summary>True unless an embedded CIDFontType2 lacks CIDToGIDMap (ISO 19005-1, 6.3.3.2).</summary>
    internal class FontCidToGidMapAnalyzer : FontParamsPredicate
    {
        protected override bool Analyze(PdfFont font)
        {
            PdfDictionary descendant = FontDictionaryReader.Descendant(font);
            return descendant.GetName("Subtype") != "CIDFontType2" || FontDictionaryReader.FontFile(font) == null || descendant.ContainsKey("CIDToGIDMap");
        }
    }

    /// <summary>True unless an embedded symbolic TrueType program has other than exactly one cmap subtable (ISO 19005-1, 6.3.7).</summary>
    internal class FontTrueTypeCMapAnalyzer : FontParamsPredicate
    {
        protected override bool Analyze(PdfFont font)
        {
            return !FontDictionaryReader.IsEmbeddedTrueType(font) || !FontDictionaryReader.IsSymbolic(font) || FontDictionaryReader.CmapSubtables(font).Count == 1;
        }
    }

    /// <summary>True unless a non-symbolic TrueType font has an encoding other than MacRomanEncoding or WinAnsiEncoding (ISO 19005-1, 6.3.7).</summary>
    internal class FontSymbolicAnalyzer : FontParamsPredicate
    {
        protected override bool Analyze(PdfFont font)
        {
            if (FontDictionaryReader.Subtype(font) != "TrueType" || FontDictionaryReader.IsSymbolic(font))
                return true;
            PdfBasicObject encoding = PdfAnalyzers.GetEntry(FontDictionaryReader.Font(font), "Encoding");
            string name = encoding is PdfName ? ((PdfName)encoding).Value : encoding is PdfDictionary ? ((PdfDictionary)encoding).GetName("BaseEncoding") : null;
            return name == "MacRomanEncoding" || name == "WinAnsiEncoding";
        }
    }

    /// <summary>A symbolic TrueType font has an Encoding entry (ISO 19005-1, 6.3.7).</summary>
    internal class FontDifferencesAnalyzer : FontParamsPredicate
    {
        protected override bool Analyze(PdfFont font)
        {
            return FontDictionaryReader.Subtype(font) == "TrueType" && FontDictionaryReader.IsSymbolic(font) && FontDictionaryReader.Font(font).ContainsKey("Encoding");
        }
    }

    /// <summary>True unless an embedded non-symbolic TrueType font with Differences lacks a (3,1) cmap (ISO 19005-2, 6.2.11.6).</summary>
    internal class FontGlyphNamesAnalyzer : FontParamsPredicate
    {
        protected override bool Analyze(PdfFont font)
        {
            return !FontDictionaryReader.IsEmbeddedTrueType(font) || FontDictionaryReader.IsSymbolic(font) || !FontDictionaryReader.HasDifferences(font)
                || FontDictionaryReader.HasCmap(font, 3, 1);
        }
    }

    /// <summary>True unless the Differences of an embedded font name the .notdef glyph (ISO 19005-2, 6.2.11.8).</summary>
    internal class FontNotdefAnalyzer : FontParamsPredicate
    {
        protected override bool Analyze(PdfFont font)
        {
            PdfDictionary encoding = PdfAnalyzers.GetEntry(FontDictionaryReader.Font(font), "Encoding") as PdfDictionary;
            PdfArray differences = encoding == null ? null : PdfAnalyzers.GetEntry(encoding, "Differences") as PdfArray;
            for (int i = 0; differences != null && i < differences.Count; i++)
                if (PdfBasicObject.Extract(differences[i]) is PdfName && ((PdfName)PdfBasicObject.Extract(differences[i])).Value == ".notdef")
                    return false;
            return true;
        }
    }

    /// <summary>An embedded symbolic TrueType program has other than one cmap subtable and no (3,0) subtable (ISO 19005-2, 6.2.11.6).</summary>
    internal class FontType3Analyzer : FontParamsPredicate
    {
        protected override bool Analyze(PdfFont font)
        {
            return FontDictionaryReader.IsEmbeddedTrueType(font) && FontDictionaryReader.IsSymbolic(font)
                && FontDictionaryReader.CmapSubtables(font).Count != 1 && !FontDictionaryReader.HasCmap(font, 3, 0);
        }
    }

    // ---------------- composite fonts (targets: PdfFont) ----------------

    /// <summary>A Type0 font has no Encoding (CMap).</summary>
    internal class FontTypeAnalyzer : PdfPredicate<PdfFont>
    {
        protected override bool Analyze(PdfFont target) { return FontDictionaryReader.Subtype(target) == "Type0" && !target.GetDictionary().ContainsKey("Encoding"); }
    }

    /// <summary>
    /// The CIDSystemInfo of an embedded CMap differs from the CIDFont's: Registry and Ordering, and in the strict
    /// variant also a Supplement of the CMap above the CIDFont's (ISO 19005-1, 6.3.3.1; ISO 19005-2, 6.2.11.3.1).
    /// </summary>
    internal class FontWidthsAnalyzer : PdfPredicate<PdfFont>
    {
        bool strict;
        internal FontWidthsAnalyzer(bool strict) { this.strict = strict; }
        protected override bool Analyze(PdfFont target)
        {
            if (FontDictionaryReader.Subtype(target) != "Type0")
                return false;
            string[] cmap = FontDictionaryReader.SystemInfo(PdfAnalyzers.GetEntry(target.GetDictionary(), "Encoding") as PdfDictionary);
            string[] cidFont = FontDictionaryReader.SystemInfo(FontDictionaryReader.Descendant(target));
            if (cmap == null || cidFont == null)
                return false;
            return cmap[0] != cidFont[0] || cmap[1] != cidFont[1] || (strict && int.Parse(cmap[2]) > int.Parse(cidFont[2]));
        }
    }

    /// <summary>
    /// The Encoding of a Type0 font is neither a CMap name nor an embedded CMap stream; in the strict variant, an
    /// embedded CMap refers (UseCMap) to another CMap that is not a predefined name (ISO 19005-2, 6.2.11.3.3).
    /// </summary>
    internal class FontCharSetAnalyzer : PdfPredicate<PdfFont>
    {
        bool strict;
        internal FontCharSetAnalyzer(bool strict) { this.strict = strict; }
        protected override bool Analyze(PdfFont target)
        {
            if (FontDictionaryReader.Subtype(target) != "Type0")
                return false;
            PdfBasicObject encoding = PdfAnalyzers.GetEntry(target.GetDictionary(), "Encoding");
            if (strict)
                return encoding is PdfStream && PdfAnalyzers.GetEntry(encoding, "UseCMap") is PdfStream;
            return encoding != null && !(encoding is PdfName) && !(encoding is PdfStream);
        }
    }

    /// <summary>The W array of the CIDFont names a CID above 65535 (ISO 19005-1, 6.1.12).</summary>
    internal class FontDescriptorAnalyzer : PdfPredicate<PdfFont>
    {
        protected override bool Analyze(PdfFont target)
        {
            PdfArray widths = PdfAnalyzers.GetEntry(FontDictionaryReader.Descendant(target), "W") as PdfArray;
            for (int i = 0; widths != null && i < widths.Count; i++)
            {
                PdfNumber number = PdfBasicObject.Extract(widths[i]) as PdfNumber;
                if (number != null && number.ValueAsDouble > 65535)
                    return true;
            }
            return false;
        }
    }

    /// <summary>True unless the WMode of an embedded CMap stream differs from the WMode its program defines (ISO 19005-1, 6.3.3.3).</summary>
    internal class FontCidSetAnalyzer : PdfPredicate<PdfFont>
    {
        protected override bool Analyze(PdfFont target)
        {
            PdfStream cmap = PdfAnalyzers.GetEntry(target.GetDictionary(), "Encoding") as PdfStream;
            if (cmap == null)
                return true;
            byte[] data = cmap.GetDecodedData();
            int position = PdfAnalyzers.IndexOf(data, "/WMode", 0);
            int programWMode = position < 0 ? 0 : data[PdfAnalyzers.IndexOf(data, " ", position) + 1] - '0';
            return PdfAnalyzers.GetInt(cmap, "WMode") == programWMode;
        }
    }
}
