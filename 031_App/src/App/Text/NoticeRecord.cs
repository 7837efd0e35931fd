namespace App.Text
{
    /// <summary>
    /// Notice text record that starts with a fixed default text.
    /// </summary>
    internal class NoticeRecord : StringRecord
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NoticeRecord"/> class.
        /// </summary>
        internal NoticeRecord(ContentStreamSource source, uint code) : base(source, code, StringTable.ο())
		{
		}
    }
}
