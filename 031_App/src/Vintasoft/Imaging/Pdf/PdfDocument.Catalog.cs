using System.IO;
using System.Text.RegularExpressions;

using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;

namespace Vintasoft.Imaging.Pdf
{
    public partial class PdfDocument
    {
        PdfBookmarkCollection _bookmarks;

        /// <summary>
        /// Gets the stream the document is read from (null for a new document not saved yet).
        /// </summary>
        public Stream SourceStream
        {
            get { return _stream; }
        }

        /// <summary>
        /// Gets the top level items of the document outline.
        /// </summary>
        public PdfBookmarkCollection Bookmarks
        {
            get
            {
                if (_bookmarks == null)
                    _bookmarks = new PdfBookmarkCollection(this, Catalog.GetDictionary().GetDictionary("Outlines"), Catalog);
                return _bookmarks;
            }
        }

        /// <summary>
        /// Returns the PDF/A conformance the document declares in the XMP metadata of its catalog
        /// (pdfaid:part and pdfaid:conformance, ISO 19005).
        /// </summary>
        public PdfDocumentConformance GetDocumentConformance()
        {
            PdfStream metadata = Catalog.GetDictionary().Get("Metadata") as PdfStream;
            if (metadata == null)
                return PdfDocumentConformance.Undefined;
            string xmp;
            try
            {
                xmp = System.Text.Encoding.UTF8.GetString(metadata.GetDecodedData());
            }
            catch (PdfException)
            {
                return PdfDocumentConformance.Undefined;
            }
            string part = GetXmpValue(xmp, "part");
            string conformance = GetXmpValue(xmp, "conformance");
            if (part == null || conformance == null)
                return PdfDocumentConformance.Undefined;
            switch (part + conformance.ToUpperInvariant())
            {
                case "1A": return PdfDocumentConformance.PdfA_1a;
                case "1B": return PdfDocumentConformance.PdfA_1b;
                case "2A": return PdfDocumentConformance.PdfA_2a;
                case "2B": return PdfDocumentConformance.PdfA_2b;
                case "2U": return PdfDocumentConformance.PdfA_2u;
                case "3A": return PdfDocumentConformance.PdfA_3a;
                case "3B": return PdfDocumentConformance.PdfA_3b;
                case "3U": return PdfDocumentConformance.PdfA_3u;
            }
            return PdfDocumentConformance.Undefined;
        }

        /// <summary>
        /// Returns a pdfaid property written as attribute or as element, or null.
        /// </summary>
        static string GetXmpValue(string xmp, string name)
        {
            Match match = Regex.Match(xmp, "pdfaid:" + name + "\\s*=\\s*[\"']([^\"']*)[\"']");
            if (!match.Success)
                match = Regex.Match(xmp, "<pdfaid:" + name + ">\\s*([^<\\s]*)\\s*</pdfaid:" + name + ">");
            return match.Success ? match.Groups[1].Value.Trim() : null;
        }
    }
}
