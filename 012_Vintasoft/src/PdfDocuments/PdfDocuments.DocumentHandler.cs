/*
 * Wraps a document's dictionary: one constructor starts with an empty dictionary, the other adopts
 * an existing one and keeps the value under HeightKey when it is an indirect reference.
 */
namespace PdfDocuments {
    using Pdf.Document;
    using Pdf.Objects;

    internal partial class DocumentHandler : PdfObject {

        private PdfReference reference;

        private DocumentInformation information;

        internal DocumentHandler(PdfDocument document) :
                base(document, null, null) {
            this.objectNode = new PdfDictionary();
        }

        internal DocumentHandler(PdfDocument document, PdfDictionary dictionary) :
                base(document, null, null) {
            this.objectNode = dictionary;
            // The as cast leaves the field null when the key is missing or holds something other
            // than a PdfReference.
            this.reference = (dictionary.GetValue(PdfConstants.HeightKey) as PdfReference);
        }
    }
}
