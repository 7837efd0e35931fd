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
    /// Collects the character codes that the text-showing operators of a page (and of the form XObjects
    /// it draws) show in each font.
    /// </summary>
    internal static class PageFontResourceWalker
    {
        /// <summary>
        /// Adds the codes of the page to the sets of its fonts; a font whose set is null is left out.
        /// </summary>
        internal static void CollectFontSymbols(PdfPage page, Dictionary<PdfFont, Dictionary<ulong, bool>> fontSymbols,
            Dictionary<PdfTreeNodeBase, PdfResources> processedResources, out List<PdfFont> collectedFonts)
        {
            collectedFonts = new List<PdfFont>();
            PdfResources resources = page.GetResources();
            // Records the resources used for the page in the caller's map.
            processedResources[page] = resources;
            Walk(page.Document, page.GetContentData(), resources == null ? null : resources.GetDictionary(), fontSymbols, collectedFonts,
                new HashSet<PdfBasicObject>());
        }

        static void Walk(PdfDocument document, byte[] content, PdfDictionary resources, Dictionary<PdfFont, Dictionary<ulong, bool>> fontSymbols,
            List<PdfFont> fonts, HashSet<PdfBasicObject> visited)
        {
            ContentTokenizer tokenizer = new ContentTokenizer(content);
            List<object> operands = new List<object>();
            string op;
            // Holds the font of the last Tf in this content, so strings shown before any Tf are
            // not collected.
            PdfFont font = null;
            while (tokenizer.ReadOperation(operands, out op))
            {
                // The inline image data is read past here so that its bytes are not tokenized as
                // operators.
                if (op == "BI")
                {
                    tokenizer.ReadInlineImage();
                    continue;
                }
                if (op == "Tf" && operands.Count >= 1 && operands[0] is ContentName)
                {
                    font = ContentTextReplacer.GetFont(document, resources, ((ContentName)operands[0]).Value);
                    if (font != null && !fonts.Contains(font))
                        fonts.Add(font);
                }
                else if (op == "Do" && operands.Count >= 1 && operands[0] is ContentName)
                {
                    PdfDictionary xObjects = resources == null ? null : resources.GetDictionary("XObject");
                    PdfStream form = xObjects == null ? null : xObjects.Get(((ContentName)operands[0]).Value) as PdfStream;
                    // visited.Add makes each form stream walked at most once, so a form that draws
                    // itself, or two forms that draw each other, cannot recurse forever. A form
                    // without its own Resources uses those of the content that draws it.
                    if (form != null && form.GetName("Subtype") == "Form" && visited.Add(form))
                        Walk(document, form.GetDecodedData(), form.GetDictionary("Resources") ?? resources, fontSymbols, fonts, visited);
                }
                else if (font != null)
                {
                    foreach (byte[] text in ContentTextReplacer.GetStrings(op, operands))
                    {
                        Dictionary<ulong, bool> codes;
                        // A font that maps to null in fontSymbols is left out, so its strings are
                        // skipped for this operator.
                        if (fontSymbols.TryGetValue(font, out codes) && codes == null)
                            break;
                        if (codes == null)
                            fontSymbols[font] = codes = new Dictionary<ulong, bool>();
                        uint code;
                        // A code can span several bytes, so the index advances by the byte length
                        // that ReadCode reports for the code at i.
                        for (int i = 0; i < text.Length; i += font.ReadCode(text, i, out code))
                        {
                            font.ReadCode(text, i, out code);
                            codes[code] = true;
                        }
                    }
                }
            }
        }
    }
}
