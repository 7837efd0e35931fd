using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using App.Text;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;

namespace Vintasoft.Imaging.Pdf
{
    /// <summary>
    /// A PDF document (ISO 32000-1, 7.5): reads the file structure (header, cross-reference tables
    /// and streams, object streams, trailer), gives the objects and pages, and writes the document
    /// in full or as an incremental update.
    /// </summary>
    public partial class PdfDocument : IDisposable
    {
        #region Nested types

        /// <summary>
        /// Where the bytes of an object stand: at an offset, or in an object stream.
        /// </summary>
        class CrossReferenceEntry
        {
            /// <summary>
            /// This is a stream position: the header offset is already added. It is unused when
            /// ObjectStreamNumber is 0 or more.
            /// </summary>
            internal long Offset;
            internal int Generation;
            /// <summary>
            /// -1 means the object is at Offset; otherwise it is entry IndexInObjectStream of that
            /// object stream.
            /// </summary>
            internal int ObjectStreamNumber = -1;
            internal int IndexInObjectStream;
        }

        #endregion

        #region Fields

        Stream _stream;

        bool _ownsStream;

        bool _isReadOnly;

        PdfObjectParser _parser;

        Dictionary<int, CrossReferenceEntry> _crossReference = new Dictionary<int, CrossReferenceEntry>();

        SortedDictionary<int, PdfIndirectObject> _objects = new SortedDictionary<int, PdfIndirectObject>();

        /// <summary>
        /// The text of each loaded or written value, plus a hash of its encoded stream data, used
        /// by WriteIncrementalUpdate to find edits that didn't set IsChanged.
        /// </summary>
        Dictionary<PdfIndirectObject, string> _loadedSnapshots = new Dictionary<PdfIndirectObject, string>();

        Dictionary<PdfIndirectObject, PdfTreeNodeBase> _treeNodes = new Dictionary<PdfIndirectObject, PdfTreeNodeBase>();

        Dictionary<int, PdfBasicObject[]> _objectStreams = new Dictionary<int, PdfBasicObject[]>();

        PdfDictionary _trailer;

        /// <summary>
        /// -1 for a document that has no file yet, -2 after the cross-reference data was rebuilt,
        /// otherwise the newest section's offset from the header. Any negative value makes
        /// SaveChanges write the file in full.
        /// </summary>
        long _lastCrossReferenceOffset = -1;

        bool _crossReferenceStreamUsed;

        /// <summary>
        /// Bytes before "%PDF-". Offsets in the file count from the header, and the entries in
        /// memory add this value.
        /// </summary>
        long _headerOffset;

        PdfFormat _format;

        bool _isEncrypted;

        int _encryptObjectNumber = -1;

        PdfPageCollection _pages;

        PdfDocumentCatalog _catalog;

        PdfDocumentInformation _documentInformation;

        bool _isDisposed;

        List<string> _processingErrors = new List<string>();

        /// <summary>
        /// 0 means it is not yet known; CreateIndirectObject computes it on first use.
        /// </summary>
        int _nextObjectNumber;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new empty PDF 1.4 document.
        /// </summary>
        public PdfDocument()
            : this(PdfFormat.Pdf_14)
        {
        }

        /// <summary>
        /// Initializes a new empty document of the specified format.
        /// </summary>
        public PdfDocument(PdfFormat format)
        {
            _format = format;
            CreateEmptyStructure();
        }

        /// <summary>
        /// Opens the document of a file (read and write when the file allows).
        /// </summary>
        public PdfDocument(string filename)
            : this(filename, false)
        {
        }

        /// <summary>
        /// Opens the document of a file.
        /// </summary>
        /// <param name="filename">The file name.</param>
        /// <param name="readOnly">Whether the file is opened for reading only.</param>
        public PdfDocument(string filename, bool readOnly)
        {
            Stream stream;
            if (readOnly)
                stream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            else
            {
                try
                {
                    // Others may still read the file while it is open for writing, but not write
                    // to it.
                    stream = new FileStream(filename, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
                }
                catch (UnauthorizedAccessException)
                {
                    // When write access is refused, the file is opened read-only instead of
                    // failing.
                    stream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    readOnly = true;
                }
            }
            _ownsStream = true;
            _isReadOnly = readOnly || !stream.CanWrite;
            try
            {
                Open(stream);
            }
            catch
            {
                // The constructor fails, so no Dispose call will ever release the stream; it is
                // closed here.
                stream.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Opens the document of a file, or creates a new document of the format when the file is
        /// missing or empty; the file is written by SaveChanges.
        /// </summary>
        public PdfDocument(string filename, PdfFormat format)
        {
            // A missing file is created empty. An empty file gives a new document that SaveChanges
            // writes in full, since no cross-reference offset is known.
            FileStream stream = new FileStream(filename, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
            _ownsStream = true;
            try
            {
                if (stream.Length == 0)
                {
                    _format = format;
                    _stream = stream;
                    CreateEmptyStructure();
                }
                else
                {
                    Open(stream);
                }
            }
            catch
            {
                stream.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Opens the document of a stream; the stream stays open and is used by SaveChanges.
        /// </summary>
        public PdfDocument(Stream stream)
        {
            _isReadOnly = !stream.CanWrite;
            // The caller's stream is not owned: Dispose leaves it open.
            Open(stream);
        }

        /// <summary>
        /// Opens the document of a stream, or creates a new document of the format when the stream is empty.
        /// </summary>
        public PdfDocument(Stream stream, PdfFormat format)
        {
            _isReadOnly = !stream.CanWrite;
            if (stream.Length == 0)
            {
                _format = format;
                _stream = stream;
                CreateEmptyStructure();
            }
            else
            {
                Open(stream);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the pages.
        /// </summary>
        public PdfPageCollection Pages
        {
            get
            {
                if (_pages == null)
                    _pages = new PdfPageCollection(this);
                return _pages;
            }
        }

        /// <summary>
        /// Gets the document catalog.
        /// </summary>
        public PdfDocumentCatalog Catalog
        {
            get
            {
                if (_catalog == null)
                {
                    PdfBasicObject root = _trailer["Root"];
                    // Only the catalog is checked here; the catalog wrapper is created once and
                    // cached.
                    if (!(PdfBasicObject.Extract(root) is PdfDictionary))
                        throw new PdfException("The document has no catalog.");
                    _catalog = new PdfDocumentCatalog(this, root);
                }
                return _catalog;
            }
        }

        /// <summary>
        /// Gets or sets the document information dictionary.
        /// </summary>
        public PdfDocumentInformation DocumentInformation
        {
            get
            {
                if (_documentInformation == null && PdfBasicObject.Extract(_trailer["Info"]) is PdfDictionary)
                    _documentInformation = new PdfDocumentInformation(this, _trailer["Info"]);
                return _documentInformation;
            }
            set
            {
                _documentInformation = value;
                // Marked so that an incremental update is written even when no object changed.
                _trailerChanged = true;
                if (value == null)
                    _trailer.Remove("Info");
                else
                    _trailer["Info"] = value.MakeIndirect();
            }
        }

        /// <summary>
        /// Gets the format of the document.
        /// </summary>
        public PdfFormat Format
        {
            get { return _format; }
        }

        /// <summary>
        /// Gets a value indicating whether the document is encrypted.
        /// </summary>
        public bool IsEncrypted
        {
            get { return _isEncrypted; }
        }

        /// <summary>
        /// Gets a value indicating whether SaveChanges can write to the source.
        /// </summary>
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
        }

        /// <summary>
        /// Gets the trailer dictionary.
        /// </summary>
        internal PdfDictionary Trailer
        {
            get { return _trailer; }
        }

        #endregion

        #region Methods

        #region PUBLIC

        /// <summary>
        /// Saves the document in full to a file.
        /// </summary>
        public void Save(string filename)
        {
            FileStream source = _stream as FileStream;
            // The paths are compared without regard to case.
            if (source != null && !_isReadOnly && string.Equals(Path.GetFullPath(source.Name), Path.GetFullPath(filename), StringComparison.OrdinalIgnoreCase))
            {
                // the file is the source of this document and is held open: it is written anew in place
                Pack(_format);
                return;
            }
            using (MemoryStream buffer = new MemoryStream())
            {
                // written to memory first: the file may be the source of this document
                WriteDocument(buffer, true);
                File.WriteAllBytes(filename, buffer.ToArray());
            }
        }

        /// <summary>
        /// Saves the document in full to a stream.
        /// </summary>
        public void Save(Stream stream)
        {
            // Writing over the source in full would overwrite bytes that are still to be read, so
            // the source gets an incremental update instead.
            if (stream == _stream)
            {
                SaveChanges();
                return;
            }
            WriteDocument(stream, true);
        }

        /// <summary>
        /// Writes the changes to the source: appended as an incremental update (ISO 32000-1, 7.5.6);
        /// a new document is written in full.
        /// </summary>
        public void SaveChanges()
        {
            if (_stream == null)
                throw new InvalidOperationException("The document has no source stream.");
            if (_isReadOnly)
                throw new InvalidOperationException("The document is opened read-only.");
            // For a new document or a rebuilt file there is no valid section to append to, so the
            // stream is truncated and written in full. The stream then becomes the source.
            if (_lastCrossReferenceOffset < 0)
            {
                _stream.SetLength(0);
                WriteDocument(_stream, false);
                _stream.Flush();
                return;
            }
            WriteIncrementalUpdate();
            _stream.Flush();
        }

        /// <summary>
        /// Releases the source stream.
        /// </summary>
        public void Dispose()
        {
            if (_isDisposed)
                return;
            _isDisposed = true;
            // Only streams this document opened itself are disposed.
            if (_ownsStream && _stream != null)
                _stream.Dispose();
            _stream = null;
        }

        #endregion


        #region INTERNAL

        /// <summary>
        /// Returns the indirect object named by a reference (null when the document has no such object).
        /// </summary>
        internal PdfIndirectObject GetIndirectObject(PdfIndirectReference reference)
        {
            if (reference == null)
                return null;
            // This is the same lock as LoadIndirectObject. Each number maps to one
            // PdfIndirectObject instance, which later calls reuse and which keys the snapshot and
            // tree-node tables.
            lock (_objects)
            {
                PdfIndirectObject result;
                if (_objects.TryGetValue(reference.ObjectNumber, out result))
                    return result;
                CrossReferenceEntry entry;
                if (!_crossReference.TryGetValue(reference.ObjectNumber, out entry))
                    return null;
                // This is a placeholder: its value is read from the source on first use.
                result = new PdfIndirectObject(this, reference.ObjectNumber, entry.Generation, null);
                _objects[reference.ObjectNumber] = result;
                return result;
            }
        }

        /// <summary>
        /// Returns the tree node made for the object a reference names.
        /// </summary>
        internal bool TryGetTreeNode(PdfIndirectReference reference, out PdfTreeNodeBase treeNode)
        {
            treeNode = null;
            PdfIndirectObject indirectObject = GetIndirectObject(reference);
            // Tree nodes are kept per PdfIndirectObject, so every reference to the same object
            // number finds the same node.
            return indirectObject != null && _treeNodes.TryGetValue(indirectObject, out treeNode);
        }

        /// <summary>
        /// Gets the object that guards the tree node table.
        /// </summary>
        internal object SyncRoot
        {
            get { return _treeNodes; }
        }

        /// <summary>
        /// Returns the tree node made for the object a reference names.
        /// </summary>
        internal bool TryGetFromReferenceTable(PdfIndirectReference reference, out PdfTreeNodeBase treeNode)
        {
            return TryGetTreeNode(reference, out treeNode);
        }

        /// <summary>
        /// Remembers a tree node made for an indirect object.
        /// </summary>
        internal void AddToReferenceTable(PdfTreeNodeBase treeNode)
        {
            AddTreeNode(treeNode);
        }

        /// <summary>
        /// Remembers a tree node made for an indirect object.
        /// </summary>
        internal void AddTreeNode(PdfTreeNodeBase treeNode)
        {
            PdfIndirectReference reference = treeNode.IndirectReference;
            PdfIndirectObject indirectObject = reference == null ? null : GetIndirectObject(reference);
            if (indirectObject != null)
                _treeNodes[indirectObject] = treeNode;
        }

        /// <summary>
        /// Remembers the tree node of an indirect object.
        /// </summary>
        internal void RegisterTreeNode(PdfIndirectObject indirectObject, PdfTreeNodeBase treeNode)
        {
            if (indirectObject != null && !_treeNodes.ContainsKey(indirectObject))
                _treeNodes[indirectObject] = treeNode;
        }

        /// <summary>
        /// Reports an error found in the document that the reading went past.
        /// </summary>
        internal void AddProcessingError(string message, Exception exception)
        {
            // An empty message is replaced by the exception's message.
            _processingErrors.Add(string.IsNullOrEmpty(message) && exception != null ? exception.Message : message);
        }

        /// <summary>
        /// Adds a new indirect object to the document.
        /// </summary>
        internal PdfIndirectObject CreateIndirectObject(PdfBasicObject value)
        {
            // The first number must exceed every number in the cross-reference data, in memory,
            // and in the trailer's Size. With entries 1 to 9 and Size 12, the first new object is
            // 12.
            if (_nextObjectNumber <= 0)
            {
                _nextObjectNumber = 1;
                foreach (int used in _crossReference.Keys)
                    _nextObjectNumber = Math.Max(_nextObjectNumber, used + 1);
                foreach (int used in _objects.Keys)
                    _nextObjectNumber = Math.Max(_nextObjectNumber, used + 1);
                if (_trailer != null)
                    _nextObjectNumber = Math.Max(_nextObjectNumber, _trailer.GetInt("Size"));
            }
            int number = _nextObjectNumber++;
            PdfIndirectObject result = new PdfIndirectObject(this, number, 0, value);
            // Flagged, and absent from the cross-reference data, so the next save writes it.
            result.IsChanged = true;
            _objects[number] = result;
            return result;
        }

        /// <summary>
        /// Returns a reference to a value: the value itself when it is a reference, else a new indirect object holding it.
        /// </summary>
        internal PdfIndirectReference MakeIndirect(PdfBasicObject value)
        {
            if (value is PdfIndirectReference)
                return (PdfIndirectReference)value;
            return CreateIndirectObject(value).Reference;
        }

        /// <summary>
        /// Reads the value of an indirect object from the source.
        /// </summary>
        internal void LoadIndirectObject(PdfIndirectObject indirectObject)
        {
            // one reader of the source at a time: pages may be rendered on several threads
            lock (_objects)
            {
                // The flag is checked again inside the lock, so an object loaded by another thread
                // meanwhile is not read twice.
                if (!indirectObject.IsLoaded)
                    LoadIndirectObjectFromSource(indirectObject);
            }
        }

        void LoadIndirectObjectFromSource(PdfIndirectObject indirectObject)
        {
            CrossReferenceEntry entry = null;
            PdfBasicObject value = null;
            if (_parser != null && _crossReference.TryGetValue(indirectObject.ObjectNumber, out entry))
            {
                try
                {
                    if (entry.ObjectStreamNumber >= 0)
                        value = ReadCompressedObject(entry);
                    else
                        value = ReadObjectAt(entry.Offset, indirectObject.ObjectNumber);
                }
                catch (PdfException exception)
                {
                    AddProcessingError(string.Format("Object {0} cannot be read: {1}", indirectObject.ObjectNumber, exception.Message), exception);
                }
            }
            // An unreadable or unlisted object reads as null, and the error is recorded instead of
            // thrown.
            if (value == null)
                value = PdfNull.Null;
            // Objects from an object stream were decrypted with their stream; the encryption
            // dictionary is never decrypted.
            if (entry != null && entry.ObjectStreamNumber < 0 && indirectObject.ObjectNumber != _encryptObjectNumber)
                DecryptObject(ref value, indirectObject.ObjectNumber, indirectObject.GenerationNumber);
            indirectObject.SetLoadedValue(value);
            // The snapshot is of the decrypted value, which is the form that later comparisons and
            // writes use.
            _loadedSnapshots[indirectObject] = value.ToString() + GetStreamSnapshot(value);
        }

        #endregion


        #region PRIVATE

        void CreateEmptyStructure()
        {
            _trailer = new PdfDictionary(this);
            // The pages object gets its number before the catalog.
            PdfDictionary pages = new PdfDictionary(this);
            pages["Type"] = new PdfName("Pages");
            pages["Kids"] = new PdfArray(this);
            pages["Count"] = new PdfIntegerNumber(0);
            PdfDictionary catalog = new PdfDictionary(this);
            catalog["Type"] = new PdfName("Catalog");
            catalog["Pages"] = CreateIndirectObject(pages).Reference;
            _trailer["Root"] = CreateIndirectObject(catalog).Reference;
        }

        void Open(Stream stream)
        {
            // A stream that can't seek is copied into memory. Changes can't reach the caller's
            // stream, so the document becomes read-only.
            if (!stream.CanSeek)
            {
                MemoryStream copy = new MemoryStream();
                stream.CopyTo(copy);
                copy.Position = 0;
                stream = copy;
                _isReadOnly = true;
            }
            _stream = stream;
            _parser = new PdfObjectParser(stream);
            _parser.Document = this;
            ReadHeader();
            bool crossReferenceRead = false;
            try
            {
                long startXref = FindStartXref();
                if (startXref >= 0)
                {
                    // startxref counts from the header; the stream position is found by adding the
                    // header offset.
                    ReadCrossReference(startXref + _headerOffset, new HashSet<long>(), true);
                    // Cross-reference data whose trailers yield no Root counts as unusable, and
                    // the file is then rebuilt.
                    crossReferenceRead = _trailer != null && _trailer.ContainsKey("Root");
                    if (crossReferenceRead)
                        _lastCrossReferenceOffset = startXref;
                }
            }
            catch (Exception exception)
            {
                // Only errors from malformed data lead to a rebuild; any other exception
                // propagates.
                if (!(exception is PdfException) && !(exception is FormatException) && !(exception is InvalidCastException) &&
                    !(exception is IOException) && !(exception is ArgumentException) && !(exception is InvalidDataException))
                    throw;
                AddProcessingError("The cross-reference table is damaged: " + exception.Message, exception);
            }
            if (!crossReferenceRead)
                RebuildCrossReference();
            // This must follow the cross-reference reading: it needs the trailer's Encrypt entry
            // and reads objects through the cross-reference data.
            ReadEncryption();
        }

        void ReadHeader()
        {
            _stream.Position = 0;
            // The header may follow up to 1024 bytes of other data; those bytes become the header
            // offset.
            byte[] head = new byte[Math.Min(1024, (int)Math.Min(int.MaxValue, _stream.Length))];
            ReadFully(head);
            // Latin-1 maps each byte to one char, so string indexes are byte offsets here and in
            // the other text scans.
            string text = PdfObjectWriter.Latin1.GetString(head);
            int index = text.IndexOf("%PDF-", StringComparison.Ordinal);
            if (index < 0)
                throw new PdfException("The stream holds no PDF document: the header is missing.");
            _headerOffset = index;
            int end = index + 5;
            while (end < text.Length && (char.IsDigit(text[end]) || text[end] == '.'))
                end++;
            // For example, "%PDF-1.7" gives "1.7". Any following text is not part of the version.
            string version = text.Substring(index + 5, end - index - 5);
            bool binary = false;
            int nextLine = text.IndexOfAny(new char[] { '\r', '\n' }, end);
            if (nextLine >= 0)
            {
                while (nextLine < text.Length && (text[nextLine] == '\r' || text[nextLine] == '\n'))
                    nextLine++;
                binary = nextLine + 1 < text.Length && text[nextLine] == '%' && text[nextLine + 1] >= 128;
            }
            _format = new PdfFormat(version, false, binary);
        }

        void ReadFully(byte[] buffer)
        {
            int offset = 0;
            while (offset < buffer.Length)
            {
                int count = _stream.Read(buffer, offset, buffer.Length - offset);
                // At the end of the stream, the rest of the buffer stays zero.
                if (count <= 0)
                    break;
                offset += count;
            }
        }

        long FindStartXref()
        {
            int tailLength = (int)Math.Min(_stream.Length, 2048);
            // Only the last 2048 bytes are searched. The last "startxref" is taken because each
            // incremental update appends its own.
            _stream.Position = _stream.Length - tailLength;
            byte[] tail = new byte[tailLength];
            ReadFully(tail);
            string text = PdfObjectWriter.Latin1.GetString(tail);
            int index = text.LastIndexOf("startxref", StringComparison.Ordinal);
            if (index < 0)
                return -1;
            // 9 is the length of "startxref"; the token after it is the offset.
            _stream.Position = _stream.Length - tailLength + index + 9;
            string token = _parser.ReadToken();
            long offset;
            if (token == null || !long.TryParse(token, out offset))
                return -1;
            return offset;
        }

        void ReadCrossReference(long offset, HashSet<long> visited, bool isLast)
        {
            // The visited set ends Prev or XRefStm chains that loop.
            if (!visited.Add(offset) || offset < 0 || offset >= _stream.Length)
                throw new PdfException("Invalid cross-reference offset.");
            _stream.Position = offset;
            string token = _parser.ReadToken();
            PdfDictionary trailer;
            if (token == "xref")
            {
                while (true)
                {
                    token = _parser.ReadToken();
                    if (token == "trailer" || token == null)
                        break;
                    int first = int.Parse(token);
                    int count = int.Parse(_parser.ReadToken());
                    for (int i = 0; i < count; i++)
                    {
                        long entryOffset = long.Parse(_parser.ReadToken());
                        int generation = int.Parse(_parser.ReadToken());
                        string kind = _parser.ReadToken();
                        int number = first + i;
                        // Sections are read newest first, so the first entry met for a number
                        // wins. A number freed in a newer section is not revived by an older one.
                        if (_crossReference.ContainsKey(number) || _freedObjects.Contains(number))
                            continue;
                        // An in-use entry at offset 0 is ignored.
                        if (kind == "n" && entryOffset > 0)
                            _crossReference[number] = new CrossReferenceEntry() { Offset = entryOffset + _headerOffset, Generation = generation };
                        else if (kind != "n")
                            _freedObjects.Add(number);
                    }
                }
                trailer = _parser.ReadBasicObject() as PdfDictionary;
                if (trailer == null)
                    throw new PdfException("The trailer is missing.");
                MergeTrailer(trailer);
                if (trailer.Get("XRefStm") is PdfIntegerNumber)
                {
                    try
                    {
                        // In a hybrid file, the stream's entries are read before Prev, so they
                        // take precedence over older sections. Errors there are only recorded.
                        ReadCrossReference(((PdfIntegerNumber)trailer.Get("XRefStm")).LongValue + _headerOffset, visited, false);
                    }
                    catch (PdfException exception)
                    {
                        AddProcessingError(exception.Message, exception);
                    }
                }
            }
            else
            {
                // a cross-reference stream (ISO 32000-1, 7.5.8)
                _stream.Position = offset;
                PdfStream stream = ReadIndirectObjectBody(-1) as PdfStream;
                if (stream == null || stream.GetName("Type") != "XRef")
                    throw new PdfException("Invalid cross-reference stream.");
                // Only the newest section decides whether updates write a stream or a table.
                if (isLast)
                    _crossReferenceStreamUsed = true;
                ReadCrossReferenceStream(stream);
                trailer = stream;
                MergeTrailer(trailer);
            }
            // Prev is read after this section's own entries, keeping the newest-first order.
            if (trailer.Get("Prev") is PdfNumber)
                ReadCrossReference((long)((PdfNumber)trailer.Get("Prev")).ValueAsDouble + _headerOffset, visited, false);
        }

        HashSet<int> _freedObjects = new HashSet<int>();

        void ReadCrossReferenceStream(PdfStream stream)
        {
            byte[] data = stream.GetDecodedData();
            PdfArray widthsArray = stream.GetArray("W");
            int[] widths = new int[3];
            for (int i = 0; i < 3; i++)
                widths[i] = (int)widthsArray.GetFloat(i);
            // Without an Index entry, the stream covers objects 0 to Size - 1.
            int size = stream.GetInt("Size");
            PdfArray index = stream.GetArray("Index");
            List<int> sections = new List<int>();
            if (index == null)
            {
                sections.Add(0);
                sections.Add(size);
            }
            else
            {
                for (int i = 0; i + 1 < index.Count; i += 2)
                {
                    sections.Add((int)index.GetFloat(i));
                    sections.Add((int)index.GetFloat(i + 1));
                }
            }
            int entryLength = widths[0] + widths[1] + widths[2];
            int position = 0;
            for (int s = 0; s < sections.Count; s += 2)
            {
                for (int i = 0; i < sections[s + 1]; i++)
                {
                    // Truncated data ends the reading without an error; the entries read so far
                    // are kept.
                    if (position + entryLength > data.Length)
                        return;
                    // A zero-width type field means type 1. For example, with W [1 2 1], the bytes
                    // 01 00 2A 00 give an object at offset 42 with generation 0.
                    long type = widths[0] == 0 ? 1 : ReadField(data, ref position, widths[0]);
                    long field2 = ReadField(data, ref position, widths[1]);
                    long field3 = ReadField(data, ref position, widths[2]);
                    int number = sections[s] + i;
                    if (_crossReference.ContainsKey(number) || _freedObjects.Contains(number))
                        continue;
                    if (type == 1)
                        _crossReference[number] = new CrossReferenceEntry() { Offset = field2 + _headerOffset, Generation = (int)field3 };
                    else if (type == 2)
                        _crossReference[number] = new CrossReferenceEntry() { ObjectStreamNumber = (int)field2, IndexInObjectStream = (int)field3 };
                    else if (type == 0)
                        _freedObjects.Add(number);
                }
            }
        }

        /// <summary>
        /// Reads a big-endian unsigned field; a width of 0 gives 0 and consumes nothing.
        /// </summary>
        static long ReadField(byte[] data, ref int position, int width)
        {
            long value = 0;
            for (int i = 0; i < width; i++)
                value = (value << 8) | data[position++];
            return value;
        }

        void MergeTrailer(PdfDictionary trailer)
        {
            // The first trailer merged is the newest; only it supplies Size.
            if (_trailer == null)
            {
                _trailer = new PdfDictionary(this);
                foreach (string key in new string[] { "Size", "Root", "Info", "Encrypt", "ID" })
                    if (trailer.ContainsKey(key))
                        _trailer[key] = trailer[key];
                return;
            }
            // Older trailers only fill entries the newer ones lack.
            foreach (string key in new string[] { "Root", "Info", "Encrypt", "ID" })
                if (!_trailer.ContainsKey(key) && trailer.ContainsKey(key))
                    _trailer[key] = trailer[key];
        }

        /// <summary>
        /// Finds the objects by their "n g obj" headers when the cross-reference data is unusable.
        /// </summary>
        void RebuildCrossReference()
        {
            // Everything read from the damaged data is dropped, including cached objects, which
            // could hold values from wrong offsets.
            _crossReference.Clear();
            _freedObjects.Clear();
            _objectStreams.Clear();
            _objects.Clear();
            _loadedSnapshots.Clear();
            _nextObjectNumber = 0;
            _trailer = null;
            _crossReferenceStreamUsed = false;
            _stream.Position = 0;
            byte[] data = new byte[_stream.Length];
            ReadFully(data);
            string text = PdfObjectWriter.Latin1.GetString(data);
            // An "n g obj" header whose number is not preceded by a digit.
            System.Text.RegularExpressions.Regex objectHeader = new System.Text.RegularExpressions.Regex(@"(?<![0-9])([0-9]+)[ \t\r\n\f\0]+([0-9]+)[ \t\r\n\f\0]+obj\b");
            foreach (System.Text.RegularExpressions.Match match in objectHeader.Matches(text))
            {
                int number;
                if (!int.TryParse(match.Groups[1].Value, out number))
                    continue;
                // A later header for the same number replaces an earlier one, so appended updates
                // win over the original objects.
                _crossReference[number] = new CrossReferenceEntry() { Offset = match.Index, Generation = int.Parse(match.Groups[2].Value) };
            }
            if (_crossReference.Count == 0)
                throw new PdfException("The PDF document is damaged: no objects are found.");
            int trailerIndex = text.LastIndexOf("trailer", StringComparison.Ordinal);
            // The search runs backwards from the last "trailer" until one parses to a dictionary
            // with Root.
            while (trailerIndex >= 0)
            {
                _stream.Position = trailerIndex + 7;
                PdfDictionary trailer = null;
                try
                {
                    trailer = _parser.ReadBasicObject() as PdfDictionary;
                }
                catch (Exception)
                {
                }
                if (trailer != null && trailer.ContainsKey("Root"))
                {
                    MergeTrailer(trailer);
                    break;
                }
                trailerIndex = trailerIndex == 0 ? -1 : text.LastIndexOf("trailer", trailerIndex - 1, StringComparison.Ordinal);
            }
            // objects in object streams, and a catalog found by its type
            foreach (int number in new List<int>(_crossReference.Keys))
            {
                PdfBasicObject value = null;
                try
                {
                    value = ReadObjectAt(_crossReference[number].Offset, number);
                }
                catch (Exception)
                {
                }
                PdfDictionary dictionary = value as PdfDictionary;
                if (dictionary == null)
                    continue;
                string type = dictionary.GetName("Type");
                if (type == "XRef" && dictionary is PdfStream && _trailer == null)
                {
                    try
                    {
                        MergeTrailer(dictionary);
                    }
                    catch (Exception)
                    {
                    }
                }
                else if (type == "ObjStm" && dictionary is PdfStream)
                {
                    try
                    {
                        int[] numbers = ReadObjectStreamNumbers((PdfStream)dictionary);
                        for (int i = 0; i < numbers.Length; i++)
                            if (!_crossReference.ContainsKey(numbers[i]))
                                _crossReference[numbers[i]] = new CrossReferenceEntry() { ObjectStreamNumber = number, IndexInObjectStream = i };
                    }
                    catch (Exception)
                    {
                    }
                }
                else if (type == "Catalog" && (_trailer == null || !_trailer.ContainsKey("Root")))
                {
                    if (_trailer == null)
                        _trailer = new PdfDictionary(this);
                    _trailer["Root"] = new PdfIndirectReference(this, number, _crossReference[number].Generation);
                }
            }
            if (_trailer == null || !_trailer.ContainsKey("Root"))
                throw new PdfException("The PDF document is damaged: the catalog is not found.");
            // The rebuilt offsets can't be chained to by an update, so SaveChanges writes the file
            // in full.
            _lastCrossReferenceOffset = -2;
        }

        void ReadEncryption()
        {
            PdfBasicObject encrypt = _trailer["Encrypt"];
            if (encrypt == null)
                return;
            if (encrypt is PdfIndirectReference)
                _encryptObjectNumber = ((PdfIndirectReference)encrypt).ObjectNumber;
            PdfDictionary encryptDictionary = PdfBasicObject.Extract(encrypt) as PdfDictionary;
            if (encryptDictionary == null)
                return;
            ReadEncryptionSystem(encryptDictionary, GetDocumentId());
            // A document whose encryption can't be handled is refused rather than read as
            // ciphertext.
            if (!_isEncrypted)
                throw new PdfException("The encryption of the document is not supported.");
            // objects read before (the encryption dictionary path) are read again decrypted
            foreach (PdfIndirectObject indirectObject in _objects.Values)
                if (indirectObject.ObjectNumber != _encryptObjectNumber)
                    indirectObject.IsLoaded = false;
            // Cached object stream contents were parsed from undecrypted data and must be read
            // again.
            _objectStreams.Clear();
        }

        /// <summary>
        /// Makes the encryption system of an encryption dictionary (sets _isEncrypted when it can).
        /// </summary>
        partial void ReadEncryptionSystem(PdfDictionary encryptDictionary, byte[] documentId);

        /// <summary>
        /// Decrypts the strings and streams of an object read from the file.
        /// </summary>
        partial void DecryptObject(ref PdfBasicObject value, int number, int generation);

        /// <summary>
        /// Makes the encryption dictionary of a document being written; the ID may change.
        /// </summary>
        partial void PrepareEncryption(ref byte[] documentId, ref PdfDictionary encryptDictionary);

        /// <summary>
        /// Makes the encryption written the encryption of the source (the written stream became the source).
        /// </summary>
        partial void OnSourceWritten();

        /// <summary>
        /// Sets the encryption of the strings and streams of an object being written.
        /// </summary>
        partial void SetWriterEncryption(PdfObjectWriter writer, int number);

        byte[] GetDocumentId()
        {
            PdfArray id = _trailer.GetArray("ID");
            if (id != null && id.Count > 0 && id.Get(0) is PdfString)
                return ((PdfString)id.Get(0)).ValueAsBytes;
            // An empty array when there is no ID or its first element is not a string.
            return new byte[0];
        }

        PdfBasicObject ReadObjectAt(long offset, int expectedNumber)
        {
            _stream.Position = offset;
            return ReadIndirectObjectBody(expectedNumber);
        }

        /// <summary>
        /// Reads "n g obj value [stream ... endstream] endobj" at the current position.
        /// </summary>
        PdfBasicObject ReadIndirectObjectBody(int expectedNumber)
        {
            string numberToken = _parser.ReadToken();
            string generationToken = _parser.ReadToken();
            string keyword = _parser.ReadToken();
            int number;
            // An expected number below 0 accepts any object number.
            if (keyword != "obj" || !int.TryParse(numberToken, out number) || (expectedNumber >= 0 && number != expectedNumber))
                throw new PdfException(string.Format("The object {0} is not found at its offset.", expectedNumber));
            PdfBasicObject value = _parser.ReadValue(false);
            if (value == null)
            {
                // "n g obj endobj" is an empty object, read as null.
                if (_parser.LastToken == "endobj")
                    return PdfNull.Null;
                throw new PdfException(string.Format("The object {0} cannot be parsed.", number));
            }
            PdfDictionary dictionary = value as PdfDictionary;
            if (dictionary != null)
            {
                long position = _stream.Position;
                if (_parser.ReadToken() == "stream")
                    return new PdfStream(this, dictionary, ReadStreamData(dictionary));
                // The position is restored, so a dictionary not followed by "stream" leaves the
                // parser where the value ended.
                _stream.Position = position;
            }
            return value;
        }

        byte[] ReadStreamData(PdfDictionary dictionary)
        {
            int c = _stream.ReadByte();
            // The end-of-line after "stream" is skipped: CRLF, LF, or a lone CR.
            if (c == '\r')
            {
                c = _stream.ReadByte();
                if (c != '\n')
                    _stream.Position--;
            }
            else if (c != '\n')
                _stream.Position--;
            long start = _stream.Position;
            long length = -1;
            PdfBasicObject lengthObject = dictionary["Length"];
            if (lengthObject is PdfIntegerNumber)
                length = ((PdfIntegerNumber)lengthObject).LongValue;
            else if (lengthObject is PdfIndirectReference)
            {
                PdfNumber resolved = PdfBasicObject.Extract(lengthObject) as PdfNumber;
                // Resolving the Length reference may read another object and move the stream, so
                // the position is reset.
                _stream.Position = start;
                if (resolved != null)
                    length = (long)resolved.ValueAsDouble;
            }
            // Length is trusted only when "endstream" follows exactly at start + Length.
            if (length >= 0 && start + length <= _stream.Length)
            {
                _stream.Position = start + length;
                string token = _parser.ReadToken();
                if (token == "endstream")
                {
                    byte[] data = new byte[length];
                    _stream.Position = start;
                    ReadFully(data);
                    _stream.Position = start + length;
                    _parser.ReadToken();
                    return data;
                }
            }
            // the Length entry is wrong: the data ends before the endstream keyword
            _stream.Position = start;
            long end = FindKeyword("endstream", start);
            if (end < 0)
                throw new PdfException("The endstream keyword is missing.");
            long dataEnd = end;
            // One end-of-line before "endstream" (CRLF, LF or CR) belongs to the syntax, not the
            // data.
            _stream.Position = end - 1;
            if (end > start && _stream.ReadByte() == '\n')
            {
                dataEnd--;
                _stream.Position = dataEnd - 1;
                if (dataEnd > start && _stream.ReadByte() == '\r')
                    dataEnd--;
            }
            else
            {
                _stream.Position = end - 1;
                if (end > start && _stream.ReadByte() == '\r')
                    dataEnd--;
            }
            byte[] result = new byte[dataEnd - start];
            _stream.Position = start;
            ReadFully(result);
            // The position is left just after the 9-byte "endstream".
            _stream.Position = end + 9;
            return result;
        }

        long FindKeyword(string keyword, long start)
        {
            byte[] pattern = PdfObjectWriter.Latin1.GetBytes(keyword);
            byte[] buffer = new byte[65536];
            long position = start;
            while (position < _stream.Length)
            {
                _stream.Position = position;
                int count = _stream.Read(buffer, 0, buffer.Length);
                if (count <= 0)
                    break;
                for (int i = 0; i + pattern.Length <= count; i++)
                {
                    int j = 0;
                    while (j < pattern.Length && buffer[i + j] == pattern[j])
                        j++;
                    if (j == pattern.Length)
                        return position + i;
                }
                if (count < pattern.Length)
                    break;
                // Chunks overlap by the keyword length minus 1, so a keyword split across two
                // chunks is still found. With a 9-byte keyword, each next chunk starts 65528 bytes
                // on.
                position += count - pattern.Length + 1;
            }
            return -1;
        }

        PdfBasicObject ReadCompressedObject(CrossReferenceEntry entry)
        {
            PdfBasicObject[] objects;
            // Each object stream is parsed once, and all its objects are cached under its number.
            if (!_objectStreams.TryGetValue(entry.ObjectStreamNumber, out objects))
            {
                // Object streams are looked up with generation 0.
                PdfStream stream = GetIndirectObject(new PdfIndirectReference(this, entry.ObjectStreamNumber, 0)).Value as PdfStream;
                if (stream == null)
                    throw new PdfException("The object stream is not found.");
                objects = ReadObjectStream(stream);
                _objectStreams[entry.ObjectStreamNumber] = objects;
            }
            if (entry.IndexInObjectStream < objects.Length)
                return objects[entry.IndexInObjectStream];
            // An index beyond the stream's N entries gives null, which the loader turns into a
            // null object.
            return null;
        }

        /// <summary>
        /// Reads only the object numbers from the header pairs ("number offset") of an object
        /// stream.
        /// </summary>
        int[] ReadObjectStreamNumbers(PdfStream stream)
        {
            int count = stream.GetInt("N");
            PdfObjectParser parser = new PdfObjectParser(new MemoryStream(stream.GetDecodedData()));
            int[] numbers = new int[count];
            for (int i = 0; i < count; i++)
            {
                numbers[i] = int.Parse(parser.ReadToken());
                parser.ReadToken();
            }
            return numbers;
        }

        /// <summary>
        /// Reads the objects of an object stream (ISO 32000-1, 7.5.7).
        /// </summary>
        PdfBasicObject[] ReadObjectStream(PdfStream stream)
        {
            int count = stream.GetInt("N");
            int first = stream.GetInt("First");
            PdfObjectParser parser = new PdfObjectParser(new MemoryStream(stream.GetDecodedData()));
            parser.Document = this;
            long[] offsets = new long[count];
            for (int i = 0; i < count; i++)
            {
                parser.ReadToken();
                offsets[i] = long.Parse(parser.ReadToken());
            }
            PdfBasicObject[] result = new PdfBasicObject[count];
            for (int i = 0; i < count; i++)
            {
                // The header offsets are relative to First: with First 30 and offset 12, the
                // object starts at byte 42 of the decoded data.
                parser.BaseStream.Position = first + offsets[i];
                result[i] = parser.ReadValue(false);
            }
            return result;
        }

        static string GetStreamSnapshot(PdfBasicObject value)
        {
            PdfStream stream = value as PdfStream;
            if (stream == null)
                return string.Empty;
            // The hash is of the encoded bytes, so a change is seen whether or not the data would
            // decode the same. A non-stream value adds nothing to the snapshot.
            return Convert.ToBase64String(System.Security.Cryptography.MD5.Create().ComputeHash(stream.EncodedData));
        }

        #endregion

        #endregion
    }
}
