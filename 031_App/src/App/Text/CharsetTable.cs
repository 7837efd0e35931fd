namespace App.Text
{
    /// <summary>
    /// Charset table that keeps its values as integer lists.
    /// </summary>
    internal class CharsetTable : IntListTable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CharsetTable"/> class.
        /// </summary>
        internal CharsetTable(ContentStreamSource source, uint code) : base(source, code)
        {
        }
    }
}
