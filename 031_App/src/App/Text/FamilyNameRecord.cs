namespace App.Text
{
    /// <summary>
    /// Family name text record that starts with a fixed default text.
    /// </summary>
    internal class FamilyNameRecord : StringRecord
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FamilyNameRecord"/> class.
        /// </summary>
        internal FamilyNameRecord(ContentStreamSource source, uint code) : base(source, code, StringTable.ο())
		{
		}
    }
}
