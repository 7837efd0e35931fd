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
    /// Finds the resources that tree nodes (pages, form XObjects) use, with the form XObjects inside them.
    /// </summary>
    internal static class TreeNodeResourceMapper
    {
        /// <summary>
        /// Every node reached gets a key, with an empty list when it has no XObjects. visited is
        /// shared by all nodes, so an XObject used by several pages or forms is listed only under
        /// the first one reached. A form that contains itself does not recurse forever.
        /// </summary>
        internal static Dictionary<PdfTreeNodeBase, List<PdfResource>> GetNodeResources(PdfTreeNodeBase[] nodes)
        {
            Dictionary<PdfTreeNodeBase, List<PdfResource>> result = new Dictionary<PdfTreeNodeBase, List<PdfResource>>();
            HashSet<PdfBasicObject> visited = new HashSet<PdfBasicObject>();
            foreach (PdfTreeNodeBase node in nodes)
                AddNode(node, result, visited);
            return result;
        }

        static void AddNode(PdfTreeNodeBase node, Dictionary<PdfTreeNodeBase, List<PdfResource>> result, HashSet<PdfBasicObject> visited)
        {
            List<PdfResource> resources = new List<PdfResource>();
            result[node] = resources;
            PdfResources nodeResources = node.GetResources();
            PdfDictionary xObjects = nodeResources == null ? null : nodeResources.GetDictionary().GetDictionary("XObject");
            if (xObjects == null)
                return;
            foreach (string name in xObjects.Keys)
            {
                PdfStream stream = xObjects.Get(name) as PdfStream;
                // Entries that are not streams are skipped, and Add returns false for a stream
                // already seen.
                if (stream == null || !visited.Add(stream))
                    continue;
                if (stream.GetName("Subtype") == "Form")
                {
                    // A form is listed here and also becomes a key of its own, holding the
                    // XObjects it uses.
                    PdfFormXObjectResource form = new PdfFormXObjectResource(node.Document, xObjects[name]);
                    resources.Add(form);
                    AddNode(form, result, visited);
                }
                else
                {
                    resources.Add(new PdfResource(node.Document, xObjects[name]));
                }
            }
        }
    }
}
