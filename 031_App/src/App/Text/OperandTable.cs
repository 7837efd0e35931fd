namespace App.Text
{
    /// <summary>
    /// Operand table that keeps its values as integer lists.
    /// </summary>
    internal class OperandTable : IntListTable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OperandTable"/> class.
        /// </summary>
        internal OperandTable(ContentStreamSource source, uint code) : base(source, code)
        {
        }
    }
}
