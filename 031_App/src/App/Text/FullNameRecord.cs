namespace App.Text
{
    /// <summary>
    /// Full name text record that starts with a fixed default text.
    /// </summary>
    internal class FullNameRecord : StringRecord
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FullNameRecord"/> class.
        /// </summary>
        internal FullNameRecord(ContentStreamSource source, uint code) : base(source, code, StringTable.ο())
		{
		}
    }
}
