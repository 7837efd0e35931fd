using System.Globalization;

using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// A resource dictionary (ISO 32000-1, 7.8.3): the named fonts, XObjects, colour spaces ... a
    /// content stream uses.
    /// </summary>
    public partial class PdfResources : PdfTreeNodeBase
    {
        /// <summary>
        /// Initializes new empty resources.
        /// </summary>
        public PdfResources(PdfDocument document)
            : base(document, new PdfDictionary(document))
        {
        }

        /// <summary>
        /// Initializes resources of a resource dictionary (direct, or an indirect reference).
        /// </summary>
        public PdfResources(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

        /// <summary>
        /// Returns the dictionary of a resource category ("Font", "XObject", "ColorSpace", "ExtGState",
        /// "Pattern", "Shading", "Properties"), made when create is set and it is missing.
        /// </summary>
        internal PdfDictionary GetCategory(string category, bool create)
        {
            PdfDictionary dictionary = GetDictionary();
            PdfDictionary result = dictionary.GetDictionary(category);
            if (result == null && create)
            {
                result = new PdfDictionary(Document);
                dictionary[category] = result;
            }
            return result;
        }

        /// <summary>
        /// Returns a resource by category and name (references followed), or null.
        /// </summary>
        internal PdfBasicObject GetResource(string category, string name)
        {
            PdfDictionary dictionary = GetCategory(category, false);
            return dictionary == null ? null : dictionary.Get(name);
        }

        /// <summary>
        /// Adds a resource under a new name made of the prefix and a number, and returns the name;
        /// a resource that stands in the category already keeps its name.
        /// </summary>
        internal string AddResource(string category, PdfBasicObject resource, string prefix)
        {
            PdfDictionary dictionary = GetCategory(category, true);
            foreach (string key in dictionary.Keys)
                if (dictionary[key] == resource || (resource is PdfIndirectReference && resource.Equals(dictionary[key])))
                    return key;
            int index = dictionary.Count;
            string name;
            do
            {
                index++;
                name = prefix + index.ToString(CultureInfo.InvariantCulture);
            } while (dictionary.ContainsKey(name));
            dictionary[name] = resource;
            return name;
        }

        /// <summary>
        /// Adds a resource node (made indirect) and returns its name.
        /// </summary>
        internal string AddResource(string category, PdfTreeNodeBase resource, string prefix)
        {
            return AddResource(category, resource.MakeIndirect(), prefix);
        }
    }
}
