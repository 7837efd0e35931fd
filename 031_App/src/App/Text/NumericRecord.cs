namespace App.Text
{
    /// <summary>
    /// Integer-valued record whose reading is handled by its base type.
    /// </summary>
    internal class NumericRecord : CffValueRecord
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NumericRecord"/> class.
        /// </summary>
        internal NumericRecord(ContentStreamSource source, uint code) : base(source, code)
		{
		}
    }
}
