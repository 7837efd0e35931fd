namespace App.Text
{
    /// <summary>
    /// Encoding table that keeps its values as integer lists.
    /// </summary>
    internal class EncodingTable : IntListTable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EncodingTable"/> class.
        /// </summary>
        internal EncodingTable(ContentStreamSource source, uint code) : base(source, code)
        {
        }
    }
}
