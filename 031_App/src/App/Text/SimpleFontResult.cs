using System;
using System.Collections.Generic;

using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree.Fonts;

namespace App.Text
{
    /// <summary>
    /// The Type 1 or CFF font program of a simple font.
    /// </summary>
    internal class SimpleFontResult : FontProgramBase
    {
        SimpleFont _font;

        FontProgram _program;

        internal SimpleFontResult(SimpleFont font, FontProgram program)
        {
            _font = font;
            _program = program;
        }

        internal FontProgram GetFontProgram()
        {
            return _program;
        }

        /// <summary>
        /// Maps the codes to the glyphs of the program whose names the encoding gives.
        /// </summary>
        protected override Dictionary<ulong, PathItem> CreateGlyphsByCode()
        {
            Dictionary<string, PathItem> glyphsByName = new Dictionary<string, PathItem>();
            // Any program that is not CffFontData is cast to CffCidFontProgram, so other program
            // types throw here.
            TextShowOperator table = _program is CffFontData ? ((CffFontData)_program).GetGlyphTable() : ((CffCidFontProgram)_program).GetGlyphTable();
            // When several glyphs share a name, the first one wins.
            foreach (PathItem glyph in table.GetGlyphs())
                if (!glyphsByName.ContainsKey(glyph.GetName()))
                    glyphsByName[glyph.GetName()] = glyph;
            Dictionary<ulong, PathItem> result = new Dictionary<ulong, PathItem>();
            PdfArray differences = null;
            // Without an Encoding dictionary, only the standard encoding applies.
            PdfDictionary encoding = _font.GetDictionary().GetDictionary("Encoding");
            if (encoding != null)
                differences = encoding.GetArray("Differences");
            // Works on a copy, so Differences override single codes without altering the shared
            // standard table.
            Dictionary<uint, string> names = new Dictionary<uint, string>(GlyphCodeTables.GetStandardEncoding());
            // A number sets the next code, and each following name takes consecutive codes. For
            // example, [32 /space /exclam 65 /A] maps 32, 33 and 65. Names before any number start
            // at 0.
            uint next = 0;
            for (int i = 0; differences != null && i < differences.Count; i++)
            {
                PdfNumber number = differences.Get(i) as PdfNumber;
                if (number != null)
                    next = (uint)number.ValueAsInt;
                else if (differences.GetName(i) != null)
                    names[next++] = differences.GetName(i);
            }
            foreach (KeyValuePair<uint, string> name in names)
            {
                PathItem glyph;
                if (glyphsByName.TryGetValue(name.Value, out glyph))
                {
                    // Each code gets its own item carrying that code's width. Names the program
                    // lacks leave their code unmapped.
                    PathItem codeGlyph = new PathItem(glyph.GetId(), name.Value);
                    codeGlyph.SetWidth(_font.GetWidth(name.Key));
                    result[name.Key] = codeGlyph;
                }
            }
            return result;
        }

        /// <summary>
        /// Finds the base and accent glyphs that accented glyphs of the used glyph names are composed of
        /// (the standard accented Latin names: base letter + accent name) and that the font holds.
        /// </summary>
        internal static void FindAccentComponents(IEnumerable<PathItem> glyphs, Dictionary<uint, string> glyphNames,
            out Dictionary<string, bool> accentComponents, out List<string> accentComponentNames)
        {
            accentComponents = new Dictionary<string, bool>();
            accentComponentNames = new List<string>();
            Dictionary<string, bool> fontGlyphs = new Dictionary<string, bool>();
            foreach (PathItem glyph in glyphs)
                fontGlyphs[glyph.GetName()] = true;
            Dictionary<string, bool> used = new Dictionary<string, bool>();
            foreach (string name in glyphNames.Values)
                used[name] = true;
            foreach (string name in glyphNames.Values)
            {
                foreach (string accent in Accents)
                {
                    // The name must be longer than the accent, so a bare accent name is not split
                    // into an empty base. For example, eacute splits into e and acute.
                    if (name.Length <= accent.Length || !name.EndsWith(accent, StringComparison.Ordinal))
                        continue;
                    string baseName = name.Substring(0, name.Length - accent.Length);
                    foreach (string component in new string[] { baseName, accent })
                    {
                        // Only glyphs the font holds and that are not used directly are collected,
                        // each once, in order of discovery.
                        if (fontGlyphs.ContainsKey(component) && !used.ContainsKey(component) && !accentComponents.ContainsKey(component))
                        {
                            accentComponents[component] = true;
                            accentComponentNames.Add(component);
                        }
                    }
                    // Only the first matching accent suffix is used.
                    break;
                }
            }
        }

        static readonly string[] Accents = { "acute", "grave", "circumflex", "dieresis", "tilde", "ring", "cedilla", "caron" };
    }
}
