using System.Collections.Generic;
using System.Linq;

namespace App.Fonts
{
    /// <summary>
    /// Represents the cmap subtable of format 12.
    /// </summary>
    class Format12Table : CmapSubtable
    {
        internal Format12Table(FontReader stream, Dictionary<uint, GlyphEntry> codeToGlyph, GlyphEntry[] tagToGlyphIndex, uint change)
            : base(stream, 12, codeToGlyph, tagToGlyphIndex, change)
        {
        }

        /// <summary>
        /// Reads the subtable from stream.
        /// </summary>
        internal override void InitFromStream()
        {
            length = stream.FxReadUint32();

            // skip the language field
            stream.FxReadUint32();

            // read number of groups
            uint nGroups = stream.FxReadUint32();

            // each group takes 12 bytes, so no more groups than the remaining data holds
            long remaining = (long)stream.GetLength() - (long)stream.GetPosition();
            // A position past the end would make this negative; treat it as room for no groups.
            if (remaining < 0)
                remaining = 0;
            // The product is computed in long so a large group count cannot wrap in 32 bits. For
            // example, 0x20000000 groups times 12 would overflow a uint.
            if ((long)nGroups * 12 > remaining)
                nGroups = (uint)(remaining / 12);

            // process each group
            for (uint i = 0; i < nGroups; i++)
            {
                // start character code
                uint startCharCode = stream.FxReadUint32();

                // end character code
                uint endCharCode = stream.FxReadUint32();

                // start of glyph code
                uint startGlyphCode = stream.FxReadUint32();

                // groups with a reversed range or codes beyond the Unicode range are ignored
                if (startCharCode > endCharCode || endCharCode > 0x10FFFF)
                    continue;

                // Counting from zero to end minus start always terminates, because end is at most
                // 0x10FFFF. A group 0x41..0x43 with start glyph 10 maps 0x41, 0x42 and 0x43 to
                // glyphs 10, 11 and 12.
                for (uint code = 0; code <= (endCharCode - startCharCode); code++)
                    SetCode(startCharCode + code, startGlyphCode + code);
            }
        }
    }

    /// <summary>
    /// Represents the cmap subtable which maps glyph ranges.
    /// </summary>
    class GlyphRangeTable : CmapSubtable
    {
        internal GlyphRangeTable(FontReader stream, Dictionary<uint, GlyphEntry> codeToGlyph, GlyphEntry[] tagToGlyphIndex, uint change)
            : base(stream, 12, codeToGlyph, tagToGlyphIndex, change)
        {
        }
    }
}
