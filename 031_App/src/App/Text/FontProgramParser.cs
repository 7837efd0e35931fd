/*
 * Parses a bounded window of a font program into a list of records. ParseFontProgram first checks
 * a start token and a header record. It then reads one token after another, maps each to a kind
 * number through a static table built on first use, and builds the matching record, which reads
 * its own bytes. The records go into _entries in source order, with null slots for unknown keys.
 * The char strings record is also kept in CharStrings, and the char string index entry is loaded
 * into EntryTable. GetEntries and GetFilterParameter only see results after ParseFontProgram has
 * run.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace App.Text
{
    /// <summary>
    /// Parses the entries of a font program.
    /// </summary>
    internal class FontProgramParser : FontProgramSection
    {
        #region Fields

        /// <summary>
        /// Maps the entry keys to the entry kinds.
        /// </summary>
        static Dictionary<string, int> _entryKinds;

        /// <summary>
        /// Width of the parse window; ParseFontProgram measures it from the source position at the
        /// time it runs, not from the position at construction.
        /// </summary>
        uint _length;
        int _scale;

        /// <summary>
        /// The char strings entry.
        /// </summary>
        internal CharStringArray CharStrings;
        /// <summary>
        /// The char string index entry.
        /// </summary>
        internal CharStringIndex EntryTable;

        /// <summary>
        /// Stays null until ParseFontProgram reaches its entry loop. After that it has one slot per
        /// token read, in source order, and a slot is null for an unknown key or for the char
        /// string index entry.
        /// </summary>
        CffRecord[] _entries;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FontProgramParser"/> class.
        /// </summary>
        /// <param name="source">The source data.</param>
        /// <param name="length">The length of the font program.</param>
        /// <param name="scale">The scale value.</param>
        internal FontProgramParser(ContentStreamSource source, uint length, int scale)
            : base(source, source.GetPosition() + length)
        {
            _length = length;
            _scale = scale;
        }

        #endregion



        #region Methods

        /// <summary>
        /// Gets the parsed entries.
        /// </summary>
        internal CffRecord[] GetEntries()
        {
            // Returns the field itself, so the caller sees the same array the parser filled; it is
            // null before a successful parse.
            return _entries;
        }

        /// <summary>
        /// Parses the font program.
        /// </summary>
        internal override void ParseFontProgram()
        {
            // Cleared first so that a parse which meets no char strings entry does not leave one
            // from an earlier run.
            CharStrings = null;
            // Counter passed by reference to every MoveToNextToken call of this parse, so its
            // value carries across the header check and the entry loop.
            int count = 0;
            // Every reader below stops at this bound; for example, position 100 and _length 40
            // give a limit of 140.
            uint limit = GetSource().GetPosition() + _length;
            // When no token appears before the limit, nothing is read and _entries keeps its
            // previous value.
            if (MoveToNextToken(limit, ref count))
            {
                string token = ReadToken(limit);
                // The first token must match the program start token exactly; any other text,
                // including the empty string ReadToken returns at the limit, aborts the parse with
                // NamedItem.
                if (token != StringTable.ProgramStartToken())
                    throw new NamedItem(StringTable.InvalidProgramStartMessage());

                // The header record must carry the expected name and a non-negative value, or the
                // parse aborts before any entry is read.
                StringRecord header = new StringRecord(GetSource(), limit, StringTable.ProgramHeaderName());
                header.Read();
                if (header.GetName() != StringTable.ProgramHeaderToken() || header.GetValue() < 0)
                    throw new NamedItem(StringTable.InvalidProgramHeaderMessage());
                header.GetValue();

                List<CffRecord> entries = new List<CffRecord>();
                CffRecord entry = null;
                // Position just after the previous entry; the char string index case rewinds to
                // it, so the index loader starts at its own key token rather than after it.
                uint entryStart = GetSource().GetPosition();
                while (MoveToNextToken(limit, ref count))
                {
                    token = ReadToken(limit);
                    int kind = -1;
                    if (token != null)
                    {
                        // The table is built once and shared by all instances. It is filled in a
                        // local first and assigned to the static field only after all 29 keys are
                        // added. Dictionary.Add throws if two keys from StringTable are equal.
                        if (_entryKinds == null)
                        {
                            Dictionary<string, int> kinds = new Dictionary<string, int>(29);
                            kinds.Add(StringTable.CopyrightKey(), 0);
                            kinds.Add(StringTable.NoticeKey(), 1);
                            kinds.Add(StringTable.VersionKey(), 2);
                            kinds.Add(StringTable.FullNameKey(), 3);
                            kinds.Add(StringTable.WeightKey(), 4);
                            kinds.Add(StringTable.FamilyNameKey(), 5);
                            kinds.Add(StringTable.ItalicFlagKey(), 6);
                            kinds.Add(StringTable.FixedPitchKey(), 7);
                            kinds.Add(StringTable.ExtraKey(), 8);
                            kinds.Add(StringTable.ArrayKey(), 9);
                            kinds.Add(StringTable.SubrKey(), 10);
                            kinds.Add(StringTable.CharsetKey(), 11);
                            kinds.Add(StringTable.HintKey(), 12);
                            kinds.Add(StringTable.OperandKey(), 13);
                            kinds.Add(StringTable.PrivateDictKey(), 14);
                            kinds.Add(StringTable.FontDictKey(), 15);
                            kinds.Add(StringTable.GlobalSubrKey(), 16);
                            kinds.Add(StringTable.ChargroupKey(), 17);
                            kinds.Add(StringTable.EncodingKey(), 18);
                            kinds.Add(StringTable.SizeKey(), 19);
                            kinds.Add(StringTable.SizeAlternateKey(), 20);
                            kinds.Add(StringTable.NumericKey(), 21);
                            kinds.Add(StringTable.NumericAlternateKey(), 22);
                            kinds.Add(StringTable.RealKey(), 23);
                            kinds.Add(StringTable.RealAlternateKey(), 24);
                            kinds.Add(StringTable.OffsetKey(), 25);
                            kinds.Add(StringTable.DictionaryKey(), 26);
                            kinds.Add(StringTable.CharStringArrayKey(), 27);
                            kinds.Add(StringTable.CharStringIndexKey(), 28);
                            _entryKinds = kinds;
                        }
                        // A token that is not in the table gets kind -1, which falls to the
                        // default case and leaves a null slot.
                        if (!_entryKinds.TryGetValue(token, out kind))
                            kind = -1;
                    }

                    // Key and alternate key spellings share one record type in the pairs 19/20,
                    // 21/22 and 23/24.
                    switch (kind)
                    {
                        case 0:
                            entry = new CopyrightRecord(GetSource(), limit);
                            break;
                        case 1:
                            entry = new NoticeRecord(GetSource(), limit);
                            break;
                        case 2:
                            entry = new VersionRecord(GetSource(), limit);
                            break;
                        case 3:
                            entry = new FullNameRecord(GetSource(), limit);
                            break;
                        case 4:
                            entry = new WeightRecord(GetSource(), limit);
                            break;
                        case 5:
                            entry = new FamilyNameRecord(GetSource(), limit);
                            break;
                        case 6:
                            entry = new ItalicFlagRecord(GetSource(), limit);
                            break;
                        case 7:
                            entry = new FixedPitchRecord(GetSource(), limit);
                            break;
                        case 8:
                            entry = new ExtraTable(GetSource(), limit);
                            break;
                        case 9:
                            entry = new CffArrayRecord(GetSource(), limit);
                            break;
                        case 10:
                            entry = new SubrTable(GetSource(), limit);
                            break;
                        case 11:
                            entry = new CharsetTable(GetSource(), limit);
                            break;
                        case 12:
                            entry = new HintTable(GetSource(), limit);
                            break;
                        case 13:
                            entry = new OperandTable(GetSource(), limit);
                            break;
                        case 14:
                            entry = new PrivateDictTable(GetSource(), limit);
                            break;
                        case 15:
                            entry = new FontDictTable(GetSource(), limit);
                            break;
                        case 16:
                            entry = new GlobalSubrTable(GetSource(), limit);
                            break;
                        case 17:
                            entry = new ChargroupTable(GetSource(), limit);
                            break;
                        case 18:
                            entry = new EncodingTable(GetSource(), limit);
                            break;
                        case 19:
                        case 20:
                            entry = new SizeRecord(GetSource(), limit);
                            break;
                        case 21:
                        case 22:
                            entry = new NumericRecord(GetSource(), limit);
                            break;
                        case 23:
                        case 24:
                            entry = new RealRecord(GetSource(), limit);
                            break;
                        case 25:
                            entry = new OffsetRecord(GetSource(), limit);
                            break;
                        case 26:
                            entry = new CffDictionaryRecord(GetSource(), limit);
                            break;
                        case 27:
                            // The same object is kept in CharStrings and added to the list, so
                            // Jbig2StreamWriter can take its items without searching the entries.
                            CharStrings = new CharStringArray(GetSource(), limit);
                            entry = CharStrings;
                            break;
                        case 28:
                            // The key token has already been consumed, so the source is moved back
                            // to where this entry began and the index reads from there up to the
                            // limit. Its slot stays null, so Read is not called for it.
                            GetSource().SetPosition(entryStart);
                            EntryTable = new CharStringIndex();
                            EntryTable.Load(GetSource(), limit);
                            entry = null;
                            break;
                        default:
                            entry = null;
                            break;
                    }

                    // Read consumes the record's bytes and moves the source past them, so the next
                    // token is taken after this entry.
                    if (entry != null)
                        entry.Read();
                    // Null slots are added too, which keeps list positions in step with token
                    // order.
                    entries.Add(entry);
                    // Taken after Read, so it marks the start of the next entry for a possible
                    // rewind.
                    entryStart = GetSource().GetPosition();
                }
                // Published only after the loop ends; an exception from any record leaves _entries
                // as it was.
                _entries = entries.ToArray();
            }
        }

        /// <summary>
        /// Reads the next token.
        /// </summary>
        /// <param name="limit">The position where reading stops.</param>
        /// <returns>The token.</returns>
        internal string ReadToken(uint limit)
        {
            // Collects bytes one by one as chars until a delimiter or the limit; for example, the
            // bytes "abc{" yield "abc" with the source left on '{'. At the limit the result is the
            // empty string, never null.
            StringBuilder token = new StringBuilder();
            while (GetSource().GetPosition() < limit)
            {
                byte value = GetSource().ReadByte();
                // The delimiters are space, '[', '{', line feed and carriage return in ASCII.
                if (value == 32 || value == 91 || value == 123 || value == 10 || value == 13)
                {
                    ContentStreamSource source = GetSource();
                    // Steps back one byte so the delimiter stays unread for the next
                    // MoveToNextToken or record reader.
                    source.SetPosition(source.GetPosition() - 1u);
                    break;
                }
                token.Append((char)value);
            }
            return token.ToString();
        }

        /// <summary>
        /// Gets the value of the first family name entry.
        /// </summary>
        /// <returns>The value of the entry or 4 if the entry is not found.</returns>
        internal int GetFilterParameter()
        {
            // Without a completed parse there are no entries to search, so it throws
            // InvalidOperationException instead of answering with the default.
            CffRecord[] entries = GetEntries();
            if (entries == null)
                throw new InvalidOperationException();

            for (int i = 0; i < entries.Length; i++)
            {
                // The exact type is compared, so a subclass of FamilyNameRecord is skipped; the
                // first match in source order wins.
                if (entries[i] != null && entries[i].GetType() == typeof(FamilyNameRecord))
                    return ((FamilyNameRecord)entries[i]).GetValue();
            }
            // Default returned when no such entry exists, including when every slot is null.
            return 4;
        }

        #endregion
    }
}
