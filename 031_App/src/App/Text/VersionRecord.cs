namespace App.Text
{
    /// <summary>
    /// Version text record that starts with a fixed default text.
    /// </summary>
    internal class VersionRecord : StringRecord
    {
        /// <summary>Initializes a new instance of the <see cref="VersionRecord"/> class.
        /// </summary>
        internal VersionRecord(ContentStreamSource source, uint code) : base(source, code, StringTable.ο())
        {
        }
    }
}
