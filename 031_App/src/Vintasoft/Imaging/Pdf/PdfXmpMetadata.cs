using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

using App.Text;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;

namespace Vintasoft.Imaging.Pdf
{
    /// <summary>
    /// The XMP metadata held by a metadata stream, read into XMP properties.
    /// </summary>
    public partial class PdfXmpMetadata : PdfTreeNodeBase
    {
        string text;
        XmlDocument xml;
        Dictionary<string, string> packetAttributes = new Dictionary<string, string>();
        List<XmpPropertyDefinition> properties = new List<XmpPropertyDefinition>();

        internal PdfXmpMetadata(PdfMetadataResource resource)
            : base(resource.Document, resource.BasicObject)
        {
            PdfStream stream = GetDictionary() as PdfStream;
            byte[] data = stream == null ? null : stream.GetDecodedData();
            // Without a stream or decoded data, text and xml stay null, so IsWellFormed and HasRdf
            // are false and both collections stay empty.
            if (data == null)
                return;
            text = Encoding.UTF8.GetString(data);
            // Ordinal search, so the header is found only with exactly this spelling and case.
            int header = text.IndexOf("<?xpacket begin=", StringComparison.Ordinal);
            if (header >= 0)
            {
                int end = text.IndexOf("?>", header, StringComparison.Ordinal);
                // Skips the 10 characters of "<?xpacket " so the text starts at "begin=". With the
                // header at 0 and "?>" at 40, this reads 30 characters. Without "?>", end is -1
                // and the length clamps to 0. Splitting is on spaces only, so a quoted value that
                // holds a space is cut apart.
                string[] parts = text.Substring(header + 10, Math.Max(0, end - header - 10)).Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string part in parts)
                {
                    int equals = part.IndexOf('=');
                    // equals > 0 drops parts with no name before '='. If a name repeats, its last
                    // value wins.
                    if (equals > 0)
                        packetAttributes[part.Substring(0, equals)] = part.Substring(equals + 1).Trim('"', '\'');
                }
            }
            try
            {
                xml = new XmlDocument();
                // Encoding.UTF8.GetString keeps a leading byte order mark as U+FEFF, so it is
                // trimmed before parsing.
                xml.LoadXml(text.TrimStart('\uFEFF'));
            }
            catch (XmlException)
            {
                // The packet attributes read above are kept even when the XML does not parse.
                xml = null;
                return;
            }
            XmpStructNode descriptions = new XmpStructNode(null, null, null);
            // Only rdf:Description elements whose parent is named RDF add top-level properties.
            // Nested descriptions are skipped here.
            foreach (XmlElement description in xml.GetElementsByTagName("Description", XmpPropertyDefinition.RdfNamespace))
                if (description.ParentNode != null && description.ParentNode.LocalName == "RDF")
                    XmpPropertyDefinition.AddFields(descriptions, description);
            foreach (XmpPropertyDefinition property in descriptions)
                properties.Add(property);
        }

        /// <summary>
        /// Gets whether the stream holds well-formed XML.
        /// </summary>
        internal bool IsWellFormed { get { return xml != null; } }

        /// <summary>
        /// Gets whether the XML has an rdf:RDF element.
        /// </summary>
        internal bool HasRdf { get { return xml != null && xml.GetElementsByTagName("RDF", XmpPropertyDefinition.RdfNamespace).Count > 0; } }

        /// <summary>
        /// Gets the attributes of the xpacket header.
        /// </summary>
        internal Dictionary<string, string> PacketAttributes { get { return packetAttributes; } }

        /// <summary>
        /// Gets the top level properties of all rdf:Description elements.
        /// </summary>
        internal IList<XmpPropertyDefinition> TopLevelProperties { get { return properties; } }

        /// <summary>
        /// Returns the top level property of the namespace with the specified name.
        /// </summary>
        internal XmpPropertyDefinition GetProperty(string namespaceUri, string name)
        {
            // Returns the first match in document order. The == comparison is ordinal and
            // case-sensitive.
            foreach (XmpPropertyDefinition property in properties)
                if (property.NamespaceUri == namespaceUri && property.Name == name)
                    return property;
            return null;
        }

        /// <summary>
        /// Returns the options that accept the predefined schemas and the schemas that the
        /// pdfaExtension:schemas property of this metadata defines.
        /// </summary>
        internal XmpVerifierOptions GetVerifierOptions()
        {
            // Each call builds new options, so the added schemas never leak into another call's
            // result.
            XmpVerifierOptions options = PdfAnalyzers.CreateAll();
            XmpPropertyDefinition schemas = GetProperty(XmpNamespaceConstants.PdfAExtensionNamespace, "schemas");
            if (schemas != null)
                foreach (XmpPropertyDefinition schema in schemas)
                {
                    string namespaceUri = null;
                    HashSet<string> names = new HashSet<string>();
                    foreach (XmpPropertyDefinition field in schema)
                    {
                        if (field.Name == "namespaceURI")
                            namespaceUri = field.GetText();
                        if (field.Name == "property")
                            foreach (XmpPropertyDefinition property in field)
                                foreach (XmpPropertyDefinition propertyField in property)
                                    if (propertyField.Name == "name" && propertyField.GetText() != null)
                                        names.Add(propertyField.GetText());
                    }
                    // A later schema with the same namespace URI replaces the earlier name set
                    // rather than merging with it. A schema without namespaceURI adds nothing.
                    if (namespaceUri != null)
                        options.Schemas[namespaceUri] = names;
                }
            return options;
        }
    }
}
