namespace Vintasoft.Barcode.BarcodeInfo
{
    /// <summary>
    /// Represents MacroPDF417 macro character.
    /// </summary>
    public class MacroCharacter : NonDataFlagValueItem
    {
        // Header
        string _header;
        // Trailer
        string _trailer;

        /// <summary>
        /// The name is empty, so this item adds nothing to joined text; header and trailer are
        /// never assigned here and stay null.
        /// </summary>
        internal MacroCharacter()
            : base("")
        {
        }

        /// <summary>
        /// Gets the header of macro character.
        /// </summary>
        public string Header
        {
            get
            {
                return _header;
            }
        }

        /// <summary>
        /// Gets the trailer of macro character.
        /// </summary>
        public string Trailer
        {
            get
            {
                return _trailer;
            }
        }

        internal string Wrap(string value)
        {
            // Null header or trailer joins as empty text in C#.
            return this.Header + value + this.Trailer;
        }
    }
}
