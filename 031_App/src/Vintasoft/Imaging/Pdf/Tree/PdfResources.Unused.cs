using System.Collections.Generic;
using System.IO;

using App.Text;
using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree
{
    public partial class PdfResources
    {
        /// <summary>
        /// The categories of named resources (ISO 32000-1, table 33).
        /// </summary>
        static readonly string[] NamedCategories = new string[] { "ExtGState", "ColorSpace", "Pattern", "Shading", "XObject", "Font", "Properties" };

        /// <summary>
        /// Returns the names written in a content stream (every name token counts: operands of Do, Tf,
        /// gs, cs, scn, sh, BDC, DP and of inline images).
        /// </summary>
        internal static HashSet<string> GetNamesUsedInContent(byte[] content)
        {
            HashSet<string> result = new HashSet<string>();
            PdfObjectParser parser = new PdfObjectParser(new MemoryStream(content));
            string token;
            while ((token = parser.ReadToken()) != null)
            {
                if (token.Length > 1 && token[0] == '/')
                    result.Add(PdfName.Decode(token.Substring(1)));
                else if (token == "(")
                    parser.ReadLiteralStringBody();
                else if (token == "<")
                    parser.ReadHexStringBody();
            }
            return result;
        }

        /// <summary>
        /// Removes the unused named resources of the form XObjects that resources hold.
        /// </summary>
        internal static bool RemoveUnusedInForms(PdfDocument document, PdfResources resources, HashSet<PdfStream> visited)
        {
            bool removed = false;
            PdfDictionary xObjects = resources.GetCategory("XObject", false);
            if (xObjects == null)
                return false;
            foreach (string name in xObjects.Keys)
            {
                PdfStream form = xObjects.Get(name) as PdfStream;
                if (form == null || form.GetName("Subtype") != "Form" || !visited.Add(form))
                    continue;
                PdfFormXObjectResource resource = new PdfFormXObjectResource(document, xObjects[name]);
                removed |= resource.RemoveUnusedNamedResources(false);
                PdfResources formResources = resource.GetResources();
                if (formResources != null)
                    removed |= RemoveUnusedInForms(document, formResources, visited);
            }
            return removed;
        }

        /// <summary>
        /// Removes the named resources that a content does not name.
        /// </summary>
        /// <returns>True when a resource was removed.</returns>
        internal bool RemoveNamesNotUsed(HashSet<string> usedNames)
        {
            bool removed = false;
            PdfDictionary dictionary = GetDictionary();
            if (dictionary == null)
                return false;
            foreach (string category in NamedCategories)
            {
                PdfDictionary names = dictionary.GetDictionary(category);
                if (names == null)
                    continue;
                foreach (string name in names.Keys)
                {
                    if (!usedNames.Contains(name))
                    {
                        names.Remove(name);
                        removed = true;
                    }
                }
            }
            return removed;
        }
    }
}
