namespace App.Text
{
    /// <summary>
    /// Weight text record that starts with a fixed default text.
    /// </summary>
    internal class WeightRecord : StringRecord
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WeightRecord"/> class.
        /// </summary>
        internal WeightRecord(ContentStreamSource source, uint code) : base(source, code, StringTable.ο())
		{
		}
    }
}
