namespace App.Text
{
    /// <summary>
    /// Hint table that keeps its values as integer lists.
    /// </summary>
    internal class HintTable : IntListTable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HintTable"/> class.
        /// </summary>
        internal HintTable(ContentStreamSource source, uint code) : base(source, code)
        {
        }
    }
}
