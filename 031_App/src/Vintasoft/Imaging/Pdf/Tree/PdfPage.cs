using System.Collections.Generic;
using System.Drawing;
using System.IO;

using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// A page of a PDF document (ISO 32000-1, 7.7.3.3).
    /// </summary>
    public partial class PdfPage : PdfTreeNodeBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a page of a page dictionary of the document.
        /// </summary>
        internal PdfPage(PdfDocument document, PdfBasicObject basicObject)
            : base(document, basicObject)
        {
        }

        /// <summary>
        /// Initializes a new empty page of the specified size; it belongs to the document once added to its pages.
        /// </summary>
        public PdfPage(PdfDocument document, ImageSize size)
            : this(document, new RectangleF(0, 0, (float)(size.WidthInInch * 72.0), (float)(size.HeightInInch * 72.0)))
        {
        }

        /// <summary>
        /// Initializes a new empty page with the specified media box.
        /// </summary>
        public PdfPage(PdfDocument document, RectangleF mediaBox)
            : base(document, null, "Page", new PdfDictionary(document))
        {
            PdfDictionary dictionary = GetDictionary();
            dictionary["MediaBox"] = PdfArray.Create(mediaBox);
            dictionary["Resources"] = new PdfDictionary(document);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the boundaries of the physical medium (default user space units).
        /// </summary>
        public RectangleF MediaBox
        {
            get
            {
                PdfArray box = GetInherited("MediaBox") as PdfArray;
                if (box == null)
                {
                    // ISO 32000-1 requires it; US Letter is the usual default of readers
                    return new RectangleF(0, 0, 612, 792);
                }
                return box.ToRectangle();
            }
            set { GetDictionary()["MediaBox"] = PdfArray.Create(value); }
        }

        /// <summary>
        /// Gets or sets the visible region of the page (the media box when none is given).
        /// </summary>
        public RectangleF CropBox
        {
            get
            {
                PdfArray box = GetInherited("CropBox") as PdfArray;
                if (box == null)
                    return MediaBox;
                RectangleF result = RectangleF.Intersect(box.ToRectangle(), MediaBox);
                return result.IsEmpty ? MediaBox : result;
            }
            set { GetDictionary()["CropBox"] = PdfArray.Create(value); }
        }

        /// <summary>
        /// Gets the size of the page (the media box) in default user space units (1/72 inch).
        /// </summary>
        public SizeF Size
        {
            get { return MediaBox.Size; }
        }

        /// <summary>
        /// Gets or sets the rotation of the page in degrees, a multiple of 90 (clockwise when shown).
        /// </summary>
        public int Rotate
        {
            get
            {
                PdfNumber rotate = GetInherited("Rotate") as PdfNumber;
                if (rotate == null)
                    return 0;
                int result = rotate.ValueAsInt % 360;
                return result < 0 ? result + 360 : result;
            }
            set { GetDictionary()["Rotate"] = new PdfIntegerNumber(((value % 360) + 360) % 360); }
        }

        /// <summary>
        /// Gets or sets the size of a user space unit in multiples of 1/72 inch (PDF 1.6).
        /// </summary>
        public float UserUnit
        {
            get { return GetDictionary().GetFloat("UserUnit", 1); }
            set
            {
                if (value == 1)
                    GetDictionary().Remove("UserUnit");
                else
                    GetDictionary()["UserUnit"] = new PdfRealNumber(value);
            }
        }

        /// <summary>
        /// Gets or sets the resources of the page (inherited from the page tree; made when missing).
        /// </summary>
        public PdfResources Resources
        {
            get { return GetOrCreateResources(); }
            set { SetParentResources(value); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Removes the named resources that the content of the page does not name.
        /// </summary>
        /// <param name="inNestedForms">Whether the forms the resources hold are cleaned as well.</param>
        /// <returns>True when a resource was removed.</returns>
        public bool RemoveUnusedNamedResources(bool inNestedForms)
        {
            PdfResources resources = GetResources();
            if (resources == null)
                return false;
            // resources inherited from the page tree may serve other pages: the page gets its own copy first
            if (!GetDictionary().ContainsKey("Resources"))
            {
                resources = new PdfResources(Document, PdfObjectCopier.CopyDirect(resources.GetObject(), Document));
                SetParentResources(resources);
            }
            bool removed = resources.RemoveNamesNotUsed(PdfResources.GetNamesUsedInContent(GetContentData()));
            if (inNestedForms)
                removed |= PdfResources.RemoveUnusedInForms(Document, resources, new HashSet<PdfStream>());
            return removed;
        }

        /// <summary>
        /// Returns the resources of the page, inherited from the page tree when the page has none.
        /// </summary>
        internal override PdfResources GetResources()
        {
            PdfResources own = base.GetResources();
            if (own != null)
                return own;
            PdfDictionary dictionary = GetDictionary();
            if (dictionary.ContainsKey("Resources"))
                return null;
            PdfBasicObject inherited = GetInheritedRaw("Resources");
            if (inherited != null && PdfBasicObject.Extract(inherited) is PdfDictionary)
                return new PdfResources(Document, inherited);
            return null;
        }

        /// <summary>
        /// Returns an attribute of the page or of the page tree nodes above it (references followed), or null.
        /// </summary>
        internal PdfBasicObject GetInherited(string key)
        {
            PdfBasicObject raw = GetInheritedRaw(key);
            return raw == null ? null : PdfBasicObject.Extract(raw);
        }

        PdfBasicObject GetInheritedRaw(string key)
        {
            PdfDictionary dictionary = GetDictionary();
            for (int depth = 0; dictionary != null && depth < 64; depth++)
            {
                if (dictionary.ContainsKey(key))
                    return dictionary[key];
                dictionary = dictionary.GetDictionary("Parent");
            }
            return null;
        }

        /// <summary>
        /// Returns the content streams of the page, in order.
        /// </summary>
        internal PdfStream[] GetContentStreams()
        {
            List<PdfStream> result = new List<PdfStream>();
            PdfBasicObject contents = GetDictionary().Get("Contents");
            if (contents is PdfStream)
                result.Add((PdfStream)contents);
            else if (contents is PdfArray)
            {
                PdfArray array = (PdfArray)contents;
                for (int i = 0; i < array.Count; i++)
                {
                    PdfStream stream = array.Get(i) as PdfStream;
                    if (stream != null)
                        result.Add(stream);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Returns the decoded content of the page: the content streams joined, separated by line feeds.
        /// </summary>
        internal byte[] GetContentData()
        {
            MemoryStream result = new MemoryStream();
            foreach (PdfStream stream in GetContentStreams())
            {
                byte[] data;
                try
                {
                    data = stream.GetDecodedData();
                }
                catch (PdfException exception)
                {
                    Document.AddProcessingError(exception.Message, exception);
                    continue;
                }
                catch (InvalidDataException exception)
                {
                    Document.AddProcessingError(exception.Message, exception);
                    continue;
                }
                result.Write(data, 0, data.Length);
                result.WriteByte((byte)'\n');
            }
            return result.ToArray();
        }

        /// <summary>
        /// Appends a Flate-compressed content stream to the content of the page.
        /// </summary>
        internal void AddContentData(byte[] data)
        {
            PdfStream stream = new PdfStream(Document);
            stream.SetData(data, true);
            PdfIndirectReference reference = Document.CreateIndirectObject(stream).Reference;
            PdfDictionary dictionary = GetDictionary();
            PdfBasicObject contents = dictionary["Contents"];
            if (contents == null)
            {
                dictionary["Contents"] = reference;
                return;
            }
            PdfArray array = PdfBasicObject.Extract(contents) as PdfArray;
            if (array == null)
            {
                array = new PdfArray(Document);
                array.Add(contents);
                dictionary["Contents"] = array;
            }
            array.Add(reference);
        }

        #endregion
    }
}
