namespace Pdf.Document
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using EncodedStrings;
    using Pdf.Objects;
    using Pdf.Parsing;
    using PdfDocuments;
    using PdfParsing;

    internal partial class PdfDocument
    {
        /// <summary>
        /// The root of the page tree.
        /// </summary>
        private ImageDictionary root;

        #region New and loaded documents

        /// <summary>
        /// Starts a new, empty document.
        /// </summary>
        internal void CreateNew()
        {
            CreateNew(new PdfConformanceSettings());
        }

        /// <summary>
        /// Starts a new, empty document with the given conformance: a trailer, a page tree root
        /// and a catalog that points to it.
        /// </summary>
        internal void CreateNew(PdfConformanceSettings settings)
        {
            conformanceSettings = settings;
            xrefTable = PdfXrefTable.CreateEmpty(this);
            lastObjectNumber = 0;
            handler = new DocumentHandler(this);
            root = new ImageDictionary(this);
            catalog = DocumentCatalog.Create(this);
            handler.GetObjectDictionary().SetItem(PdfConstants.RootKey, catalog.GetReference().Clone());
            loaded = true;
        }

        /// <summary>
        /// Opens the document in the stream, so that pages can be added to it by an incremental
        /// update (SaveIncrementalUpdate).
        /// </summary>
        internal void Open(Stream stream)
        {
            this.stream = stream;
            conformanceSettings = new PdfConformanceSettings();
            fileReader = new PdfFileReader(this, new PdfObjectParser(this, stream));
            if (!fileReader.ReadHeader())
            {
                throw new NotSupportedException();
            }
            fileOffset = fileReader.FindStartXref();
            if (fileOffset < 0)
            {
                throw new NotSupportedException();
            }
            fileReader.ReadXrefChain(this, fileOffset, ref xrefTable, out handler);
            if (handler == null)
            {
                throw new NotSupportedException();
            }
            lastObjectNumber = xrefTable.GetLastObjectNumber();
            catalog = new DocumentCatalog(this, (PdfReference)handler.GetObjectDictionary().GetValue(PdfConstants.RootKey));
            root = catalog.get_Catalog().get_Pages();
            loaded = true;
        }

        #endregion

        #region Parts

        /// <summary>
        /// Gets the page tree root, to which new pages are added.
        /// </summary>
        internal ImageDictionary GetPageTreeRoot()
        {
            return root;
        }

        internal ImageDictionary GetRoot()
        {
            return root;
        }

        [System.Runtime.CompilerServices.SpecialName()]
        internal ImageDictionary get_Root()
        {
            return root;
        }

        /// <summary>
        /// Gets the trailer.
        /// </summary>
        internal DocumentHandler GetTrailer()
        {
            return handler;
        }

        [System.Runtime.CompilerServices.SpecialName()]
        internal DocumentHandler get_Trailer()
        {
            return handler;
        }

        internal PdfConformanceSettings GetConformanceSettings()
        {
            return conformanceSettings;
        }

        internal PdfConformanceSettings GetConformance()
        {
            return conformanceSettings;
        }

        /// <summary>
        /// Gets whether written objects may clear their changed flag.
        /// </summary>
        internal bool CanClearDirtyFlag()
        {
            return canClearDirtyFlag;
        }

        internal PdfFileReader GetFileReader()
        {
            return fileReader;
        }

        #endregion

        #region Objects

        internal PdfIndirectObject GetObject(PdfReference reference)
        {
            return GetObject(reference.ObjectNumber(), reference.GenerationNumber());
        }

        /// <summary>
        /// Gets the indirect object with the number and generation; objects of a loaded file
        /// are read on first use.
        /// </summary>
        internal PdfIndirectObject GetObject(int objectNumber, int generation)
        {
            XrefEntry entry = xrefTable.GetEntry(objectNumber, generation);
            PdfIndirectObject value;
            if (!objects.TryGetValue(entry, out value) && fileReader != null)
            {
                value = fileReader.ReadEntry(entry);
                if (value != null)
                {
                    objects[entry] = value;
                }
            }
            return value;
        }

        /// <summary>
        /// Adds the node to the document as a new indirect object and gets a reference to it.
        /// </summary>
        internal PdfReference AddObject(PdfNode value)
        {
            int number = ++lastObjectNumber;
            XrefEntry entry = xrefTable.AddNewEntry(number);
            PdfIndirectObject item = new PdfIndirectObject(this, number, 0);
            item.SetValue(value);
            objects[entry] = item;
            modified = true;
            return new PdfReference(this, number, 0);
        }

        #endregion

        #region Saving

        /// <summary>
        /// Writes the whole document to the stream.
        /// </summary>
        internal void SaveTo(Stream output)
        {
            this.stream = output;
            Save(output, false);
        }

        /// <summary>
        /// Appends the changed and new objects to the stream the document was opened from.
        /// </summary>
        internal void SaveIncrementalUpdate()
        {
            stream.Seek(0, SeekOrigin.End);
            Save(stream, true);
        }

        /// <summary>
        /// Writes the header (whole documents only), the objects, the cross-reference section
        /// and the trailer. An update writes only changed objects and points back to the
        /// previous section.
        /// </summary>
        private void Save(Stream output, bool update)
        {
            if (conformanceSettings.Conformance() != ConformanceLevel.None)
            {
                catalog.WriteXmpMetadata(conformanceSettings);
            }
            root.UpdateKids();
            PdfObjectParser writer = new PdfObjectParser(this, output);
            if (!update)
            {
                writer.WriteText(PdfConstants.FileHeaderTag + conformanceSettings.VersionName());
                writer.WriteNewline();
            }
            SortedDictionary<int, PdfIndirectObject> list = new SortedDictionary<int, PdfIndirectObject>();
            foreach (PdfIndirectObject item in objects.Values)
            {
                if (!update || item.IsDirty())
                {
                    list[item.ObjectNumber()] = item;
                }
            }
            SortedDictionary<int, long[]> entries = new SortedDictionary<int, long[]>();
            if (!update)
            {
                entries[0] = new long[] { 0, ushort.MaxValue, 0 };
            }
            foreach (PdfIndirectObject item in list.Values)
            {
                long offset = output.Position;
                xrefTable.SetOffset(item.ObjectNumber(), item.GenerationNumber(), offset);
                entries[item.ObjectNumber()] = new long[] { offset, item.GenerationNumber(), 1 };
                item.Write(writer);
            }

            long xrefOffset = output.Position;
            writer.WriteText(PdfConstants.XrefKeyword);
            writer.WriteNewline();
            int[] numbers = new int[entries.Count];
            entries.Keys.CopyTo(numbers, 0);
            foreach (int[] group in PdfXrefTable.GroupConsecutiveNumbers(numbers))
            {
                writer.WriteBytes(PdfNumberParser.ToBytes(group[0]));
                writer.WriteSpace();
                writer.WriteBytes(PdfNumberParser.ToBytes(group[1]));
                writer.WriteNewline();
                for (int number = group[0]; number < group[0] + group[1]; number++)
                {
                    long[] entry = entries[number];
                    writer.WriteText(entry[0].ToString("D10", CultureInfo.InvariantCulture));
                    writer.WriteSpace();
                    writer.WriteText(entry[1].ToString("D5", CultureInfo.InvariantCulture));
                    writer.WriteSpace();
                    writer.WriteText(entry[2] != 0 ? EncodedStringTable.DecodeAt18Len2() : "f");
                    writer.WriteSpace();
                    writer.WriteNewline();
                }
            }

            PdfDictionary trailer = handler.GetObjectDictionary();
            trailer.SetInteger(PdfConstants.SizeKey, lastObjectNumber + 1);
            if (update)
            {
                trailer.SetInteger(PdfConstants.PrevKey, (int)fileOffset);
            }
            writer.WriteText(PdfConstants.TrailerKeyword);
            writer.WriteNewline();
            trailer.Write(writer);
            writer.WriteNewline();
            writer.WriteText(PdfConstants.StartXrefKeyword);
            writer.WriteNewline();
            writer.WriteText(xrefOffset.ToString(CultureInfo.InvariantCulture));
            writer.WriteNewline();
            writer.WriteText(PdfConstants.EofKeyword);
            writer.WriteNewline();
            writer.Flush();
            fileOffset = xrefOffset;
            modified = false;
        }

        /// <summary>
        /// Closes the document; the stream stays open for its owner.
        /// </summary>
        internal void Close()
        {
            if (!disposed)
            {
                disposed = true;
                objects.Clear();
                cache.Clear();
                fileReader = null;
                stream = null;
            }
        }

        #endregion
    }
}
