namespace App.Fonts
{
    /// <summary>
    /// Base class for entry lists, that are read from a font program.
    /// </summary>
    internal class EntryListBase : bic
    {
        /// <summary>
        /// Subroutines of the font program.
        /// </summary>
        private Subr[] subrs;

        /// <summary>
        /// Initializes a new instance of the <see cref="EntryListBase"/> class.
        /// </summary>
        /// <param name="textReader">Text reader, that contains bytes to parse.</param>
        /// <param name="subrs">Subroutines of the font program.</param>
        internal EntryListBase(FontReader textReader, Subr[] subrs)
            : base(textReader)
        {
            // The array is kept as given; this class never copies or checks it, so a null array is
            // stored as is.
            this.subrs = subrs;
        }
    }
}
