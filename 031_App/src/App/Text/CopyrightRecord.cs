namespace App.Text
{
    internal class CopyrightRecord : StringRecord
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CopyrightRecord"/> class.
        /// </summary>
        internal CopyrightRecord(ContentStreamSource source, uint code) : base(source, code, StringTable.ο())
		{
		}
    }
}
