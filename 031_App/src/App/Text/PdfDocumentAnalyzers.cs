using System;
using System.Collections.Generic;

using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Processing;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Annotations;
using Vintasoft.Imaging.Pdf.Tree.DigitalSignatures;
using Vintasoft.Imaging.Pdf.Tree.InteractiveForms;
using Vintasoft.Imaging.Processing.Analyzers;

namespace App.Text
{
    // Analyzers of the file structure, the catalog, actions, forms and embedded files
    // (ISO 19005-1 clauses 6.1, 6.6, 6.9; ISO 19005-2 clauses 6.1, 6.4, 6.8, 6.11).

    /// <summary>The document was read from a file or stream.</summary>
    internal class DocumentAnalyzer : PdfPredicate<PdfDocument>
    {
        protected override bool Analyze(PdfDocument target) { return target.SourceStream != null; }
    }

    /// <summary>The document holds changes that are not saved, so its file is not what is verified.</summary>
    internal class DocumentAnalyzerB : PdfPredicate<PdfDocument>
    {
        protected override bool Analyze(PdfDocument target) { return target.HasUnsavedChanges(); }
    }

    /// <summary>True when the file begins with "%PDF-1.n" at offset 0 (n not above the limit when one is given).</summary>
    internal class DocumentHeaderAnalyzer : PdfPredicate<PdfDocument>
    {
        int maxMinorVersion;
        internal DocumentHeaderAnalyzer() : this(int.MaxValue) { }
        internal DocumentHeaderAnalyzer(int maxMinorVersion) { this.maxMinorVersion = maxMinorVersion; }
        protected override bool Analyze(PdfDocument target)
        {
            byte[] file = target.GetSourceBytes();
            return file != null && PdfAnalyzers.StartsWith(file, 0, "%PDF-1.") && file.Length > 7
                && file[7] >= (byte)'0' && file[7] - '0' <= maxMinorVersion;
        }
    }

    /// <summary>True when the header line is followed by a comment with at least four bytes above 127.</summary>
    internal class DocumentTrailerAnalyzer : PdfPredicate<PdfDocument>
    {
        protected override bool Analyze(PdfDocument target)
        {
            byte[] file = target.GetSourceBytes();
            if (file == null)
                return false;
            int i = PdfAnalyzers.SkipLine(file, (int)target.GetHeaderOffset());
            if (i >= file.Length || file[i] != '%')
                return false;
            int count = 0;
            for (i++; i < file.Length && file[i] != '\r' && file[i] != '\n'; i++)
                if (file[i] > 127)
                    count++;
            return count >= 4;
        }
    }

    /// <summary>
    /// True when nothing but an end-of-line marker follows the last occurrence of the keyword.
    /// </summary>
    internal class DocumentKeywordAnalyzer : PdfPredicate<PdfDocument>
    {
        string keyword;
        internal DocumentKeywordAnalyzer(string keyword) { this.keyword = keyword; }
        protected override bool Analyze(PdfDocument target)
        {
            byte[] file = target.GetSourceBytes();
            int end = file == null ? -1 : PdfAnalyzers.LastIndexOf(file, keyword);
            return end < 0 || PdfAnalyzers.IsEolOnly(file, end + keyword.Length);
        }
    }

    /// <summary>The document stores objects in object streams.</summary>
    internal class ObjectStreamAnalyzer : PdfPredicate<PdfDocument>
    {
        protected override bool Analyze(PdfDocument target) { return target.UsesObjectStreams(); }
    }

    /// <summary>The trailer has an Encrypt entry.</summary>
    internal class DocumentEncryptionAnalyzer : PdfPredicate<PdfDocument>
    {
        protected override bool Analyze(PdfDocument target) { return target.Trailer != null && target.Trailer.ContainsKey("Encrypt"); }
    }

    /// <summary>The cross-reference table is broken: the document recorded processing errors on load.</summary>
    internal class DocumentStructureAnalyzer : PdfPredicate<PdfDocument>
    {
        protected override bool Analyze(PdfDocument target) { return target.HasLoadErrors(); }
    }

    /// <summary>The "xref" keyword of the last cross-reference table is not followed by one EOL and the subsection header.</summary>
    internal class CrossReferenceAnalyzer : PdfPredicate<PdfDocument>
    {
        protected override bool Analyze(PdfDocument target)
        {
            byte[] file = target.GetSourceBytes();
            long offset = target.GetLastCrossReferenceOffset();
            if (file == null || offset < 0 || offset >= file.Length || target.UsesCrossReferenceStream())
                return false;
            int i = (int)offset + 4;
            return !PdfAnalyzers.StartsWith(file, (int)offset, "xref") || !PdfAnalyzers.IsEol(file, i) || !char.IsDigit((char)file[PdfAnalyzers.SkipEol(file, i)]);
        }
    }

    /// <summary>The document uses a cross-reference stream.</summary>
    internal class CrossReferenceStreamAnalyzer : PdfPredicate<PdfDocument>
    {
        protected override bool Analyze(PdfDocument target) { return target.UsesCrossReferenceStream(); }
    }

    /// <summary>A subsection header of the last cross-reference table is not two integers separated by one space.</summary>
    internal class CrossReferenceSubsectionAnalyzer : PdfPredicate<PdfDocument>
    {
        protected override bool Analyze(PdfDocument target)
        {
            byte[] file = target.GetSourceBytes();
            long offset = target.GetLastCrossReferenceOffset();
            if (file == null || offset < 0 || target.UsesCrossReferenceStream() || !PdfAnalyzers.StartsWith(file, (int)offset, "xref"))
                return false;
            int i = PdfAnalyzers.SkipEol(file, (int)offset + 4);
            string header = PdfAnalyzers.ReadLine(file, i);
            string[] parts = header.TrimEnd(' ').Split(' ');
            int value;
            return parts.Length != 2 || !int.TryParse(parts[0], out value) || !int.TryParse(parts[1], out value);
        }
    }

    /// <summary>True when the trailer has an ID entry.</summary>
    internal class TrailerIdAnalyzer : PdfPredicate<PdfDocument>
    {
        protected override bool Analyze(PdfDocument target) { return target.Trailer != null && PdfBasicObject.Extract(target.Trailer.Get("ID")) is PdfArray; }
    }

    /// <summary>True when the trailer ID is an array of two strings.</summary>
    internal class TrailerEncryptAnalyzer : PdfPredicate<PdfDocument>
    {
        protected override bool Analyze(PdfDocument target)
        {
            PdfArray id = target.Trailer == null ? null : PdfBasicObject.Extract(target.Trailer.Get("ID")) as PdfArray;
            return id == null || (id.Count == 2 && PdfBasicObject.Extract(id[0]) is PdfString && PdfBasicObject.Extract(id[1]) is PdfString);
        }
    }

    /// <summary>The first object of the file is a linearization dictionary.</summary>
    internal class LinearizationDictionaryAnalyzer : PdfPredicate<PdfDocument>
    {
        protected override bool Analyze(PdfDocument target) { return target.GetLinearizationDictionary() != null; }
    }

    /// <summary>The ID of the first-page trailer differs from the ID of the main trailer.</summary>
    internal class LinearizationHintAnalyzer : PdfPredicate<PdfDocument>
    {
        protected override bool Analyze(PdfDocument target)
        {
            byte[] file = target.GetSourceBytes();
            int first = PdfAnalyzers.IndexOf(file, "trailer", 0);
            int last = PdfAnalyzers.LastIndexOf(file, "trailer");
            if (first < 0 || first == last)
                return false;
            return PdfAnalyzers.ReadIdText(file, first) != PdfAnalyzers.ReadIdText(file, last);
        }
    }

    internal class FileLengthGetter : PdfGetter<PdfDocument, long>
    {
        public override bool TryGetPropertyValue(PdfDocument target, out long value) { byte[] file = target.GetSourceBytes(); value = file == null ? 0 : file.Length; return file != null; }
    }

    internal class LinearizedFileLengthGetter : PdfGetter<PdfDocument, long>
    {
        public override bool TryGetPropertyValue(PdfDocument target, out long value)
        {
            PdfDictionary linearization = target.GetLinearizationDictionary();
            value = linearization == null ? 0 : PdfAnalyzers.GetInt(linearization, "L");
            return linearization != null;
        }
    }

    internal class IndirectObjectCountGetter : PdfGetter<PdfDocument, int>
    {
        public override bool TryGetPropertyValue(PdfDocument target, out int value) { value = target.GetIndirectObjectCount(); return true; }
    }

    // ---------------- indirect objects and streams (file syntax, ISO 19005-1 6.1.7, 6.1.8) ----------------

    /// <summary>Number and generation of the object are separated by one space.</summary>
    internal class ObjectNumberAnalyzer : PdfPredicate<PdfIndirectObject>
    {
        protected override bool Analyze(PdfIndirectObject target) { return PdfAnalyzers.ObjectHeaderPart(target, 1) != " "; }
    }

    /// <summary>Generation and "obj" keyword are separated by one space.</summary>
    internal class ObjectKeywordAnalyzer : PdfPredicate<PdfIndirectObject>
    {
        protected override bool Analyze(PdfIndirectObject target) { return PdfAnalyzers.ObjectHeaderPart(target, 3) != " "; }
    }

    /// <summary>The object number is at the file start or preceded by an EOL marker.</summary>
    internal class ObjectSpacingAnalyzer : PdfPredicate<PdfIndirectObject>
    {
        protected override bool Analyze(PdfIndirectObject target)
        {
            byte[] file = target.Document.GetSourceBytes();
            long offset = target.Document.GetObjectOffset(target.ObjectNumber);
            return file == null || offset <= 0 || file[offset - 1] == '\n' || file[offset - 1] == '\r';
        }
    }

    /// <summary>The keyword ("endobj" or "endstream") of the object is not preceded by an EOL marker.</summary>
    internal class IndirectObjectKeywordAnalyzer : PdfPredicate<PdfIndirectObject>
    {
        string keyword;
        internal IndirectObjectKeywordAnalyzer(string keyword, bool before) { this.keyword = keyword; }
        protected override bool Analyze(PdfIndirectObject target)
        {
            int position = PdfAnalyzers.FindInObject(target, keyword);
            return position > 0 && !PdfAnalyzers.IsEol(target.Document.GetSourceBytes(), position - 1);
        }
    }

    /// <summary>The keyword ("obj" or "endobj") of the object is not followed by an EOL marker.</summary>
    internal class IndirectObjectEolAnalyzer : PdfPredicate<PdfIndirectObject>
    {
        string keyword;
        internal IndirectObjectEolAnalyzer(string keyword, bool last) { this.keyword = keyword; }
        protected override bool Analyze(PdfIndirectObject target)
        {
            int position = PdfAnalyzers.FindInObject(target, keyword);
            byte[] file = target.Document.GetSourceBytes();
            return position >= 0 && position + keyword.Length < file.Length && !PdfAnalyzers.IsEol(file, position + keyword.Length);
        }
    }

    /// <summary>The "stream" keyword is not followed by CRLF or LF.</summary>
    internal class StreamKeywordAnalyzer : PdfPredicate<PdfStream>
    {
        protected override bool Analyze(PdfStream target)
        {
            PdfIndirectObject owner = target.Document == null ? null : target.Document.FindIndirectObject(target);
            int position = owner == null ? -1 : PdfAnalyzers.FindInObject(owner, "stream");
            byte[] file = owner == null ? null : owner.Document.GetSourceBytes();
            return position >= 0 && position + 7 < file.Length && !(file[position + 6] == 10 || (file[position + 6] == 13 && file[position + 7] == 10));
        }
    }

    // ---------------- catalog ----------------

    /// <summary>The catalog holds a Metadata stream (ISO 19005-1, 6.7.2).</summary>
    internal class CatalogStructureAnalyzer : PdfPredicate<PdfDocumentCatalog>
    {
        protected override bool Analyze(PdfDocumentCatalog target) { return PdfAnalyzers.GetEntry(target, "Metadata") is PdfStream; }
    }

    /// <summary>The catalog has alternate presentations (Names dictionary entry AlternatePresentations).</summary>
    internal class CatalogEntryAnalyzer : PdfPredicate<PdfDocumentCatalog>
    {
        protected override bool Analyze(PdfDocumentCatalog target)
        {
            PdfDictionary names = PdfAnalyzers.GetEntry(target, "Names") as PdfDictionary;
            return names != null && names.ContainsKey("AlternatePresentations");
        }
    }

    /// <summary>Returns the Names dictionary of the catalog.</summary>
    internal class CatalogValueGetter : PdfGetter<PdfDocumentCatalog, CatalogValue>
    {
        public override bool TryGetPropertyValue(PdfDocumentCatalog target, out CatalogValue value)
        {
            PdfDictionary names = PdfAnalyzers.GetEntry(target, "Names") as PdfDictionary;
            value = names == null ? null : new CatalogValue(target.Document, names);
            return value != null;
        }
    }

    /// <summary>Returns the Metadata stream of the catalog.</summary>
    internal class MetadataResourceAnalyzer : PdfGetter<PdfDocumentCatalog, PdfMetadataResource>
    {
        public override bool TryGetPropertyValue(PdfDocumentCatalog target, out PdfMetadataResource value)
        {
            PdfStream stream = PdfAnalyzers.GetEntry(target, "Metadata") as PdfStream;
            value = stream == null ? null : new PdfMetadataResource(target.Document, target.GetDictionary().Get("Metadata"));
            return value != null;
        }
    }

    /// <summary>True unless the PDF/A output intent (S GTS_PDFA1) of the catalog lacks its DestOutputProfile (ISO 19005-1, 6.2.2).</summary>
    internal class CatalogHasResourceAnalyzer : PredicateAnalyzer<PdfDocumentCatalog>
    {
        internal CatalogHasResourceAnalyzer(string name) : base(name) { }
        protected override bool Analyze(PdfDocumentCatalog target)
        {
            PdfDictionary intent = PdfAnalyzers.GetPdfAOutputIntent(target);
            return intent == null || PdfBasicObject.Extract(intent.Get("DestOutputProfile")) is PdfStream;
        }
    }

    /// <summary>The catalog has a PDF/A output intent with a DestOutputProfile.</summary>
    internal class PdfAOutputIntentAnalyzer : PdfPredicate<PdfDocumentCatalog>
    {
        protected override bool Analyze(PdfDocumentCatalog target) { return PdfAnalyzers.GetPdfAOutputIntentProfile(target) != null; }
    }

    /// <summary>All output intents with a DestOutputProfile use the same profile as this one (ISO 19005-1, 6.2.2).</summary>
    internal class ResourceEntryAnalyzer : PdfPredicate<PdfResourceEntry>
    {
        protected override bool Analyze(PdfResourceEntry target)
        {
            PdfBasicObject profile = target.GetDictionary().Get("DestOutputProfile");
            PdfArray intents = PdfAnalyzers.GetEntry(target.Document.Catalog, "OutputIntents") as PdfArray;
            for (int i = 0; intents != null && i < intents.Count; i++)
            {
                PdfDictionary intent = PdfBasicObject.Extract(intents[i]) as PdfDictionary;
                PdfBasicObject other = intent == null ? null : intent.Get("DestOutputProfile");
                if (other != null && !PdfAnalyzers.SameObject(other, profile))
                    return false;
            }
            return true;
        }
    }

    // ---------------- actions and forms ----------------

    internal class ActionTypeGetter : PdfGetter<PdfAction, PdfActionType>
    {
        public override bool TryGetPropertyValue(PdfAction target, out PdfActionType value)
        {
            return Enum.TryParse(target.GetDictionary().GetName("S"), out value) && Enum.IsDefined(typeof(PdfActionType), value);
        }
    }

    internal class NamedActionGetter : PdfGetter<PdfNamedAction, string>
    {
        public override bool TryGetPropertyValue(PdfNamedAction target, out string value) { value = target.GetDictionary().GetName("N"); return value != null; }
    }

    /// <summary>True when the field is no widget or its widget has an appearance dictionary (ISO 19005-1, 6.9).</summary>
    internal class FormFieldActionAnalyzer : PdfPredicate<PdfInteractiveFormField>
    {
        protected override bool Analyze(PdfInteractiveFormField target)
        {
            PdfDictionary dictionary = target.GetDictionary();
            return !dictionary.ContainsKey("Rect") || PdfBasicObject.Extract(dictionary.Get("AP")) is PdfDictionary;
        }
    }

    // ---------------- optional content ----------------

    /// <summary>The Name entries of the optional content configurations are unique (ISO 19005-2, 6.9).</summary>
    internal class OptionalContentPropertiesAnalyzer : PdfPredicate<PdfOptionalContentProperties>
    {
        protected override bool Analyze(PdfOptionalContentProperties target)
        {
            List<string> names = new List<string>();
            foreach (PdfDictionary configuration in PdfAnalyzers.GetConfigurations(target.GetDictionary()))
            {
                string name = configuration.GetString("Name");
                if (name == null || names.Contains(name))
                    return false;
                names.Add(name);
            }
            return true;
        }
    }

    /// <summary>The Order array of the configuration holds every optional content group of the document (ISO 19005-2, 6.9).</summary>
    internal class OptionalContentConfigurationAnalyzer : PdfPredicate<PdfOptionalContentConfiguration>
    {
        protected override bool Analyze(PdfOptionalContentConfiguration target)
        {
            PdfDictionary properties = PdfAnalyzers.GetEntry(target.Document.Catalog, "OCProperties") as PdfDictionary;
            PdfArray groups = properties == null ? null : PdfBasicObject.Extract(properties.Get("OCGs")) as PdfArray;
            List<PdfBasicObject> order = new List<PdfBasicObject>();
            PdfAnalyzers.Flatten(PdfBasicObject.Extract(target.GetDictionary().Get("Order")) as PdfArray, order);
            for (int i = 0; groups != null && i < groups.Count; i++)
                if (!order.Exists(item => PdfAnalyzers.SameObject(item, groups[i])))
                    return false;
            return true;
        }
    }

    // ---------------- embedded files and signatures ----------------

    /// <summary>The embedded file is a PDF document that conforms to PDF/A-1 or PDF/A-2 (ISO 19005-2, 6.8).</summary>
    internal class EmbeddedFileAnalyzer : PdfPredicate<PdfEmbeddedFile>
    {
        protected override bool Analyze(PdfEmbeddedFile target)
        {
            byte[] data = target.Data;
            if (data == null || PdfAnalyzers.IndexOf(data, "%PDF-", 0) < 0)
                return false;
            try
            {
                using (PdfDocument document = new PdfDocument(new System.IO.MemoryStream(data)))
                {
                    if (!(PdfAnalyzers.GetEntry(document.Catalog, "Metadata") is PdfStream))
                        return false;
                    PdfXmpMetadata metadata = new PdfXmpMetadata(new PdfMetadataResource(document, document.Catalog.GetDictionary().Get("Metadata")));
                    XmpPropertyDefinition part = metadata.GetProperty(XmpNamespaceConstants.PdfAIdentificationNamespace, "part");
                    return part != null && (part.GetText() == "1" || part.GetText() == "2");
                }
            }
            catch (PdfException)
            {
                return false;
            }
        }
    }

    /// <summary>The signature dictionary of the document exists.</summary>
    internal class SignatureReferenceAnalyzer : PdfPredicate<PdfSignatureInformation>
    {
        protected override bool Analyze(PdfSignatureInformation target) { return target.GetDictionary() != null; }
    }

    /// <summary>The ByteRange of the signature covers the whole file but the Contents (ISO 19005-2, 6.4.3).</summary>
    internal class SignatureFilterAnalyzer : PdfPredicate<PdfSignatureInformation>
    {
        protected override bool Analyze(PdfSignatureInformation target)
        {
            PdfArray range = PdfBasicObject.Extract(target.GetDictionary().Get("ByteRange")) as PdfArray;
            byte[] file = target.Document.GetSourceBytes();
            if (range == null || range.Count != 4 || file == null)
                return false;
            return range.GetFloat(0) == 0 && range.GetFloat(2) + range.GetFloat(3) == file.Length;
        }
    }

    /// <summary>The SubFilter is adbe.pkcs7.detached or ETSI.CAdES.detached (ISO 19005-2, 6.4.3).</summary>
    internal class SignatureSubFilterAnalyzer : PdfPredicate<PdfSignatureInformation>
    {
        protected override bool Analyze(PdfSignatureInformation target)
        {
            string subFilter = target.GetDictionary().GetName("SubFilter");
            return subFilter == "adbe.pkcs7.detached" || subFilter == "ETSI.CAdES.detached";
        }
    }

    /// <summary>The Contents of the signature is no DER-encoded PKCS#7 object (first byte 0x30, SEQUENCE).</summary>
    internal class SignatureContentsAnalyzer : PdfPredicate<PdfSignatureInformation>
    {
        protected override bool Analyze(PdfSignatureInformation target)
        {
            PdfString contents = PdfBasicObject.Extract(target.GetDictionary().Get("Contents")) as PdfString;
            return contents == null || contents.ValueAsBytes == null || contents.ValueAsBytes.Length == 0 || contents.ValueAsBytes[0] != 0x30;
        }
    }
}
