/*
 * Splits a font program buffer into header, binary and trailer ranges, then rebuilds it with fewer
 * char strings. LocateSegments finds the ranges either from 6-byte segment headers or by searching
 * for a marker and trailing text. ParseStructure must run first. It parses the encoding from the
 * header, decrypts the binary range of the source buffer, reads a data segment and then a
 * FontProgramParser, and keeps the char strings and the char string index. Both rewrite methods
 * then copy the header with a new encoding block, the binary bytes around the index, and the
 * selected char strings. Last, they copy the trailer and encrypt the binary range of the output.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.IO;

namespace App.Text
{
    /// <summary>
    /// Reads the segments of a font program and writes its subset copies.
    /// </summary>
    internal class Jbig2StreamWriter : TextOperatorBase
    {
        #region Fields

        /// <summary>
        /// Offsets and lengths of the three ranges in the source buffer. The lengths begin as the
        /// constructor's values; LocateSegments checks them and replaces them in most paths, and
        /// the offsets are set there.
        /// </summary>
        int _headerOffset;
        int _headerLength;
        int _binaryOffset;
        int _binaryLength;
        int _trailerOffset;
        int _trailerLength;
        /// <summary>
        /// Parsed from the header. Its MarkerIndex and Limit give the part of the header that the
        /// rewrites replace, and it also supplies Scale and Transform.
        /// </summary>
        EncodingParser _encoding;
        FontProgramParser _parser;
        /// <summary>
        /// Its start and end positions bound the part of the binary range that both rewrites
        /// regenerate.
        /// </summary>
        CharStringIndex _charStringIndex;
        /// <summary>
        /// Set to an empty array rather than null when the program has no char strings entry.
        /// </summary>
        byte[][] _charStringData;
        /// <summary>
        /// Identity matrix until ParseStructure takes the encoding's transform.
        /// </summary>
        Matrix _transform = new Matrix();

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Jbig2StreamWriter"/> class.
        /// </summary>
        /// <param name="source">The source data.</param>
        /// <param name="headerLength">The length of the header segment.</param>
        /// <param name="binaryLength">The length of the binary segment.</param>
        /// <param name="trailerLength">The length of the trailer segment.</param>
        internal Jbig2StreamWriter(ContentStreamSource source, int headerLength, int binaryLength, int trailerLength)
            : base(source)
        {
            _headerLength = headerLength;
            _binaryLength = binaryLength;
            _trailerLength = trailerLength;
        }

        #endregion



        #region Methods

        #region Internal

        /// <summary>
        /// Gets the transform.
        /// </summary>
        internal Matrix GetTransform()
        {
            // Returns the stored Matrix object, so any change the caller makes also changes this
            // writer's transform.
            return _transform;
        }

        /// <summary>
        /// Gets the font program parser.
        /// </summary>
        internal FontProgramParser GetParser()
        {
            return _parser;
        }

        /// <summary>
        /// Gets the char string index.
        /// </summary>
        internal CharStringIndex GetCharStringIndex()
        {
            return _charStringIndex;
        }

        /// <summary>
        /// Gets the char string data.
        /// </summary>
        internal byte[][] GetCharStringData()
        {
            return _charStringData;
        }

        /// <summary>
        /// Parses the structure of the font program.
        /// </summary>
        internal override void ParseStructure()
        {
            // Must come first, because every offset and length used below is set by it.
            LocateSegments();
            GetSource().SetPosition((uint)_headerOffset);
            _encoding = new EncodingParser();
            _encoding.Load(GetSource(), _headerLength);
            // Gives the base class the code-to-name map read from the header encoding.
            SetEncoding(_encoding.CodeToName);
            _transform = _encoding.Transform;
            // Decrypts the binary range of the source buffer. The rewrite methods later copy plain
            // bytes from this same buffer and encrypt their own output range again.
            CipherHelper.Decrypt(GetSource().GetBuffer(), _binaryOffset, _binaryOffset + _binaryLength);
            // Moves four bytes past the start of the binary range and then past the rest of that
            // line, where the data segment begins.
            GetSource().SetPosition((uint)(_binaryOffset + 4));
            GetSource().SkipToNextLine();
            // Bytes left before the end of the binary range; computed in long and then cast, so a
            // position past the end would wrap to a large uint.
            uint remaining = (uint)(_binaryOffset + _binaryLength - (long)GetSource().GetPosition());
            DataSegment segment = new DataSegment(GetSource(), remaining);
            segment.Read();
            // Recomputed because DataSegment.Read moved the source, and the parser must end at the
            // same binary end.
            remaining = (uint)(_binaryOffset + _binaryLength - (long)GetSource().GetPosition());
            _parser = new FontProgramParser(GetSource(), remaining, _encoding.Scale);
            _parser.Read();
            // Char string bodies come from the parser's char strings entry, or form an empty array
            // when there is none.
            if (_parser.CharStrings != null)
                _charStringData = _parser.CharStrings.GetItems();
            else
                _charStringData = new byte[0][];

            // An index found during the parse is used as is. Otherwise it is loaded from the
            // current position up to the end of the binary range.
            if (_parser.EntryTable != null)
            {
                _charStringIndex = _parser.EntryTable;
            }
            else
            {
                _charStringIndex = new CharStringIndex();
                _charStringIndex.Load(GetSource(), (uint)(_binaryOffset + _binaryLength));
            }
            // Reads the trailer from the current position; the result is not kept.
            ReservedTable reserved = new ReservedTable();
            reserved.Load(GetSource(), _trailerLength);
        }

        /// <summary>
        /// Writes the font program that contains only the used char strings.
        /// </summary>
        /// <param name="codes">The character codes.</param>
        /// <param name="codeToName">The glyph names by character code.</param>
        /// <param name="skipEncoding">A value indicating whether the encoding entries are not written.</param>
        /// <param name="usedNames">The names of the used glyphs.</param>
        /// <param name="headerLength">The length of the written header segment.</param>
        /// <param name="binaryLength">The length of the written binary segment.</param>
        /// <param name="trailerLength">The length of the written trailer segment.</param>
        /// <returns>The font program data.</returns>
        internal byte[] RewriteStream(
            ulong[] codes,
            Dictionary<uint, string> codeToName,
            bool skipEncoding,
            Dictionary<string, bool> usedNames,
            out int headerLength,
            out int binaryLength,
            out int trailerLength)
        {
            byte[] result;
            using (MemoryStream stream = new MemoryStream())
            {
                GlyphWriter writer = new GlyphWriter(stream);
                byte[] data = GetSource().GetBuffer();
                // A negative MarkerIndex means the header has no place for an encoding block, and
                // the method throws NotSupportedException.
                int markerIndex = _encoding.MarkerIndex;
                if (markerIndex >= 0)
                {
                    // The header is copied unchanged only when the encoding is to be kept and it
                    // is the standard one.
                    if (!skipEncoding && _encoding.UsesStandardEncoding)
                    {
                        writer.Write(data, _headerOffset, _headerLength);
                    }
                    else
                    {
                        // The header is copied up to the marker, a new encoding block is written,
                        // and copying resumes at the encoding's Limit. For example, header offset
                        // 6, marker 200, limit 900 and header length 1000 copy bytes 6 to 199, the
                        // block, then 106 bytes from 900.
                        writer.Write(data, _headerOffset, markerIndex - _headerOffset);
                        writer.Append(StringTable.EncodingHeader());
                        if (!skipEncoding)
                        {
                            for (int i = 0; i < codes.Length; i++)
                            {
                                // Each code is cut to its low byte before the lookup; a code
                                // missing from codeToName throws KeyNotFoundException.
                                byte code = (byte)codes[i];
                                string name = codeToName[(uint)code];
                                writer.Append(string.Format(StringTable.EncodingEntryFormat(), code, name));
                            }
                        }
                        writer.Append(StringTable.EncodingFooter());
                        int limit = _encoding.Limit;
                        writer.Write(data, limit, _headerOffset + _headerLength - limit);
                    }
                }
                else
                {
                    throw new NotSupportedException();
                }
                // The header is the first thing written, so the stream length so far is the new
                // header length.
                headerLength = (int)writer.GetLength();

                // Keeps index order and drops char strings whose names are not in usedNames.
                // Throws if none are left, so the output always has at least one.
                CharString[] charStrings = _charStringIndex.GetCharStrings();
                List<CharString> usedCharStrings = new List<CharString>();
                for (int i = 0; i < charStrings.Length; i++)
                {
                    CharString charString = charStrings[i];
                    if (charString != null)
                    {
                        string name = charString.Name;
                        if (usedNames.ContainsKey(name))
                            usedCharStrings.Add(charString);
                    }
                }
                if (usedCharStrings.Count == 0)
                    throw new NotSupportedException();

                // Binary bytes before the index start are copied unchanged; the index itself is
                // replaced by the entries below.
                writer.Write(data, _binaryOffset, (int)((long)_charStringIndex.GetStartPosition() - _binaryOffset));
                writer.Append(string.Format(StringTable.CharStringsHeaderFormat(), usedCharStrings.Count));
                for (int i = 0; i < usedCharStrings.Count; i++)
                {
                    CharString charString = usedCharStrings[i];
                    byte[] charStringData = charString.Data;
                    // Each entry is its formatted name and byte count, the raw data, then the
                    // entry end text.
                    writer.Append(string.Format(StringTable.CharStringEntryFormat(), charString.Name, charStringData.Length));
                    writer.Append(charStringData);
                    writer.Append(StringTable.CharStringEntryEnd());
                }
                writer.Append(StringTable.CharStringsFooter());
                // Copies the binary bytes after the old index up to the binary end, so the new
                // binary length is the total minus the header.
                writer.Write(data, (int)_charStringIndex.GetEndPosition(), _binaryOffset + _binaryLength - (int)_charStringIndex.GetEndPosition());
                binaryLength = (int)writer.GetLength() - headerLength;

                // The trailer is copied only when it is non-empty; the reported trailer length
                // always equals the source's.
                if (_trailerLength > 0)
                    writer.Write(data, _trailerOffset, _trailerLength);
                trailerLength = _trailerLength;

                result = stream.ToArray();
            }
            // The array is taken while the stream is open; only the binary range is encrypted,
            // matching the range ParseStructure decrypted.
            CipherHelper.Encrypt(result, headerLength, headerLength + binaryLength);
            return result;
        }

        /// <summary>
        /// Writes the font program that contains the char strings of the specified codes and names.
        /// </summary>
        /// <param name="codes">The character codes.</param>
        /// <param name="codeToName">The glyph names by character code.</param>
        /// <param name="availableNames">The names which can be used in the encoding.</param>
        /// <param name="extraNames">The names of additional char strings.</param>
        /// <param name="headerLength">The length of the written header segment.</param>
        /// <param name="binaryLength">The length of the written binary segment.</param>
        /// <param name="trailerLength">The length of the written trailer segment.</param>
        /// <returns>The font program data.</returns>
        internal byte[] RewriteStreamWithNames(
            List<int> codes,
            Dictionary<uint, string> codeToName,
            Dictionary<string, bool> availableNames,
            List<string> extraNames,
            out int headerLength,
            out int binaryLength,
            out int trailerLength)
        {
            byte[] result;
            using (MemoryStream stream = new MemoryStream())
            {
                GlyphWriter writer = new GlyphWriter(stream);
                CharString[] charStrings = _charStringIndex.GetCharStrings();
                // Maps names to char strings; when a name repeats, the later char string replaces
                // the earlier one.
                Dictionary<string, CharString> charStringsByName = new Dictionary<string, CharString>();
                for (int i = 0; i < charStrings.Length; i++)
                {
                    CharString charString = charStrings[i];
                    if (charString != null)
                        charStringsByName[charString.Name] = charString;
                }

                List<string> entryNames = new List<string>();
                List<CharString> entries = new List<CharString>();
                byte[] data = GetSource().GetBuffer();
                int markerIndex = _encoding.MarkerIndex;
                if (markerIndex >= 0)
                {
                    writer.Write(data, _headerOffset, markerIndex - _headerOffset);
                    writer.Append(StringTable.EncodingHeader());
                    // Slot 0 always gets this fixed name and its char string, and the loop starts
                    // at index 1, so codes[0] is not read.
                    string name = PdfNameConstants.CachedPdfString153;
                    entryNames.Add(name);
                    entries.Add(charStringsByName[name]);
                    // For a code of zero or more, the glyph name is used if it is still in
                    // availableNames. It is then removed, so a second code for the same glyph gets
                    // a name built from its index. The char string is always the glyph's own. For
                    // a negative code, only an encoding entry with an index name is written, and
                    // no char string is added.
                    for (int index = 1; index < codes.Count; index++)
                    {
                        int code = codes[index];
                        int position = index;
                        if (code >= 0)
                        {
                            string glyphName = codeToName[(uint)code];
                            if (availableNames.ContainsKey(glyphName))
                            {
                                name = glyphName;
                                availableNames.Remove(glyphName);
                            }
                            else
                            {
                                name = string.Format(StringTable.GlyphNameFormat(), index);
                            }
                            entryNames.Add(name);
                            entries.Add(charStringsByName[glyphName]);
                        }
                        else
                        {
                            name = string.Format(StringTable.GlyphNameFormat(), index);
                        }
                        // One encoding entry is written per index, keyed by that index. For
                        // example, codes [x, 65, 65, -1] with 65 mapped to an available "A" give
                        // "A", then index names for 2 and 3, and only slots 1 and 2 carry A's
                        // data.
                        writer.Append(string.Format(StringTable.EncodingEntryFormat(), position, name));
                    }
                    writer.Append(StringTable.EncodingFooter());
                    int limit = _encoding.Limit;
                    writer.Write(data, limit, _headerOffset + _headerLength - limit);
                }
                else
                {
                    throw new NotSupportedException();
                }

                // Extra char strings are added after the encoded ones; they get no encoding entry,
                // and a name with no char string throws KeyNotFoundException.
                for (int i = 0; i < extraNames.Count; i++)
                {
                    string extraName = extraNames[i];
                    entryNames.Add(extraName);
                    entries.Add(charStringsByName[extraName]);
                }
                // Measured after the extras loop, but that loop writes nothing, so it is still the
                // header byte count.
                headerLength = (int)writer.GetLength();

                writer.Write(data, _binaryOffset, (int)((long)_charStringIndex.GetStartPosition() - _binaryOffset));
                writer.Append(string.Format(StringTable.CharStringsHeaderFormat(), entries.Count));
                // Each char string is written under the name chosen for its slot, which may differ
                // from its own name.
                for (int i = 0; i < entries.Count; i++)
                {
                    CharString charString = entries[i];
                    byte[] charStringData;
                    if (charString == null)
                        charStringData = null;
                    else
                        charStringData = charString.Data;
                    writer.Append(string.Format(StringTable.CharStringEntryFormat(), entryNames[i], charStringData.Length));
                    writer.Append(charStringData);
                    writer.Append(StringTable.CharStringEntryEnd());
                }
                writer.Append(StringTable.CharStringsFooter());
                writer.Write(data, (int)_charStringIndex.GetEndPosition(), _binaryOffset + _binaryLength - (int)_charStringIndex.GetEndPosition());
                binaryLength = (int)writer.GetLength() - headerLength;

                if (_trailerLength > 0)
                    writer.Write(data, _trailerOffset, _trailerLength);
                trailerLength = _trailerLength;

                result = stream.ToArray();
            }
            CipherHelper.Encrypt(result, headerLength, headerLength + binaryLength);
            return result;
        }

        #endregion

        #region Private

        /// <summary>
        /// Finds the header, binary and trailer segments of the font program.
        /// </summary>
        void LocateSegments()
        {
            // A buffer that starts with a segment header of type 1 is read as segmented. Any other
            // buffer is read as one raw run of header, binary and trailer.
            byte[] data = GetSource().GetBuffer();
            if (IsSegmentHeader(data, 0, (byte)1))
            {
                bool hasExtraHeaderData = false;
                int headerSegmentLength = ReadSegmentLength(data, 0);
                // The constructor's header length must equal the first segment's length or be at
                // least six more. For example, a segment of 1000 accepts 1000 or 1006 and up; 1003
                // throws.
                if (_headerLength == headerSegmentLength)
                    hasExtraHeaderData = false;
                else if (_headerLength >= 6 + headerSegmentLength)
                    hasExtraHeaderData = true;
                else
                    throw new NotSupportedException();

                // Each segment header takes six bytes: the marker, the type, and a four-byte
                // length.
                int binaryHeader = 6 + headerSegmentLength;
                if (!IsSegmentHeader(data, binaryHeader, (byte)2))
                    throw new NotSupportedException();

                int binarySegmentLength = ReadSegmentLength(data, binaryHeader);
                // The binary length rule follows the header case: at least six more than the
                // segment length when the header had extra data, an exact match otherwise.
                if (hasExtraHeaderData)
                {
                    if (_binaryLength < 6 + binarySegmentLength)
                        throw new NotSupportedException();
                }
                else if (binarySegmentLength != _binaryLength)
                {
                    throw new NotSupportedException();
                }

                int trailerHeader = binaryHeader + (6 + binarySegmentLength);
                if (!IsSegmentHeader(data, trailerHeader, (byte)1))
                    throw new NotSupportedException();

                int trailerSegmentLength = ReadSegmentLength(data, trailerHeader);
                int trailerStart = trailerHeader + 6;
                int availableLength = data.Length - trailerStart;
                int trailerLength;
                // A zero or oversized trailer length takes everything after the trailer header.
                // For example, 5000 bytes with the trailer starting at 4800 give 200 when the
                // declared length is 0 or 300.
                if (trailerSegmentLength == 0 || trailerSegmentLength > availableLength)
                    trailerLength = availableLength;
                else
                    trailerLength = trailerSegmentLength;

                // Offsets point past the 6-byte headers, and the lengths come from the segments
                // rather than the constructor.
                _headerOffset = 6;
                _headerLength = headerSegmentLength;
                _binaryOffset = binaryHeader + 6;
                _binaryLength = binarySegmentLength;
                _trailerOffset = trailerStart;
                _trailerLength = trailerLength;
            }
            else
            {
                // The header is searched for only when its length is unknown (zero) or covers the
                // whole buffer; otherwise the constructor's lengths are used as they are.
                if (_headerLength == 0 || _headerLength == GetSource().GetBuffer().Length)
                {
                    string marker = StringTable.BinarySectionMarker();
                    int markerIndex = IntegerParser.IndexOf(data, marker, 0);
                    // The marker must be found after byte 0; when it is not, the lengths stay
                    // unchanged.
                    if (markerIndex > 0)
                    {
                        // The header ends after the marker plus any line feeds and carriage
                        // returns that follow it.
                        _headerLength = markerIndex + marker.Length;
                        while (data[_headerLength] == 10 || data[_headerLength] == 13)
                            _headerLength++;

                        // The other two lengths are derived only when both are unknown; if either
                        // is given, the method throws NotSupportedException.
                        if (_binaryLength == 0 && _trailerLength == 0)
                        {
                            // Walks back from the end over line breaks, spaces, digits, '{' and
                            // '}'. It stops at the first byte outside that set or at the 512th
                            // '0', and that zero is counted in the trailer. Reaching the buffer
                            // start throws.
                            int end = data.Length;
                            byte value = data[end - 1];
                            int zeroCount = 0;
                            while (value == 10 || value == 13 || value == 32 || IntegerParser.IsDigit((char)value) || value == 123 || value == 125)
                            {
                                end--;
                                if (value == 48)
                                {
                                    zeroCount++;
                                    if (zeroCount == 512)
                                        break;
                                }
                                if (end == 0)
                                    throw new NotSupportedException();
                                value = data[end - 1];
                            }
                            // The trailer is everything after end, and the binary range is
                            // everything between the header and end.
                            _trailerLength = data.Length - end;
                            _binaryLength = end - _headerLength;
                            if (_headerLength + _binaryLength + _trailerLength != data.Length)
                                throw new Exception();
                        }
                        else
                        {
                            throw new NotSupportedException();
                        }
                    }
                }
                // Raw layout: the header starts at 0, the binary follows it, and the trailer
                // follows the binary.
                _headerOffset = 0;
                _binaryOffset = _headerLength;
                _trailerOffset = _headerLength + _binaryLength;
            }

            // When the binary range does not validate, nearby starts are tried with the end fixed.
            // The method first walks back over whitespace before the offset, then tries offset+1
            // onward for at most ten positions, stopping ten before the end. For example, offset
            // 500 tries 499, 498 and so on, then 501 to 510.
            if (!CipherHelper.IsValidSegment(data, _binaryOffset, _binaryOffset + _binaryLength))
            {
                int start = -1;
                int end = _binaryOffset + _binaryLength;
                for (int i = _binaryOffset - 1; i >= 0 && IsWhitespace(data[i]); i--)
                {
                    if (CipherHelper.IsValidSegment(data, i, end))
                    {
                        start = i;
                        break;
                    }
                }
                if (start < 0)
                {
                    int i = _binaryOffset + 1;
                    for (int stop = Math.Min(i + 10, end - 10); i < stop; i++)
                    {
                        if (CipherHelper.IsValidSegment(data, i, end))
                        {
                            start = i;
                            break;
                        }
                    }
                }
                // Moving the start keeps the end fixed: a start of 498 adds 2 to the length, and a
                // start of 503 removes 3. A header that would overlap the new start is cut back to
                // end at it; if no start validates, the ranges stay as they were.
                if (start >= 0)
                {
                    _binaryLength += _binaryOffset - start;
                    _binaryOffset = start;
                    if (start < _headerOffset + _headerLength)
                        _headerLength = start - _headerOffset;
                }
            }
        }

        /// <summary>
        /// Reads the length of the segment.
        /// </summary>
        int ReadSegmentLength(byte[] data, int offset)
        {
            // Little-endian 32-bit length from the four bytes after the marker and type; for
            // example, E8 03 00 00 gives 1000. A top byte of 128 or more makes the result
            // negative.
            return data[offset + 2] | data[offset + 3] << 8 | data[offset + 4] << 16 | data[offset + 5] << 24;
        }

        /// <summary>
        /// Determines whether the segment header of specified type starts at the offset.
        /// </summary>
        bool IsSegmentHeader(byte[] data, int offset, byte segmentType)
        {
            // A header is the byte 128 followed by the expected type byte.
            if (data[offset] == 128 && data[offset + 1] == segmentType)
                return true;
            return false;
        }

        /// <summary>
        /// Determines whether the byte is a white-space character.
        /// </summary>
        static bool IsWhitespace(byte value)
        {
            // Space, line feed, carriage return, NUL, tab and form feed.
            return value == 32 || value == 10 || value == 13 || value == 0 || value == 9 || value == 12;
        }

        #endregion

        #endregion
    }
}
