namespace App.Text
{
    /// <summary>
    /// Offset record whose value is read by its base type.
    /// </summary>
    internal class OffsetRecord : CffValueRecord
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OffsetRecord"/> class.
        /// </summary>
        internal OffsetRecord(ContentStreamSource source, uint code) : base(source, code)
		{
		}
    }
}
