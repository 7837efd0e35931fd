namespace App.Text
{
    /// <summary>
    /// One glyph program record that keeps its name, where it starts in the stream, and its raw
    /// bytes.
    /// </summary>
    internal class CharString : CffRecord
    {
        private uint startPosition;
        private uint length;
        private string name;
        private byte[] data;

        /// <summary>
        /// Initializes a new instance of the <see cref="CharString"/> class.
        /// </summary>
        internal CharString(ContentStreamSource source, uint code, uint start, string charName) : base(source, code)
        {
            // The start is kept so the full span of the record, markers included, can be measured
            // once the body has been read.
            startPosition = start;
            name = charName;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <returns>
        /// The name.
        /// </returns>
        internal string Name()
        {
            return name;
        }

        /// <summary>
        /// Gets the data bytes.
        /// </summary>
        /// <returns>
        /// The data bytes.
        /// </returns>
        internal byte[] Data()
        {
            return data;
        }

        /// <summary>
        /// Reads the byte count, skips a two-character marker and one separator, copies exactly
        /// that many bytes, then skips a two-character trailer.
        /// </summary>
        internal override void ReadBody()
        {
            jbi();

            int dataLength = jbk();

            jbe().izq();

            jbi();

            ContentStreamSource headerSource = jbe();
            headerSource.izr(headerSource.izq() + 2);

            ContentStreamSource lineSource = jbe();
            lineSource.izr(lineSource.izq() + 1);

            // read the data bytes
            data = new byte[dataLength];
            // The copy length comes from the parsed count, so a count beyond the remaining stream
            // fails inside the read.
            jbe().jaa(data, 0, dataLength);

            jbi();

            ContentStreamSource trailerSource = jbe();
            trailerSource.izr(trailerSource.izq() + 2);

            // The length covers everything from the recorded start up to the position after the
            // trailer.
            length = jbe().izq() - startPosition;
        }
    }
}
