using System.Collections.Generic;

using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Fonts;

namespace App.Text
{
    /// <summary>
    /// An encoding of a simple font given by glyph names of codes (a Differences array, 9.6.6.1).
    /// </summary>
    internal partial class FontEncoding
    {
        /// <summary>
        /// Maps a character code to its glyph name. Each code appears at most once.
        /// </summary>
        Dictionary<uint, string> _glyphNames;

        FontEncoding(Dictionary<uint, string> glyphNames)
        {
            _glyphNames = glyphNames;
        }

        internal static FontEncoding Create(PdfDocument document, Dictionary<uint, string> glyphNames)
        {
            // Copies the names, so later changes to the caller's dictionary do not reach this
            // encoding.
            return new FontEncoding(new Dictionary<uint, string>(glyphNames));
        }

        /// <summary>
        /// Returns the encoding of a font's Encoding dictionary (null: none).
        /// </summary>
        internal static FontEncoding Read(PdfDictionary encoding)
        {
            return encoding == null ? null : new FontEncoding(ReadGlyphNames(encoding));
        }

        internal static Dictionary<uint, string> ReadGlyphNames(PdfDictionary encoding)
        {
            Dictionary<uint, string> result = new Dictionary<uint, string>();
            PdfArray differences = encoding == null ? null : encoding.GetArray("Differences");
            // Names that come before any number get codes from 0 up.
            uint code = 0;
            for (int i = 0; differences != null && i < differences.Count; i++)
            {
                PdfNumber number = differences.Get(i) as PdfNumber;
                // A number sets the code for the next name. Each name takes the current code and
                // advances it, so [32 /space /exclam 65 /A] gives 32, 33 and 65. A repeated code
                // keeps its last name, and other items are skipped without advancing.
                if (number != null)
                    code = (uint)number.ValueAsInt;
                else if (differences.GetName(i) != null)
                    result[code++] = differences.GetName(i);
            }
            return result;
        }

        /// <summary>
        /// Returns the Encoding dictionary with the Differences array.
        /// </summary>
        internal PdfDictionary ToPdfObject(PdfDocument document)
        {
            PdfDictionary result = new PdfDictionary(document);
            result["Type"] = new PdfName("Encoding");
            PdfArray differences = new PdfArray(document);
            // Sorting makes consecutive codes share a single leading number, matching how
            // ReadGlyphNames reads them back.
            List<uint> codes = new List<uint>(_glyphNames.Keys);
            codes.Sort();
            for (int i = 0; i < codes.Count; i++)
            {
                // A number is written only where a run of consecutive codes starts. Codes 32, 33
                // and 65 give [32 /space /exclam 65 /A]. With no names, the array is empty.
                if (i == 0 || codes[i] != codes[i - 1] + 1)
                    differences.Add(new PdfIntegerNumber((int)codes[i]));
                differences.Add(new PdfName(_glyphNames[codes[i]]));
            }
            result["Differences"] = differences;
            return result;
        }
    }
}
