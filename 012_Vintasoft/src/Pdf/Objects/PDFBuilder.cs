/*
 * Models PDF objects (references, indirect objects, reals, keywords, null and streams) that read
 * themselves from and write themselves to a PdfSource, plus the cross-reference table, file
 * reader, constants, filter parameters and codecs they rely on. Reading starts in PdfFileReader:
 * ReadHeader checks the header, FindStartXref finds the xref offset, ReadXrefChain merges every
 * linked cross-reference section into one PdfXrefTable, and ReadEntry turns an entry into an
 * indirect object by seeking into the file or by extracting it from an object stream.
 * PdfObjectParser picks a node type by trying candidates in turn, restoring reader state between
 * attempts. PdfStream keeps its Filter and DecodeParms dictionary entries in step with cached
 * filter flags and predictor settings, and SetFilteredData runs data through predictor,
 * compression and ASCII stages in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Globalization;

using EncodedStrings;
using PdfDocuments;
using PdfParsing;
using Pdf.Encoding;
using Pdf.Parsing;
using Pdf.Document;
using Pdf.Objects;
using Vintasoft.Twain;

namespace Pdf.Objects
{
    /// <summary>
    /// Indirect reference to an object by object and generation number; it holds no value itself
    /// and is resolved through the owning document.
    /// </summary>
    class PdfReference : PdfContainer
    {
        /// <summary>
        /// Object number read by Read or given to the constructor; together with m_genNum it is the
        /// identity used by Equals.
        /// </summary>
        private int m_objNumber;
        private int m_genNum;

        /// <summary>
        /// Parser constructor: the numbers stay zero until Read fills them.
        /// </summary>
        internal PdfReference(PdfDocument parent)
            : base(parent)
        {
            kind = PdfKind.Reference;
        }

        /// <summary>
        /// References count as leaves, so a traversal does not descend into the object they point
        /// to.
        /// </summary>
        override internal bool IsLeaf()
        {
            return true;
        }

        internal PdfReference(PdfDocument parent, int obj, int gen)
            : base(parent)
        {
            kind = PdfKind.Reference;
            m_objNumber = obj;
            m_genNum = gen;
        }

        /// <summary>
        /// Looks the target up through the owner document each time; nothing is cached here.
        /// </summary>
        internal PdfIndirectObject Resolve()
        {
            return owner.GetObject(this);
        }

        internal int ObjectNumber()
        {
            return m_objNumber;
        }

        internal int GenerationNumber()
        {
            return m_genNum;
        }

        /// <summary>
        /// Fixed byte sequence appended after the object number on the fast path in Write, when the
        /// generation is zero.
        /// </summary>
        private static byte[] REF = { 32, 48, 32, 82 };

        /// <summary>
        /// Generation zero is written as raw number bytes plus the REF bytes; other generations are
        /// built as invariant-culture text, so no locale digits or separators appear.
        /// </summary>
        internal override void Write(PdfSource writer)
        {
            if (m_genNum == 0)
            {
                writer.WriteBytes(PdfNumberParser.ToBytes(m_objNumber));
                writer.WriteBytes(REF);
            }
            else
            {
                writer.WriteText(m_objNumber.ToString(CultureInfo.InvariantCulture) + EncodedStringTable.ά() + m_genNum.ToString(CultureInfo.InvariantCulture) + EncodedStringTable.DecodeAt1742Len4());
            }
            // Clears the dirty flag after a successful write, so the reference is not rewritten
            // until something marks it changed.
            SetDirty(false);
        }

        /// <summary>
        /// Consumes exactly three tokens; the third must equal the encoded keyword before either
        /// number is parsed, so a mismatch returns false without touching the stored numbers.
        /// </summary>
        internal override bool Read(PdfSource reader)
        {
            string objStr = reader.ReadToken();
            string genStr = reader.ReadToken();
            string rStr = reader.ReadToken();

            return rStr == EncodedStringTable.DecodeAt620Len2() &&
                PdfNumberParser.TryParseInt(objStr, out m_objNumber) &&
                PdfNumberParser.TryParseInt(genStr, out m_genNum);
        }

        /// <summary>
        /// Formats object and generation numbers with an encoded invariant-culture format string.
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, EncodedStringTable.DecodeAt13046Len18(),
                m_objNumber, m_genNum);
        }

        /// <summary>
        /// Two references are equal when both numbers match, whatever document owns them; any
        /// non-reference argument gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is PdfReference)
            {
                PdfReference other = (PdfReference)obj;
                return other.ObjectNumber() == ObjectNumber() && other.GenerationNumber() == GenerationNumber();
            }

            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    partial class PdfIndirectObject : PdfContainer
    {
        /// <summary>
        /// Built once at type initialization from an encoded table string and
        /// PdfConstants.ProducerKey.
        /// </summary>
        private static string OBJ = string.Concat(EncodedStringTable.DecodeAt1638Len16(), PdfConstants.ProducerKey);
        private bool m_lookForStart = true;
        private static byte[] OBJ_START = { 32, 48, 32, 111, 98, 106 };
        private int m_objNum;
        private int m_genNum;
        private PdfNode m_val;
        private PdfStream m_stream;

        /// <summary>
        /// File position of the object; -1 until it is known.
        /// </summary>
        private long m_offset = -1;

        private PdfDictionary m_dict;

        internal PdfIndirectObject(PdfDocument parent)
            : base(parent)
        {
            kind = PdfKind.Object;
        }

        /// <summary>
        /// Constructor for objects created in memory: setting isDirty makes the object count as
        /// changed so it is written out.
        /// </summary>
        internal PdfIndirectObject(PdfDocument parent, int obj, int gen)
            : base(parent)
        {
            kind = PdfKind.Object;
            m_objNum = obj;
            m_genNum = gen;
            isDirty = true;
        }

        internal int GenerationNumber()
        {
            return m_genNum;
        }

        /// <summary>
        /// Returns the dictionary of the held value: a dictionary value is used directly, a stream
        /// value gives the stream's own dictionary. When m_val is null or of another type, the last
        /// cached m_dict is returned, which may be null.
        /// </summary>
        internal PdfDictionary Dictionary()
        {
            if (m_val != null)
            {
                if (m_val is PdfDictionary)
                {
                    m_dict = (PdfDictionary)m_val;
                }
                else if (m_val is PdfStream)
                {
                    m_dict = GetStream().Dictionary();
                }
            }
            return m_dict;
        }
    }

    /// <summary>
    /// Base for numeric nodes; Value gives every subclass a common float view.
    /// </summary>
    abstract class PdfNumber : PdfNode
    {
        #region Properties

        abstract internal float Value();

        #endregion
    }

    /// <summary>
    /// Real-number node holding a float; parsing and formatting use the invariant culture.
    /// </summary>
    class PdfReal : PdfNumber
    {
        private float m_floatValue;

        override internal bool IsLeaf()
        {
            return true;
        }

        internal PdfReal()
        {
            kind = PdfKind.Float;
        }

        internal PdfReal(float value)
        {
            kind = PdfKind.Float;
            m_floatValue = value;
        }

        internal float FloatValue()
        {
            return m_floatValue;
        }

        /// <summary>
        /// Accepts any float syntax that NumberStyles.Float allows with a dot as separator; on a
        /// parse failure it returns false and the field becomes 0.
        /// </summary>
        override internal bool Read(PdfSource reader)
        {
            return float.TryParse(reader.ReadToken(), NumberStyles.Float, CultureInfo.InvariantCulture, out m_floatValue);
        }

        /// <summary>
        /// Writes the same text as ToString, so FormatFloat decides the output form.
        /// </summary>
        internal override void Write(PdfSource writer)
        {
            writer.WriteText(ToString());
        }

        /// <summary>
        /// Whole values are written without a decimal part, for example 2.0f gives "2"; other
        /// values use the encoded format string and then drop trailing zeros.
        /// </summary>
        internal static string FormatFloat(float value)
        {
            // The cast truncates, so the test holds only when the float has no fractional part.
            if ((int)value == value)
            {
                return value.ToString(CultureInfo.InvariantCulture);
            }

            return value.ToString(EncodedStringTable.DecodeAt2042Len4(), CultureInfo.InvariantCulture).TrimEnd('0');
        }

        public override string ToString()
        {
            return FormatFloat(m_floatValue);
        }

        override internal float Value()
        {
            return FloatValue();
        }
    }
}

namespace PdfParsing
{
    partial class PdfNumberParser
    {
        /// <summary>
        /// Private constructor: the class is used only through its static members.
        /// </summary>
        private PdfNumberParser() { }
    }
}

namespace Pdf.Objects
{
    partial class PdfKeyword : PdfNode
    {
        /// <summary>
        /// Text of the keyword returned unchanged by ToString.
        /// </summary>
        private string m_content;

        internal PdfKeyword(string content)
        {
            kind = PdfKind.Stream;
            m_content = content;
        }

        public override string ToString()
        {
            return m_content.ToString(CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Null object: a keyword with fixed encoded text whose kind is reset to Null after the base
    /// constructor runs.
    /// </summary>
    class PdfNull : PdfKeyword
    {
        override internal bool IsLeaf()
        {
            return true;
        }

        internal PdfNull()
            : base(EncodedStringTable.DecodeAt1198Len8())
        {
            kind = PdfKind.Null;
        }
    }

    /// <summary>
    /// Stream object: a dictionary plus a byte payload that is either kept in memory or read lazily
    /// from the source file at a recorded position.
    /// </summary>
    class PdfStream : PdfContainer
    {
        /// <summary>
        /// Start of the payload in the source file; -1 means the stream was not read from a file.
        /// </summary>
        private long m_pos = -1;

        /// <summary>
        /// The Length value taken from the dictionary at read time; SetLengthEntry updates it in
        /// place when present.
        /// </summary>
        private PdfNode m_entry;
        /// <summary>
        /// Cached payload length; -1 means it has not yet been read from the Length entry.
        /// </summary>
        private int m_length = -1;

        private PdfDictionary m_dict;

        /// <summary>
        /// In-memory payload; when set it takes precedence over the file position.
        /// </summary>
        private byte[] m_data;

        /// <summary>
        /// Cached filter flags; Undefined means Filters has not parsed the dictionary yet.
        /// </summary>
        private ImageFilter2 m_filterKind = ImageFilter2.Undefined;
        private PdfFilterParameters m_predictorParams = null;

        /// <summary>
        /// Cached integer base added to every offset from the object-stream table; -1 until
        /// DataOffset reads it.
        /// </summary>
        private int m_dictOffset = -1;

        /// <summary>
        /// Object number to relative offset map for object streams, built once per stream by
        /// GetOffsetTable.
        /// </summary>
        private Dictionary<int, int> m_offsetTable;
        /// <summary>
        /// Decoded payload kept open between GetObjectFromStream calls; ReplaceData drops it when
        /// the payload changes.
        /// </summary>
        private Stream m_filteredStream;

        internal PdfDictionary Dictionary()
        {
            return m_dict;
        }

        /// <summary>
        /// Wraps an existing dictionary and makes this stream its parent.
        /// </summary>
        internal PdfStream(PdfDocument parent, PdfDictionary dict)
            : base(parent)
        {
            kind = PdfKind.Stream;
            m_dict = dict;
            dict.SetParent(this);
        }

        /// <summary>
        /// Starts with an empty dictionary owned by this stream.
        /// </summary>
        internal PdfStream(PdfDocument parent)
            : base(parent)
        {
            kind = PdfKind.Stream;
            m_dict = new PdfDictionary();
            m_dict.SetParent(this);
        }

        /// <summary>
        /// On first use the length comes from the stored Length entry; later calls return the
        /// cached value.
        /// </summary>
        internal int DataLength()
        {
            if (m_length == -1)
            {
                m_length = LengthEntry().GetValue();
            }

            return m_length;
        }

        /// <summary>
        /// Keeps the cached length and the dictionary Length entry equal.
        /// </summary>
        internal void SetDataLength(int value)
        {
            m_length = value;
            SetLengthEntry(new PdfInteger(m_length));
        }

        /// <summary>
        /// Returns the payload as stored, still encoded: memory data first, otherwise null for
        /// streams without a file position, otherwise the recorded number of bytes read from the
        /// owner's file at m_pos.
        /// </summary>
        private byte[] GetRawData()
        {
            if (m_data != null)
            {
                return m_data;
            }

            if (m_pos == -1)
            {
                return null;
            }

            int length = DataLength();

            PdfSource reader = GetOwner().GetFileReader().Reader();

            // Moves the shared file reader, so callers must not rely on its previous position
            // afterwards.
            reader.SetPosition(m_pos);
            return reader.ReadBytes(length);
        }

        /// <summary>
        /// Replaces the payload and updates the Length entry to match; content must not be null.
        /// </summary>
        internal void SetData(byte[] content)
        {
            m_data = content;
            SetDataLength(content.Length);
        }

        /// <summary>
        /// With compression on, only ASCII85 is rejected; with compression off, an ASCII filter is
        /// added to binary-filtered data before writing. Output is dictionary, stream keyword, raw
        /// bytes and end keyword, separated by single spaces.
        /// </summary>
        internal override void Write(PdfSource writer)
        {
            if (owner.GetConformanceSettings().Compress())
            {
                CheckBinaryFilters();
            }
            else
            {
                ApplyAsciiFilter();
            }
            m_dict.Write(writer);
            writer.WriteSpace();
            writer.WriteText(PdfConstants.StreamStartKeyword);
            writer.WriteSpace();
            writer.WriteBytes(GetRawData());
            writer.WriteSpace();
            writer.WriteText(PdfConstants.StreamEndKeyword);
            SetDirty(false);
        }

        /// <summary>
        /// Succeeds only when the next token is the stream keyword; the payload is then skipped
        /// rather than read, and GetRawData loads it on demand.
        /// </summary>
        internal override bool Read(PdfSource reader)
        {
            if (reader.ReadToken() == PdfConstants.StreamStartKeyword)
            {
                // Records the value the reader reports as the data start; Length must already be a
                // direct integer in the dictionary.
                m_pos = reader.GetLength();
                m_entry = Dictionary().GetStoredValue(PdfConstants.LengthKey);
                m_length = LengthEntry().GetValue();
                // Skips past the payload using Length, leaving the reader ready for the following
                // token.
                reader.SetPosition(m_pos + m_length);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Leaves data already carrying an ASCII filter alone, and also unfiltered data; any other
        /// filter combination gets ASCII85 added and the payload re-encoded.
        /// </summary>
        private void ApplyAsciiFilter()
        {
            if (((Filters() & ImageFilter2.ASCII85) != 0)
                || ((Filters() & ImageFilter2.ASCIIHex) != 0))
            {
                return;
            }

            if (Filters() != ImageFilter2.None)
            {
                AddFilter(ImageFilter2.ASCII85);
                EncodeData(ImageFilter2.ASCII85, JpegOptions.Default());
            }
        }

        /// <summary>
        /// Runs the current raw payload through FilterHelper.DecodeStream for the given kind and
        /// stores the result as the new payload.
        /// </summary>
        private void EncodeData(ImageFilter2 filter, JpegOptions context)
        {
            byte[] data = FilterHelper.DecodeStream(filter, GetRawData(), context);
            ReplaceData(data);
        }

        /// <summary>
        /// Adds a flag to the current set; SetFilters rewrites the Filter entry only if the set
        /// changes.
        /// </summary>
        private void AddFilter(ImageFilter2 filter)
        {
            SetFilters(Filters() | filter);
        }

        /// <summary>
        /// With compression on, an ASCII85 flag raises NotSupportedException before anything is
        /// written.
        /// </summary>
        private void CheckBinaryFilters()
        {
            if ((Filters() & ImageFilter2.ASCII85) != 0)
            {
                throw new System.NotSupportedException();
            }
        }

        /// <summary>
        /// The cast assumes the stored Length value is a PdfInteger; it returns null if no entry
        /// was stored.
        /// </summary>
        private PdfInteger LengthEntry()
        {
            return (PdfInteger)m_entry;
        }

        /// <summary>
        /// Updates the existing Length object in place when one was captured; otherwise adds a new
        /// Length entry to the dictionary.
        /// </summary>
        private void SetLengthEntry(PdfInteger entry)
        {
            if (LengthEntry() != null)
            {
                LengthEntry().SetValue(entry.GetValue());
            }
            else
            {
                Dictionary().AddValue(PdfConstants.LengthKey, entry);
            }
        }

        /// <summary>
        /// Parsed once from the Filter entry, which may be a single name or an array of names; no
        /// entry gives None. A predictor other than 1 in DecodeParms adds the Predictor flag, so
        /// Filters() is not None in that case.
        /// </summary>
        internal ImageFilter2 Filters()
        {
            if (m_filterKind == ImageFilter2.Undefined)
            {
                PdfNode entry = Dictionary().GetStoredValue(PdfConstants.FilterKey);
                if (entry != null)
                {
                    if (entry is PdfName)
                    {
                        m_filterKind = FilterHelper.ParseFilterNames(entry);
                    }
                    else
                    {
                        m_filterKind = FilterHelper.ParseFilterNames(((PdfArray)entry).ToArray());
                    }
                }
                else
                {
                    m_filterKind = ImageFilter2.None;
                }

                if(DecodeParams().predictor != 1)
                    m_filterKind |= ImageFilter2.Predictor;
            }

            return m_filterKind;
        }

        /// <summary>
        /// Only acts on a real change: it replaces the Filter entry with one built from the flags.
        /// Flags with no name mapping, such as Predictor alone, leave no Filter entry.
        /// </summary>
        internal void SetFilters(ImageFilter2 type)
        {
            if (m_filterKind != type)
            {
                m_filterKind = type;

                if (Dictionary().GetStoredValue(PdfConstants.FilterKey) != null)
                {
                    Dictionary().RemoveEntry(PdfConstants.FilterKey);
                }

                PdfNode entry = FilterHelper.CreateFilterObject(m_filterKind);
                if (entry != null)
                {
                    Dictionary().SetEntry(PdfConstants.FilterKey, entry);
                }
            }
        }

        /// <summary>
        /// Read lazily from DecodeParms; a missing entry or one that is not a dictionary gives the
        /// default parameters (predictor 1).
        /// </summary>
        internal PdfFilterParameters DecodeParams()
        {
            if (m_predictorParams == null)
            {
                m_predictorParams = PdfFilterParameters.FromDictionary(Dictionary().ResolveValue(PdfConstants.DecodeParmsDictKey) as PdfDictionary);
            }

            return m_predictorParams;
        }

        /// <summary>
        /// Stores the parameters and rewrites DecodeParms; passing null, or parameters equal to the
        /// defaults, removes the entry.
        /// </summary>
        internal void SetDecodeParams(PdfFilterParameters predictorParams)
        {
            m_predictorParams = predictorParams;

            if (Dictionary().HasKey(PdfConstants.DecodeParmsDictKey))
            {
                Dictionary().RemoveEntry(PdfConstants.DecodeParmsDictKey);
            }

            if (m_predictorParams != null)
            {
                PdfDictionary entry = PdfFilterParameters.ToDictionary(m_predictorParams);
                if (entry != null)
                {
                    Dictionary().SetEntry(PdfConstants.DecodeParmsDictKey, entry);
                }
            }
        }

        /// <summary>
        /// Applies the stages in a fixed order: predictor, RunLength, ZIP, LZW, ASCII85, ASCIIHex.
        /// Returns the input untouched when no flags are set.
        /// </summary>
        private byte[] Encode(byte[] data, JpegOptions context)
        {
            if (Filters() == ImageFilter2.None)
                return data;

            if (DecodeParams().predictor != 1)
            {
                data = PredictorCodec.EncodePredictor(data, DecodeParams());
            }

            // RunLength and the ASCII stages go through FilterHelper.DecodeStream, which accepts
            // only ZIP and LZW.
            if ((Filters() & ImageFilter2.RunLength) != 0)
            {
                data = FilterHelper.DecodeStream(ImageFilter2.RunLength, data, context);
            }

            if ((Filters() & ImageFilter2.ZIP) != 0)
            {
                byte[] compData = FilterHelper.DecodeStream(ImageFilter2.ZIP, data, context);
                // With optimization on, compression that does not shrink the data is dropped: for
                // example 100 bytes deflating to 120 keep the 100 original bytes and ZIP is
                // cleared from the Filter entry.
                if (context.IsOptimized() &&
                    (compData.Length >= data.Length))
                {
                    SetFilters(Filters() & ~(ImageFilter2.ZIP));
                }
                else
                {
                    data = compData;
                }
            }

            if ((Filters() & ImageFilter2.LZW) != 0)
            {
                data = FilterHelper.DecodeStream(ImageFilter2.LZW, data, context);
            }

            if ((Filters() & ImageFilter2.ASCII85) != 0)
            {
                data = FilterHelper.DecodeStream(ImageFilter2.ASCII85, data, context);
            }

            if ((Filters() & ImageFilter2.ASCIIHex) != 0)
            {
                data = FilterHelper.DecodeStream(ImageFilter2.ASCIIHex, data, context);
            }

            return data;
        }

        /// <summary>
        /// Null raw data gives null. Each listed filter flag raises NotSupportedException, so data
        /// passes through unchanged only when none is set; a predictor other than 1 is then passed
        /// to DecodePredictor.
        /// </summary>
        private byte[] Decode(byte[] data)
        {
            if (data == null)
            {
                return null;
            }

            if ((Filters() & ImageFilter2.Crypt) != 0)
            {
                throw new System.NotSupportedException();
            }

            if ((Filters() & ImageFilter2.ASCII85) != 0)
            {
                throw new System.NotSupportedException();
            }

            if ((Filters() & ImageFilter2.ASCIIHex) != 0)
            {
                throw new System.NotSupportedException();
            }

            if ((Filters() & ImageFilter2.ZIP) != 0)
            {
                throw new System.NotSupportedException();
            }

            if ((Filters() & ImageFilter2.LZW) != 0)
            {
                throw new System.NotSupportedException();
            }

            if ((Filters() & ImageFilter2.RunLength) != 0)
            {
                throw new System.NotSupportedException();
            }

            if (DecodeParams().predictor != 1)
            {
                data = PredictorCodec.DecodePredictor(data, DecodeParams());
            }

            return data;
        }

        /// <summary>
        /// Raw payload with the supported decoding applied; reads from the file when the payload is
        /// not in memory.
        /// </summary>
        internal byte[] GetDecodedData()
        {
            return Decode(GetRawData());
        }

        /// <summary>
        /// Wraps the decoded bytes in a new in-memory stream for object-stream parsing.
        /// </summary>
        internal Stream OpenDataStream()
        {
            return new MemoryStream(GetDecodedData());
        }

        /// <summary>
        /// Cached integer read from the dictionary under LengthRefKey, added to every offset from
        /// the table; a missing key is handled by GetInteger.
        /// </summary>
        private int DataOffset()
        {
            if (m_dictOffset == -1)
            {
                m_dictOffset = Dictionary().GetInteger(PdfConstants.LengthRefKey);
            }

            return m_dictOffset;
        }

        /// <summary>
        /// Built on first call by reading integer pairs from the start of the decoded payload until
        /// a token is not an integer. For example tokens "12 0 13 45" give {12: 0, 13: 45}; a
        /// repeated object number makes Dictionary.Add throw.
        /// </summary>
        private Dictionary<int, int> GetOffsetTable(PdfSource reader)
        {
            if (m_offsetTable == null)
            {
                reader.SetPosition(0);
                m_offsetTable = new Dictionary<int, int>();

                int objN, offset;

                while (PdfNumberParser.TryParseInt(reader.ReadToken(), out objN) &&
                       PdfNumberParser.TryParseInt(reader.ReadToken(), out offset))
                {
                    m_offsetTable.Add(objN, offset);
                }
            }

            return m_offsetTable;
        }

        /// <summary>
        /// Locates one compressed object: the decoded payload is opened once and reused, a fresh
        /// parser is wrapped around it, and the object is read at DataOffset plus its table offset,
        /// for example 20 + 45 = 65 for object 13.
        /// </summary>
        internal PdfIndirectObject GetObjectFromStream(int objNum)
        {
            if (m_filteredStream == null)
            {
                m_filteredStream = OpenDataStream();
            }

            PdfSource reader = new PdfObjectParser(GetOwner(), m_filteredStream);

            Dictionary<int, int> offsetTable = GetOffsetTable(reader);

            if (offsetTable.ContainsKey(objNum))
            {
                reader.SetPosition(DataOffset() + offsetTable[objNum]);
                PdfIndirectObject obj = new PdfIndirectObject(owner);
                obj.SetObjectNumber(objNum);

                if (obj.ReadHeaderAndValue(reader))
                    return obj;
            }

            // Raised both when the number is not in the table and when reading the object at its
            // offset fails.
            throw new PdfException(EncodedStringTable.DecodeAt12358Len38());
        }

        /// <summary>
        /// Dropping the open decoded stream makes the next GetObjectFromStream reparse the new
        /// payload.
        /// </summary>
        private void ReplaceData(byte[] newData)
        {
            m_filteredStream = null;
            SetData(newData);
        }

        /// <summary>
        /// Filters are set first because Encode reads them, and Encode may clear ZIP again; the
        /// Length entry and payload are then replaced and listeners notified.
        /// </summary>
        internal void SetFilteredData(byte[] plainData, ImageFilter2 type, JpegOptions context)
        {
            SetFilters(type);
            byte[] compData = Encode(plainData, context);
            SetLengthEntry(new PdfInteger(compData.Length));
            ReplaceData(compData);
            NotifyChanged();
        }
    }
}

namespace Pdf.Document
{
    /// <summary>
    /// Cross-reference index: entries stored in nested dictionaries, plus a revision counter and a
    /// cached sorted key list.
    /// </summary>
    internal class PdfXrefTable
    {
        /// <summary>
        /// Outer key is an entry's generation and inner key its object number, as filled by
        /// AddEntry.
        /// </summary>
        private Dictionary<int, Dictionary<int, XrefEntry>> m_objectIndex = new Dictionary<int, Dictionary<int, XrefEntry>>();
        private const long MaxOffset = int.MaxValue;

        /// <summary>
        /// Counts how many cross-reference sections ReadEntries has read.
        /// </summary>
        private int m_trailOffset;

        /// <summary>
        /// Splits a sorted, non-empty list into [start, count] runs. When the last value equals
        /// length-1 the whole list is taken as one run from 0. Example: [1,2,3,7,8] gives
        /// [[1,3],[7,2]].
        /// </summary>
        internal static int[][] GroupConsecutiveNumbers(int[] array)
        {
            if (array[array.Length - 1] == array.Length - 1)
            {
                return new int[][] { new int[] { 0, array.Length } };
            }

            List<int[]> res = new List<int[]>();
            int pos = array[0];
            int i = 1;
            int s = 1;

            while (i < array.Length)
            {
                // A gap ends the current run; s restarts at 0 because it is incremented straight
                // after for the new element.
                if (array[i] != (pos + s))
                {
                    res.Add(new int[] { pos, s });

                    pos = array[i];
                    s = 0;
                }

                i++;
                s++;
            }

            res.Add(new int[] { pos, s });

            return res.ToArray();
        }

        /// <summary>
        /// Starts a table holding the standard free entry for object 0 with generation 65535.
        /// </summary>
        internal static PdfXrefTable CreateEmpty(PdfDocument docMgr)
        {
            PdfXrefTable index = new PdfXrefTable(docMgr);
            index.AddEntry(new XrefEntry(0, 0, ushort.MaxValue, PdfXrefEntryState.Free));
            return index;
        }

        /// <summary>
        /// Cached sorted key array built by GetObjectNumbers; AddNewEntry sets it back to null.
        /// </summary>
        int[] this_;

        private PdfXrefTable(PdfDocument docMgr)
        {
        }

        internal int Revision()
        {
            return m_trailOffset;
        }

        internal void SetRevision(int value)
        {
            m_trailOffset = value;
        }

        /// <summary>
        /// Creates the inner dictionary on demand. A second entry with the same keys is ignored, so
        /// the first entry added wins.
        /// </summary>
        internal void AddEntry(XrefEntry entry)
        {
            Dictionary<int, XrefEntry> objRev;
            if (m_objectIndex.ContainsKey(entry.get_Generation()))
            {
                objRev = m_objectIndex[entry.get_Generation()];
            }
            else
            {
                objRev = new Dictionary<int, XrefEntry>();
                m_objectIndex.Add(entry.get_Generation(), objRev);
            }

            if (!objRev.ContainsKey(entry.get_ObjectNumber()))
            { 
                objRev.Add(entry.get_ObjectNumber(), entry);
            }
        }

        /// <summary>
        /// Indexes the nested dictionaries directly; a missing key raises KeyNotFoundException.
        /// </summary>
        internal XrefEntry GetEntry(int objNum, int genNum)
        {
            return m_objectIndex[objNum][genNum];
        }

        internal static PdfXrefTable ReadFrom(PdfDocument docMgr, PdfSource streamReader)
        {
            PdfXrefTable index = new PdfXrefTable(docMgr);
            ReadEntries(streamReader, index);
            return index;
        }

        /// <summary>
        /// Reads subsections until the trailer keyword: each has a first object number and a count,
        /// then count entries of offset, generation and a type token. For example "0 3" then three
        /// entries gives objects 0, 1 and 2; a count of 0 reads the next header.
        /// </summary>
        internal static void ReadEntries(PdfSource streamReader, PdfXrefTable index)
        {
            index.SetRevision(index.Revision() + 1);
            int num = -1;
            int rblock = 0;

            while (true)
            {
                string val;
                if (rblock == 0)
                {
                    val = streamReader.ReadToken();
                    if (val == PdfConstants.TrailerKeyword)
                    {
                        // Moves the reader's depth value back by one after the trailer keyword;
                        // ReadXrefChain calls DocumentHandler.ReadTrailer right after this
                        // returns.
                        streamReader.SetDepth(streamReader.GetDepth() - 1);
                        return;
                    }

                    num = PdfNumberParser.ParseInt(val);
                    rblock = PdfNumberParser.ParseInt(streamReader.ReadToken());
                    if (rblock == 0)
                        continue;                   
                }

                // A type token equal to the encoded value marks the entry in use; anything else
                // marks it free.
                XrefEntry entry = new XrefEntry(PdfNumberParser.ParseLong(streamReader.ReadToken()), num++, PdfNumberParser.ParseInt(streamReader.ReadToken()),
                    (streamReader.ReadToken() == EncodedStringTable.DecodeAt18Len2()) ? PdfXrefEntryState.InUse : PdfXrefEntryState.Free);
                index.AddEntry(entry);
                rblock--;
            }
        }

        /// <summary>
        /// Registers a new in-use object with generation 0 and offset -1 until SetOffset records
        /// its position.
        /// </summary>
        internal XrefEntry AddNewEntry(int objNum)
        {
            XrefEntry entry = new XrefEntry(-1, objNum, 0, PdfXrefEntryState.InUse);
            AddEntry(entry);

            this_ = null;

            return entry;
        }

        /// <summary>
        /// Copies the outer keys and sorts them ascending; the result is reused until cleared.
        /// </summary>
        internal int[] GetObjectNumbers()
        {
            if (this_ == null)
            {
                this_ = new int[m_objectIndex.Keys.Count];
                m_objectIndex.Keys.CopyTo(this_, 0);
                Array.Sort(this_);
            }

            return this_;
        }

        /// <summary>
        /// Largest key in the sorted array; an empty table throws.
        /// </summary>
        internal int GetLastObjectNumber()
        {
            int[] obj = GetObjectNumbers();

            return obj[obj.Length - 1];
        }

        /// <summary>
        /// Both keys must already exist, otherwise KeyNotFoundException is raised.
        /// </summary>
        internal void SetOffset(int objNum, int genNum, long filePos)
        {
            m_objectIndex[objNum][genNum].set_Offset(filePos);
        }
    }
}

namespace Pdf.Document
{
    /// <summary>
    /// Holds PDF keywords, dictionary keys and header strings, filled from EncodedStringTable when
    /// the class is first used.
    /// </summary>
    internal class PdfConstants
    {
        private PdfConstants() { }
        /// <summary>
        /// Reading this runs TwainGlobalSettings' reflection lookup of the assembly file version.
        /// </summary>
        internal static string VersionString = TwainGlobalSettings.AssemblyVersion.ToString();
        internal static string HeaderPrefix = EncodedStringTable.ї();
        /// <summary>
        /// Header line: the encoded prefix and separator followed by the assembly file version
        /// string.
        /// </summary>
        internal static string HeaderLine = string.Concat(HeaderPrefix, EncodedStringTable.DecodeAt410Len4(), VersionString);
        internal static string FileHeaderTag = EncodedStringTable.DecodeAt10170Len10();
        internal static string StartXrefKeyword = EncodedStringTable.DecodeAt9890Len18();
        internal static string XrefKeyword = EncodedStringTable.DecodeAt9328Len8();
        internal static string EofKeyword = EncodedStringTable.DecodeAt18814Len10();
        internal static string LineBreak = EncodedStringTable.Δ();
        internal static string TrailerKeyword = EncodedStringTable.DecodeAt11784Len14();
        internal static string ObjKeyword = EncodedStringTable.DecodeAt8304Len8();
        internal static string EndObjKeyword = EncodedStringTable.DecodeAt7492Len4();
        internal static string StreamKeyword = EncodedStringTable.DecodeAt1590Len8();
        internal static string EndStreamKeyword = EncodedStringTable.DecodeAt7918Len14();
        internal static string RootKey = EncodedStringTable.DecodeAt10470Len24();
        internal static string PagesKey = EncodedStringTable.DecodeAt4662Len30();
        internal static string PageKey = EncodedStringTable.DecodeAt832Len2();
        internal static string ResourcesKey = EncodedStringTable.DecodeAt5342Len50();
        internal static string MediaBoxKey = EncodedStringTable.DecodeAt4366Len24();
        internal static string FontKey = EncodedStringTable.DecodeAt246Len8();
        internal static string XObjectKey = EncodedStringTable.DecodeAt16322Len34();
        internal static string ImageKey = EncodedStringTable.DecodeAt2556Len2();
        internal static string ProcSetKey = EncodedStringTable.DecodeAt9160Len10();
        internal static string ContentsKey = EncodedStringTable.DecodeAt1474Len2();
        internal static string TypeKey = EncodedStringTable.LoadText415();
        internal static string StreamStartKeyword = EncodedStringTable.LoadText024();
        internal static string LengthKey = EncodedStringTable.DecodeAt1598Len12();
        internal static string StreamEndKeyword = EncodedStringTable.DecodeAt10378Len18();
        internal static string FilterKey = EncodedStringTable.DecodeAt572Len12();
        internal static string LengthRefKey = EncodedStringTable.DecodeAt166Len10();
        internal static string ParmsKey = EncodedStringTable.DecodeAt22520Len14();
        internal static string ColorsKey = EncodedStringTable.DecodeAt14914Len28();
        internal static string ColumnsKey = EncodedStringTable.DecodeAt584Len16();
        internal static string BitsPerComponentKey = EncodedStringTable.DecodeAt19142Len26();
        internal static string PredictorKey = EncodedStringTable.DecodeAt20396Len12();
        internal static string MetadataKey = EncodedStringTable.DecodeAt13378Len8();
        internal static string ToUnicodeKey = EncodedStringTable.DecodeAt14496Len16();
        internal static string AuxiliaryKey = EncodedStringTable.DecodeAt5514Len16();
        internal static string SizeKey = EncodedStringTable.DecodeAt1908Len16();
        internal static string PrevKey = EncodedStringTable.DecodeAt18974Len18();
        internal static string XRefStmKey = EncodedStringTable.DecodeAt18524Len14();
        internal static string EncryptKey = EncodedStringTable.DecodeAt354Len6();
        internal static string IdKey = EncodedStringTable.DecodeAt17982Len12();
        internal static string OutputIntentsKey = EncodedStringTable.DecodeAt17566Len12();
        internal static string ColorSpaceKey = EncodedStringTable.DecodeAt17424Len14();
        internal static string NameKey = EncodedStringTable.DecodeAt16760Len32();
        internal static string DecodeParmsDictKey = EncodedStringTable.DecodeAt17094Len22();
        internal static string BlackIs1Key = EncodedStringTable.DecodeAt15308Len16();
        internal static string KKey = EncodedStringTable.DecodeAt2694Len2();
        internal static string PredictorParamKey = EncodedStringTable.DecodeAt14614Len18();
        internal static string ColorsParamKey = EncodedStringTable.DecodeAt14372Len14();
        internal static string RowsKey = EncodedStringTable.DecodeAt13652Len8();
        internal static string ColumnsParamKey = EncodedStringTable.DecodeAt11196Len12();
        internal static string BitsPerComponentParamKey = EncodedStringTable.DecodeAt16760Len32();
        internal static string OutputCondKey = EncodedStringTable.DecodeAt13064Len20();
        internal static string RegistryKey = EncodedStringTable.DecodeAt12338Len20();
        internal static string OrderingKey = EncodedStringTable.DecodeAt11798Len18();
        internal static string SupplementKey = EncodedStringTable.DecodeAt2676Len20();
        internal static string CidSystemInfoKey = EncodedStringTable.DecodeAt2928Len16();
        internal static string DescriptorKey = EncodedStringTable.DecodeAt10396Len14();
        internal static string ImageMaskKey = EncodedStringTable.DecodeAt13378Len10();
        internal static string DecodeKey = EncodedStringTable.DecodeAt3610Len10();
        internal static string WidthKey = EncodedStringTable.DecodeAt9336Len8();
        internal static string HeightKey = EncodedStringTable.DecodeAt4654Len8();
        internal static string FontKey2 = EncodedStringTable.DecodeAt246Len8();
        internal static string CharProcsKey = EncodedStringTable.DecodeAt7194Len10();
        internal static string ProducerKey = EncodedStringTable.Р();
        /// <summary>
        /// Same string object as HeaderLine.
        /// </summary>
        internal static string VersionHeader = HeaderLine;
    }
}

namespace Pdf.Encoding
{
    /// <summary>
    /// Decoding parameters for a stream's filters, initialised to the values used when a
    /// DecodeParms entry is absent.
    /// </summary>
    class PdfFilterParameters
    {
        internal PdfFilterParameters() { }

        internal bool blackIs1 = false;
        internal int kFactor = 0;
        internal int predictor = 1;
        internal int colors = 1;
        internal int rows = 0;
        internal int columns = 1;
        internal int bitsPerComponent = 8;

        /// <summary>
        /// Starts from the defaults and overrides each key present in the dictionary; a null
        /// dictionary gives pure defaults. A value of the wrong type raises InvalidCastException at
        /// the cast.
        /// </summary>
        internal static PdfFilterParameters FromDictionary(PdfDictionary entry)
        {
            PdfFilterParameters retVal = new PdfFilterParameters();
            if (entry != null)
            {
                PdfNode param = entry.ResolveValue(PdfConstants.BlackIs1Key);
                if (param != null)
                {
                    retVal.blackIs1 = ((PdfBoolean)param).GetValue();
                }

                param = entry.ResolveValue(PdfConstants.KKey);
                if (param != null)
                {
                    retVal.kFactor = ((PdfInteger)param).GetValue();
                }

                param = entry.ResolveValue(PdfConstants.PredictorParamKey);
                if (param != null)
                {
                    retVal.predictor = ((PdfInteger)param).GetValue();
                }

                param = entry.ResolveValue(PdfConstants.ColorsParamKey);
                if (param != null)
                {
                    retVal.colors = ((PdfInteger)param).GetValue();
                }

                param = entry.ResolveValue(PdfConstants.RowsKey);
                if (param != null)
                {
                    retVal.rows = ((PdfInteger)param).GetValue();
                }

                param = entry.ResolveValue(PdfConstants.ColumnsParamKey);
                if (param != null)
                {
                    retVal.columns = ((PdfInteger)param).GetValue();
                }

                param = entry.ResolveValue(PdfConstants.BitsPerComponentParamKey);
                if (param != null)
                {
                    retVal.bitsPerComponent = ((PdfInteger)param).GetValue();
                }
            }
            return retVal;
        }

        /// <summary>
        /// Writes only the fields that differ from a fresh instance, so predictor 12 with columns 3
        /// yields two entries; when nothing differs it returns null, which callers treat as no
        /// DecodeParms entry.
        /// </summary>
        internal static PdfDictionary ToDictionary(PdfFilterParameters predictorParams)
        {
            PdfDictionary entry = new PdfDictionary();

            PdfFilterParameters reference = new PdfFilterParameters();

            if (predictorParams.blackIs1 != reference.blackIs1)
            {
                entry.SetEntry(PdfConstants.BlackIs1Key, new PdfBoolean(predictorParams.blackIs1));
            }

            if (predictorParams.colors != reference.colors)
            {
                entry.SetEntry(PdfConstants.ColorsParamKey, new PdfInteger(predictorParams.colors));
            }

            if (predictorParams.rows != reference.rows)
            {
                entry.SetEntry(PdfConstants.RowsKey, new PdfInteger(predictorParams.rows));
            }

            if (predictorParams.kFactor != reference.kFactor)
            {
                entry.SetEntry(PdfConstants.KKey, new PdfInteger(predictorParams.kFactor));
            }

            if (predictorParams.predictor != reference.predictor)
            {
                entry.SetEntry(PdfConstants.PredictorParamKey, new PdfInteger(predictorParams.predictor));
            }

            if (predictorParams.columns != reference.columns)
            {
                entry.SetEntry(PdfConstants.ColumnsParamKey, new PdfInteger(predictorParams.columns));
            }

            if (predictorParams.bitsPerComponent != reference.bitsPerComponent)
            {
                entry.SetEntry(PdfConstants.BitsPerComponentParamKey, new PdfInteger(predictorParams.bitsPerComponent));
            }


            if (entry.GetEntryCount() > 0)
            {
                return entry;
            }

            return null;
        }

        /// <summary>
        /// Predictor 12 parameters; the colors field receives the row length that BitmapHelpers
        /// computes from the colors and bits per component given.
        /// </summary>
        internal static PdfFilterParameters CreatePredictor(int colors, int bpc)
        {
            PdfFilterParameters predictorParams = new PdfFilterParameters();
            predictorParams.predictor = 12;
            predictorParams.colors = BitmapHelpers.GetRowLength(colors, bpc);
            return predictorParams;
        }
    }
}

namespace Pdf.Parsing
{
    /// <summary>
    /// Reads the low-level structure of a PDF file through one shared PdfSource: header, startxref
    /// position, cross-reference chain and individual objects.
    /// </summary>
    class PdfFileReader
    {
        private PdfDocument docMgr;

        protected PdfSource reader;

        internal PdfSource Reader()
        {
            return reader;
        }

        /// <summary>
        /// Set by ReadHeader when a byte of value 128 or more appears in the 8 bytes after the
        /// header.
        /// </summary>
        private bool emptyFirstLine;

        internal bool IsBinary()
        {
            return emptyFirstLine;
        }

        /// <summary>
        /// Set once ReadXrefChain follows an XRefStm offset from a trailer.
        /// </summary>
        private bool xrefStream;

        internal bool HasXrefStream()
        {
            return xrefStream;
        }

        /// <summary>
        /// Minor version from the header; -1 until ReadHeader succeeds.
        /// </summary>
        private int headerVersion = -1;

        /// <summary>
        /// Reads the header on first use; if the header is invalid the value stays -1 and every
        /// later call reads it again.
        /// </summary>
        internal int Version()
        {
            if (headerVersion == -1)
            {
                ReadHeader();
            }

            return headerVersion;
        }

        private bool binaryManager;

        internal bool IsRepaired()
        {
            return binaryManager;
        }

        internal PdfFileReader(PdfDocument adoc, PdfSource streamReader)
        {
            this.reader = streamReader;
            this.docMgr = adoc;
        }

        /// <summary>
        /// In-use entries are read from their file offset, and null is returned if parsing fails.
        /// Compressed entries load a containing object by Offset32 and ObjectNumber, cast its value
        /// to a stream, and extract the object numbered by the entry's Generation. Other states
        /// give null.
        /// </summary>
        internal PdfIndirectObject ReadEntry(XrefEntry entry)
        {
            switch (entry.get_Type())
            {
                case PdfXrefEntryState.InUse:
                    Reader().SetPosition(entry.get_Offset());
                    PdfIndirectObject value = new PdfIndirectObject(docMgr);
                    if (value.Read(reader))
                    {
                        return value;
                    }
                    break;
                case PdfXrefEntryState.Compressed:
                    PdfStream streamObj = (PdfStream)docMgr.GetObject(entry.get_Offset32(), entry.get_ObjectNumber()).GetObjectValue();
                    return streamObj.GetObjectFromStream(entry.get_Generation());
            }

            return null;
        }

        /// <summary>
        /// Checks the first 8 bytes: the first five must match the header tag and the rest is
        /// passed to GetMinorVersion. The next 8 bytes are then scanned for high bytes to set the
        /// binary flag. Returns true only for a non-negative version.
        /// </summary>
        internal bool ReadHeader()
        {
            Reader().SetPosition(0);

            byte[] data = Reader().ReadBytes(8);
            if (data == null)
            {
                return false;
            }

            string str = System.Text.Encoding.ASCII.GetString(data);
            if (str.Substring(0, 5) != PdfConstants.FileHeaderTag)
            {
                return false;
            }

            headerVersion = PdfVersions.GetMinorVersion(str.Substring(5));

            data = Reader().ReadBytes(8);
            for (int i = 0; i < data.Length && !emptyFirstLine; i++)
            {
                emptyFirstLine = data[i] >= 128;
            }

            return (headerVersion >= 0);
        }

        /// <summary>
        /// Steps back orig bytes from the value GetOffset reports, then scans tokens forward for
        /// the startxref keyword; returns the number after it, or -1 if the keyword is absent or
        /// the next token is not a long.
        /// </summary>
        private long FindStartXref(int orig)
        {
            Reader().SetPosition(Reader().GetOffset() - orig);
            string word;
            while ((word = Reader().ReadToken()) != null)
            {
                if (word == PdfConstants.StartXrefKeyword)
                {
                    word = Reader().ReadToken();
                    long xrBeginPos;

                    if (!long.TryParse(word, out xrBeginPos))
                        break;

                    return xrBeginPos;
                }
            }

            return -1;
        }

        /// <summary>
        /// First searches a window sized for the keyword, a 10-digit offset, two line breaks and
        /// the EOF marker; if nothing is found there it retries with 512 bytes.
        /// </summary>
        internal long FindStartXref()
        {
            long xref = FindStartXref(PdfConstants.StartXrefKeyword.Length + PdfConstants.LineBreak.Length + 10 + PdfConstants.LineBreak.Length + PdfConstants.EofKeyword.Length);
            if (xref == -1)
                xref = FindStartXref(512);

            return xref;
        }

        internal void ReadXrefChain(PdfDocument docMgr, long val, ref PdfXrefTable prevIndex, out DocumentHandler trailer)
        {
            ReadXrefChain(docMgr, val, ref prevIndex, out trailer, new List<long>());
        }

        /// <summary>
        /// Reads the section at val into prevIndex, creating the table on the first call, then
        /// follows Prev and XRefStm offsets recursively. Only the first section's trailer is
        /// returned; nested trailers are discarded.
        /// </summary>
        private void ReadXrefChain(PdfDocument docMgr, long val, ref PdfXrefTable prevIndex, out DocumentHandler trailer, List<long> visited)
        {
            trailer = null;

            // Offsets already visited are skipped, so a cyclic Prev chain cannot recurse forever.
            if (visited.Contains(val))
                return;
            visited.Add(val);

            reader.SetPosition(val);

            // Each offset followed must start with the xref keyword; anything else raises
            // NotSupportedException.
            if (reader.ReadToken() != PdfConstants.XrefKeyword)
            {
                throw new NotSupportedException();
            }

            if (prevIndex == null)
            {
                prevIndex = PdfXrefTable.ReadFrom(this.docMgr, reader);
            }
            else
            {
                // Later sections merge into the same table; because AddEntry keeps the first entry
                // per key, entries from the section read first win over older ones reached through
                // Prev.
                PdfXrefTable.ReadEntries(reader, prevIndex);
            }

            trailer = DocumentHandler.ReadTrailer(docMgr, reader);

            if (trailer == null)
                return;

            if (trailer.GetPreviousXrefOffset() > 0)
            {
                DocumentHandler dump;
                ReadXrefChain(docMgr, trailer.GetPreviousXrefOffset(), ref prevIndex, out dump, visited);
            }

            if (trailer.GetXrefStreamOffset() > 0)
            {
                DocumentHandler streamTrailer;
                ReadXrefChain(docMgr, trailer.GetXrefStreamOffset(), ref prevIndex, out streamTrailer, visited);

                xrefStream = true;
            }
        }
    }
}

namespace Pdf.Document
{
    /// <summary>
    /// Options that control how a document is written: version, conformance level, compression and
    /// two further flags.
    /// </summary>
    internal class PdfConformanceSettings
    {
        #region Static methods

        private static PdfConformanceSettings s_defSav;

        /// <summary>
        /// Created on first call with version 4, compression on and PDF/A-1b conformance, then
        /// shared by every later caller.
        /// </summary>
        internal static PdfConformanceSettings Default()
        {
            if (s_defSav == null)
            {
                s_defSav = new PdfConformanceSettings(4, false, true, false);
                s_defSav.conformance = ConformanceLevel.PDF_A_1b;
            }

            return s_defSav;
        }

        #endregion

        #region Fields

        private int version = 4;
        private ConformanceLevel conformance;
        private bool linearizing;
        private bool compression = true;
        private bool incremental;

        #endregion

        #region Constructors

        /// <summary>
        /// Keeps the field defaults: version 4, compression on, conformance at its enum default.
        /// </summary>
        internal PdfConformanceSettings()
        {
        }

        internal PdfConformanceSettings(int version, bool linearizing, bool compression, bool incremental)
        {
            this.version = version;
            this.linearizing = linearizing;
            this.compression = compression;
            this.incremental = incremental;
        }

        #endregion

        #region Methids

        internal ConformanceLevel Conformance()
        {
            return conformance;
        }

        internal string VersionName()
        {
            return PdfVersions.GetVersionText(version);
        }

        /// <summary>
        /// Reports the value passed as linearizing to the constructor.
        /// </summary>
        internal bool EmbedFonts()
        {
            return linearizing;
        }

        internal bool Compress()
        {
            return compression;
        }

        /// <summary>
        /// Reports the value passed as incremental to the constructor.
        /// </summary>
        internal bool UseEncryption()
        {
            return incremental;
        }

        #endregion
    }
}

namespace Pdf.Encoding
{
    /// <summary>
    /// Encoding options passed to the filter encoders; the optimized flag also lets PdfStream drop
    /// ZIP when it does not shrink data.
    /// </summary>
    internal class JpegOptions
    {
        public JpegOptions() { }

        private int quality = 95;
        internal int Quality()
        {
            return quality;
        }

        /// <summary>
        /// Clamps to 0..100, so 150 is stored as 100 and -5 as 0.
        /// </summary>
        internal void SetQuality(int value)
        {
            if (value < 0)
                value = 0;

            if (value > 100)
                value = 100;

            quality = value;
        }

        private int interleaveLevel = 6;
        internal int InterleaveLevel()
        {
            return interleaveLevel;
        }

        private bool isOptimized = true;
        internal bool IsOptimized()
        {
            return isOptimized;
        }

        /// <summary>
        /// Shared instance returned by Default; changing it affects every caller that uses Default.
        /// </summary>
        private static JpegOptions defaultOptions = new JpegOptions();
        internal static JpegOptions Default()
        {
            return defaultOptions;
        }
    }
}

namespace Pdf.Encoding
{
    internal class FilterHelper
    {
        private FilterHelper() { }

        /// <summary>
        /// ORs a flag for each of four recognised encoded names onto Undefined; unrecognised names
        /// add nothing. Every element must be a PdfName or the cast throws.
        /// </summary>
        internal static ImageFilter2 ParseFilterNames(params PdfNode[] filterRefs)
        {
            ImageFilter2 res = ImageFilter2.Undefined;
            PdfName n;
            foreach (PdfNode filterRef in filterRefs)
            {
                n = (PdfName)filterRef;
                string name = n.GetName();
                if (name == EncodedStringTable.DecodeAt8276Len28())
                {
                    res |= ImageFilter2.CCITTFax;
                }
                else if (name == EncodedStringTable.DecodeAt17448Len18())
                {
                    res |= ImageFilter2.JPEG;
                }
                else if (name == EncodedStringTable.DecodeAt22814Len22())
                {
                    res |= ImageFilter2.ZIP;
                }
                else if (name == EncodedStringTable.DecodeAt16304Len18())
                {
                    res |= ImageFilter2.LZW;
                }
            }

            return res;
        }

        /// <summary>
        /// Builds the Filter value in the order ZIP, LZW, CCITTFax, JPEG: one name for a single
        /// filter, an array for several, null for None or for flags without a name such as
        /// Predictor or the ASCII filters.
        /// </summary>
        internal static PdfNode CreateFilterObject(ImageFilter2 kind)
        {
            if (kind == ImageFilter2.None)
            {
                return null;
            }

            List<string> pars = new List<string>();

            if ((kind & ImageFilter2.ZIP) != 0)
            {
                pars.Add(EncodedStringTable.DecodeAt22814Len22());
            }

            if ((kind & ImageFilter2.LZW) != 0)
            {
                pars.Add(EncodedStringTable.DecodeAt16304Len18());
            }

            if ((kind & ImageFilter2.CCITTFax) != 0)
            {
                pars.Add(EncodedStringTable.DecodeAt8276Len28());
            }

            if ((kind & ImageFilter2.JPEG) != 0)
            {
                pars.Add(EncodedStringTable.DecodeAt17448Len18());
            }

            if (pars.Count == 0)
            {
                return null;
            }
            else if (pars.Count == 1)
            {
                return new PdfName(pars[0]);
            }
            else
            {
                PdfArray array = new PdfArray();
                for (int i = 0; i < pars.Count; i++)
                {
                    array.Add(new PdfName(pars[i]));
                }

                return array;
            }
        }

        /// <summary>
        /// Dispatches to the encoder for one filter: ZIP goes to FlateDecoder.Encode with the
        /// options, LZW to LzwDecoder.Encode. Any other kind, including a combination of flags,
        /// raises NotSupportedException carrying the kind's name.
        /// </summary>
        internal static byte[] DecodeStream(ImageFilter2 kind, byte[] data, JpegOptions context)
        {
            switch (kind)
            {
                case ImageFilter2.ZIP:
                    return FlateDecoder.Encode(data, context);

                case ImageFilter2.LZW:
                    return LzwDecoder.Encode(data);

                default:
                    throw new System.NotSupportedException(kind.ToString());
            }
        }
    }
}

namespace Pdf.Encoding
{
    /// <summary>
    /// Predictor transforms applied before compression; only the PNG Up form (predictor 12) is
    /// implemented for encoding.
    /// </summary>
    internal class PredictorCodec
    {
        private PredictorCodec() { }

        private const int PNG_PRED_PER_ROW = 2;

        /// <summary>
        /// Undoing a predictor always raises NotSupportedException.
        /// </summary>
        internal static byte[] DecodePredictor(byte[] data, PdfFilterParameters predictorParams)
        {            
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Predictor 1 returns the data as is. For 12, colors is the row length: each row gets a
        /// leading tag byte 2 and bytes are replaced by their difference from the byte above.
        /// Example: colors 3, data [a0,a1,a2,b0,b1,b2] gives [2,a0,a1,a2,2,b0-a0,b1-a1,b2-a2]. Data
        /// must be non-empty and a multiple of colors long, or an index runs past an array end.
        /// </summary>
        internal static byte[] EncodePredictor(byte[] data, PdfFilterParameters initializationParams)
        {
            switch (initializationParams.predictor)
            {
                case 1:
                    return data;
                case 10:
                case 11:
                    throw new System.NotSupportedException();
                case 12:
                    int pixWidth = initializationParams.colors + 1;

                    // One extra tag byte per row: 6 bytes with 3-byte rows give 6 + 2 = 8.
                    byte[] realData = new byte[data.Length + (data.Length / (pixWidth - 1))];
                    // The first row has no row above, so its bytes are copied unchanged after the
                    // tag.
                    realData[0] = 2;
                    for (int i = 1; i < pixWidth; i++)
                        realData[i] = data[i - 1];

                    int pos = pixWidth - 1;
                    int imagePos = 0;
                    while (pos < data.Length)
                    {
                        imagePos += pixWidth;
                        realData[imagePos] = PNG_PRED_PER_ROW;
                        for (int i = 1; i < pixWidth; i++)
                            realData[imagePos + i] = (byte)(data[pos + i - 1] - data[pos + i - pixWidth]);

                        pos += pixWidth - 1;
                    }

                    return realData;
                case 13:
                case 14:
                case 15:
                    throw new System.NotSupportedException();
                default:
                    throw new System.NotSupportedException();
            }
        }
    }
}


namespace Pdf.Parsing
{
    /// <summary>
    /// Parser that turns tokens from a stream into PDF nodes for the given document by trial
    /// reading.
    /// </summary>
    class PdfObjectParser : PdfTokenizer
    {
        PdfDocument docMgr;

        internal PdfObjectParser(PdfDocument docMgr, Stream stream) : base(stream)
        {
            this.docMgr = docMgr;
        }

        /// <summary>
        /// Fallback candidates tried in index order: integer, real, null, boolean, string; any
        /// other index ends the search with null.
        /// </summary>
        private static PdfNode GetObjectForNumber(int num)
        {
            switch (num)
            {
                case 0:
                    return new PdfInteger();
                case 1:
                    return new PdfReal();
                case 2:
                    return new PdfNull();
                case 3:
                    return new PdfBoolean();
                case 4:
                    return new PdfString();
            }
            return null;
        }

        /// <summary>
        /// First guess from the token's first character. A digit starts a reference attempt, so "12
        /// 0 R" reads as a reference, while a lone "12" fails as a reference and falls through to
        /// integer.
        /// </summary>
        private PdfNode GetObjectForToken(char token)
        {
            switch (token)
            {
                case '<':
                    return new PdfDictionary(docMgr);
                case '[':
                    return new PdfArray(docMgr);
                case '(':
                    return new PdfString();
                case 't':
                case 'f':
                    return new PdfBoolean();
                case '/':
                    return new PdfName();
                case '0':
                case '1':
                case '2':
                case '3':
                case '4':
                case '5':
                case '6':
                case '7':
                case '8':
                case '9':
                    return new PdfReference(docMgr);
            }

            return null;
        }

        /// <summary>
        /// Tries the guessed type, then each fallback, restoring the value saved from GetDepth
        /// before every retry so each candidate starts from the same state. Returns null at end of
        /// input or when no candidate reads successfully; tokens such as "-3" have no guess and go
        /// straight to the fallbacks.
        /// </summary>
        override internal PdfNode ReadObject()
        {
            string token = ReadKeyword();

            if (token == null)
            {
                return null;
            }

            int i = 0;
            int pos = GetDepth();

            PdfNode val = GetObjectForToken(token[0]);
            if (val != null)
            {
                if (val.Read(this))
                {
                    return val;
                }

                SetDepth(pos);
            }

            while (true)
            {
                val = GetObjectForNumber(i);
                if (val == null)
                {
                    break;
                }

                if (val.Read(this))
                {
                    return val;
                }

                SetDepth(pos);

                i++;
            }

            return null;
        }
    }
}

namespace Pdf.Document
{
    /// <summary>
    /// Exception raised for PDF structure errors, such as an object missing from an object stream.
    /// </summary>
    class PdfException : System.Exception
    {
        internal PdfException(string message)
            : base(message)
        {
        }
    }
}
