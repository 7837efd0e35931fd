using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Content.TextExtraction;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Fonts;

namespace App.Text
{
    /// <summary>
    /// Reads and writes content streams for the font tools.
    /// </summary>
    internal static class ContentTextReplacer
    {
        internal static PdfFont GetFont(PdfDocument document, PdfDictionary resources, string name)
        {
            PdfDictionary fonts = resources == null ? null : resources.GetDictionary("Font");
            return fonts == null || name == null || !fonts.ContainsKey(name) ? null : PdfFont.Create(document, fonts[name]);
        }

        /// <summary>
        /// Returns the strings a text-showing operator shows.
        /// </summary>
        internal static List<byte[]> GetStrings(string op, List<object> operands)
        {
            List<byte[]> result = new List<byte[]>();
            // The " operator takes word spacing, character spacing and the string, so the string
            // is the third operand. Numbers inside a TJ array are position adjustments and are
            // skipped.
            if ((op == "Tj" || op == "'") && operands.Count >= 1 && operands[0] is byte[])
                result.Add((byte[])operands[0]);
            else if (op == "\"" && operands.Count >= 3 && operands[2] is byte[])
                result.Add((byte[])operands[2]);
            else if (op == "TJ" && operands.Count >= 1 && operands[0] is List<object>)
                foreach (object item in (List<object>)operands[0])
                    if (item is byte[])
                        result.Add((byte[])item);
            return result;
        }

        /// <summary>
        /// Writes the content again with the codes of the replaced symbols changed to those of their replacements.
        /// </summary>
        internal static bool Replace(PdfDocument document, byte[] content, PdfDictionary resources,
            Dictionary<PdfTextSymbol, PdfTextSymbol[]> replaceMap, out byte[] result)
        {
            Dictionary<PdfFont, Dictionary<ulong, PdfTextSymbol[]>> map = new Dictionary<PdfFont, Dictionary<ulong, PdfTextSymbol[]>>();
            foreach (KeyValuePair<PdfTextSymbol, PdfTextSymbol[]> entry in replaceMap)
            {
                if (!map.ContainsKey(entry.Key.Font))
                    map[entry.Key.Font] = new Dictionary<ulong, PdfTextSymbol[]>();
                // A later entry with the same font and code overwrites an earlier one.
                map[entry.Key.Font][entry.Key.ContentSymbolCode] = entry.Value;
            }
            bool changed = false;
            // Code page 28591 maps each byte to the character of the same value, so the bytes of
            // strings pass through the parser unchanged.
            ContentStreamBuffer buffer = ContentStreamParser.Parse(Encoding.GetEncoding(28591).GetString(content), null);
            PdfFont font = null;
            foreach (ContentElement element in buffer.GetElements())
            {
                string op = element.GetName();
                List<object> operands = element.GetOperands();
                if (element is TextElement)
                    font = GetFont(document, resources, ((TextElement)element).GetFontResourceName());
                Dictionary<ulong, PdfTextSymbol[]> fontMap;
                if (font == null || !map.TryGetValue(font, out fontMap))
                    continue;
                for (int i = 0; i < operands.Count; i++)
                {
                    if (operands[i] is byte[] && (op == "Tj" || op == "'" || op == "\""))
                        changed |= ReplaceCodes(font, fontMap, operands, i);
                    else if (operands[i] is List<object> && op == "TJ")
                    {
                        List<object> items = (List<object>)operands[i];
                        for (int j = 0; j < items.Count; j++)
                            if (items[j] is byte[])
                                changed |= ReplaceCodes(font, fontMap, items, j);
                    }
                }
            }
            // Null when nothing matched, so callers can keep the original stream.
            result = changed ? buffer.GetBytes() : null;
            return changed;
        }

        static bool ReplaceCodes(PdfFont font, Dictionary<ulong, PdfTextSymbol[]> fontMap, List<object> list, int index)
        {
            byte[] data = (byte[])list[index];
            MemoryStream result = new MemoryStream();
            bool changed = false;
            uint code;
            for (int i = 0; i < data.Length; )
            {
                // Codes can differ in length, so the loop advances by the length read rather than
                // by one byte.
                int length = font.ReadCode(data, i, out code);
                PdfTextSymbol[] replacement;
                if (fontMap.TryGetValue(code, out replacement))
                {
                    changed = true;
                    foreach (PdfTextSymbol symbol in replacement)
                        for (int k = symbol.Font.GetCodeLength((uint)symbol.ContentSymbolCode) - 1; k >= 0; k--)
                            result.WriteByte((byte)(symbol.ContentSymbolCode >> (8 * k)));
                }
                else
                {
                    result.Write(data, i, length);
                }
                i += length;
            }
            list[index] = result.ToArray();
            return changed;
        }
    }
}
