using System;
using System.Collections.Generic;
using System.IO;
using Pdf.Document;
using Pdf.Encoding;
using Pdf.Objects;
using Pdf.Parsing;

namespace PdfDocuments
{
    /// <summary>
    /// Creates the objects of a page tree from their nodes.
    /// </summary>
    internal abstract class ImageFactoryBase
    {
        internal abstract PdfObject CreateImageObject(PdfDocument document, PdfNode node, PdfObject parent);
    }

    /// <summary>
    /// A node of the page tree; the root holds the pages of the document.
    /// </summary>
    internal class ImageDictionary : PdfObject
    {
        /// <summary>
        /// Pages added to this node that are not yet in its Kids array.
        /// </summary>
        List<ImageXObject> pages = new List<ImageXObject>();

        /// <summary>
        /// Creates the page tree root of a new document.
        /// </summary>
        internal ImageDictionary(PdfDocument document)
            : base(document, null, PdfConstants.PagesKey, new PdfDictionary())
        {
        }

        internal ImageDictionary(PdfDocument document, PdfReference reference, ImageDictionary parent)
            : base(document, parent, reference)
        {
        }

        /// <summary>
        /// Gets the pages to add to this node.
        /// </summary>
        internal List<ImageXObject> GetAddedPages()
        {
            return pages;
        }

        /// <summary>
        /// Gets the resources that the pages of this node inherit, or null.
        /// </summary>
        internal ResourceDictionary GetResources()
        {
            PdfNode node = GetObjectDictionary().GetValue(PdfConstants.ResourcesKey);
            return node != null ? new ResourceDictionary(GetDocument(), node, this) : null;
        }

        /// <summary>
        /// Moves the added pages into the Kids array: each page gets this node as its parent and
        /// the page count grows by the number of pages added.
        /// </summary>
        internal void UpdateKids()
        {
            if (pages.Count == 0)
                return;
            PdfDictionary dictionary = GetObjectDictionary();
            PdfArray kids = dictionary.GetResolved("Kids") as PdfArray;
            if (kids == null)
            {
                kids = new PdfArray();
                dictionary.SetItem("Kids", kids);
            }
            PdfInteger count = dictionary.GetResolved("Count") as PdfInteger;
            int total = count != null ? count.GetValue() : 0;
            foreach (ImageXObject page in pages)
            {
                page.GetObjectDictionary().SetItem("Parent", GetReference().Clone());
                kids.Add(page.GetReference().Clone());
                total++;
            }
            dictionary.SetInteger("Count", total);
            pages.Clear();
        }
    }

    /// <summary>
    /// Gives the page tree of the document catalog.
    /// </summary>
    internal class CatalogDictionary
    {
        DocumentCatalog catalog;

        ImageDictionary pages;

        internal CatalogDictionary(DocumentCatalog catalog)
        {
            this.catalog = catalog;
        }

        internal static CatalogDictionary Create(ImageDictionary pages)
        {
            CatalogDictionary result = new CatalogDictionary(null);
            result.pages = pages;
            return result;
        }

        /// <summary>
        /// Gets the page tree root; for a catalog read from a file it is found through the
        /// catalog's pages entry.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName()]
        internal ImageDictionary get_Pages()
        {
            if (pages == null)
                pages = new ImageDictionary(catalog.get_Document(), (PdfReference)catalog.get_Dictionary().GetValue(PdfConstants.ImageMaskKey), null);
            return pages;
        }
    }

    /// <summary>
    /// The document information dictionary: texts and dates about the document.
    /// </summary>
    internal class DocumentInformation : PdfObject
    {
        internal DocumentInformation(PdfDocument document)
            : base(document, null, null, new PdfDictionary())
        {
        }

        internal DocumentInformation(PdfDocument document, PdfReference reference)
            : base(document, null, reference)
        {
        }

        string GetText(string key)
        {
            PdfString value = GetObjectDictionary().GetResolved(key) as PdfString;
            return value != null ? value.GetText() : null;
        }

        void SetText(string key, string value)
        {
            GetObjectDictionary().SetItem(key, new PdfString(value));
        }

        DateTime GetDate(string key)
        {
            return PdfText.ParseDate(GetDocument(), GetText(key));
        }

        void SetDate(string key, DateTime value)
        {
            SetText(key, PdfText.FormatDate(value));
        }

        [System.Runtime.CompilerServices.SpecialName()]
        internal string get_Title() { return GetText("Title"); }

        internal void SetTitle(string value) { SetText("Title", value); }

        [System.Runtime.CompilerServices.SpecialName()]
        internal string get_Author() { return GetText("Author"); }

        internal void SetAuthor(string value) { SetText("Author", value); }

        [System.Runtime.CompilerServices.SpecialName()]
        internal string get_Subject() { return GetText("Subject"); }

        internal void SetSubject(string value) { SetText("Subject", value); }

        [System.Runtime.CompilerServices.SpecialName()]
        internal string get_Keywords() { return GetText("Keywords"); }

        internal void SetKeywords(string value) { SetText("Keywords", value); }

        [System.Runtime.CompilerServices.SpecialName()]
        internal string get_Creator() { return GetText("Creator"); }

        internal void SetCreator(string value) { SetText("Creator", value); }

        [System.Runtime.CompilerServices.SpecialName()]
        internal string get_Producer() { return GetText("Producer"); }

        internal void SetProducer(string value) { SetText("Producer", value); }

        [System.Runtime.CompilerServices.SpecialName()]
        internal DateTime get_CreationDate() { return GetDate("CreationDate"); }

        internal void SetCreationDate(DateTime value) { SetDate("CreationDate", value); }

        [System.Runtime.CompilerServices.SpecialName()]
        internal DateTime get_ModificationDate() { return GetDate("ModDate"); }

        internal void SetModificationDate(DateTime value) { SetDate("ModDate", value); }
    }

    /// <summary>
    /// The PDF/A output intent; it carries the XMP metadata of the document.
    /// </summary>
    internal class IccOutputIntent : PdfObject
    {
        internal IccOutputIntent(PdfDocument document)
            : base(document, null, "OutputIntent", new PdfDictionary())
        {
            GetObjectDictionary().SetName("S", "GTS_PDFA1");
        }

        internal IccOutputIntent(PdfDocument document, PdfReference reference)
            : base(document, null, reference)
        {
        }

        [System.Runtime.CompilerServices.SpecialName()]
        internal PdfReference get_ObjectReference()
        {
            return GetReference();
        }

        /// <summary>
        /// Stores the metadata read from the stream as a new metadata stream of the intent.
        /// </summary>
        internal void SetMetadata(Stream stream)
        {
            byte[] data = new byte[stream.Length - stream.Position];
            stream.Read(data, 0, data.Length);
            ImageStreamBase metadata = new ImageStreamBase(GetDocument(), PdfConstants.MetadataKey);
            metadata.WriteEncoded(data, ImageFilter2.None);
            GetObjectDictionary().SetItem(PdfConstants.MetadataKey, metadata.GetReference());
        }
    }

    /// <summary>
    /// Creates the output intent object of a reference.
    /// </summary>
    internal static class OutputIntentFactory
    {
        internal static PdfObject CreateObject(PdfDocument document, PdfReference reference)
        {
            return new IccOutputIntent(document, reference);
        }
    }

    /// <summary>
    /// The language entry of the catalog.
    /// </summary>
    internal class LanguageEntry
    {
        PdfNode node;

        internal LanguageEntry(PdfDocument document, PdfNode node)
        {
            this.node = node;
        }

        [System.Runtime.CompilerServices.SpecialName()]
        internal PdfNode get_IndirectReference()
        {
            return node;
        }
    }

    /// <summary>
    /// The viewer preferences entry of the catalog.
    /// </summary>
    internal class ViewerPrefs
    {
        PdfNode node;

        internal ViewerPrefs(PdfDocument document, PdfNode node)
        {
            this.node = node;
        }

        [System.Runtime.CompilerServices.SpecialName()]
        internal PdfNode get_IndirectReference()
        {
            return node;
        }
    }

    internal partial class DocumentHandler
    {
        /// <summary>
        /// Gets the document information; a new document gets a new information dictionary,
        /// referred to from the trailer.
        /// </summary>
        internal DocumentInformation GetInformation()
        {
            if (information == null)
            {
                if (reference != null)
                {
                    information = new DocumentInformation(GetDocument(), reference);
                }
                else
                {
                    information = new DocumentInformation(GetDocument());
                    reference = information.GetReference();
                    GetObjectDictionary().SetItem(PdfConstants.HeightKey, reference.Clone());
                }
            }
            return information;
        }

        [System.Runtime.CompilerServices.SpecialName()]
        internal DocumentInformation get_Info()
        {
            return GetInformation();
        }

        /// <summary>
        /// Gets the offset of the previous cross-reference section, or 0.
        /// </summary>
        internal long GetPreviousXrefOffset()
        {
            PdfInteger value = GetObjectDictionary().GetResolved(PdfConstants.PrevKey) as PdfInteger;
            return value != null ? value.GetValue() : 0;
        }

        /// <summary>
        /// Gets the offset of the cross-reference stream, or 0.
        /// </summary>
        internal long GetXrefStreamOffset()
        {
            PdfInteger value = GetObjectDictionary().GetResolved(PdfConstants.XRefStmKey) as PdfInteger;
            return value != null ? value.GetValue() : 0;
        }

        /// <summary>
        /// Reads the trailer keyword and the trailer dictionary; null when they are not there.
        /// </summary>
        internal static DocumentHandler ReadTrailer(PdfDocument document, PdfSource reader)
        {
            if (reader.ReadToken() != PdfConstants.TrailerKeyword)
                return null;
            PdfDictionary dictionary = reader.ReadObject() as PdfDictionary;
            return dictionary != null ? new DocumentHandler(document, dictionary) : null;
        }
    }
}
