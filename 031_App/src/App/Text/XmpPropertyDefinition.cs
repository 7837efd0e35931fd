using System.Collections.Generic;
using System.Xml;

using Vintasoft.Imaging.Metadata;

namespace App.Text
{
    /// <summary>
    /// A property of XMP metadata: a node with a namespace, a name and a text value or children.
    /// </summary>
    internal class XmpPropertyDefinition : MetadataNode
    {
        internal const string RdfNamespace = "http://www.w3.org/1999/02/22-rdf-syntax-ns#";

        string namespaceUri;
        string prefix;
        string text;

        internal XmpPropertyDefinition(string namespaceUri, string prefix, string localName, string text)
            : base(localName)
        {
            this.namespaceUri = namespaceUri;
            this.prefix = prefix;
            this.text = text;
        }

        internal string NamespaceUri { get { return namespaceUri; } }

        internal string Prefix { get { return prefix; } }

        internal string GetName() { return Name; }

        internal string GetText() { return text; }

        /// <summary>
        /// Reads a property element of an RDF description: a container, a struct or a simple value.
        /// </summary>
        internal static XmpPropertyDefinition Parse(XmlElement element)
        {
            foreach (XmlNode child in element.ChildNodes)
            {
                XmlElement container = child as XmlElement;
                if (container != null && container.NamespaceURI == RdfNamespace
                    && (container.LocalName == "Bag" || container.LocalName == "Seq" || container.LocalName == "Alt"))
                {
                    XmpContainerNode node = new XmpContainerNode(element.NamespaceURI, element.Prefix, element.LocalName, container.LocalName);
                    foreach (XmlNode item in container.ChildNodes)
                        if (item is XmlElement && item.LocalName == "li")
                            node.AddChild(ParseItem((XmlElement)item));
                    return node;
                }
            }
            XmlElement description = null;
            foreach (XmlNode child in element.ChildNodes)
                if (child is XmlElement && child.NamespaceURI == RdfNamespace && child.LocalName == "Description")
                    description = (XmlElement)child;
            if (description != null || element.GetAttribute("parseType", RdfNamespace) == "Resource")
            {
                XmpStructNode node = new XmpStructNode(element.NamespaceURI, element.Prefix, element.LocalName);
                AddFields(node, description ?? element);
                return node;
            }
            return new XmpPropertyDefinition(element.NamespaceURI, element.Prefix, element.LocalName, element.InnerText);
        }

        /// <summary>
        /// Adds the properties of an RDF description (its property attributes and elements).
        /// </summary>
        internal static void AddFields(MetadataNode node, XmlElement description)
        {
            foreach (XmlAttribute attribute in description.Attributes)
                if (attribute.NamespaceURI != RdfNamespace && attribute.Prefix != "xmlns" && attribute.Name != "xmlns" && attribute.NamespaceURI.Length > 0)
                    node.AddChild(new XmpPropertyDefinition(attribute.NamespaceURI, attribute.Prefix, attribute.LocalName, attribute.Value));
            foreach (XmlNode child in description.ChildNodes)
                if (child is XmlElement)
                    node.AddChild(Parse((XmlElement)child));
        }

        static XmpPropertyDefinition ParseItem(XmlElement item)
        {
            XmpPropertyDefinition node = Parse(item);
            if (node is XmpStructNode || node is XmpContainerNode)
                return node;
            return new XmpPropertyDefinition(item.NamespaceURI, item.Prefix, item.GetAttribute("xml:lang"), item.InnerText);
        }
    }

    /// <summary>
    /// An XMP array (rdf:Bag, rdf:Seq or rdf:Alt).
    /// </summary>
    internal class XmpContainerNode : XmpPropertyDefinition
    {
        string containerType;

        internal XmpContainerNode(string namespaceUri, string prefix, string localName, string containerType)
            : base(namespaceUri, prefix, localName, null)
        {
            this.containerType = containerType;
        }

        internal string GetContainerType() { return containerType; }
    }

    /// <summary>
    /// An XMP structure: a property whose value is a set of named fields.
    /// </summary>
    internal class XmpStructNode : XmpPropertyDefinition
    {
        internal XmpStructNode(string namespaceUri, string prefix, string localName)
            : base(namespaceUri, prefix, localName, null)
        {
        }
    }

    /// <summary>
    /// The namespaces of the XMP schemas that PDF/A names (XMP Specification 2004; ISO 19005-1, 6.7).
    /// </summary>
    internal static class XmpNamespaceConstants
    {
        internal const string DublinCoreNamespace = "http://purl.org/dc/elements/1.1/";
        internal const string XmpBasicNamespace = "http://ns.adobe.com/xap/1.0/";
        internal const string PdfNamespace = "http://ns.adobe.com/pdf/1.3/";
        internal const string PdfAIdentificationNamespace = "http://www.aiim.org/pdfa/ns/id/";
        internal const string PdfAExtensionNamespace = "http://www.aiim.org/pdfa/ns/extension/";

        /// <summary>The namespaces of the schemas predefined by the XMP Specification 2004, and their preferred prefixes.</summary>
        internal static readonly Dictionary<string, string> PredefinedSchemas = new Dictionary<string, string>
        {
            { DublinCoreNamespace, "dc" }, { XmpBasicNamespace, "xmp" }, { PdfNamespace, "pdf" },
            { "http://ns.adobe.com/xap/1.0/rights/", "xmpRights" }, { "http://ns.adobe.com/xap/1.0/mm/", "xmpMM" },
            { "http://ns.adobe.com/xap/1.0/bj/", "xmpBJ" }, { "http://ns.adobe.com/xap/1.0/t/pg/", "xmpTPg" },
            { "http://ns.adobe.com/xmp/1.0/DynamicMedia/", "xmpDM" }, { "http://ns.adobe.com/photoshop/1.0/", "photoshop" },
            { "http://ns.adobe.com/camera-raw-settings/1.0/", "crs" }, { "http://ns.adobe.com/tiff/1.0/", "tiff" },
            { "http://ns.adobe.com/exif/1.0/", "exif" }, { "http://ns.adobe.com/exif/1.0/aux/", "aux" },
            { "http://ns.adobe.com/xmp/Identifier/qual/1.0/", "xmpidq" },
            { PdfAIdentificationNamespace, "pdfaid" }, { PdfAExtensionNamespace, "pdfaExtension" },
            { "http://www.aiim.org/pdfa/ns/schema#", "pdfaSchema" }, { "http://www.aiim.org/pdfa/ns/property#", "pdfaProperty" },
            { "http://www.aiim.org/pdfa/ns/type#", "pdfaType" }, { "http://www.aiim.org/pdfa/ns/field#", "pdfaField" },
        };
    }

    /// <summary>
    /// The schemas an XMP check is about.
    /// </summary>
    internal static class XmpSchemaNames
    {
        internal const string ExtensionSchema = XmpNamespaceConstants.PdfAExtensionNamespace;
    }

    /// <summary>
    /// The XMP schemas a verifier accepts: namespace URI and the names of the properties that
    /// the extension schemas of the metadata define (an empty set: any name).
    /// </summary>
    internal class XmpVerifierOptions
    {
        internal readonly Dictionary<string, HashSet<string>> Schemas = new Dictionary<string, HashSet<string>>();

        internal bool IsSchemaDefined(string namespaceUri) { return Schemas.ContainsKey(namespaceUri); }

        internal bool IsPropertyDefined(string namespaceUri, string name)
        {
            HashSet<string> names;
            return Schemas.TryGetValue(namespaceUri, out names) && (names.Count == 0 || names.Contains(name));
        }
    }
}
