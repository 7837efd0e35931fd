using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;

using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Tokens;

namespace App.Strings
{
    /// <summary>
    /// The PDF document that PdfImageViewer reads: its pages and the images in their resources.
    /// Read with the PdfPig package while the own PDF object reader (Lib.cs, PdfStreamObject.cs)
    /// waits for its base types.
    /// </summary>
    internal sealed class PdfDocument : IDisposable
    {
        /// <summary>
        /// Owned by this object and released in Dispose.
        /// </summary>
        private UglyToad.PdfPig.PdfDocument document;

        /// <summary>
        /// Only recorded; the data is handed to PdfPig whether or not the header was found.
        /// </summary>
        private bool hasPdfHeader;

        /// <summary>
        /// In page order: index 0 holds page 1.
        /// </summary>
        internal List<Page> Pages = new List<Page>();

        internal PdfDocument(string fileName)
            : this(File.ReadAllBytes(fileName))
        {
        }

        /// <summary>
        /// Reads from the stream's current position to its end; the stream is not closed here.
        /// </summary>
        internal PdfDocument(Stream stream)
            : this(ReadAll(stream))
        {
        }

        private PdfDocument(byte[] data)
        {
            // Only the first 1024 bytes are searched. Shorter data is searched whole, e.g. 300
            // bytes; empty data gives an empty head, which counts as no header.
            string head = Encoding.ASCII.GetString(data, 0, Math.Min(1024, data.Length));
            this.hasPdfHeader = head.Contains("%PDF-");
            this.document = UglyToad.PdfPig.PdfDocument.Open(data);
            // PdfPig numbers pages from 1, so the loop runs from 1 to NumberOfPages inclusive.
            for (int i = 1; i <= this.document.NumberOfPages; i++)
            {
                this.Pages.Add(new Page(this, this.document.GetPage(i)));
            }
        }

        private static byte[] ReadAll(Stream stream)
        {
            MemoryStream memory = new MemoryStream();
            stream.CopyTo(memory);
            return memory.ToArray();
        }

        /// <summary>
        /// True when the data is not a PDF document (it has no PDF header).
        /// </summary>
        internal bool IsDocumentOpenMInfo()
        {
            return !this.hasPdfHeader;
        }

        /// <summary>
        /// An indirect reference is replaced by the object it points to, and any other token comes
        /// back unchanged. Only one level is followed.
        /// </summary>
        internal IToken Resolve(IToken token)
        {
            IndirectReferenceToken reference = token as IndirectReferenceToken;
            if (reference != null)
            {
                return this.document.Structure.GetObject(reference.Data).Data;
            }
            return token;
        }

        public void Dispose()
        {
            this.document.Dispose();
        }
    }

    /// <summary>
    /// A page of a PDF document.
    /// </summary>
    internal sealed class Page
    {
        /// <summary>
        /// Only the page's own dictionary is read, so this stays null when that dictionary holds no
        /// /Resources entry.
        /// </summary>
        internal ObjectReference Resources;

        internal Page(PdfDocument document, UglyToad.PdfPig.Content.Page page)
        {
            // The page's images are listed once and passed down, so nested forms are matched
            // against the same list.
            List<IPdfImage> images = page.GetImages().ToList();
            IToken resources;
            if (page.Dictionary.TryGet(NameToken.Resources, out resources))
            {
                // If the resolved entry is not a dictionary, the resources arrive as null and
                // dictionaryOfElements stays null.
                this.Resources = new ObjectReference(document, document.Resolve(resources) as DictionaryToken, images);
            }
        }
    }

    /// <summary>
    /// A resource dictionary: its images and forms (XObjects) by resource name.
    /// </summary>
    internal sealed class ObjectReference
    {
        /// <summary>
        /// Keyed by resource name. It is null when there are no resources or no XObject dictionary,
        /// and empty when no entry is a usable image or form.
        /// </summary>
        internal Dictionary<string, ImageBase> dictionaryOfElements;

        internal ObjectReference(PdfDocument document, DictionaryToken resources, List<IPdfImage> images)
        {
            IToken xObjects;
            if (resources == null || !resources.TryGet(NameToken.Xobject, out xObjects))
            {
                return;
            }
            DictionaryToken names = document.Resolve(xObjects) as DictionaryToken;
            if (names == null)
            {
                return;
            }
            this.dictionaryOfElements = new Dictionary<string, ImageBase>();
            foreach (KeyValuePair<string, IToken> entry in names.Data)
            {
                // Entries that do not resolve to a stream are skipped.
                StreamToken stream = document.Resolve(entry.Value) as StreamToken;
                if (stream == null)
                {
                    continue;
                }
                IToken subtype;
                // When there is no /Subtype, subtype stays null, matches neither branch, and the
                // entry is skipped.
                stream.StreamDictionary.TryGet(NameToken.Subtype, out subtype);
                if (NameToken.Image.Equals(subtype))
                {
                    // Matched by stream dictionary, and the first match wins. Inline images are
                    // excluded because they have no XObject entry, and an image not found in the
                    // page list is left out.
                    IPdfImage image = images.FirstOrDefault(item => !item.IsInlineImage && stream.StreamDictionary.Equals(item.ImageDictionary));
                    if (image != null)
                    {
                        this.dictionaryOfElements[entry.Key] = new ImageObject(image);
                    }
                }
                else if (NameToken.Form.Equals(subtype))
                {
                    IToken formResources;
                    stream.StreamDictionary.TryGet(NameToken.Resources, out formResources);
                    // A form without /Resources still gets an entry, with a null
                    // dictionaryOfElements inside.
                    this.dictionaryOfElements[entry.Key] = new ImageAlias(new ObjectReference(document, document.Resolve(formResources) as DictionaryToken, images));
                }
            }
        }
    }

    /// <summary>
    /// An XObject of a resource dictionary.
    /// </summary>
    internal class ImageBase
    {
        /// <summary>
        /// Only ImageObject overrides this, so forms always report Undefined.
        /// </summary>
        internal virtual Vintasoft.Barcode.PdfCompression GetCompression()
        {
            return Vintasoft.Barcode.PdfCompression.Undefined;
        }
    }

    /// <summary>
    /// A form XObject, whose own resources hold further images.
    /// </summary>
    internal sealed class ImageAlias : ImageBase
    {
        /// <summary>
        /// The form's own resources, with its images and nested forms.
        /// </summary>
        internal ObjectReference Implementation;

        internal ImageAlias(ObjectReference implementation)
        {
            this.Implementation = implementation;
        }
    }

    /// <summary>
    /// An image XObject.
    /// </summary>
    internal sealed class ImageObject : ImageBase
    {
        private IPdfImage image;

        internal ImageObject(IPdfImage image)
        {
            this.image = image;
        }

        /// <summary>
        /// The compression of the image data, from its first filter.
        /// </summary>
        internal override Vintasoft.Barcode.PdfCompression GetCompression()
        {
            IToken filter;
            if (!this.image.ImageDictionary.TryGet(NameToken.Filter, out filter))
            {
                return Vintasoft.Barcode.PdfCompression.Undefined;
            }
            ArrayToken filters = filter as ArrayToken;
            // Only the first filter of an array counts, e.g. [/ASCII85Decode /FlateDecode] gives
            // Ascii85. An empty array or a non-name token gives "" and so Undefined.
            NameToken name = (filters != null && filters.Length > 0 ? filters[0] : filter) as NameToken;
            switch (name != null ? name.Data : "")
            {
                case "FlateDecode": return Vintasoft.Barcode.PdfCompression.Zip;
                case "LZWDecode": return Vintasoft.Barcode.PdfCompression.Lzw;
                case "DCTDecode": return Vintasoft.Barcode.PdfCompression.Jpeg;
                case "JPXDecode": return Vintasoft.Barcode.PdfCompression.Jpeg2000;
                case "JBIG2Decode": return Vintasoft.Barcode.PdfCompression.Jbig2;
                case "CCITTFaxDecode": return Vintasoft.Barcode.PdfCompression.CcittFax;
                case "ASCII85Decode": return Vintasoft.Barcode.PdfCompression.Ascii85;
                case "ASCIIHexDecode": return Vintasoft.Barcode.PdfCompression.AsciiHex;
                case "RunLengthDecode": return Vintasoft.Barcode.PdfCompression.RunLength;
                case "Crypt": return Vintasoft.Barcode.PdfCompression.Crypt;
            }
            return Vintasoft.Barcode.PdfCompression.Undefined;
        }

        /// <summary>
        /// In samples, that is pixels of the image data, not its size on the page.
        /// </summary>
        internal int ReadWidth()
        {
            return this.image.WidthInSamples;
        }

        internal int ReadHeight()
        {
            return this.image.HeightInSamples;
        }

        /// <summary>
        /// Bits per pixel: bits per component times the number of colour components.
        /// </summary>
        internal int GetStride()
        {
            // E.g. 8 bits per component in RGB gives 8 * 3 = 24. Without colour space details the
            // image counts as one component, e.g. 1-bit gives 1.
            return this.image.BitsPerComponent * (this.image.ColorSpaceDetails != null ? this.image.ColorSpaceDetails.NumberOfColorComponents : 1);
        }

        /// <summary>
        /// Decodes the image; a JPEG image is read from its own bytes.
        /// </summary>
        internal Bitmap ToBitmap()
        {
            byte[] data;
            // When PNG conversion fails, the raw bytes are used, and Image.FromStream accepts them
            // only if they form a whole image file such as a JPEG.
            if (!this.image.TryGetPng(out data))
            {
                data = this.image.RawBytes.ToArray();
            }
            using (MemoryStream stream = new MemoryStream(data))
            using (Image decoded = Image.FromStream(stream))
            {
                // Copied because an image from Image.FromStream needs its stream open for its
                // lifetime; the copy lets both be disposed here.
                return new Bitmap(decoded);
            }
        }
    }
}
