using System.Text;

namespace App.Fonts
{
    /// <summary>
    /// Section of the font program, that contains named entries with binary data.
    /// </summary>
    internal class SubrSection : EntryListBase
    {
        /// <summary>
        /// Length of the section data, starting at the current position.
        /// </summary>
        private uint dataLength;

        /// <summary>
        /// Number of entries in this section.
        /// </summary>
        private int entryCount;

        /// <summary>
        /// Entries of this section.
        /// </summary>
        private CharStringEntry[] entries;

        /// <summary>
        /// Position of the section start.
        /// </summary>
        private uint dataStart;

        /// <summary>
        /// Position of the first byte after the section.
        /// </summary>
        private uint dataEnd;

        /// <summary>
        /// Initializes a new instance of the <see cref="SubrSection"/> class.
        /// </summary>
        /// <param name="textReader">Text reader, that contains bytes to parse.</param>
        /// <param name="subrs">Subroutines of the font program.</param>
        /// <param name="dataLength">Length of the section data, starting at the current position.</param>
        /// <param name="entryCount">Number of entries in this section.</param>
        internal SubrSection(FontReader textReader, Subr[] subrs, uint dataLength, int entryCount)
            : base(textReader, subrs)
        {
            this.dataLength = dataLength;
            this.entryCount = entryCount;
        }

        /// <summary>
        /// Gets entry count in this section.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal int Count()
        {
            return entryCount;
        }

        /// <summary>
        /// Gets the entries of this section.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal CharStringEntry[] Subrs()
        {
            return entries;
        }

        /// <summary>
        /// Gets the position of the section start.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal uint DataStart()
        {
            return dataStart;
        }

        /// <summary>
        /// Gets the position of the first byte after the section.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal uint DataEnd()
        {
            return dataEnd;
        }

        /// <summary>
        /// Parses the section.
        /// </summary>
        internal override void __n0e17daca5f3e175f448bacac()
        {
            // The end bound is the current position plus the declared length, taken before any
            // reading; for example, a position of 100 and a length of 50 give 150, which is then
            // capped at the data size.
            uint endOfXREFTable = kuq().kub() + dataLength;

            //  do not read past the end of data
            if (endOfXREFTable > kuq().kua())
                endOfXREFTable = kuq().kua();

            // It starts empty so that a keyword which is never found fails the comparison below.
            string lastReadedText = "";
            if (SeekSlash(endOfXREFTable))
            {
                //  get keyword
                lastReadedText = ReadToken(endOfXREFTable);
            }

            // If the keyword is not at the current spot, the whole data is searched for a fallback
            // marker and the read is tried once more from there.
            if (lastReadedText != Resources.Љ())
            {
                int xrefIndex = apo.idy(kuq().ktz(), Resources.Г(), 0);
                // A result of zero or less counts as not found, so a marker at position 0 is
                // ignored.
                if (xrefIndex > 0)
                {
                    //  move to the found position
                    kuq().kuc((uint)(xrefIndex));
                    if (SeekSlash(endOfXREFTable))
                    {
                        //  get keyword
                        lastReadedText = ReadToken(endOfXREFTable);
                    }
                }
            }

            // if keyword was't found
            if (lastReadedText != Resources.Љ())
                throw new bhy(Resources.Д());

            // The start is stepped back 12 bytes from the position after the keyword, so it points
            // before the keyword text and must stay in step with the keyword's length.
            this.dataStart = kuq().kub() - 12;

            // The head token read next must carry the expected value and a count that is not
            // negative, or the section is rejected.
            bln cosPdfXrefSubsectionHead = new bln(kuq(), endOfXREFTable, Resources.κ());
            cosPdfXrefSubsectionHead.__n0e17daca5f3e175f448bacac();

            //  check format of token
            if (cosPdfXrefSubsectionHead.Value() != Resources.λ() || cosPdfXrefSubsectionHead.nqj() < 0)
                throw new bhy(Resources.Д());

            // The count is checked against the bytes left before the array is made, so a huge
            // count cannot force a huge allocation.
            int numberOfEntries = cosPdfXrefSubsectionHead.nqj();

            //  each entry takes at least one byte of the section
            if (numberOfEntries > (long)endOfXREFTable - kuq().kub())
                throw new bhy(Resources.Д());

            // Slots stay null when the loop stops early on the end keyword, so callers must handle
            // null items, and Count still gives the number from the constructor, not the number
            // read.
            entries = new CharStringEntry[numberOfEntries];

            // Entries are read in file order, and each one starts reading where the last one left
            // off.
            for (int i = 0; i < numberOfEntries; i++)
            {
                // The end keyword or the end bound stops the loop before the declared count is
                // reached.
                if (!SeekEntry(endOfXREFTable))
                    break;

                uint entryPosition = kuq().kub();

                lastReadedText = ReadToken(endOfXREFTable);

                // The section's entry count is passed, not i, so every entry gets the same number.
                CharStringEntry entry = new CharStringEntry(kuq(), endOfXREFTable, entryPosition, lastReadedText, entryCount);
                entry.__n0e17daca5f3e175f448bacac();
                entries[i] = entry;
            }

            // The end is one past the final read position.
            this.dataEnd = kuq().kub() + 1;
        }

        /// <summary>
        /// Moves to the next '/' delimiter, unless the end keyword is found first.
        /// </summary>
        /// <returns>
        /// True - if '/' delimiter is found; <br />
        /// False - otherwise;
        /// </returns>
        /// <param name="endOfXREFTable">Last position to read.</param>
        internal bool SeekEntry(uint endOfXREFTable)
        {
            // Whitespace is stepped over; any other byte that is not a slash is skipped as well.
            while (kuq().kub() < endOfXREFTable)
            {
                char ch = (char)kuq().kud();

                switch (ch)
                {
                    case '/':
                        return true;

                    case '\r':
                    case '\n':
                    case ' ':
                        // check - if next token is the end keyword
                        if (kuq().kub() + 3 < endOfXREFTable)
                        {
                            if (kuq().kuc(3) == Resources.В())
                                return false;
                            else
                                kuq().kuc(kuq().kub() - 3);
                        }
                        break;
                }
            }

            // Reaching the bound without a slash also returns false, so callers cannot tell this
            // from finding the end keyword.
            return false;
        }

        /// <summary>
        /// Moves to the next '/' delimiter.
        /// </summary>
        /// <returns>
        /// True - if '/' delimiter is found; <br />
        /// False - otherwise;
        /// </returns>
        /// <param name="endOfXREFTable">Last position to read.</param>
        internal bool SeekSlash(uint endOfXREFTable)
        {
            while (kuq().kub() < endOfXREFTable)
            {
                if (kuq().kud() == '/')
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Reads the text up to the next delimiter.
        /// </summary>
        /// <param name="endOfXREFTable">Last position to read.</param>
        /// <returns>Text, that was read.</returns>
        internal string ReadToken(uint endOfXREFTable)
        {
            StringBuilder sb = new StringBuilder();

            // The token stops at a space, '[', '{' or '\n', but not at '\r' or a tab, so those
            // bytes end up in the token.
            while (kuq().kub() < endOfXREFTable)
            {
                byte b = kuq().kud();

                switch (b)
                {
                    case 0x20:  // ' '
                    case 0x5b:  // '['
                    case 0x7b:  // '{'
                    case 0x0a:  // '\n'
                        // move back (for detect delimiter next time)
                        kuq().kuc(kuq().kub() - 1);
                        return sb.ToString();
                }

                sb.Append((char)b);
            }

            // At the bound it returns whatever was read, which is empty if nothing was.
            return sb.ToString();
        }
    }
}
