namespace App.Text
{
    /// <summary>
    /// Character group table that keeps its values as integer lists.
    /// </summary>
    internal class ChargroupTable : IntListTable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChargroupTable"/> class.
        /// </summary>
        internal ChargroupTable(ContentStreamSource source, uint code) : base(source, code)
        {
        }
    }
}
