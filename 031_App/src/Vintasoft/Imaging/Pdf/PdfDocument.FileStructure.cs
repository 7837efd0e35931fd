using System.Collections.Generic;

using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf
{
    /// <summary>
    /// What the PDF/A file-structure checks read of the file a document was loaded from.
    /// </summary>
    public partial class PdfDocument
    {
        byte[] _sourceBytes;

        /// <summary>
        /// Returns the bytes of the source stream (null when the document has none).
        /// </summary>
        internal byte[] GetSourceBytes()
        {
            lock (SyncRoot)
            {
                if (_stream == null)
                    return null;
                if (_sourceBytes == null || _sourceBytes.Length != _stream.Length)
                {
                    long position = _stream.Position;
                    _stream.Position = 0;
                    _sourceBytes = new byte[_stream.Length];
                    ReadFully(_sourceBytes);
                    _stream.Position = position;
                }
                return _sourceBytes;
            }
        }

        /// <summary>
        /// Gets whether the cross-reference table could not be read and was rebuilt by scanning the file.
        /// </summary>
        internal bool HasLoadErrors() { return _stream != null && _lastCrossReferenceOffset < 0; }

        internal bool HasUnsavedChanges() { return _stream != null && IsChanged; }

        internal long GetLastCrossReferenceOffset() { return _lastCrossReferenceOffset < 0 ? -1 : _lastCrossReferenceOffset + _headerOffset; }

        /// <summary>
        /// Gets the file offset of the "%PDF-" header.
        /// </summary>
        internal long GetHeaderOffset() { return _headerOffset; }

        internal bool UsesCrossReferenceStream() { return _crossReferenceStreamUsed; }

        internal bool UsesObjectStreams()
        {
            foreach (CrossReferenceEntry entry in _crossReference.Values)
                if (entry.ObjectStreamNumber >= 0)
                    return true;
            return false;
        }

        internal int GetIndirectObjectCount() { return _crossReference.Count; }

        /// <summary>
        /// Returns the file offset of an object stored outside object streams (-1 otherwise).
        /// </summary>
        internal long GetObjectOffset(int objectNumber)
        {
            CrossReferenceEntry entry;
            if (_stream == null || !_crossReference.TryGetValue(objectNumber, out entry) || entry.ObjectStreamNumber >= 0)
                return -1;
            return entry.Offset;
        }

        /// <summary>
        /// Returns the indirect object whose value is the specified object (null when it is a direct object).
        /// </summary>
        internal PdfIndirectObject FindIndirectObject(PdfBasicObject value)
        {
            foreach (PdfIndirectObject indirectObject in _objects.Values)
                if (ReferenceEquals(indirectObject.Value, value))
                    return indirectObject;
            return null;
        }

        /// <summary>
        /// Returns the linearization dictionary: the first object of the file when it has a Linearized entry.
        /// </summary>
        internal PdfDictionary GetLinearizationDictionary()
        {
            long first = -1;
            int firstNumber = -1;
            foreach (KeyValuePair<int, CrossReferenceEntry> entry in _crossReference)
                if (entry.Value.ObjectStreamNumber < 0 && entry.Value.Offset > 0 && (first < 0 || entry.Value.Offset < first))
                {
                    first = entry.Value.Offset;
                    firstNumber = entry.Key;
                }
            if (firstNumber < 0)
                return null;
            PdfDictionary dictionary = PdfBasicObject.Extract(GetIndirectObject(new PdfIndirectReference(this, firstNumber, _crossReference[firstNumber].Generation)).Value) as PdfDictionary;
            return dictionary != null && dictionary.ContainsKey("Linearized") ? dictionary : null;
        }
    }
}
