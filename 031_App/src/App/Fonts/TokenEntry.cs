namespace App.Fonts
{
    /// <summary>
    /// Abstract class for entries, that are read as tokens.
    /// </summary>
    internal abstract class TokenEntry : blp
    {
        /// <summary>
        /// This public field is what Value returns; it is set outside these methods.
        /// </summary>
        internal string Text;

        /// <summary>
        /// Initializes a new instance of the <see cref="TokenEntry"/> class.
        /// </summary>
        /// <param name="textReader">Text reader, that contains bytes to parse.</param>
        /// <param name="endOfXREFTable">Last position to read.</param>
        internal TokenEntry(FontReader textReader, uint endOfXREFTable)
            : base(textReader, endOfXREFTable)
        {
        }

        /// <summary>
        /// Gets the token text, associated with parsed instance.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal string Value()
        {
            return Text;
        }

        /// <summary>
        /// Reads the text between the specified positions and restores the current position.
        /// </summary>
        /// <param name="startPosition">Start position.</param>
        /// <param name="endPosition">End position.</param>
        /// <returns>The text between the positions.</returns>
        internal string ReadRange(uint startPosition, uint endPosition)
        {
            // The position is saved first and restored after the read, so calling this does not
            // move the reader.
            uint position = kuq().kub();
            kuq().kuc(startPosition);
            // endPosition must not be less than startPosition; otherwise the uint subtraction
            // wraps around and the cast gives a wrong length.
            string value = kuq().kuc((int)(endPosition - startPosition));
            kuq().kuc(position);

            return value;
        }
    }
}
