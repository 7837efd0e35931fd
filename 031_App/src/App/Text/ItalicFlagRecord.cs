namespace App.Text
{
    /// <summary>
    /// Flag record for the italic setting, parsed as true or false.
    /// </summary>
    internal class ItalicFlagRecord : BoolRecord
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ItalicFlagRecord"/> class.
        /// </summary>
        internal ItalicFlagRecord(ContentStreamSource source, uint code) : base(source, code)
        {
        }
    }
}
