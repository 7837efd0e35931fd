namespace App.Strings {
    /// <summary>
    /// Wraps one image resource and turns it into a BitmapBuffer. Values taken from the dictionary
    /// are read lazily on first request and then kept in fields, so later calls reuse them. These
    /// cover size, colour space, palette mapper, pixel format and masks. DecodeBitmap is the main
    /// consumer of them, and ToBitmap and DecodeImage both forward to it.
    /// </summary>
    internal sealed class ImageObject : ImageBase {
        internal const int MaxCacheSize = 500;

        /// <summary>
        /// Container whose resources are used to resolve a named colour space. It stays null when
        /// the image was built from a reference or from another ImageBase.
        /// </summary>
        private ObjectReference owner;

        /// <summary>
        /// Zero means not read yet. An image whose Width entry yields 0 is therefore read from the
        /// dictionary again on each ReadWidth call.
        /// </summary>
        private int width;

        private int height;

        /// <summary>
        /// Set only through WriteBitsPerComponent; nothing in this class reads it from the
        /// dictionary.
        /// </summary>
        private int bitsPerComponent;

        /// <summary>
        /// Zero means not computed yet, so GetPixelFormat recomputes while the stored value is 0.
        /// </summary>
        private BitmapPixelFormat pixelFormat;

        private PaletteMapper colorSpace;

        private PaletteMapper paletteMapper;

        private ImageObject mask;

        private ImageObject softMask;

        /// <summary>
        /// Shares the source's reference, direct object and document. The owner and every cached
        /// value start empty, so this instance recomputes them.
        /// </summary>
        internal ImageObject(ImageBase source) {
            this.reference = source.reference;
            this.directObject = source.directObject;
            this.document = source.document;
        }

        internal ImageObject(PdfDocument document, PdfReference reference) : base(document, reference) {
        }

        /// <summary>
        /// A null owner gives the base a null document. The dictionary is stored directly rather
        /// than looked up through a reference.
        /// </summary>
        internal ImageObject(ObjectReference owner, PdfDictionary dictionary) : base(owner != null ? owner.GetDocument() : null, null) {
            this.dictionary = dictionary;
            this.owner = owner;
        }

        /// <summary>
        /// Caches the first nonzero value. Example: a Width of 1700 is read from the dictionary
        /// once and afterwards returned from the field.
        /// </summary>
        internal int ReadWidth() {
            if (this.width == 0) {
                this.width = this.GetDictionary().GetInt(PdfNameTable.Width);
            }

            return this.width;
        }

        internal int ReadHeight() {
            if (this.height == 0) {
                this.height = this.GetDictionary().GetInt(PdfNameTable.Height);
            }

            return this.height;
        }

        /// <summary>
        /// Returns an empty string rather than null when no colour space can be resolved, so
        /// callers can put the result into text without a null check.
        /// </summary>
        internal string GetColorSpaceName() {
            if (this.GetColorSpace() != null) {
                return PaletteMapper.GetName(this.GetColorSpace());
            }

            return "";
        }

        internal override global::Vintasoft.Barcode.PdfCompression GetCompression() {
            return base.GetCompression();
        }

        internal bool ShouldInterpolate() {
            return this.GetDictionary().GetBool(PdfNameTable.Interpolate);
        }

        internal int ReadBitsPerComponent() {
            return this.bitsPerComponent;
        }

        internal void WriteBitsPerComponent(int value) {
            this.bitsPerComponent = value;
        }

        /// <summary>
        /// Computes the format from the BitsPerComponent value and the palette mapper, then caches
        /// it. An AlternateColorSpace mapper returns Undefined without storing it, so that test
        /// runs again on the next call. DecodeBitmap only takes its generic conversion path when
        /// this returns a nonzero format.
        /// </summary>
        internal BitmapPixelFormat GetPixelFormat() {
            if (this.pixelFormat == 0) {
                if (this.GetPaletteMapper() is AlternateColorSpace) {
                    return BitmapPixelFormat.Undefined;
                }

                this.pixelFormat = UnusedHelper.GetPixelFormat(this.GetColorComponents(), this.GetPaletteMapper());
            }

            return this.pixelFormat;
        }

        internal override string GetDisplayName() {
            return BlobTextReader.ReadText226();
        }

        /// <summary>
        /// Resolves the ColorSpace entry against the document and the owner's resources. When the
        /// entry is missing and the compression is JBIG2, a default mapper is used instead, so a
        /// JBIG2 image always ends with a colour space here. Any other missing case returns null,
        /// and the lookup is retried on the next call.
        /// </summary>
        internal PaletteMapper GetColorSpace() {
            if (this.colorSpace == null && this.GetDictionary().GetValue(PdfNameTable.ColorSpace) != null) {
                this.colorSpace = DefaultResolver.ResolveColorSpace(this.GetDocument(), this.owner, this.GetDictionary().GetValue(PdfNameTable.ColorSpace));
            }

            if (this.colorSpace == null && this.GetCompression() == global::Vintasoft.Barcode.PdfCompression.Jbig2) {
                this.colorSpace = PaletteMapper.CreateDefault();
            }

            return this.colorSpace;
        }

        /// <summary>
        /// Built once from GetColorSpace, whose result may be null, and then reused. GetStride,
        /// GetPixelFormat, GetPaletteBytes and DecodeBitmap all go through this method, so they see
        /// the same mapper instance.
        /// </summary>
        internal PaletteMapper GetPaletteMapper() {
            if (this.paletteMapper == null) {
                this.paletteMapper = PaletteMapper.Create(this.GetColorSpace());
            }

            return this.paletteMapper;
        }

        /// <summary>
        /// Only lookup (indexed) mappers carry an explicit palette. Every other mapper gives null,
        /// which makes the CCITT branch of DecodeBitmap build a two-entry black and white palette
        /// instead.
        /// </summary>
        private byte[] GetPaletteBytes() {
            if (this.GetPaletteMapper() is LookupPaletteMapper) {
                return ((LookupPaletteMapper)this.GetPaletteMapper()).GetPalette();
            }

            return null;
        }

        /// <summary>
        /// Returns the BitsPerComponent entry, read fresh on every call.
        /// </summary>
        internal int GetColorComponents() {
            return this.GetDictionary().GetInt(PdfNameTable.BitsPerComponent);
        }

        /// <summary>
        /// Product of GetColorComponents and the mapper's entry count. Example: 8 with a mapper of
        /// 3 entries gives 24.
        /// </summary>
        internal int GetStride() {
            return this.GetColorComponents() * this.GetPaletteMapper().GetEntryCount();
        }

        private DecodeParams GetDecodeParams() {
            return this.GetStream().GetDecodeParams();
        }

        /// <summary>
        /// Returns null when the stream has no decode parameters.
        /// </summary>
        internal ImageBase GetJbigGlobals() {
            if (this.GetDecodeParams() != null) {
                return this.GetDecodeParams().JbigGlobals;
            }

            return null;
        }

        /// <summary>
        /// True only when the Decode entry is an array of exactly two numbers equal to 1 and 0, in
        /// that order. The array [0 1], a longer array, a non-numeric item or a missing entry all
        /// give false. DecodeBitmap uses this result to reverse the palette of the decoded bitmap.
        /// </summary>
        private bool IsDecodeInverted() {
            PdfObject decode = this.GetDictionary().GetValue(PdfNameTable.Decode);
            if (decode != null && decode is PdfArray) {
                PdfArray array = decode as PdfArray;
                if (array.GetCount() == 2 && array.GetItem(0) is PdfNumber && array.GetItem(1) is PdfNumber) {
                    return ((PdfNumber)array.GetItem(0)).GetValue() == 1f && ((PdfNumber)array.GetItem(1)).GetValue() == 0f;
                }
            }

            return false;
        }

        internal override PdfResourceKind GetResourceKind() {
            return PdfResourceKind.Image;
        }

        /// <summary>
        /// Loads the Mask entry only when it resolves to a stream. Any other kind of Mask value
        /// leaves the field null, so the key test and the resolution run again on each call. The
        /// unresolved value is cast to a reference before it is passed to
        /// CreateColorSpaceFromObject.
        /// </summary>
        internal ImageObject GetMask() {
            if (this.mask == null && this.GetDictionary().HasKey(PdfNameTable.Mask)) {
                PdfObject value = this.GetDictionary().GetResolvedValue(PdfNameTable.Mask);
                if (value.ObjectType == PdfObjectType.Stream) {
                    this.mask = (ImageObject)ColorSpaceResolver.CreateColorSpaceFromObject(this.GetDocument(), (PdfReference)this.GetDictionary().GetValue(PdfNameTable.Mask));
                }
            }

            return this.mask;
        }

        /// <summary>
        /// Unlike GetMask, the SMask value is cast to a reference without first checking its object
        /// type.
        /// </summary>
        internal ImageObject GetSoftMask() {
            if (this.softMask == null && this.GetDictionary().HasKey(PdfNameTable.SMask)) {
                this.softMask = (ImageObject)ColorSpaceResolver.CreateColorSpaceFromObject(this.GetDocument(), (PdfReference)this.GetDictionary().GetValue(PdfNameTable.SMask));
            }

            return this.softMask;
        }

        internal BitmapBuffer ToBitmap() {
            return this.DecodeBitmap();
        }

        /// <summary>
        /// Chooses a decoder by testing the compression flags in order: JPEG, then CCITT fax, then
        /// a generic path for the remaining data. If the bitmap is still null at the end, because
        /// the colour space or compression was not matched, the method throws
        /// NotSupportedException. A decoded bitmap has its palette reversed when Decode is [1 0].
        /// </summary>
        internal BitmapBuffer DecodeBitmap() {
            PaletteMapper mapper = this.GetPaletteMapper();
            // GetEncodedBytes returns the stream's decoded data, and that array is the input of
            // every branch below.
            byte[] data = this.GetEncodedBytes();
            BitmapBuffer bitmap = null;
            // JPEG data is decoded only for RGB or grey mappers. Other colour spaces leave the
            // bitmap null and end in the exception below.
            if ((this.GetCompression() & global::Vintasoft.Barcode.PdfCompression.Jpeg) != 0) {
                if (mapper is DeviceRgbColorSpace || mapper is DeviceGrayColorSpace) {
                    bitmap = DctDecoder.Decode(data);
                }
            }
            else if ((this.GetCompression() & global::Vintasoft.Barcode.PdfCompression.CcittFax) != 0) {
                int width = this.ReadWidth();
                if (this.GetDecodeParams() != null && this.GetDecodeParams().Colors > 1) {
                    width = this.GetDecodeParams().Colors;
                }

                // CCITT output is always a 1-bit-per-pixel indexed bitmap.
                bitmap = new BitmapBuffer(width, this.ReadHeight(), BitmapPixelFormat.Format1bppIndexed);
                // The row length in bytes is the width rounded up to whole bytes. Example: width
                // 1700 gives 212 plus 1, so 213 bytes per row, while width 1696 gives exactly 212.
                ImageRowWriter writer = new BitmapRowWriter(bitmap, width / 8 + (width % 8 == 0 ? 0 : 1));
                CcittDecoder decoder = null;
                // A negative Columns value selects the Group 4 decoder. Zero or missing parameters
                // select Group 3 with the boolean false, and any positive Columns selects Group 3
                // with true. The end-of-line flag comes from the parameters and is false when
                // there are none.
                if (this.GetDecodeParams() != null && this.GetDecodeParams().Columns < 0) {
                    decoder = new CcittGroup4Decoder(data, data.Length, this.GetDecodeParams().EndOfLine, width, this.ReadHeight(), writer);
                }
                else if (this.GetDecodeParams() == null || this.GetDecodeParams().Columns == 0) {
                    decoder = new CcittGroup3Decoder(data, data.Length, false, this.GetDecodeParams() != null && this.GetDecodeParams().EndOfLine, this.ReadWidth(), this.ReadHeight(), writer);
                }
                else {
                    decoder = new CcittGroup3Decoder(data, data.Length, true, this.GetDecodeParams().EndOfLine, this.ReadWidth(), this.ReadHeight(), writer);
                }

                // The writer is disposed even when Decode throws, and the exception still reaches
                // the caller.
                try {
                    decoder.Decode();
                }
                finally {
                    writer.Dispose();
                }

                if (decoder != null) {
                    // A palette from an indexed mapper takes precedence. Otherwise two RGB entries
                    // are built from BlackIs1: true makes index 0 white and index 1 black, while
                    // false or missing parameters make index 0 black and index 1 white.
                    byte[] palette = this.GetPaletteBytes();
                    if (palette == null) {
                        if (this.GetDecodeParams() != null && this.GetDecodeParams().BlackIs1) {
                            palette = new byte[] { 255, 255, 255, 0, 0, 0 };
                        }
                        else {
                            palette = new byte[] { 0, 0, 0, 255, 255, 255 };
                        }
                    }

                    bitmap.SetPalette(palette);
                }
            }
            else if (!(mapper is PlaceholderColorSpace)) {
                // Excludes placeholder colour spaces, whether direct or as the base of an indexed
                // mapper, and excludes JPEG 2000 and JBIG2 data. It also needs a nonzero pixel
                // format before it converts the raw samples.
                if (!(mapper is LookupPaletteMapper) || !(((LookupPaletteMapper)mapper).GetBaseMapper() is PlaceholderColorSpace)) {
                    if ((this.GetCompression() & global::Vintasoft.Barcode.PdfCompression.Jpeg2000) == 0 && (this.GetCompression() & global::Vintasoft.Barcode.PdfCompression.Jbig2) == 0 && this.GetPixelFormat() != 0) {
                        bitmap = UnusedHelper.CreateBitmap(this.ReadWidth(), this.ReadHeight(), this.GetPixelFormat(), data, mapper, this.GetColorComponents());
                    }
                }
            }

            if (bitmap != null) {
                // This check runs after whichever branch produced the bitmap, so it applies to
                // CCITT, JPEG and generic bitmaps alike.
                if (this.IsDecodeInverted()) {
                    bitmap.ReversePalette();
                }

                return bitmap;
            }

            // The message arguments are the compression flags, the colour space name and the
            // BitsPerComponent value, so the failure reports which combination was met.
            throw new global::System.NotSupportedException(string.Format(BlobTextReader.ReadText224(), this.GetCompression(), PaletteMapper.GetName(this.GetColorSpace()), this.GetColorComponents()));
        }

        internal BitmapBuffer DecodeImage() {
            return this.DecodeBitmap();
        }
    }

    /// <summary>
    /// Base type for image resources. It holds an optional resource kind and supplies the bytes
    /// that the decoders read.
    /// </summary>
    internal class ImageBase : PdfObjectBase {
        private PdfResourceKind resourceKind;

        internal ImageBase() {
        }

        internal ImageBase(PdfDocument document, PdfReference reference) : base(document, null, reference) {
        }

        internal ImageBase(PdfDocument document, PdfReference reference, PdfResourceKind resourceKind) : this(document, reference) {
            this.resourceKind = resourceKind;
        }

        /// <summary>
        /// Virtual, so subclasses can supply the bytes another way. Here it returns whatever
        /// GetDecodedData gives for this object's stream.
        /// </summary>
        internal virtual byte[] GetEncodedBytes() {
            return this.GetStream().GetDecodedData();
        }
    }

    internal sealed partial class PdfDocument : global::System.IDisposable {
        private ObjectReaderBase reader;

        private XRefTable xrefTable;

        private PageTreeNode pageTree;

        private PageDescriptor pageDescriptor;

        private FilterSpec filterSpec;

        /// <summary>
        /// True only when the document opened the stream itself from a file name; a stream supplied
        /// by the caller is marked as not owned.
        /// </summary>
        private bool ownsStream;

        private global::System.IO.Stream stream;

        private string fileName;

        private long startXRefOffset;

        private int fileVersion;

        internal int GetFileVersion() {
            return this.fileVersion;
        }

        private global::System.Collections.Generic.Dictionary<PdfDictionary, ImageDictionary> imageDictionaries = new global::System.Collections.Generic.Dictionary<PdfDictionary, ImageDictionary>();

        private global::System.Collections.Generic.Dictionary<int, PdfObjectBase> objects = new global::System.Collections.Generic.Dictionary<int, PdfObjectBase>();

        private global::System.Collections.Generic.Dictionary<XRefEntry, PdfIndirectObject> indirectObjects = new global::System.Collections.Generic.Dictionary<XRefEntry, PdfIndirectObject>();

        private XRefObjectCache objectCache = new XRefObjectCache(2048L);

        private global::System.Collections.Generic.Dictionary<PdfObjectBase, bool> objectsInProgress = new global::System.Collections.Generic.Dictionary<PdfObjectBase, bool>();

        private global::System.Collections.Generic.Dictionary<int, int> objectStreamOffsets = new global::System.Collections.Generic.Dictionary<int, int>();

        private int lastObjectNumber = -1;

        /// <summary>
        /// Initialize runs first, then the file is opened for reading and parsed. When Load throws,
        /// the stream opened here is disposed before the exception is rethrown, so a failed open
        /// does not keep the file handle.
        /// </summary>
        internal PdfDocument(string fileName) {
            this.Initialize();
            this.fileName = fileName;
            this.stream = new global::System.IO.FileStream(fileName, global::System.IO.FileMode.Open, global::System.IO.FileAccess.Read);
            this.ownsStream = true;
            try {
                this.Load(this.stream);
            }
            catch {
                this.stream.Dispose();
                throw;
            }
        }

        /// <summary>
        /// The caller keeps ownership of the stream. If Load throws, the stream is left open and
        /// the exception propagates.
        /// </summary>
        internal PdfDocument(global::System.IO.Stream stream) {
            this.stream = stream;
            this.ownsStream = false;
            this.Initialize();
            this.Load(this.stream);
        }

        /// <summary>
        /// Disposal goes through Close.
        /// </summary>
        public void Dispose() {
            this.Close();
        }
    }

    /// <summary>
    /// List over the document's pages that loads each Page on first access. Slots hold null until
    /// their page is loaded, and the count comes from the page loader at construction. Every
    /// mutating member except Clear throws NotSupportedException.
    /// </summary>
    internal sealed class PageList : global::System.Collections.Generic.IList<Page>, global::System.Collections.Generic.ICollection<Page>, global::System.Collections.Generic.IEnumerable<Page>, global::System.Collections.IEnumerable {
        private PageTreeNode pageTree;

        private int count;

        private PageNode pageLoader;

        private global::System.Collections.Generic.List<Page> pages = new global::System.Collections.Generic.List<Page>();

        private global::System.Collections.Generic.Dictionary<PdfReference, Page> pagesByReference = new global::System.Collections.Generic.Dictionary<PdfReference, Page>();

        private PageList() {
        }

        internal PageList(PageTreeNode pageTree) {
            this.pages = new global::System.Collections.Generic.List<Page>();
            this.pagesByReference = new global::System.Collections.Generic.Dictionary<PdfReference, Page>();
            this.pageTree = pageTree;
            // The page loader is rooted at the Pages entry of the page tree dictionary, cast to a
            // reference, and its page count fixes Count.
            this.pageLoader = new PageNode(this.pageTree.GetDocument(), (PdfReference)this.pageTree.GetDictionary().GetValue(PdfNameTable.Pages), null);
            this.count = this.pageLoader.GetPageCount();
            this.InitializeSlots();
        }

        /// <summary>
        /// Checks the index against count, then either returns an already loaded page or loads it
        /// with LoadPage(0, index). A newly loaded page is recorded both by position and by its
        /// resolved reference. Dictionary.Add throws ArgumentException if another index has already
        /// recorded the same reference.
        /// </summary>
        public Page this[int index] {
            get {
                if (index < 0 || index >= this.count) {
                    throw new global::System.ArgumentOutOfRangeException();
                }

                if (this.pages[index] != null) {
                    return this.pages[index];
                }

                Page page = this.pageLoader.LoadPage(0, index);
                this.pages[index] = page;
                this.pagesByReference.Add(page.Resolved(), page);
                return page;
            }

            set {
                throw new global::System.NotSupportedException();
            }
        }

        public int Count {
            get {
                return this.count;
            }
        }

        public bool IsReadOnly {
            get {
                return false;
            }
        }

        internal PageNode GetPageLoader() {
            return this.pageLoader;
        }

        public void Insert(int index, Page page) {
            throw new global::System.NotSupportedException();
        }

        /// <summary>
        /// Forwards to Insert, so it also throws NotSupportedException.
        /// </summary>
        public void Add(Page page) {
            this.Insert(this.Count, page);
        }

        /// <summary>
        /// Null returns -1 at once because unloaded slots hold null. Searching the list for null
        /// would otherwise return the first unloaded slot.
        /// </summary>
        public int IndexOf(Page page) {
            if (page == null) {
                return -1;
            }

            return this.pages.IndexOf(page);
        }

        /// <summary>
        /// Empties this list, the loader's collection of loaded pages and the reference map, and
        /// sets count to 0. Any later index access then throws ArgumentOutOfRangeException, and
        /// enumeration yields nothing.
        /// </summary>
        public void Clear() {
            this.pages.Clear();
            this.GetPageLoader().GetLoadedPages().Clear();
            this.pagesByReference.Clear();
            this.count = 0;
        }

        /// <summary>
        /// Only loaded pages can match, because unloaded slots are null.
        /// </summary>
        public bool Contains(Page item) {
            return this.pages.Contains(item);
        }

        public void CopyTo(Page[] array, int arrayIndex) {
            throw new global::System.NotSupportedException();
        }

        public void RemoveAt(int index) {
            throw new global::System.NotSupportedException();
        }

        public bool Remove(Page value) {
            throw new global::System.NotSupportedException();
        }

        /// <summary>
        /// Loads every page before enumerating, so the enumerator never meets a null slot; all of
        /// the loading work happens up front.
        /// </summary>
        public global::System.Collections.Generic.IEnumerator<Page> GetEnumerator() {
            this.LoadAllPages();
            return this.pages.GetEnumerator();
        }

        /// <summary>
        /// One null slot per page lets the indexer assign by position without loading anything
        /// first.
        /// </summary>
        private void InitializeSlots() {
            for (int index = 0; index < this.count; index++) {
                this.pages.Add(null);
            }
        }

        /// <summary>
        /// The discarded read makes the indexer load and store each page.
        /// </summary>
        private void LoadAllPages() {
            for (int index = 0; index < this.Count; index++) {
                _ = this[index];
            }
        }

        global::System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return this.GetEnumerator();
        }
    }

    internal sealed class Page : PdfObjectBase {
        private PageNode pageNode;

        /// <summary>
        /// The page's parent is the document's root object, and pageNode is the loader node the
        /// page came from.
        /// </summary>
        internal Page(PdfDocument document, PdfReference reference, PageNode pageNode) : base(document, document.GetRootObject(), reference) {
            this.pageNode = pageNode;
        }
    }

    /// <summary>
    /// Wraps a resource container given either as a direct dictionary or as a reference. Its
    /// XObject resource dictionary, and the image dictionary built from it, are resolved once and
    /// then cached.
    /// </summary>
    internal sealed class ObjectReference : PdfObjectBase {
        private ImageDictionary imageDictionary;

        private PdfDictionary resourceDictionary;

        /// <summary>
        /// A dictionary is stored directly. Any other value is cast to PdfReference, which throws
        /// InvalidCastException for other object types.
        /// </summary>
        internal ObjectReference(PdfDocument document, PdfObject value, PdfObjectBase parent) : base(document, parent, null) {
            if (value is PdfDictionary) {
                this.dictionary = (PdfDictionary)value;
                return;
            }

            this.reference = (PdfReference)value;
        }

        internal ObjectReference(PdfDocument document, PdfDictionary dictionary, PdfObjectBase parent) : base(document, parent, null) {
            this.dictionary = dictionary;
        }

        /// <summary>
        /// Built through the document from this object and its XObject dictionary. While no XObject
        /// dictionary is found, the method returns null and tries again on the next call.
        /// </summary>
        internal ImageDictionary GetImageDictionary() {
            if (this.imageDictionary == null && this.GetResourceDictionary() != null) {
                this.imageDictionary = this.GetDocument().GetImageDictionary(this, this.GetResourceDictionary());
            }

            return this.imageDictionary;
        }

        /// <summary>
        /// Reads the XObject entry, following references. A null result is not cached, so the
        /// lookup repeats.
        /// </summary>
        internal PdfDictionary GetResourceDictionary() {
            if (this.resourceDictionary == null) {
                this.resourceDictionary = (PdfDictionary)this.GetDictionary().GetResolvedValue(PdfNameTable.XObject);
            }

            return this.resourceDictionary;
        }
    }

    /// <summary>
    /// Named dictionary of image resources whose entries are created by a ColorSpaceResolver.
    /// </summary>
    internal sealed class ImageDictionary : NamedDictionary<ImageBase> {
        internal ImageDictionary(PdfDocument document, PdfObject value, PdfObjectBase parent) : base(document, value, parent, new ColorSpaceResolver()) {
        }
    }

    /// <summary>
    /// Presents a PDF dictionary as a map from names to objects. Entries are resolved through the
    /// resolver on first access and cached by name. Count, Keys and ContainsKey read the underlying
    /// dictionary, so they include names not yet resolved. Adding, removing by name and CopyTo
    /// throw NotSupportedException.
    /// </summary>
    internal class NamedDictionary<T> : PdfObjectBase, global::System.Collections.Generic.IDictionary<string, T>, global::System.Collections.Generic.ICollection<global::System.Collections.Generic.KeyValuePair<string, T>>, global::System.Collections.Generic.IEnumerable<global::System.Collections.Generic.KeyValuePair<string, T>>, global::System.Collections.IEnumerable where T : PdfObjectBase {
        private global::System.Collections.Generic.Dictionary<string, T> cache;

        private ObjectResolver resolver;

        internal NamedDictionary(PdfDocument document, PdfReference reference, PdfObjectBase parent, ObjectResolver resolver) : base(document, parent, reference) {
            this.cache = new global::System.Collections.Generic.Dictionary<string, T>();
            this.resolver = resolver;
        }

        /// <summary>
        /// A reference value is kept as the reference; any other value becomes the direct object.
        /// </summary>
        internal NamedDictionary(PdfDocument document, PdfObject value, PdfObjectBase parent, ObjectResolver resolver) : base(document, parent, null) {
            this.cache = new global::System.Collections.Generic.Dictionary<string, T>();
            this.resolver = resolver;
            if (value is PdfReference) {
                this.reference = (PdfReference)value;
                return;
            }

            this.directObject = value;
        }

        public T this[string name] {
            get {
                return this.GetEntry(name);
            }

            set {
                throw new global::System.NotSupportedException();
            }
        }

        /// <summary>
        /// Forms a name from the display-name prefix plus a counter starting at 1, taking the first
        /// one not among Keys. Example: with prefix P, and P1 and P2 present, the result is P3.
        /// That name is then passed to Add.
        /// </summary>
        internal string RegisterEntry(T value) {
            string prefix = value.GetDisplayName();
            int index = 1;
            string name;
            while (this.Keys.Contains(name = prefix + index.ToString())) {
                index++;
            }

            this.Add(name, value);
            return name;
        }

        public void Add(string name, T value) {
            throw new global::System.NotSupportedException();
        }

        public bool ContainsKey(string name) {
            return this.GetDictionary().HasKey(name);
        }

        public global::System.Collections.Generic.ICollection<string> Keys {
            get {
                return this.GetDictionary().GetKeys();
            }
        }

        public bool Remove(string name) {
            throw new global::System.NotSupportedException();
        }

        /// <summary>
        /// Presence comes from the underlying dictionary, so a present key returns true with
        /// whatever GetEntry resolves, even null.
        /// </summary>
        public bool TryGetValue(string name, out T value) {
            value = default (T);
            if (this.GetDictionary().HasKey(name)) {
                value = this.GetEntry(name);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Resolves every entry first, so Values covers all names and not only those read so far.
        /// </summary>
        public global::System.Collections.Generic.ICollection<T> Values {
            get {
                this.LoadAll();
                return this.cache.Values;
            }
        }

        public void Add(global::System.Collections.Generic.KeyValuePair<string, T> item) {
            this.Add(item.Key, item.Value);
        }

        public void Clear() {
            this.cache.Clear();
            this.GetDictionary().ClearEntries();
        }

        /// <summary>
        /// Compares the resolved entry with the given value using ==.
        /// </summary>
        public bool Contains(global::System.Collections.Generic.KeyValuePair<string, T> item) {
            return this.ContainsKey(item.Key) && this.GetEntry(item.Key) == item.Value;
        }

        public void CopyTo(global::System.Collections.Generic.KeyValuePair<string, T>[] array, int arrayIndex) {
            throw new global::System.NotSupportedException();
        }

        public int Count {
            get {
                return this.GetDictionary().GetCount();
            }
        }

        public bool IsReadOnly {
            get {
                return false;
            }
        }

        public bool Remove(global::System.Collections.Generic.KeyValuePair<string, T> item) {
            if (this.Contains(item)) {
                this.Remove(item.Key);
                return true;
            }

            return false;
        }

        public global::System.Collections.Generic.IEnumerator<global::System.Collections.Generic.KeyValuePair<string, T>> GetEnumerator() {
            this.LoadAll();
            return this.cache.GetEnumerator();
        }

        /// <summary>
        /// Checks the cache first. Otherwise a key that exists in the dictionary is resolved, with
        /// this dictionary as parent, and then cached. A missing name returns null without caching,
        /// so it is checked again next time.
        /// </summary>
        private T GetEntry(string name) {
            if (this.cache.ContainsKey(name)) {
                return this.cache[name];
            }

            if (this.GetDictionary().HasKey(name)) {
                T value = (T)this.resolver.Resolve(this.GetDocument(), this.GetDictionary().GetValue(name), this);
                this.cache.Add(name, value);
                return value;
            }

            return default (T);
        }

        /// <summary>
        /// Does nothing when the cache size equals the dictionary size. Otherwise it resolves every
        /// key; names already cached return at once.
        /// </summary>
        private void LoadAll() {
            if (this.cache.Count != this.GetDictionary().GetCount()) {
                foreach (string name in this.GetDictionary().GetKeys()) {
                    this.GetEntry(name);
                }
            }
        }

        global::System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            this.LoadAll();
            return this.cache.GetEnumerator();
        }
    }

    /// <summary>
    /// Image object that either shares the reference, direct object and document of another
    /// ImageBase, or is built from a document and a reference.
    /// </summary>
    internal sealed class ImageAlias : ImageBase {
        internal ImageAlias(ImageBase source) {
            this.reference = source.reference;
            this.directObject = source.directObject;
            this.document = source.document;
        }

        internal ImageAlias(PdfDocument document, PdfReference reference) : base(document, reference) {
        }
    }

    /// <summary>
    /// One entry of the code tables: a run length in pixels and a terminating flag. Terminating
    /// entries hold runs 0 to 63, while entries built with false hold multiples of 64.
    /// </summary>
    internal struct RunCode {
        internal readonly int runLength;

        internal readonly bool isTerminating;

        internal RunCode(int runLength, bool isTerminating) {
            this.runLength = runLength;
            this.isTerminating = isTerminating;
        }
    }

    /// <summary>
    /// A variable-length code whose bits are stored as the value codeBits with length codeLength.
    /// Lookups key on both, so codes with equal values but different lengths stay distinct. Empty
    /// has length 0 and fills index 0 of the makeup arrays.
    /// </summary>
    internal struct CodeWord {
        internal uint codeBits;

        internal byte codeLength;

        internal CodeWord(byte codeLength, uint codeBits) {
            this.codeLength = codeLength;
            this.codeBits = codeBits;
        }

        internal static readonly CodeWord Empty = new CodeWord(0, 0u);
    }

    internal static class CcittConstants {
        /// <summary>
        /// These bounds match the length range 2 to 13 that CcittDecodeTables fills.
        /// </summary>
        internal const int MinCodeLength = 2;

        internal const int MaxCodeLength = 13;

        internal const byte SpecialCodeLength = 6;

        /// <summary>
        /// A 12-bit code whose value is 1.
        /// </summary>
        internal static readonly CodeWord EolCode = new CodeWord(12, 1u);
    }

    /// <summary>
    /// Lookup tables that map a code's length and bit value to a RunCode. There is one set for
    /// white runs, one for black runs and one for extended makeup codes. Each array is indexed by
    /// code length, so a lookup takes the dictionary for that length and then searches it by value.
    /// </summary>
    internal class CcittDecodeTables {
        /// <summary>
        /// Fourteen slots make index 13 valid; slots 0 and 1 stay null.
        /// </summary>
        internal readonly global::System.Collections.Generic.Dictionary<uint, RunCode>[] whiteCodes = new global::System.Collections.Generic.Dictionary<uint, RunCode>[14];

        internal readonly global::System.Collections.Generic.Dictionary<uint, RunCode>[] blackCodes = new global::System.Collections.Generic.Dictionary<uint, RunCode>[14];

        internal readonly global::System.Collections.Generic.Dictionary<uint, RunCode>[] extendedMakeupCodes = new global::System.Collections.Generic.Dictionary<uint, RunCode>[14];

        private CcittDecodeTables() {
            int length;
            // Creates dictionaries only for lengths 2 to 13, the only lengths the code arrays use.
            for (length = 2; length <= 13; length ++) {
                this.whiteCodes[length] = new global::System.Collections.Generic.Dictionary<uint, RunCode>();
                this.blackCodes[length] = new global::System.Collections.Generic.Dictionary<uint, RunCode>();
                this.extendedMakeupCodes[length] = new global::System.Collections.Generic.Dictionary<uint, RunCode>();
            }

            CcittCodeData data = CcittCodeData.GetInstance();
            CodeWord white, black;
            // The terminating code at array index run maps to run length run, from 0 to 63, with
            // isTerminating set. Dictionary.Add throws if two codes in one table share a length
            // and a value.
            for (int run = 0; run < 64; run ++) {
                white = data.whiteTerminatingCodes[run];
                this.whiteCodes[white.codeLength].Add(white.codeBits, new RunCode(run, true));
                black = data.blackTerminatingCodes[run];
                this.blackCodes[black.codeLength].Add(black.codeBits, new RunCode(run, true));
            }

            // Makeup index i maps to run length i times 64, so index 1 gives 64 and index 27 gives
            // 1728. Index 0 holds CodeWord.Empty and is skipped.
            for (int index = 1; index < 28; index ++) {
                white = data.whiteMakeupCodes[index];
                this.whiteCodes[white.codeLength].Add(white.codeBits, new RunCode(index * 64, false));
                black = data.blackMakeupCodes[index];
                this.blackCodes[black.codeLength].Add(black.codeBits, new RunCode(index * 64, false));
            }

            // Indices 28 to 40 come only from the white makeup array and go into the separate
            // extended table, giving run lengths from 1792 up to 2560.
            for (int index = 28; index < 41; index ++) {
                CodeWord code = data.whiteMakeupCodes[index];
                this.extendedMakeupCodes[code.codeLength].Add(code.codeBits, new RunCode(index * 64, false));
            }
        }
    }

    /// <summary>
    /// Single holder of the code arrays, created on first use. Terminating arrays are indexed by
    /// run length, and makeup arrays by run length divided by 64.
    /// </summary>
    internal class CcittCodeData {
        private static CcittCodeData instance;

        /// <summary>
        /// Creates the instance on the first call, without locking, and returns the same instance
        /// afterwards.
        /// </summary>
        internal static CcittCodeData GetInstance() {
            if (instance == null) {
                instance = new CcittCodeData();
            }

            return instance;
        }

        internal readonly CodeWord[] blackTerminatingCodes = new CodeWord[] { new CodeWord(8, 53u), new CodeWord(6, 7u), new CodeWord(4, 7u), new CodeWord(4, 8u), new CodeWord(4, 11u), new CodeWord(4, 12u), new CodeWord(4, 14u), new CodeWord(4, 15u), new CodeWord(5, 19u), new CodeWord(5, 20u), new CodeWord(5, 7u), new CodeWord(5, 8u), new CodeWord(6, 8u), new CodeWord(6, 3u), new CodeWord(6, 52u), new CodeWord(6, 53u), new CodeWord(6, 42u), new CodeWord(6, 43u), new CodeWord(7, 39u), new CodeWord(7, 12u), new CodeWord(7, 8u), new CodeWord(7, 23u), new CodeWord(7, 3u), new CodeWord(7, 4u), new CodeWord(7, 40u), new CodeWord(7, 43u), new CodeWord(7, 19u), new CodeWord(7, 36u), new CodeWord(7, 24u), new CodeWord(8, 2u), new CodeWord(8, 3u), new CodeWord(8, 26u), new CodeWord(8, 27u), new CodeWord(8, 18u), new CodeWord(8, 19u), new CodeWord(8, 20u), new CodeWord(8, 21u), new CodeWord(8, 22u), new CodeWord(8, 23u), new CodeWord(8, 40u), new CodeWord(8, 41u), new CodeWord(8, 42u), new CodeWord(8, 43u), new CodeWord(8, 44u), new CodeWord(8, 45u), new CodeWord(8, 4u), new CodeWord(8, 5u), new CodeWord(8, 10u), new CodeWord(8, 11u), new CodeWord(8, 82u), new CodeWord(8, 83u), new CodeWord(8, 84u), new CodeWord(8, 85u), new CodeWord(8, 36u), new CodeWord(8, 37u), new CodeWord(8, 88u), new CodeWord(8, 89u), new CodeWord(8, 90u), new CodeWord(8, 91u), new CodeWord(8, 74u), new CodeWord(8, 75u), new CodeWord(8, 50u), new CodeWord(8, 51u), new CodeWord(8, 52u) };

        internal readonly CodeWord[] blackMakeupCodes = new CodeWord[] { CodeWord.Empty, new CodeWord(5, 27u), new CodeWord(5, 18u), new CodeWord(6, 23u), new CodeWord(7, 55u), new CodeWord(8, 54u), new CodeWord(8, 55u), new CodeWord(8, 100u), new CodeWord(8, 101u), new CodeWord(8, 104u), new CodeWord(8, 103u), new CodeWord(9, 204u), new CodeWord(9, 205u), new CodeWord(9, 210u), new CodeWord(9, 211u), new CodeWord(9, 212u), new CodeWord(9, 213u), new CodeWord(9, 214u), new CodeWord(9, 215u), new CodeWord(9, 216u), new CodeWord(9, 217u), new CodeWord(9, 218u), new CodeWord(9, 219u), new CodeWord(9, 152u), new CodeWord(9, 153u), new CodeWord(9, 154u), new CodeWord(6, 24u), new CodeWord(9, 155u), new CodeWord(11, 8u), new CodeWord(11, 12u), new CodeWord(11, 13u), new CodeWord(12, 18u), new CodeWord(12, 19u), new CodeWord(12, 20u), new CodeWord(12, 21u), new CodeWord(12, 22u), new CodeWord(12, 23u), new CodeWord(12, 28u), new CodeWord(12, 29u), new CodeWord(12, 30u), new CodeWord(12, 31u) };

        internal readonly CodeWord[] whiteTerminatingCodes = new CodeWord[] { new CodeWord(10, 55u), new CodeWord(3, 2u), new CodeWord(2, 3u), new CodeWord(2, 2u), new CodeWord(3, 3u), new CodeWord(4, 3u), new CodeWord(4, 2u), new CodeWord(5, 3u), new CodeWord(6, 5u), new CodeWord(6, 4u), new CodeWord(7, 4u), new CodeWord(7, 5u), new CodeWord(7, 7u), new CodeWord(8, 4u), new CodeWord(8, 7u), new CodeWord(9, 24u), new CodeWord(10, 23u), new CodeWord(10, 24u), new CodeWord(10, 8u), new CodeWord(11, 103u), new CodeWord(11, 104u), new CodeWord(11, 108u), new CodeWord(11, 55u), new CodeWord(11, 40u), new CodeWord(11, 23u), new CodeWord(11, 24u), new CodeWord(12, 202u), new CodeWord(12, 203u), new CodeWord(12, 204u), new CodeWord(12, 205u), new CodeWord(12, 104u), new CodeWord(12, 105u), new CodeWord(12, 106u), new CodeWord(12, 107u), new CodeWord(12, 210u), new CodeWord(12, 211u), new CodeWord(12, 212u), new CodeWord(12, 213u), new CodeWord(12, 214u), new CodeWord(12, 215u), new CodeWord(12, 108u), new CodeWord(12, 109u), new CodeWord(12, 218u), new CodeWord(12, 219u), new CodeWord(12, 84u), new CodeWord(12, 85u), new CodeWord(12, 86u), new CodeWord(12, 87u), new CodeWord(12, 100u), new CodeWord(12, 101u), new CodeWord(12, 82u), new CodeWord(12, 83u), new CodeWord(12, 36u), new CodeWord(12, 55u), new CodeWord(12, 56u), new CodeWord(12, 39u), new CodeWord(12, 40u), new CodeWord(12, 88u), new CodeWord(12, 89u), new CodeWord(12, 43u), new CodeWord(12, 44u), new CodeWord(12, 90u), new CodeWord(12, 102u), new CodeWord(12, 103u) };

        internal readonly CodeWord[] whiteMakeupCodes = new CodeWord[] { CodeWord.Empty, new CodeWord(10, 15u), new CodeWord(12, 200u), new CodeWord(12, 201u), new CodeWord(12, 91u), new CodeWord(12, 51u), new CodeWord(12, 52u), new CodeWord(12, 53u), new CodeWord(13, 108u), new CodeWord(13, 109u), new CodeWord(13, 74u), new CodeWord(13, 75u), new CodeWord(13, 76u), new CodeWord(13, 77u), new CodeWord(13, 114u), new CodeWord(13, 115u), new CodeWord(13, 116u), new CodeWord(13, 117u), new CodeWord(13, 118u), new CodeWord(13, 119u), new CodeWord(13, 82u), new CodeWord(13, 83u), new CodeWord(13, 84u), new CodeWord(13, 85u), new CodeWord(13, 90u), new CodeWord(13, 91u), new CodeWord(13, 100u), new CodeWord(13, 101u), new CodeWord(11, 8u), new CodeWord(11, 12u), new CodeWord(11, 13u), new CodeWord(12, 18u), new CodeWord(12, 19u), new CodeWord(12, 20u), new CodeWord(12, 21u), new CodeWord(12, 22u), new CodeWord(12, 23u), new CodeWord(12, 28u), new CodeWord(12, 29u), new CodeWord(12, 30u), new CodeWord(12, 31u) };

        private CcittCodeData() {
        }
    }
}
