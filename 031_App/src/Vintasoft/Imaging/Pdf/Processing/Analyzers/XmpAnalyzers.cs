using System;
using System.Globalization;

using App.Text;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Processing.Analyzers;

namespace Vintasoft.Imaging.Pdf.Processing.Analyzers
{
    // Analyzers of XMP metadata (ISO 19005-1 clause 6.7; ISO 19005-2 clause 6.6).

    /// <summary>The metadata stream is not well-formed XML.</summary>
    internal class XmpMetadataAnalyzer : PdfPredicate<PdfXmpMetadata>
    {
        protected override bool Analyze(PdfXmpMetadata target) { return !target.IsWellFormed; }
    }

    /// <summary>The metadata has no RDF (it is not XMP).</summary>
    internal class XmpMetadataHeaderAnalyzer : PdfPredicate<PdfXmpMetadata>
    {
        protected override bool Analyze(PdfXmpMetadata target) { return target.IsWellFormed && !target.HasRdf; }
    }

    /// <summary>The xpacket header has the attribute (bytes and encoding are forbidden, ISO 19005-1, 6.7.5).</summary>
    internal class XmpPacketAnalyzer : PdfPredicate<PdfXmpMetadata>
    {
        string attributeName;
        internal XmpPacketAnalyzer(string attributeName) { this.attributeName = attributeName; }
        protected override bool Analyze(PdfXmpMetadata target) { return target.PacketAttributes.ContainsKey(attributeName); }
    }

    /// <summary>True when every property of the schema uses the prefix the schema prescribes (ISO 19005-1, 6.7.8 and 6.7.11).</summary>
    internal class XmpSchemaAnalyzer : PredicateAnalyzer<PdfXmpMetadata>
    {
        string namespaceUri;
        internal XmpSchemaAnalyzer(string namespaceUri) : base(namespaceUri) { this.namespaceUri = namespaceUri; }
        protected override bool Analyze(PdfXmpMetadata target)
        {
            string prefix = XmpNamespaceConstants.PredefinedSchemas[namespaceUri];
            foreach (XmpPropertyDefinition property in target.TopLevelProperties)
                if (property.NamespaceUri == namespaceUri && property.Prefix != prefix)
                    return false;
            return true;
        }
    }

    /// <summary>True when the metadata holds the PDF/A identification schema (ISO 19005-1, 6.7.11).</summary>
    internal class XmpIdentificationAnalyzer : PdfPredicate<PdfXmpMetadata>
    {
        protected override bool Analyze(PdfXmpMetadata target)
        {
            foreach (XmpPropertyDefinition property in target.TopLevelProperties)
                if (property.NamespaceUri == XmpNamespaceConstants.PdfAIdentificationNamespace)
                    return true;
            return false;
        }
    }

    /// <summary>True when the PDF/A identification schema has the property.</summary>
    internal class XmpPropertyAnalyzer : PdfPredicate<PdfXmpMetadata>
    {
        string name;
        internal XmpPropertyAnalyzer(string name) { this.name = name; }
        protected override bool Analyze(PdfXmpMetadata target) { return target.GetProperty(XmpNamespaceConstants.PdfAIdentificationNamespace, name) != null; }
    }

    /// <summary>The value of a property of the PDF/A identification schema.</summary>
    internal class XmpPropertyValueGetter : XmpSimplePropertyGetter
    {
        internal XmpPropertyValueGetter(string name) : base(XmpNamespaceConstants.PdfAIdentificationNamespace, name) { }
    }

    /// <summary>True when pdfaid:part has the specified value.</summary>
    internal class XmpPartAnalyzer : PdfPredicate<PdfXmpMetadata>
    {
        int part;
        internal XmpPartAnalyzer(int part) { this.part = part; }
        protected override bool Analyze(PdfXmpMetadata target)
        {
            XmpPropertyDefinition property = target.GetProperty(XmpNamespaceConstants.PdfAIdentificationNamespace, "part");
            return property == null || property.GetText() == part.ToString(CultureInfo.InvariantCulture);
        }
    }

    /// <summary>True when the extension schemas are described by pdfaSchema structures with a namespace, a prefix and properties.</summary>
    internal class XmpExtensionSchemaAnalyzer : PdfPredicate<XmpWithExtensionSchemasVerifierParams>
    {
        protected override bool Analyze(XmpWithExtensionSchemasVerifierParams target)
        {
            foreach (PdfXmpMetadata metadata in target.GetDocumentContext().GetXmpMetadata())
            {
                XmpPropertyDefinition schemas = metadata.GetProperty(XmpNamespaceConstants.PdfAExtensionNamespace, "schemas");
                if (schemas == null)
                    continue;
                if (!(schemas is XmpContainerNode) || ((XmpContainerNode)schemas).GetContainerType() != "Bag")
                    return true;
                foreach (XmpPropertyDefinition schema in schemas)
                {
                    bool hasNamespace = false, hasPrefix = false;
                    foreach (XmpPropertyDefinition field in schema)
                    {
                        hasNamespace |= field.Name == "namespaceURI";
                        hasPrefix |= field.Name == "prefix";
                    }
                    if (!hasNamespace || !hasPrefix)
                        return true;
                }
            }
            return false;
        }
    }

    /// <summary>The schema of the property is neither predefined nor described by an extension schema.</summary>
    internal class XmpTopLevelPropertyAnalyzer : PdfPredicate<XmpTopLevelPropertyVerifierParams>
    {
        protected override bool Analyze(XmpTopLevelPropertyVerifierParams target)
        {
            return !target.GetSchemaOptions().IsSchemaDefined(target.GetProperty().NamespaceUri);
        }
    }

    /// <summary>The schema of the property is known but does not define the property.</summary>
    internal class XmpTopLevelPropertyNamespaceAnalyzer : PdfPredicate<XmpTopLevelPropertyVerifierParams>
    {
        protected override bool Analyze(XmpTopLevelPropertyVerifierParams target)
        {
            XmpPropertyDefinition property = target.GetProperty();
            return target.GetSchemaOptions().IsSchemaDefined(property.NamespaceUri) && !target.GetNameOptions().IsPropertyDefined(property.NamespaceUri, property.GetName());
        }
    }

    /// <summary>The property value does not have the type its definition names.</summary>
    internal class XmpPropertyValueAnalyzer : PdfPredicate<XmpPropertyValueVerifierParams>
    {
        protected override bool Analyze(XmpPropertyValueVerifierParams target)
        {
            return target.GetValueDefinition() != null && !target.GetValueDefinition().Check(target.GetProperty());
        }
    }

    /// <summary>Reads a document information entry of the document of the metadata.</summary>
    internal class DocumentInfoStringGetter : PdfGetter<PdfXmpMetadata, string>
    {
        string key;
        internal DocumentInfoStringGetter(string key) { this.key = key; }
        public override bool TryGetPropertyValue(PdfXmpMetadata target, out string value)
        {
            PdfDocumentInformation information = target.Document.DocumentInformation;
            value = information == null || information.GetDictionary() == null ? null : information.GetDictionary().GetUnicodeString(key);
            return value != null;
        }
    }

    /// <summary>Reads a date entry of the document information.</summary>
    internal class DocumentInfoDateGetter : PdfGetter<PdfXmpMetadata, InfoDateValue>
    {
        string key;
        internal DocumentInfoDateGetter(string key) { this.key = key; }
        public override bool TryGetPropertyValue(PdfXmpMetadata target, out InfoDateValue value)
        {
            PdfDocumentInformation information = target.Document.DocumentInformation;
            string text = information == null || information.GetDictionary() == null ? null : information.GetDictionary().GetString(key);
            value = InfoDateValue.FromPdfDate(text);
            return value != null;
        }
    }

    /// <summary>Reads the x-default item of a language alternative (for example dc:title).</summary>
    internal class XmpArrayItemGetter : PdfGetter<PdfXmpMetadata, string>
    {
        string namespaceUri, name, language;
        internal XmpArrayItemGetter(string namespaceUri, string name, string language) { this.namespaceUri = namespaceUri; this.name = name; this.language = language; }
        public override bool TryGetPropertyValue(PdfXmpMetadata target, out string value)
        {
            value = null;
            XmpPropertyDefinition property = target.GetProperty(namespaceUri, name);
            if (property != null)
                foreach (XmpPropertyDefinition item in property)
                    if (item.Name == language || value == null)
                        value = item.GetText();
            return value != null;
        }
    }

    /// <summary>Reads the first entry of an ordered array (dc:creator holds the Author as its first and only entry, ISO 19005-1, 6.7.3).</summary>
    internal class XmpSequenceItemGetter : XmpArrayItemGetter
    {
        internal XmpSequenceItemGetter(string namespaceUri, string name) : base(namespaceUri, name, null) { }
    }

    /// <summary>Reads a simple text property.</summary>
    internal class XmpSimplePropertyGetter : PdfGetter<PdfXmpMetadata, string>
    {
        string namespaceUri, name;
        internal XmpSimplePropertyGetter(string namespaceUri, string name) { this.namespaceUri = namespaceUri; this.name = name; }
        public override bool TryGetPropertyValue(PdfXmpMetadata target, out string value)
        {
            XmpPropertyDefinition property = target.GetProperty(namespaceUri, name);
            value = property == null ? null : property.GetText();
            return value != null;
        }
    }

    /// <summary>Reads a date property.</summary>
    internal class XmpDatePropertyGetter : PdfGetter<PdfXmpMetadata, InfoDateValue>
    {
        string namespaceUri, name;
        internal XmpDatePropertyGetter(string namespaceUri, string name) { this.namespaceUri = namespaceUri; this.name = name; }
        public override bool TryGetPropertyValue(PdfXmpMetadata target, out InfoDateValue value)
        {
            XmpPropertyDefinition property = target.GetProperty(namespaceUri, name);
            value = property == null ? null : InfoDateValue.FromXmpDate(property.GetText());
            return value != null;
        }
    }

    /// <summary>
    /// True when a document information entry is present and the XMP metadata lacks the
    /// equivalent property or holds another value (ISO 19005-1, 6.7.3).
    /// </summary>
    internal class MetadataMismatchAnalyzer<T> : PdfPredicate<PdfXmpMetadata>
    {
        Analyzer<PdfXmpMetadata, T> infoGetter, xmpGetter;
        internal MetadataMismatchAnalyzer(Analyzer<PdfXmpMetadata, T> infoGetter, Analyzer<PdfXmpMetadata, T> xmpGetter) { this.infoGetter = infoGetter; this.xmpGetter = xmpGetter; }
        protected override bool Analyze(PdfXmpMetadata target)
        {
            T info, xmp;
            if (!infoGetter.TryAnalyze(target, out info))
                return false;
            return !xmpGetter.TryAnalyze(target, out xmp) || !Equals(info, xmp);
        }
    }

    /// <summary>True when the collection holds any tree node.</summary>
    internal class AnyTreeNodeAnalyzer : PdfPredicate<System.Collections.Generic.IEnumerable<PdfTreeNodeBase>>
    {
        protected override bool Analyze(System.Collections.Generic.IEnumerable<PdfTreeNodeBase> target)
        {
            foreach (PdfTreeNodeBase node in target)
                return true;
            return false;
        }
    }
}
