using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;

using App.Text;
using Vintasoft.Imaging.Pdf.BasicTypes;

namespace Vintasoft.Imaging.Pdf
{
    public partial class PdfDocument
    {
        /// <summary>
        /// Writes the whole document: the objects reachable from the trailer, a cross-reference
        /// table or stream and the trailer (ISO 32000-1, 7.5).
        /// </summary>
        /// <param name="output">The stream written to (from its current position).</param>
        /// <param name="renumber">Whether the objects are numbered anew from 1; else they keep their numbers and become the source's.</param>
        void WriteDocument(Stream output, bool renumber)
        {
            // The page tree is brought up to date first so the written objects hold the current
            // pages.
            if (_pages != null)
                _pages.UpdatePageTree();
            long start = output.Position;
            List<PdfIndirectObject> objects = CollectReachableObjects();
            Dictionary<PdfIndirectObject, int> numbers = new Dictionary<PdfIndirectObject, int>();
            int size = 1;
            for (int i = 0; i < objects.Count; i++)
            {
                // Without renumbering, the numbers can have gaps; Size must still exceed the
                // highest. For example, objects 3 and 7 give a Size of 8.
                int number = renumber ? i + 1 : objects[i].ObjectNumber;
                numbers[objects[i]] = number;
                size = Math.Max(size, number + 1);
            }
            // The writer gets the number map only when renumbering, so that references inside
            // values are rewritten to the new numbers.
            PdfObjectWriter writer = new PdfObjectWriter(output, renumber ? numbers : null);
            writer.WriteRaw("%PDF-" + _format.Version + "\n");
            // The second header line is a comment of bytes above 127; ReadHeader reads a '%'
            // followed by such a byte as the binary flag.
            if (_format.BinaryFormat)
                writer.WriteBytes(new byte[] { (byte)'%', 0xE2, 0xE3, 0xCF, 0xD3, (byte)'\n' });

            // document ID and encryption
            byte[] id0 = GetDocumentId();
            // A renumbered copy is a new file and gets a new first ID; an existing, non-empty ID
            // is kept only when the written stream becomes the source.
            if (id0.Length == 0 || renumber)
                id0 = CreateDocumentId();
            PdfDictionary encryptDictionary = null;
            // The ID is passed by reference, so this runs after the ID is settled and before any
            // object is written, because objects are encrypted as they are written.
            PrepareEncryption(ref id0, ref encryptDictionary);

            SortedDictionary<int, long> offsets = new SortedDictionary<int, long>();
            OnProgress(0);
            int written = 0, lastProgress = 0;
            foreach (PdfIndirectObject indirectObject in objects)
            {
                // The old count is used, so the first object reports 0. Progress is raised in
                // steps of at least 5: with 40 objects, the third object reports 5.
                int progress = 100 * written++ / objects.Count;
                if (progress >= lastProgress + 5)
                {
                    OnProgress(progress);
                    lastProgress = progress;
                }
                int number = numbers[indirectObject];
                // Offsets are counted from where this document's header starts in output, not from
                // the start of output.
                offsets[number] = output.Position - start;
                WriteIndirectObject(writer, indirectObject.Value, number, true);
            }
            int encryptNumber = -1;
            if (encryptDictionary != null)
            {
                // The encryption dictionary takes the number after all others and is written
                // without encryption; CollectReachableObjects skips the old one, so it is never
                // written twice.
                encryptNumber = size++;
                offsets[encryptNumber] = output.Position - start;
                WriteIndirectObject(writer, encryptDictionary, encryptNumber, false);
            }

            PdfDictionary trailer = new PdfDictionary(this);
            trailer["Root"] = _trailer["Root"];
            // An Info entry holding null is dropped rather than written.
            if (_trailer.ContainsKey("Info") && !(_trailer.Get("Info") is PdfNull))
                trailer["Info"] = _trailer["Info"];
            if (encryptNumber >= 0)
                trailer["Encrypt"] = new PdfIndirectReference(null, encryptNumber, 0);
            PdfArray id = _trailer.GetArray("ID");
            // The second ID element is kept only when writing over the source without renumbering
            // and a string is there; otherwise it is new.
            byte[] id1 = renumber || id == null || id.Count < 2 || !(id.Get(1) is PdfString) ? CreateDocumentId() : ((PdfString)id.Get(1)).ValueAsBytes;
            trailer["ID"] = new PdfArray(this, CreateHexString(id0), CreateHexString(id1));

            // No Prev (-1), and the free head entry for object 0 is included because this is a
            // complete file.
            long crossReferenceOffset = WriteCrossReference(writer, output, start, offsets, size, trailer, -1, _format.CompressedCrossReferenceTable, true);
            OnProgress(100);

            if (!renumber)
            {
                // the stream written becomes the source of this document
                _crossReference.Clear();
                foreach (PdfIndirectObject indirectObject in objects)
                {
                    // The offsets were taken from the written header, which now counts as offset 0
                    // of the source.
                    _crossReference[indirectObject.ObjectNumber] = new CrossReferenceEntry() { Offset = offsets[indirectObject.ObjectNumber], Generation = indirectObject.GenerationNumber };
                    indirectObject.IsChanged = false;
                    // The snapshot is taken after writing, so the next incremental update compares
                    // against what is now in the file.
                    _loadedSnapshots[indirectObject] = indirectObject.Value.ToString() + GetStreamSnapshot(indirectObject.Value);
                }
                if (encryptNumber >= 0)
                {
                    PdfIndirectObject encryptObject = new PdfIndirectObject(this, encryptNumber, 0, encryptDictionary);
                    _objects[encryptNumber] = encryptObject;
                    _crossReference[encryptNumber] = new CrossReferenceEntry() { Offset = offsets[encryptNumber] };
                    _encryptObjectNumber = encryptNumber;
                    _trailer["Encrypt"] = encryptObject.Reference;
                }
                else
                {
                    _trailer.Remove("Encrypt");
                    _encryptObjectNumber = -1;
                }
                _trailer["ID"] = trailer["ID"];
                _trailer["Size"] = trailer["Size"];
                // New objects must not take numbers below the written Size.
                _nextObjectNumber = Math.Max(_nextObjectNumber, trailer.GetInt("Size"));
                OnSourceWritten();
                if (_parser == null)
                {
                    // A document created empty has no parser; one is made on the written stream so
                    // objects can be read back from it.
                    _parser = new PdfObjectParser(output);
                    _parser.Document = this;
                }
                _lastCrossReferenceOffset = crossReferenceOffset;
                _crossReferenceStreamUsed = _format.CompressedCrossReferenceTable;
                _headerOffset = 0;
            }
        }

        /// <summary>
        /// Appends the changed and new objects with a cross-reference section to the source (ISO 32000-1, 7.5.6).
        /// </summary>
        void WriteIncrementalUpdate()
        {
            if (_pages != null)
                _pages.UpdatePageTree();
            List<PdfIndirectObject> changed = new List<PdfIndirectObject>();
            foreach (PdfIndirectObject indirectObject in CollectReachableObjects())
            {
                // New objects (with no cross-reference entry) are always written, as are objects
                // flagged as changed.
                if (indirectObject.IsChanged || !_crossReference.ContainsKey(indirectObject.ObjectNumber))
                {
                    changed.Add(indirectObject);
                    continue;
                }
                string snapshot;
                // Only loaded objects are compared: edits made directly on a value don't set
                // IsChanged, and an unloaded object can't have been edited.
                if (indirectObject.IsLoaded && _loadedSnapshots.TryGetValue(indirectObject, out snapshot) &&
                    snapshot != indirectObject.Value.ToString() + GetStreamSnapshot(indirectObject.Value))
                    changed.Add(indirectObject);
            }
            bool trailerChanged = _trailerChanged;
            // With nothing changed, the file is left untouched: no empty update section is
            // appended.
            if (changed.Count == 0 && !trailerChanged)
                return;

            // an update of a file whose cross-reference data was rebuilt can't point at it: the file is written anew
            if (_lastCrossReferenceOffset < 0)
            {
                using (MemoryStream buffer = new MemoryStream())
                {
                    WriteDocument(buffer, false);
                    _stream.SetLength(0);
                    buffer.Position = 0;
                    buffer.CopyTo(_stream);
                }
                return;
            }

            // all objects are read before the file grows
            foreach (PdfIndirectObject indirectObject in changed)
            {
                PdfBasicObject value = indirectObject.Value;
            }

            _stream.Seek(0, SeekOrigin.End);
            PdfObjectWriter writer = new PdfObjectWriter(_stream, null);
            // This keeps the appended objects off the line of the previous %%EOF when the file
            // doesn't end with a line break.
            writer.WriteRaw("\n");
            SortedDictionary<int, long> offsets = new SortedDictionary<int, long>();
            // Size starts from the current Size and never shrinks; an update only adds to it.
            int size = _trailer.GetInt("Size");
            foreach (PdfIndirectObject indirectObject in changed)
            {
                // The file's offsets are counted from the header. With a header at byte 10, an
                // object written at stream position 5010 is listed as 5000.
                offsets[indirectObject.ObjectNumber] = _stream.Position - _headerOffset;
                WriteIndirectObject(writer, indirectObject.Value, indirectObject.ObjectNumber, true);
                size = Math.Max(size, indirectObject.ObjectNumber + 1);
            }
            foreach (int number in _crossReference.Keys)
                size = Math.Max(size, number + 1);

            PdfDictionary trailer = new PdfDictionary(this);
            trailer["Root"] = _trailer["Root"];
            if (_trailer.ContainsKey("Info"))
                trailer["Info"] = _trailer["Info"];
            if (_trailer.ContainsKey("Encrypt"))
                trailer["Encrypt"] = _trailer["Encrypt"];
            if (_trailer.ContainsKey("ID"))
                trailer["ID"] = _trailer["ID"];
            // Prev chains this section to the last one. The section uses the same kind (table or
            // stream) as the source's newest section and lists only the changed objects.
            long crossReferenceOffset = WriteCrossReference(writer, _stream, _headerOffset, offsets, size, trailer, _lastCrossReferenceOffset, _crossReferenceStreamUsed, false);

            foreach (PdfIndirectObject indirectObject in changed)
            {
                // In memory, the entries hold stream positions, so the header offset is added
                // back.
                _crossReference[indirectObject.ObjectNumber] = new CrossReferenceEntry() { Offset = offsets[indirectObject.ObjectNumber] + _headerOffset, Generation = indirectObject.GenerationNumber };
                indirectObject.IsChanged = false;
                _loadedSnapshots[indirectObject] = indirectObject.Value.ToString() + GetStreamSnapshot(indirectObject.Value);
            }
            _trailer["Size"] = trailer["Size"];
            _nextObjectNumber = Math.Max(_nextObjectNumber, trailer.GetInt("Size"));
            _lastCrossReferenceOffset = crossReferenceOffset;
            _trailerChanged = false;
        }

        bool _trailerChanged;

        /// <summary>
        /// Writes "n g obj value endobj" with the strings and streams encrypted for the object.
        /// </summary>
        void WriteIndirectObject(PdfObjectWriter writer, PdfBasicObject value, int number, bool encrypt)
        {
            // The encryptors are cleared before and after, so one object's keys never reach the
            // next object or the trailer.
            writer.StringEncryptor = null;
            writer.StreamEncryptor = null;
            if (encrypt)
                SetWriterEncryption(writer, number);
            // The generation is always written as 0.
            writer.WriteRaw(number.ToString(CultureInfo.InvariantCulture) + " 0 obj\n");
            (value ?? PdfNull.Null).Write(writer);
            writer.WriteRaw("\nendobj\n");
            writer.StringEncryptor = null;
            writer.StreamEncryptor = null;
        }

        /// <summary>
        /// Writes the cross-reference table and trailer, or a cross-reference stream, and the startxref line.
        /// </summary>
        /// <returns>The offset of the cross-reference section.</returns>
        long WriteCrossReference(PdfObjectWriter writer, Stream output, long start, SortedDictionary<int, long> offsets, int size,
            PdfDictionary trailer, long previous, bool asStream, bool withFreeHead)
        {
            // This offset is what startxref and the next update's Prev point at, counted from the
            // header.
            long crossReferenceOffset = output.Position - start;
            trailer["Size"] = new PdfIntegerNumber(size);
            if (previous >= 0)
                trailer["Prev"] = new PdfIntegerNumber(previous);
            // subsections of consecutive numbers
            List<int[]> sections = new List<int[]>();
            // Objects are grouped into runs of consecutive numbers. With the free head and objects
            // 1, 2, 3 and 7, the runs are [0 4] and [7 1].
            if (withFreeHead)
                sections.Add(new int[] { 0, 1 });
            foreach (int number in offsets.Keys)
            {
                int[] last = sections.Count == 0 ? null : sections[sections.Count - 1];
                if (last != null && last[0] + last[1] == number)
                    last[1]++;
                else
                    sections.Add(new int[] { number, 1 });
            }
            if (!asStream)
            {
                System.Text.StringBuilder table = new System.Text.StringBuilder("xref\n");
                foreach (int[] section in sections)
                {
                    table.Append(section[0].ToString(CultureInfo.InvariantCulture)).Append(' ').Append(section[1].ToString(CultureInfo.InvariantCulture)).Append('\n');
                    for (int number = section[0]; number < section[0] + section[1]; number++)
                    {
                        // Object 0 is the head of the free list, with generation 65535.
                        if (number == 0)
                            table.Append("0000000000 65535 f\r\n");
                        else
                            table.Append(offsets[number].ToString("D10", CultureInfo.InvariantCulture)).Append(" 00000 n\r\n");
                    }
                }
                table.Append("trailer\n");
                writer.WriteRaw(table.ToString());
                trailer.Write(writer);
                writer.WriteRaw("\n");
            }
            else
            {
                // the cross-reference stream is an object of its own (ISO 32000-1, 7.5.8)
                int streamNumber = size;
                // The stream is an object numbered size, so Size grows by one to cover it. The
                // stream also gets an entry of its own, pointing at where it starts, which is this
                // section's offset.
                trailer["Size"] = new PdfIntegerNumber(size + 1);
                if (sections.Count > 0 && sections[sections.Count - 1][0] + sections[sections.Count - 1][1] == streamNumber)
                    sections[sections.Count - 1][1]++;
                else
                    sections.Add(new int[] { streamNumber, 1 });
                // This adds to the caller's offsets table.
                offsets[streamNumber] = crossReferenceOffset;
                MemoryStream data = new MemoryStream();
                PdfArray index = new PdfArray(this);
                foreach (int[] section in sections)
                {
                    index.Add(new PdfIntegerNumber(section[0]));
                    index.Add(new PdfIntegerNumber(section[1]));
                    for (int number = section[0]; number < section[0] + section[1]; number++)
                    {
                        long offset = number == 0 ? 0 : offsets[number];
                        // Each entry is 7 bytes, matching W [1 4 2]: a type byte (0 free, 1 in
                        // use), a 4-byte big-endian offset and a 2-byte generation. An offset of
                        // 4660 is written as 00 00 12 34.
                        data.WriteByte((byte)(number == 0 ? 0 : 1));
                        for (int shift = 24; shift >= 0; shift -= 8)
                            data.WriteByte((byte)(offset >> shift));
                        data.WriteByte(number == 0 ? (byte)0xFF : (byte)0);
                        data.WriteByte(number == 0 ? (byte)0xFF : (byte)0);
                    }
                }
                PdfStream stream = new PdfStream(this);
                stream["Type"] = new PdfName("XRef");
                // The stream dictionary also serves as the trailer, so it carries Root, ID, Size,
                // Prev and the other trailer entries.
                foreach (string key in trailer.Keys)
                    stream[key] = trailer[key];
                stream["Index"] = index;
                stream["W"] = new PdfArray(this, new PdfIntegerNumber(1), new PdfIntegerNumber(4), new PdfIntegerNumber(2));
                stream.SetData(data.ToArray(), true);
                // Cross-reference streams are written unencrypted.
                WriteIndirectObject(writer, stream, streamNumber, false);
            }
            writer.WriteRaw("startxref\n" + crossReferenceOffset.ToString(CultureInfo.InvariantCulture) + "\n%%EOF\n");
            return crossReferenceOffset;
        }

        /// <summary>
        /// Returns the indirect objects reachable from the trailer (catalog and information), in order of discovery.
        /// </summary>
        internal List<PdfIndirectObject> CollectReachableObjects()
        {
            List<PdfIndirectObject> result = new List<PdfIndirectObject>();
            HashSet<PdfIndirectObject> seen = new HashSet<PdfIndirectObject>();
            // The walk is depth-first over a stack. Keys and array items are pushed in reverse so
            // that they pop in their stored order.
            Stack<PdfBasicObject> pending = new Stack<PdfBasicObject>();
            if (_trailer.ContainsKey("Info"))
                pending.Push(_trailer["Info"]);
            // Root is pushed last, so the catalog and everything under it are found before the
            // information dictionary.
            pending.Push(_trailer["Root"]);
            while (pending.Count > 0)
            {
                PdfBasicObject value = pending.Pop();
                PdfIndirectReference reference = value as PdfIndirectReference;
                if (reference != null)
                {
                    // References to another document yield nothing and are not followed.
                    PdfIndirectObject indirectObject = reference.Document == this || reference.Document == null ? GetIndirectObject(reference) : null;
                    // The encryption dictionary is never collected, because it is written
                    // separately. The seen set ends cycles between objects.
                    if (indirectObject == null || indirectObject.ObjectNumber == _encryptObjectNumber || !seen.Add(indirectObject))
                        continue;
                    result.Add(indirectObject);
                    pending.Push(indirectObject.Value);
                    continue;
                }
                PdfDictionary dictionary = value as PdfDictionary;
                if (dictionary != null)
                {
                    string[] keys = dictionary.Keys;
                    for (int i = keys.Length - 1; i >= 0; i--)
                        pending.Push(dictionary[keys[i]]);
                    continue;
                }
                PdfArray array = value as PdfArray;
                if (array != null)
                    for (int i = array.Count - 1; i >= 0; i--)
                        pending.Push(array[i]);
            }
            return result;
        }

        static PdfString CreateHexString(byte[] bytes)
        {
            PdfString result = new PdfString(bytes);
            result.IsHexadecimal = true;
            return result;
        }

        static byte[] CreateDocumentId()
        {
            // A new ID is always 16 bytes.
            return Guid.NewGuid().ToByteArray();
        }
    }
}
