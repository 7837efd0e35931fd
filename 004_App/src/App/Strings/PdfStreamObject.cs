/*
 * Locates, decodes and indexes the parts of a PDF file. Stream objects record where their body
 * starts while parsing and later read those bytes back and pass them through a decode step. Decode
 * parameters are read from a dictionary, and filter names are turned into compression flags that
 * select a single decoder. Cross-reference tables are filled from classic text sections or from
 * decoded cross-reference stream data into a dictionary keyed by object number, and a sorted key
 * array is built only when asked for. A size-bounded LRU cache evicts the least recently used
 * entries and disposes them, and other classes hold object references, page dictionaries and error
 * texts.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace App.Strings
{
    /// <summary>
    /// Represents PDF stream.
    /// </summary>
    partial class PdfStreamObject : gn
    {
        /// <summary>
        /// A value of -1 means the body has not been located in the file; ReadRawData then returns
        /// null unless data has been set.
        /// </summary>
        long dataOffset = -1;
        /// <summary>
        /// Stays -1 until TryReadLength reads the body length from the stream's dictionary.
        /// </summary>
        int dataLength = -1;
        /// <summary>
        /// The Length entry taken from the stream dictionary when the stream keyword is found in
        /// TryReadLength.
        /// </summary>
        gk lengthObject;
        gw streamDictionary;
        /// <summary>
        /// When non-null, these bytes take precedence over reading the body from the file at
        /// dataOffset.
        /// </summary>
        byte[] data;
        Vintasoft.Barcode.PdfCompression compression;
        DecodeParams decodeParams;
        int cachedValue1 = -1, cachedValue2 = -1;
        gq streamReference = null;

        Dictionary<int, int> objectOffsets = null;

        System.IO.Stream stream = null;
        Dictionary<int, int> objectIndexes = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfStreamObject"/> class.
        /// </summary>
        internal PdfStreamObject(PdfDocument document, gw dictionary): base(document)
        {
            // Tagging the object as a stream lets code that switches on cez, such as the
            // PdfObjectBase constructor, tell it apart from plain dictionaries.
            cez = PdfObjectType.Stream;
            streamDictionary = dictionary;
            // The dictionary is handed this stream through cfa; the constructor that takes no
            // document skips this call.
            dictionary.cfa(this);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfStreamObject"/> class.
        /// </summary>
        internal PdfStreamObject(gw dictionary): base(null)
        {
            // No document is passed to the base and the dictionary is not given this stream,
            // unlike the other two constructors.
            cez = PdfObjectType.Stream;
            streamDictionary = dictionary;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfStreamObject"/> class.
        /// </summary>
        internal PdfStreamObject(PdfDocument document): base(document)
        {
            cez = PdfObjectType.Stream;
            // A fresh dictionary is obtained for the document and is then handed this stream, as
            // in the first constructor.
            streamDictionary = gw.chx(document);
            streamDictionary.cfa(this);
        }

        /// <summary>
        /// Returns the information about stream data.
        /// </summary>
        /// <returns>The information about stream data.</returns>
        private byte[] ReadRawData()
        {
            // Bytes already held in data win over the file, so a stream built in memory never
            // touches the reader.
            if (data != null)
            {
                return data;
            }
            // Without an offset there is nothing in the file to read, so the caller gets null;
            // GetDecodedData turns that into an empty array.
            if (dataOffset == -1)
            {
                return null;
            }
            // The body is read afresh from the file on each call: the reader is moved to
            // dataOffset and cql() bytes are taken; the result is not stored in data.
            int length = cql();
            gm bw = cfr().buf().crl();
            bw.SetPosition(dataOffset);
            return bw.ReadBytes(length);
        }

        /// <summary>
        /// Builds iobject by IO.
        /// </summary>
        /// <param name="reader">Input stream.</param>
        /// <returns>If iobject is successfully built, then it returns TRUE, otherwise - FALSE.</returns>
        internal override bool TryReadLength(gm reader)
        {
            // The token is consumed whether or not it is the stream keyword, so on false the
            // reader has moved past it.
            if (reader.ReadToken() == PdfNameTable.StreamToken)
            {
                // The offset where the body begins is kept so ReadRawData can come back to it
                // later without parsing again.
                dataOffset = reader.GetStreamOffset();
                lengthObject = cqk().eka(PdfNameTable.LengthKey);
                dataLength = cqm().chl();
                // Skipping the body lets parsing continue after the data; for example offset 1000
                // and length 250 leave the reader at 1250.
                reader.SetPosition(dataOffset + dataLength);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns an array that contains produced data.
        /// </summary>
        /// <returns>An array that contains produced data.</returns>
        internal byte[] GetDecodedData()
        {
            // Raw bytes go through cqm; a null result, as for a stream with no data, becomes an
            // empty array so callers such as ReadFromStreamObject can loop over Length without a
            // null check.
            byte[] st = cqm(ReadRawData());
            if (st != null)
            {
                return st;
            }
            else
            {
                return new byte[0];
            }
        }
    }

    /// <summary>
    /// Represents parameters for image decoders.
    /// </summary>
    class DecodeParams
    {
        /// <summary>
        /// Fields without an initializer start as false or zero; FromDictionary leaves any field
        /// whose key is missing at its starting value.
        /// </summary>
        internal bool BlackIs1;
        internal int Columns;
        /// <summary>
        /// Rows 1, Colors 1, EarlyChange 1, Predictor 8 and EndOfBlock true are the defaults kept
        /// when the dictionary lacks those keys.
        /// </summary>
        internal int Rows = 1;
        internal int Colors = 1;
        internal int BitsPerComponent;
        internal int EarlyChange = 1;
        internal int Predictor = 8;
        internal bool EncodedByteAlign;
        internal bool EndOfLine;
        internal bool EndOfBlock = true;
        internal int DamagedRowsBeforeError;
        internal ImageBase JbigGlobals;

        internal DecodeParams()
        {
        }
        /// <summary>
        /// Only JbigGlobals is set; every other field keeps its default.
        /// </summary>
        internal DecodeParams(ImageBase jbigGlobals)
        {
            JbigGlobals = jbigGlobals;
        }

        /// <summary>
        /// Sets only Columns and Rows; the remaining fields keep their defaults.
        /// </summary>
        internal DecodeParams(int column, int rows)
        {
            Columns = column;
            Rows = rows;
        }

        /// <summary>
        /// Creates an instance of ImageParams class by PDF dictionary.
        /// </summary>
        /// <param name="dictionary">PDF dictionary.</param>
        /// <returns>An instance of ImageParams.</returns>
        internal static DecodeParams FromDictionary(gw dictionary)
        {
            // A null dictionary returns an instance holding only the defaults.
            DecodeParams st = new DecodeParams();
            if (dictionary != null)
            {
                gk tk;

                // Each key is looked up once; present values are cast directly to the boolean or
                // integer type, so a value of another kind throws InvalidCastException instead of
                // being skipped.
                tk = dictionary.chx(PdfNameTable.BlackIs1Key);
                if (tk != null)
                {
                    st.BlackIs1 = ((gv)tk).chq();
                }

                tk = dictionary.chx(PdfNameTable.ColumnsKey);
                if (tk != null)
                {
                    st.Columns = ((gt)tk).chl();
                }

                tk = dictionary.chx(PdfNameTable.RowsKey);
                if (tk != null)
                {
                    st.Rows = ((gt)tk).chl();
                }

                tk = dictionary.chx(PdfNameTable.ColorsKey);
                if (tk != null)
                {
                    st.Colors = ((gt)tk).chl();
                }

                tk = dictionary.chx(PdfNameTable.BitsPerComponentKey);
                if (tk != null)
                {
                    st.BitsPerComponent = ((gt)tk).chl();
                }

                tk = dictionary.chx(PdfNameTable.EarlyChangeKey);
                if (tk != null)
                {
                    st.EarlyChange = ((gt)tk).chl();
                }

                tk = dictionary.chx(PdfNameTable.DecodePredictorKey);
                if (tk != null)
                {
                    st.Predictor = ((gt)tk).chl();
                }

                tk = dictionary.chx(PdfNameTable.EncodedByteAlignKey);
                if (tk != null)
                {
                    st.EncodedByteAlign = ((gv)tk).chq();
                }

                tk = dictionary.chx(PdfNameTable.EndOfLineKey);
                if (tk != null)
                {
                    st.EndOfLine = ((gv)tk).chq();
                }

                tk = dictionary.chx(PdfNameTable.EndOfBlockKey);
                if (tk != null)
                {
                    st.EndOfBlock = ((gv)tk).chq();
                }

                tk = dictionary.chx(PdfNameTable.DamagedRowsBeforeErrorKey);
                if (tk != null)
                {
                    st.DamagedRowsBeforeError = ((gt)tk).chl();
                }

                tk = dictionary.chx(PdfNameTable.JbigGlobalsKey);
                if (tk != null)
                {
                    // JbigGlobals is resolved only when the entry is a reference; a direct value
                    // is ignored and the field stays null.
                    if (tk is gq)
                    {
                        st.JbigGlobals = ColorSpaceResolver.CreateColorSpace(dictionary.cfr(), (gq)tk, PdfResourceKind.Jbig2Globals);
                    }
                }
            }

            return st;
        }
    }

    /// <summary>
    /// Represents static methods to filter the PDF image.
    /// </summary>
    static class CompressionHelper
    {
        /// <summary>
        /// Returns information about filters for PDF array of filters by specified array.
        /// </summary>
        /// <param name="filters">Array of filters.</param>
        /// <returns>Information about filters for PDF array of filters.</returns>
        internal static Vintasoft.Barcode.PdfCompression ParseFilterNames(params gk[] filters)
        {
            // Starts from Undefined and ORs in one flag per recognised name; names matching no
            // branch add nothing.
            Vintasoft.Barcode.PdfCompression at = Vintasoft.Barcode.PdfCompression.Undefined;
            foreach (gk tk in filters)
            {
                // Every element is cast to gu, so an element that is not of that type throws
                // InvalidCastException.
                gu gu = (gu)tk;
                string name = gu.cho();
                // Most filters accept two alternative name strings, while Crypt, Jbig2 and
                // Jpeg2000 each accept one. Because the flags are ORed, the order of filters is
                // lost: two filters mapping to Ascii85 and Zip yield Ascii85|Zip whatever their
                // order, and a repeated filter yields one flag.
                if (name == BlobTextReader.Ζ() || name == BlobTextReader.Η())
                {
                    at |= Vintasoft.Barcode.PdfCompression.Ascii85;
                }
                else if (name == BlobTextReader.Θ() || name == BlobTextReader.Ι())
                {
                    at |= Vintasoft.Barcode.PdfCompression.AsciiHex;
                }
                else if (name == BlobTextReader.Κ() || name == BlobTextReader.Λ())
                {
                    at |= Vintasoft.Barcode.PdfCompression.CcittFax;
                }
                else if (name == BlobTextReader.Μ())
                {
                    at |= Vintasoft.Barcode.PdfCompression.Crypt;
                }
                else if (name == BlobTextReader.Ξ() || name == BlobTextReader.Ο())
                {
                    at |= Vintasoft.Barcode.PdfCompression.Jpeg;
                }
                else if (name == BlobTextReader.Π() || name == BlobTextReader.Ρ())
                {
                    at |= Vintasoft.Barcode.PdfCompression.Zip;
                }
                else if (name == BlobTextReader.Σ())
                {
                    at |= Vintasoft.Barcode.PdfCompression.Jbig2;
                }
                else if (name == BlobTextReader.Τ())
                {
                    at |= Vintasoft.Barcode.PdfCompression.Jpeg2000;
                }
                else if (name == BlobTextReader.Υ() || name == BlobTextReader.Φ())
                {
                    at |= Vintasoft.Barcode.PdfCompression.Lzw;
                }
                else if (name == BlobTextReader.Χ() || name == BlobTextReader.Ψ())
                {
                    at |= Vintasoft.Barcode.PdfCompression.RunLength;
                }
            }

            return at;
        }

        internal static byte[] DecodeData(Vintasoft.Barcode.PdfCompression compression, byte[] data)
        {
            // The switch matches single flags exactly, so a combined value such as Ascii85|Zip
            // from ParseFilterNames reaches default and throws.
            switch (compression)
            {
                case Vintasoft.Barcode.PdfCompression.Ascii85:
                    return Ascii85Decoder.cvg(data);
                case Vintasoft.Barcode.PdfCompression.AsciiHex:
                    return AsciiHexDecoder.cvi(data);
                case Vintasoft.Barcode.PdfCompression.Lzw:
                    return ReservedMarkerA.cvl(data);
                case Vintasoft.Barcode.PdfCompression.Zip:
                    return ZipDecoder.Decode(data);
                case Vintasoft.Barcode.PdfCompression.RunLength:
                    return ReservedMarkerB.cvm(data);
                default:
                    // CcittFax, Crypt, Jpeg, Jbig2, Jpeg2000 and Undefined have no branch here and
                    // end in NotImplementedException carrying the flag's name.
                    throw new NotImplementedException(compression.ToString());
            }
        }
    }

    class ObjectReaderBase
    {
        PdfDocument document;
        /// <summary>
        /// Protected so derived readers can read tokens from the same reader that was passed in.
        /// </summary>
        protected gm io;

        internal ObjectReaderBase(PdfDocument document, gm io)
        {
            this.io = io;
            this.document = document;
        }
    }

    class ParserLimits
    {
        public ParserLimits()
        {
        }
    }

    class StreamObjectReader : TokenReader
    {
        PdfDocument document;

        /// <summary>
        /// The stream goes to the TokenReader base; only the document is kept here.
        /// </summary>
        internal StreamObjectReader(PdfDocument document, System.IO.Stream stream): base(stream)
        {
            this.document = document;
        }
    }

    /// <summary>
    /// Represents the Pdf exception.
    /// </summary>
    sealed class PdfParseException : System.Exception
    {
        /// <summary>
        /// The error type.
        /// </summary>
        PdfReadError error;

        /// <summary>
        /// Initializes a new instance of the exception with the specified error.
        /// </summary>
        /// <param name="error">The error type.</param>
        internal PdfParseException(PdfReadError error)
        {
            // Only the error kind is stored; the text is chosen when Message is read.
            this.error = error;
        }

        /// <summary>
        /// Gets a string representing the error.
        /// </summary>
        public override string Message
        {
            get
            {
                // Each known error kind maps to its own stored text; an unmapped kind falls back
                // to the enum member's name.
                switch (error)
                {
                    case PdfReadError.CannotReadStartXRef:
                        return BlobTextReader.ReadText027();
                    case PdfReadError.CannotReadXRefTable:
                        return BlobTextReader.ReadText028();
                    case PdfReadError.CannotReadTrailer:
                        return BlobTextReader.Έ();
                    case PdfReadError.ObjectNotFound:
                        return BlobTextReader.Ή();
                    case PdfReadError.UnexpextedPagesKidsType:
                        return BlobTextReader.Ί();
                    case PdfReadError.PageNotFound:
                        return BlobTextReader.Ό();
                    case PdfReadError.PageResourcesNotFound:
                        return BlobTextReader.Ύ();
                    case PdfReadError.CannotReadObject:
                        return BlobTextReader.Ώ();
                    case PdfReadError.PageMediaBoxNotFound:
                        return BlobTextReader.ΐ();
                    case PdfReadError.CannotReadPageContenetStream:
                        return BlobTextReader.Α();
                    case PdfReadError.CannotWriteInStream:
                        return BlobTextReader.Β();
                    case PdfReadError.NoPages:
                        return BlobTextReader.Γ();
                    default:
                        return error.ToString();
                }
            }
        }
    }

    class PdfLoader
    {
        public PdfLoader()
        {
        }
    }

    class FilterNameTable
    {
        static string[] names;
        static Dictionary<string, int> indices;


        static FilterNameTable()
        {
            int i;

            // The array position of each name is its index, which FilterSpec stores as its level.
            names = new string[] { BlobTextReader.ReadText013(), BlobTextReader.ReadText014(), BlobTextReader.ReadText015(), BlobTextReader.ReadText016(), BlobTextReader.ReadText017(), BlobTextReader.ReadText018(), BlobTextReader.ReadText019(), BlobTextReader.ReadText020() };

            indices = null;
            indices = new Dictionary<string, int>();
            for (i = 0; i < names.Length; i++)
            {
                // Dictionary.Add throws on a repeated key, so the eight name strings must all
                // differ or the type initializer fails.
                indices.Add(names[i], i);
            }
        }

        internal static int IndexOf(string name)
        {
            // Unknown names give -1, which FilterSpec treats as invalid.
            if (indices.ContainsKey(name))
            {
                return indices[name];
            }
            return -1;
        }

        internal static string NameAt(int index)
        {
            // An index outside 0 to 7 throws IndexOutOfRangeException.
            return names[index];
        }
    }

    /// <summary>
    /// Represents the XRef table of pdf file.
    /// </summary>
    class XRefTable
    {
        PdfDocument document;
        /// <summary>
        /// Entries are keyed by object number; readers check Contains before adding, so the first
        /// entry read for a number is kept.
        /// </summary>
        Dictionary<int, XRefEntry> entries = new Dictionary<int, XRefEntry>();

        /// <summary>
        /// The number of version of the XRef table. Every update add one to this value.
        /// </summary>
        int updateCount;

        /// <summary>
        /// The array that contains sorted IDs of indirect objects.
        /// </summary>
        int[] sortedKeys;

        /// <summary>
        /// Initializes a new instance of the XRef_table class.
        /// </summary>
        private XRefTable(PdfDocument document)
        {
            this.document = document;
        }

        #region Private Methods.

        /// <summary>
        /// Returns the update counter, not the entry count; each ReadEntries or
        /// ReadFromStreamObject call raises it by one.
        /// </summary>
        internal int Size()
        {
            return updateCount;
        }
        internal void Size(int value)
        {
            updateCount = value;
        }

        /// <summary>
        /// Returns the number of objects in XRef table.
        /// </summary>
        internal int Count()
        {
            return entries.Count;
        }

        /// <summary>
        /// Adds the iobject into the table.
        /// </summary>
        internal void Add(XRefEntry entry)
        {
            // Dictionary.Add throws ArgumentException when the key is already present.
            entries.Add(entry.ctb(), entry);
        }

        /// <summary>
        /// Deletes the iobject from table.
        /// </summary>
        internal void Remove(XRefEntry entry)
        {
            RemoveByKey(entry.ctb());
        }

        /// <summary>
        /// Deletes the PDF object from table by object key.
        /// </summary>
        private void RemoveByKey(int key)
        {
            entries.Remove(key);
            // Dropping the cached array makes the next GetSortedKeys rebuild it without the
            // removed key.
            sortedKeys = null;
        }

        /// <summary>
        /// Return PDF object by specified object key.
        /// </summary>
        internal XRefEntry Get(int key)
        {
            // A missing key throws KeyNotFoundException; use Contains first when the key may be
            // absent.
            return entries[key];
        }

        internal int GetOffset(int key)
        {
            // Uses the same lookup as Get, so a missing key throws KeyNotFoundException.
            return entries[key].csz();
        }

        /// <summary>
        /// Returns TRUE if table containes pdf object with specified key, otherwise - FALSE.
        /// </summary>
        internal bool Contains(int key)
        {
            return entries.ContainsKey(key);
        }

        /// <summary>
        /// Adds the PDF object to the table and return added object.
        /// </summary>
        internal XRefEntry CreateEntry(int key)
        {
            // New entries start with offset -1, generation 0 and in-use state; the real offset is
            // supplied later through SetOffset.
            XRefEntry lb = new XRefEntry(-1, key, 0, PdfObjectState.InUse);
            this.Add(lb);
            sortedKeys = null;
            return lb;
        }

        /// <summary>
        /// Returns the array that contains sorted IDs of indirect objects.
        /// </summary>
        internal int[] GetSortedKeys()
        {
            // Built only when missing, by copying the keys and sorting them in ascending order;
            // the same array is returned until something clears it.
            if (sortedKeys == null)
            {
                sortedKeys = new int[entries.Keys.Count];
                entries.Keys.CopyTo(sortedKeys, 0);
                Array.Sort(sortedKeys);
            }
            return sortedKeys;
        }

        /// <summary>
        /// Returns the max object number of of the table.
        /// </summary>
        internal int LastKey()
        {
            int[] ea = GetSortedKeys();
            // The last element of the ascending array is the largest number; on an empty table the
            // index is -1 and the access throws.
            return ea[ea.Length - 1];
        }

        /// <summary>
        /// Sets the offset for PDF object buy specified object key.
        /// </summary>
        internal void SetOffset(int key, long offset)
        {
            // Changes the stored entry in place, and a missing key throws KeyNotFoundException.
            entries[key].csw(offset);
        }

        internal static int[][] BuildRanges(int[] keys)
        {
            List<int[]> ck;
            int r, i, j;
            int[][] sub;
            // With sorted, distinct keys starting at 0, a last key equal to the count minus one
            // means no gaps, so one range covers all; keys 0 to 4 give the single pair {0, 5}.
            if (keys[keys.Length - 1] == keys.Length - 1)
            {
                sub = new int[1][];
                sub[0] = new int[2] { 0, keys.Length };
                return sub;
            }
            ck = new List<int[]>();
            // r is the first number of the current run and j its length; a key that does not
            // continue the run closes it and starts a new one.
            r = keys[0];
            i = 1;
            j = 1;
            while (i < keys.Length)
            {
                if (keys[i] != r + j)
                {
                    ck.Add(new int[2] { r, j });
                    r = keys[i];
                    // j is set to 0 and the j++ below lifts it to 1, counting the new run's first
                    // key.
                    j = 0;
                }
                i++;
                j++;
            }
            // The last run is added after the loop. For keys {0, 1, 2, 7, 8} the pairs are {0, 3}
            // and {7, 2}.
            ck.Add(new int[2] { r, j });
            return ck.ToArray();
        }

        private static int[][] ReadSubsections(go index, int size)
        {
            int[][] ret = null;
            int i;
            if (index == null)
            {
                // Without an Index array the table is taken as one subsection starting at object 0
                // and spanning size entries.
                ret = new int[1][] { new int[2] { 0, size } };
            }
            else
            {
                ret = new int[index.cfx() / 2][];

                for (i = 0; i < index.cfx(); i += 2)
                {
                    // Index entries are read in pairs of first object number and count; [0 5 10 3]
                    // gives {0, 5} and {10, 3}.
                    ret[i / 2] = new int[2] { index.cga(i), index.cga(i + 1) };
                }
            }
            return ret;
        }
        #endregion

        #region Static Methods

        /// <summary>
        /// Creates and returns a new instance of XRef_table class that contains the free entry 0.
        /// </summary>
        internal static XRefTable CreateEmpty(PdfDocument document)
        {
            XRefTable ot = new XRefTable(document);
            // Object 0 is the free entry with generation 65535 that heads the free list under the
            // PDF format.
            ot.Add(new XRefEntry(0, 0, 65535, PdfObjectState.Free));
            return ot;
        }

        /// <summary>
        /// Creates and returns a new instance of XRef_table class by reading input Stream.
        /// </summary>
        internal static XRefTable ReadFromStream(PdfDocument document, gm reader)
        {
            XRefTable o = new XRefTable(document);
            ReadEntries(reader, o);
            return o;
        }

        /// <summary>
        /// Builds a table from Stream.
        /// </summary>
        internal static void ReadEntries(gm reader, XRefTable table)
        {
            // Each section read counts as one update, so a file with two cross-reference sections
            // leaves the counter at 2.
            table.Size(table.Size() + 1);
            while (true)
            {
                // Reading goes on until the trailer keyword, and stops there without consuming it.
                string s = reader.ReadToken();
                if (s == PdfNameTable.TrailerToken)
                {
                    // The token index is stepped back by one so the following trailer parser reads
                    // the keyword again.
                    reader.SetTokenIndex(reader.GetTokenIndex() - 1);
                    return;
                }

                // Each subsection starts with a header of first object number and entry count.
                int x = gz.cii(s);
                int y = gz.cii(reader.ReadToken());
                // A subsection with a count of 0 has no entry lines, so nothing more is read for
                // it.
                if (y != 0)
                {
                    int x1 = x + y;
                    int us = x;
                    // Only the first entry that an empty table receives gets this special reading.
                    if (table.Count() == 0)
                    {
                        long c = gz.ekd(reader.ReadToken());
                        int gen = gz.cii(reader.ReadToken());
                        // The third token equal to ReadText008 marks the entry in use; any other
                        // value marks it free.
                        PdfObjectState free = reader.ReadToken() == BlobTextReader.ReadText008() ? PdfObjectState.InUse : PdfObjectState.Free;
                        // A free-list head at offset 0 with generation 65535 under a nonzero start
                        // means the subsection is numbered wrongly, and numbering is moved to 0:
                        // header 1 4 with such a first entry yields objects 0 to 3 instead of 1 to
                        // 4.
                        if ((c == 0) && (gen == 65535) && (free == PdfObjectState.Free) && (x != 0))
                        {
                            x = 0;
                            us = 0;
                            x1 = y;
                        }
                        table.Add(new XRefEntry(c, us, gen, free));
                        us++;
                    }

                    while (us < x1)
                    {
                        // A number already in the table keeps its earlier entry, so sections read
                        // first win; the unread entry line is handed to DiscardTokens instead.
                        if (table.Contains(us))
                        {
                            reader.DiscardTokens();
                        }
                        else
                        {
                            table.Add(new XRefEntry(gz.ekd(reader.ReadToken()), us, gz.cii(reader.ReadToken()), reader.ReadToken() == BlobTextReader.ReadText008() ? PdfObjectState.InUse : PdfObjectState.Free));

                            // After an entry is added, DiscardConsumed is called whenever the
                            // reader's token index has passed 1024.
                            if (reader.GetTokenIndex() > 1024)
                            {
                                reader.DiscardConsumed();
                            }
                        }
                        us++;
                    }
                }
            }
        }

        /// <summary>
        /// Creates and returns a new instance of XRef_table class by reading PDF stream.
        /// </summary>
        internal static XRefTable FromStreamObject(PdfDocument document, PdfStreamObject stream)
        {
            XRefTable o = new XRefTable(document);
            ReadFromStreamObject(stream, o);
            return o;
        }

        /// <summary>
        /// Builds a table from PDF stream.
        /// </summary>
        internal static void ReadFromStreamObject(PdfStreamObject stream, XRefTable table)
        {
            // As with text sections, each cross-reference stream read adds one to the update
            // counter.
            table.Size(table.Size() + 1);

            int s = stream.cqk().ejw(PdfNameTable.SizeKey);
            // The three values are the byte widths of the type, offset and generation fields of
            // each record.
            go w = (go)stream.cqk().chx(PdfNameTable.IndexKey);
            int i = w.cga(0), j = w.cga(1);
            // Offset fields wider than four bytes are refused with NotSupportedException, since
            // the offset read below is held in an int.
            if (j > 4)
            {
                throw new NotSupportedException();
            }
            int l = w.cga(2);
            // Subsection ranges come from the dictionary, or default to one range from 0 spanning
            // Size entries.
            int[][] rs = ReadSubsections((go)stream.cqk().chx(PdfNameTable.SubsectionsKey), s);
            int a = 0;
            byte[] str = stream.GetDecodedData();
            int k = 0, us = 0, v = 0;
            // Widths [1 2 1] make each record 4 bytes, so 40 decoded bytes hold ten records.
            while (k < str.Length)
            {
                // When the current range's count is used up, the next range is taken; if none is
                // left, reading ends even if bytes remain.
                if (v == 0)
                {
                    if (a >= rs.Length)
                    {
                        return;
                    }
                    us = rs[a][0];
                    v = rs[a][1];
                    a++;
                }
                if (table.Contains(us))
                {
                    // A number already in the table keeps its entry, and its whole record is
                    // skipped by adding the three widths to k.
                    k += i + j + l;
                }
                else
                {
                    PdfObjectState ata;
                    // cih reads a field of the given byte width at k and moves k past it; a type
                    // width of 0 means every record has type 1, in use.
                    int type = (i > 0) ? gz.cih(str, i, ref k) : 1;
                    int off = gz.cih(str, j, ref k);
                    int gen = (j > 0) ? gz.cih(str, l, ref k) : 0;

                    // Unknown type values become Undefined instead of throwing. For type 2 the PDF
                    // format places the containing object stream's number and the index in the
                    // second and third fields, and these are kept in the offset and generation
                    // slots.
                    switch (type)
                    {
                        case 0:
                            ata = PdfObjectState.Free;
                            break;
                        case 1:
                            ata = PdfObjectState.InUse;
                            break;
                        case 2:
                            ata = PdfObjectState.Compressed;
                            break;
                        default:
                            ata = PdfObjectState.Undefined;
                            break;
                    }

                    table.Add(new XRefEntry(off, us, gen, ata));
                }
                us++;
                v--;
            }
        }
        #endregion
    }

    /// <summary>
    /// Represents an entry in XRef table.
    /// </summary>
    partial class XRefEntry
    {
        /// <summary>
        /// The actual offset in Stream
        /// </summary>
        long offset;

        /// <summary>
        /// The actual generation number of iobject
        /// </summary>
        int generation;

        /// <summary>
        /// The object key.
        /// </summary>
        int key;

        /// <summary>
        /// The object type.
        /// </summary>
        PdfObjectState state;

        /// <summary>
        /// Initializes a new instance of the Entry class.
        /// </summary>
        internal XRefEntry(long offset, int key, int generation, PdfObjectState state)
        {
            this.offset = offset;
            this.generation = generation;
            this.key = key;
            this.state = state;
        }

        /// <summary>
        /// Entries made with this constructor are always marked Compressed.
        /// </summary>
        internal XRefEntry(int offset, int key, int generation)
        {
            this.offset = offset;
            this.generation = generation;
            this.key = key;
            state = PdfObjectState.Compressed;
        }

        #region Public Methods

        public override bool Equals(object obj)
        {
            if (obj is XRefEntry)
            {
                XRefEntry o = (XRefEntry)obj;
                // Two entries are equal when their offsets and object numbers match; generation
                // and state are not compared.
                return o.csz() == csz() && o.ctb() == ctb();

            }
            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion
    }

    sealed class PageTreeNode : PdfObjectBase
    {
        /// <summary>
        /// Only the reference is kept; parent and item are left unset.
        /// </summary>
        internal PageTreeNode(PdfDocument document, gq reference)
            : base(document, null, reference)
        {
        }
    }

    sealed class PageDescriptor : PdfObjectBase
    {
        gq parentReference;

        internal PageDescriptor(PdfDocument document)
            : base(document, null, null)
        {
            // A fresh dictionary is obtained for the document, so the page has no entries and no
            // ParentReference.
            dictionary = gw.chx(document);
        }

        internal PageDescriptor(PdfDocument document, gw dictionary)
            : base(document, null, null)
        {
            this.dictionary = dictionary;
            // The as cast leaves parentReference null when the entry is missing or is not a
            // reference.
            parentReference = (dictionary.chx(PdfNameTable.ParentRefKey) as gq);
        }

        #region Public Properties

        internal gq ParentReference
        {
            get
            {
                return parentReference;
            }
        }

        internal gw Parent
        {
            get
            {
                // Looked up again on each access; a value that is not of type gw throws
                // InvalidCastException.
                return (gw)me().eka(PdfNameTable.ParentKey);
            }
        }

        internal bool HasParent
        {
            get
            {
                // Runs the same lookup as Parent, so its cost and failure cases are the same.
                return Parent != null;
            }
        }

        internal long BaseOffset
        {
            get
            {
                // A missing entry gives -1; a present one is read as an integer and widened to
                // long.
                if (dictionary.ekb(PdfNameTable.BaseOffsetKey))
                {
                    return ((gt)dictionary.chx(PdfNameTable.BaseOffsetKey)).chl();
                }
                else
                {
                    return -1;
                }
            }
        }

        internal long StreamLength
        {
            get
            {
                // Like BaseOffset, a missing entry gives -1.
                if (dictionary.ekb(PdfNameTable.StreamLengthKey))
                {
                    return ((gt)dictionary.chx(PdfNameTable.StreamLengthKey)).chl();
                }
                else
                {
                    return -1;
                }
            }
        }

        internal int Predictor
        {
            get
            {
                // A missing entry gives -1 here too.
                if (dictionary.ekb(PdfNameTable.PredictorKey))
                {
                    return ((gt)dictionary.chx(PdfNameTable.PredictorKey)).chl();
                }
                else
                {
                    return -1;
                }

            }
        }
        #endregion

        #region Static Methods

        internal static PageDescriptor TryParse(PdfDocument document, gm reader)
        {
            // The token is consumed in all cases, so when null is returned the reader has still
            // moved past it.
            if (reader.ReadToken() == PdfNameTable.TrailerToken)
            {
                gw o = new gw(document);
                // Only a dictionary read fully after the trailer keyword becomes a descriptor; a
                // failed read returns null.
                if (o.TryReadLength(reader))
                {
                    return new PageDescriptor(document, o);
                }
            }
            return null;
        }
        #endregion
    }

    sealed partial class FilterSpec
    {
        /// <summary>
        /// Defaults used by the constructors: enabled true, level 4, secondOption true and the
        /// other flags false.
        /// </summary>
        bool firstOption = false;
        bool secondOption = true;
        bool enabled = true;
        int level = 4;
        PdfAConformance conformance;
        bool thirdOption = false;

        internal FilterSpec(string name, bool firstOption, bool secondOption)
        {
            // The level is the name's position in FilterNameTable, and names not in the table
            // throw ArgumentException.
            level = FilterNameTable.IndexOf(name);
            if (level < 0)
            {
                throw new System.ArgumentException(PdfNameTable.UnknownVersionMessage);
            }

            // firstOption is accepted only for names at position 5 or later; a name at position 3
            // with firstOption true throws.
            if (firstOption && level < 5)
            {
                throw new ArgumentException(PdfNameTable.InvalidPredictorMessage);
            }

            // thirdOption keeps its false default and enabled stays true on this path.
            this.firstOption = firstOption;
            this.secondOption = secondOption;
        }

        internal FilterSpec(int level, bool firstOption, bool secondOption, bool thirdOption)
        {
            // No check is made here, so any level, including negative values, is stored as given.
            this.level = level;
            this.firstOption = firstOption;
            this.secondOption = secondOption;
            this.thirdOption = thirdOption;
        }

        public override string ToString()
        {
            // The text is ReadText009 followed by ctu(), then ReadText011 or ReadText010 depending
            // on ctw(), with ReadText012 added when ctv() is true.
            string ss = BlobTextReader.ReadText009() + ctu() + (ctw() ? BlobTextReader.ReadText011() : BlobTextReader.ReadText010());
            if (ctv())
            {
                ss += BlobTextReader.ReadText012();
            }
            return ss;
        }

        /// <summary>
        /// Despite its name this method sets the flag and returns nothing.
        /// </summary>
        internal void IsEnabled(bool value) { enabled = value; }
    }

    /// <summary>
    /// Represents PDF object.
    /// </summary>
    abstract partial class PdfObjectBase
    {
        internal PdfDocument document;

        /// <summary>
        /// The PDF stream that contains iobject.
        /// </summary>
        internal PdfObjectBase parent;

        /// <summary>
        /// PDF object.
        /// </summary>
        internal gr objectRef;

        /// <summary>
        /// PDF reference.
        /// </summary>
        internal gq reference;

        internal gk content;
        internal gw dictionary;
        internal go array;

        internal string TypeName
        {
            // Gives null when me() is null instead of throwing.
            get { return me() == null ? null : me().cia(PdfNameTable.TypeKey); }
        }

        /// <summary>
        /// Returns key of referenced object.
        /// </summary>
        internal gq Resolved
        {
            get
            {
                // The reference is filled from me().ejt() only while it is null, so the first
                // successful lookup is kept for later calls.
                if (reference == null)
                {
                    if (me() != null)
                    {
                        reference = me().ejt();
                    }
                }
                // Null when no reference could be found; otherwise the result of ejs() on it.
                return reference == null ? null : reference.ejs();
            }
        }

        /// <summary>
        /// Initializes a new instance of the PdfObject class.
        /// </summary>
        internal PdfObjectBase(PdfDocument document, PdfObjectBase parent, gq reference)
        {
            this.document = document;
            this.reference = reference;
            this.parent = parent;

        }
        internal PdfObjectBase(PdfDocument document, gk item)
        {
            this.document = document;
            if (item != null)
            {
                // References and objects go to their own fields and leave content null;
                // dictionaries and arrays are stored both as content and in their typed field;
                // other kinds set only content. A null item leaves every field null.
                switch (item.cez)
                {
                    case PdfObjectType.Reference:
                        reference = (gq)item;
                        break;
                    case PdfObjectType.Object:
                        objectRef = (gr)item;
                        break;
                    case PdfObjectType.Dictonary:
                        content = dictionary = (gw)item;
                        break;
                    case PdfObjectType.Array:
                        content = array = (go)item;
                        break;
                    case PdfObjectType.Boolean:
                    default:
                        content = item;
                        break;
                }

            }
        }

        /// <summary>
        /// Initializes a new instance of the PdfObject class.
        /// </summary>
        internal PdfObjectBase(PdfDocument document, PdfObjectBase parent, gk item)
        {
            this.document = document;
            this.parent = parent;
            // The item is stored only as content, so dictionary and array stay null even when the
            // item is one of them.
            content = item;
        }

        /// <summary>
        /// Initializes a new instance of the PdfObject class.
        /// </summary>
        internal PdfObjectBase(PdfDocument document)
        {
            this.document = document;
        }

        internal PdfObjectBase()
        {
        }
    }

    /// <summary>
    /// Represents cache for indirect objects.
    /// </summary>
    class XRefObjectCache : LruCache<XRefEntry, gr>
    {
        /// <summary>
        /// Initializes a new instance of ObjectCache class.
        /// </summary>
        /// <param name="size">Cache size.</param>
        internal XRefObjectCache(long size)
            : base(GetObjectSize, 1, size)
        { }

        private static long GetObjectSize(gr obj)
        {
            // Every object counts as 1, so the cache size is a maximum number of objects: a size
            // of 100 holds up to 100 before the least recently used is evicted.
            return 1;
        }
    }

    /// <summary>
    /// Represents a cache of fixed size for objects.
    /// When cache becomes overflowed, the least used item is deleted - basic LRU aproach.
    /// </summary>
    /// <typeparam name="KEY">The Type of the cached items keys.</typeparam>
    /// <typeparam name="VALUE">The Type of the cached items.</typeparam>
    class LruCache<KEY, VALUE> : IDisposable
    {
        internal delegate long SizeFunc<T>(T obj);
        SizeFunc<VALUE> sizeFunc;
        /// <summary>
        /// The sum of the sizes recorded in itemSizes for the items currently held.
        /// </summary>
        long currentSize;
        long maxItemSize;

        /// <summary>
        /// Maximum allowed cache size
        /// </summary>
        long maxCacheSize;

        /// <summary>
        /// items, itemSizes and usageOrder always hold the same keys; the front of usageOrder is
        /// the least recently used key and the back the most recent.
        /// </summary>
        Dictionary<KEY, VALUE> items;
        Dictionary<KEY, long> itemSizes;
        List<KEY> usageOrder;

        /// <summary>
        /// Initializes the cahe.
        /// </summary>
        /// <param name="sizeFunc">A delegate to calculate the object size.</param>
        /// <param name="maxItemSize">An item's maxsize.</param>
        /// <param name="maxCacheSize">A maxsize of the cache.</param>
        internal LruCache(SizeFunc<VALUE> sizeFunc, long maxItemSize, long maxCacheSize)
        {
            items = new Dictionary<KEY, VALUE>();
            itemSizes = new Dictionary<KEY, long>();
            usageOrder = new List<KEY>();
            this.maxItemSize = maxItemSize;
            this.sizeFunc = sizeFunc;
            this.maxCacheSize = maxCacheSize;

            // A largest item bigger than the whole cache is refused, which ensures the eviction
            // loop in Put can always make room.
            if (maxItemSize > maxCacheSize)
            {
                throw new ArgumentException();
            }
        }

        /// <summary>
        /// Gets the current cache size.
        /// </summary>
        internal long CurrentSize()
        {
            return currentSize;
        }

        internal int Count()
        {
            return items.Count;
        }

        internal VALUE this[KEY key]
        {
            get
            {
                // A read through the indexer counts as a use and moves the key to the back; a
                // missing key gives default(VALUE).
                return Get(key);
            }
            set
            {
                Put(key, value);
            }
        }

        internal System.Collections.Generic.ICollection<KEY> Keys
        {
            get
            {
                // This is the live key collection of the dictionary, so it changes as items are
                // added or evicted.
                return items.Keys;
            }
        }

        internal System.Collections.Generic.ICollection<VALUE> Values
        {
            get
            {
                return items.Values;
            }
        }

        /// <summary>
        /// Flushes the cache.
        /// </summary>
        internal void Clear()
        {
            // Values are disposed before the collections are emptied, so the cache must not be
            // cleared while callers still use its objects.
            foreach (VALUE val in items.Values)
            {
                if (val is IDisposable)
                {
                    ((IDisposable)val).Dispose();
                }
            }
            items.Clear();
            usageOrder.Clear();
            itemSizes.Clear();
            currentSize = 0;
        }

        internal VALUE Get(KEY key)
        {
            if (items.ContainsKey(key))
            {
                // Moving the key to the back marks it most recently used; List.Remove scans the
                // list, so the cost grows with the item count.
                usageOrder.Remove(key);
                usageOrder.Add(key);
                return items[key];
            }

            return default(VALUE);
        }

        internal bool ContainsKey(KEY key)
        {
            return items.ContainsKey(key);
        }

        internal bool Put(KEY key, VALUE value)
        {
            // An existing entry for the key is removed first, and its value is disposed if it is
            // disposable.
            Remove(key);
            long s = sizeFunc(value);
            // An oversized value is not stored and Put returns false, but any earlier value for
            // the key has already been removed.
            if (s > maxItemSize)
            {
                return false;
            }
            // Least recently used items are evicted until the new one fits: with room for 3, items
            // a, b, c of size 1 and a new item of size 1, a is evicted.
            while (maxCacheSize - currentSize < s)
            {
                Remove(usageOrder[0]);
            }
            currentSize += s;

            items.Add(key, value);
            usageOrder.Add(key);
            itemSizes.Add(key, s);
            return true;
        }

        internal void Remove(KEY key)
        {
            if (items.ContainsKey(key))
            {
                VALUE vl = items[key];
                currentSize -= itemSizes[key];
                items.Remove(key);
                usageOrder.Remove(key);
                itemSizes.Remove(key);
                // Evicted or replaced values are disposed, so callers must not keep using an
                // object after it leaves the cache.
                if (vl != null && vl is IDisposable)
                {
                    ((IDisposable)vl).Dispose();
                }
            }
        }

        public void Dispose()
        {
            // Disposing the cache clears it and disposes every disposable value it holds.
            Clear();
        }
    }

    partial class Ascii85Decoder
    {
        const int PChar = 80; //'P'
        const int ZChar = 122; // z'

        public Ascii85Decoder()
        {
        }
        /// <summary>
        /// 85^4 down to 85^0: the weights of the five base-85 digits in one group, most significant
        /// first.
        /// </summary>
        static uint[] powersOf85 = { 52200625U, 614125U, 7225U, 85U, 1U };
        /// <summary>
        /// 256^3 down to 1: the weights of the four bytes that a group's value spans, most
        /// significant first.
        /// </summary>
        static uint[] powersOf256 = { 16777216U, 65536U, 256U, 1U };
    }

    partial class AsciiHexDecoder
    {
        public AsciiHexDecoder()
        {
        }
        /// <summary>
        /// Uppercase hex digits in value order, so a digit's index equals its value.
        /// </summary>
        static readonly byte[] hexDigits = {(byte)'0', (byte)'1', (byte)'2', (byte)'3', (byte)'4', (byte)'5', (byte)'6', (byte)'7',
											 (byte)'8', (byte)'9', (byte)'A', (byte)'B', (byte)'C', (byte)'D', (byte)'E', (byte)'F'};
    }

    class DctDecoder
    {
        public DctDecoder()
        {
        }
    }

    class ZipDecoder
    {
        internal static byte[] Decode(byte[] data)
        {
            // The call CompressionHelper.DecodeData makes for the Zip flag; the work itself is
            // done by gj.cey.
            return gj.cey(data);
        }

        public ZipDecoder()
        {
        }
    }
}
