namespace App.Text
{
    /// <summary>
    /// Record whose body is text, holding that text and an integer.
    /// </summary>
    internal class StringRecord : CffRecord
    {
        private string text;
        private int number;

        /// <summary>
        /// Initializes a new instance of the <see cref="StringRecord"/> class.
        /// </summary>
        internal StringRecord(ContentStreamSource source, uint code, string value) : base(source, code)
        {
            text = value;
        }
    }
}
