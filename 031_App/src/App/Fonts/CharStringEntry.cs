using System.Linq;

namespace App.Fonts
{
    /// <summary>
    /// Represents a named entry with binary data.
    /// </summary>
    internal class CharStringEntry : TokenEntry
    {
        /// <summary>
        /// Position of entry in file.
        /// </summary>
        private uint entryPosition;

        /// <summary>
        /// Length of the entry, from its position to the end of parsed data.
        /// </summary>
        private uint entryLength;

        /// <summary>
        /// Entry number.
        /// </summary>
        private int entryNumber;

        /// <summary>
        /// Name of the entry.
        /// </summary>
        private string name;

        /// <summary>
        /// Binary data of the entry.
        /// </summary>
        private byte[] data;

        /// <summary>
        /// Initializes a new instance of the <see cref="CharStringEntry"/> class.
        /// </summary>
        /// <param name="textReader">Text reader, that contains bytes to parse.</param>
        /// <param name="endOfXREFTable">Last position to read.</param>
        /// <param name="entryPosition">Position of entry in file.</param>
        /// <param name="value">Name of the entry.</param>
        /// <param name="entryNumber">Entry number.</param>
        internal CharStringEntry(FontReader textReader, uint endOfXREFTable, uint entryPosition, string value, int entryNumber)
            : base(textReader, endOfXREFTable)
        {
            this.entryPosition = entryPosition;
            this.name = value;
            this.entryNumber = entryNumber;
        }

        /// <summary>
        /// Gets the name of the entry.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal string Name()
        {
            return name;
        }

        /// <summary>
        /// Gets the binary data of the entry.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal byte[] Data()
        {
            return data;
        }

        /// <summary>
        /// Parses the entry.
        /// </summary>
        internal override void __n0e17daca5f3e175f448bacac()
        {
            // The order is fixed: skip, count, skip, a two-byte and a one-byte separator, the
            // data, a skip, then two trailing bytes; any change moves every later read.
            nqo();

            // get number of bytes in the entry
            int numberOfBytes = nqq();

            nqo();

            // skip two bytes
            kuq().kuc(kuq().kub() + 2);

            // skip one byte
            kuq().kuc(kuq().kub() + 1);

            // the entry data must fit into the remaining bytes
            if (numberOfBytes < 0 || numberOfBytes > (long)kuq().kua() - kuq().kub())
                throw new bhy(Resources.Д());

            // A count of zero gives an empty array and reads nothing.
            data = new byte[numberOfBytes];

            // read data of entry
            kuq().kum(data, 0, numberOfBytes);

            nqo();

            // skip two bytes
            kuq().kuc(kuq().kub() + 2);

            // The length runs from the entry's name to the end of its trailing bytes.
            this.entryLength = kuq().kub() - entryPosition;
        }
    }
}
