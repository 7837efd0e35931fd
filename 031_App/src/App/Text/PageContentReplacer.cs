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
    /// Rewrites the strings of text-showing operators of page and form content with other symbol codes.
    /// </summary>
    internal static class PageContentReplacer
    {
        /// <summary>
        /// Replaces the symbols of the map in the content of the nodes (pages and form XObjects).
        /// </summary>
        /// <returns>The nodes whose content changed.</returns>
        internal static PdfTreeNodeBase[] ReplaceSymbols(Dictionary<PdfTextSymbol, PdfTextSymbol[]> replaceMap, PdfTreeNodeBase[] nodes)
        {
            List<PdfTreeNodeBase> affected = new List<PdfTreeNodeBase>();
            foreach (PdfTreeNodeBase node in nodes)
            {
                PdfPage page = node as PdfPage;
                PdfResources resources = node.GetResources();
                byte[] content = page != null ? page.GetContentData() : node.GetBytes();
                byte[] replaced;
                if (ContentTextReplacer.Replace(node.Document, content, resources == null ? null : resources.GetDictionary(), replaceMap, out replaced))
                {
                    if (page != null)
                        page.SetPendingContent(replaced);
                    else
                        ((PdfResource)node).StreamObject.SetData(replaced, true);
                    affected.Add(node);
                }
            }
            return affected.ToArray();
        }
    }
}
