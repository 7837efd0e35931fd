using System.Collections.Generic;

using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Processing;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Fonts;

namespace App.Text
{
    /// <summary>
    /// The font members the font analyzers (FontFlagAnalyzer, FontEncodingAnalyzer, FontProgramAnalyzer) read.
    /// </summary>
    internal static class FontAnalyzerSupport
    {
        /// <summary>
        /// Returns the font descriptor of the font (of the descendant font for composite fonts).
        /// </summary>
        internal static FontObject GetFontInfo(this PdfFont font)
        {
            return font.FontObject;
        }

        /// <summary>
        /// Returns the encoding of a simple font (null when it has no encoding dictionary).
        /// </summary>
        internal static FontEncoding GetFontInfo(this SimpleFont font)
        {
            PdfDictionary encoding = PdfAnalyzers.GetEntry(font, "Encoding") as PdfDictionary;
            return encoding == null ? null : FontEncoding.Read(encoding);
        }

        /// <summary>
        /// Gets whether the descriptor describes a font without an embedded program.
        /// </summary>
        internal static bool IsStandard(this FontObject descriptor)
        {
            return descriptor.FontFile == null && descriptor.FontFile2 == null && descriptor.FontFile3 == null;
        }

        /// <summary>
        /// Returns the CIDSet stream of the CIDFont descriptor (null when missing).
        /// </summary>
        internal static PdfTreeNodeBase GetFontStream(this EmbeddedFontFile descriptor)
        {
            PdfDictionary dictionary = descriptor.GetDictionary();
            return dictionary == null || !(PdfAnalyzers.GetEntry(dictionary, "CIDSet") is PdfStream) ? null : new PdfIccProfileResource(descriptor.Document, dictionary["CIDSet"]);
        }

        /// <summary>
        /// Returns the font program of the font.
        /// </summary>
        internal static FontProgramBase GetFontSource(this PdfFontProcessingParams target)
        {
            try { return FontProgramLoader.ExtractFontProgram(target.Font); }
            catch (System.Exception) { return null; }
        }

        /// <summary>
        /// Gets whether the font is a subset (its name has a six-letter tag and "+").
        /// </summary>
        internal static bool HasSubset(this PdfFontProcessingParams target)
        {
            return FontDictionaryReader.IsSubset(target.Font);
        }

        /// <summary>
        /// Returns the font program of a subset font.
        /// </summary>
        internal static FontProgramBase GetSubsetSource(this PdfFontProcessingParams target)
        {
            return target.HasSubset() ? target.GetFontSource() : null;
        }
    }

    internal partial class FontEncoding
    {
        /// <summary>
        /// Gets whether the encoding has a Differences array.
        /// </summary>
        internal bool HasDifferences() { return _glyphNames != null && _glyphNames.Count > 0; }

        /// <summary>
        /// Returns the glyph names of the Differences array by code.
        /// </summary>
        internal Dictionary<uint, string> GetDifferences() { return _glyphNames; }
    }

    internal partial class FontProgramAnalyzer
    {
        /// <summary>
        /// Returns true when the CIDSet of the composite font marks fewer glyphs than its embedded
        /// TrueType program holds (the CIDSet then does not identify all CIDs of the program).
        /// </summary>
        static bool ContainsGlyphs(BitMask cidSet, Type0Font font, object source)
        {
            PdfStream program = FontDictionaryReader.Descriptor(font) == null ? null : PdfAnalyzers.GetEntry(FontDictionaryReader.Descriptor(font), "FontFile2") as PdfStream;
            PdfStream set = FontDictionaryReader.Descriptor(font) == null ? null : PdfAnalyzers.GetEntry(FontDictionaryReader.Descriptor(font), "CIDSet") as PdfStream;
            byte[] data = program == null ? null : program.GetDecodedData();
            byte[] bits = set == null ? null : set.GetDecodedData();
            MaximumProfileTable maxp = data == null ? null : new GlyphSource(data).FindTable("maxp") as MaximumProfileTable;
            if (maxp != null)
                maxp.Read();
            int glyphCount = maxp == null ? 0 : maxp.GetGlyphCount();
            if (glyphCount <= 0 || bits == null)
                return false;
            int marked = 0;
            foreach (byte b in bits)
                for (int i = 0; i < 8; i++)
                    if ((b & (0x80 >> i)) != 0)
                        marked++;
            return marked < glyphCount;
        }
    }
}

namespace App.Text
{
    /// <summary>
    /// The member of content stream command params that DocumentCatalogGetter reads.
    /// </summary>
    internal static class ContentStreamCommandSupport
    {
        /// <summary>
        /// Returns the page (or form, or appearance) whose content holds the command.
        /// </summary>
        internal static PdfTreeNodeBase GetPage(this PdfContentStreamCommandProcessingParams target)
        {
            return target.ContentStreamParams.TreeNode;
        }
    }
}
