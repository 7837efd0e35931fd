/*
 * Wraps a document-level dictionary whose optional entries are read lazily and cached in fields:
 * an output intent, a language entry, viewer preferences and an array. Each setter updates both
 * the cached field and its dictionary key. WriteXmpMetadata ties the class to XmpWriter: it makes
 * sure an output intent exists, builds an XMP packet in memory from the trailer's document
 * information plus an optional PDF/A conformance block, and hands the rewound stream to the output
 * intent. Create builds a fresh dictionary, while the other constructor wraps an object that
 * already has a reference.
 */
namespace PdfDocuments {
    using System;
    using Pdf.Document;
    using Pdf.Objects;
    using EncodedStrings;
    using System.IO;

    internal class DocumentCatalog : PdfObject {

        private CatalogDictionary catalog;

        private IccOutputIntent outputIntent;

        private LanguageEntry language;

        private ViewerPrefs viewer;

        private PdfArray profile;

        /// <summary>
        /// Starts from an empty dictionary, builds the catalog from the document's root and stores
        /// a cloned pages reference under ImageMaskKey.
        /// </summary>
        private DocumentCatalog(PdfDocument document) :
                base(document, null, PdfConstants.ParmsKey, new PdfDictionary()) {
            this.catalog = CatalogDictionary.Create(document.get_Root());
            this.get_Dictionary().SetValue(PdfConstants.ImageMaskKey, this.catalog.get_Pages().get_Reference().Clone());
        }

        internal static DocumentCatalog Create(PdfDocument document) {
            return new DocumentCatalog(document);
        }

        internal DocumentCatalog(PdfDocument document, PdfReference reference) :
                base(document, null, reference) {
        }

        [System.Runtime.CompilerServices.SpecialName()]
        internal CatalogDictionary get_Catalog() {
            // Instances built from a reference have no catalog until it is first requested; it is
            // then created from this object.
            if ((this.catalog == null)) {
                this.catalog = new CatalogDictionary(this);
            }
            return this.catalog;
        }

        [System.Runtime.CompilerServices.SpecialName()]
        internal IccOutputIntent get_OutputIntent() {
            // Loaded once, and only when the key exists; the stored value must be a PdfReference
            // or the cast throws InvalidCastException.
            if (((this.outputIntent == null) 
                        && this.get_Dictionary().ContainsKey(PdfConstants.SizeKey))) {
                this.outputIntent = ((IccOutputIntent)(OutputIntentFactory.CreateObject(this.get_Document(), ((PdfReference)(this.get_Dictionary().GetValue(PdfConstants.SizeKey))))));
            }
            return this.outputIntent;
        }

        [System.Runtime.CompilerServices.SpecialName()]
        internal void set_OutputIntent(IccOutputIntent value) {
            this.outputIntent = value;
            // Clearing the intent passes null to SetValue, keeping the key in step with the field.
            this.get_Dictionary().SetValue(PdfConstants.SizeKey, ((value != null) 
                            ? value.get_ObjectReference()
                            : null));
        }

        internal void WriteXmpMetadata(PdfConformanceSettings settings) {
            // Assigning a default intent first gives SetMetadata below a target and makes the
            // dictionary reference it.
            if ((this.get_OutputIntent() == null)) {
                this.set_OutputIntent(new IccOutputIntent(this.get_Document()));
            }
            DocumentInformation information = this.get_Document().get_Trailer().get_Info();
            using (MemoryStream stream = new MemoryStream()) {
                // A null encoding makes XmlTextWriter write UTF-8.
                using (XmpWriter writer = new XmpWriter(stream, null)) {
                    writer.WriteXmpHeader();
                    // The metadata date is always the current local time; the other dates come
                    // from the document information.
                    writer.WriteDescription(information.get_Creator(), information.get_CreationDate(), information.get_ModificationDate(), DateTime.Now, information.get_Producer(), information.get_Keywords());
                    writer.WriteCreatorsBlock(information.get_Author(), information.get_Subject(), information.get_Title());
                    // Only these two levels add a conformance block; any other level produces a
                    // packet without one.
                    switch (settings.Conformance()) {
                        case ConformanceLevel.PDF_A_1a:
                            writer.WriteConformance(EncodedStringTable.DecodeAt176Len2(), EncodedStringTable.DecodeAt126Len2());
                            break;
                        case ConformanceLevel.PDF_A_1b:
                            writer.WriteConformance(EncodedStringTable.DecodeAt2934Len2(), EncodedStringTable.DecodeAt126Len2());
                            break;
                    }
                    writer.WriteXmpFooter();
                    // Flush moves buffered XML into the memory stream, and rewinding to 0 lets
                    // SetMetadata read the packet from its start; skipping either step would hand
                    // it incomplete or no data.
                    writer.Flush();
                    stream.Position = 0;
                    // Runs inside both using blocks, before disposing the writer also closes the
                    // stream.
                    this.get_OutputIntent().SetMetadata(stream);
                }
            }
        }

        [System.Runtime.CompilerServices.SpecialName()]
        internal LanguageEntry get_Language() {
            if (((this.language == null) 
                        && this.get_Dictionary().ContainsKey(PdfConstants.ColorsKey))) {
                this.language = new LanguageEntry(this.get_Document(), this.get_Dictionary().GetValue(PdfConstants.ColorsKey));
            }
            return this.language;
        }

        [System.Runtime.CompilerServices.SpecialName()]
        internal void set_Language(LanguageEntry value) {
            this.language = value;
            this.get_Dictionary().SetValue(PdfConstants.ColorsKey, ((value != null) 
                            ? value.get_IndirectReference()
                            : null));
        }

        [System.Runtime.CompilerServices.SpecialName()]
        internal ViewerPrefs get_Viewer() {
            if (((this.viewer == null) 
                        && this.get_Dictionary().ContainsKey(PdfConstants.ColumnsKey))) {
                this.viewer = new ViewerPrefs(this.get_Document(), this.get_Dictionary().GetValue(PdfConstants.ColumnsKey));
            }
            return this.viewer;
        }

        [System.Runtime.CompilerServices.SpecialName()]
        internal void set_Viewer(ViewerPrefs value) {
            this.viewer = value;
            this.get_Dictionary().SetValue(PdfConstants.ColumnsKey, ((value != null) 
                            ? this.viewer.get_IndirectReference()
                            : null));
        }

        [System.Runtime.CompilerServices.SpecialName()]
        internal PdfArray get_Profile() {
            if (((this.profile == null) 
                        && this.get_Dictionary().ContainsKey(PdfConstants.BitsPerComponentKey))) {
                // Unlike the other getters, the resolved array is returned without being cached,
                // so each call looks it up again until the setter stores one.
                return ((PdfArray)(this.get_Dictionary().GetResolvedValue(PdfConstants.BitsPerComponentKey)));
            }
            return this.profile;
        }

        [System.Runtime.CompilerServices.SpecialName()]
        internal void set_Profile(PdfArray value) {
            this.profile = value;
            // The array itself is stored in the dictionary, not a reference to it.
            this.get_Dictionary().SetValue(PdfConstants.BitsPerComponentKey, value);
        }
    }
}
