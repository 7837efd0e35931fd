namespace App.Text
{
    /// <summary>
    /// Size record whose value is read by its base type.
    /// </summary>
    internal class SizeRecord : CffValueRecord
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SizeRecord"/> class.
        /// </summary>
        internal SizeRecord(ContentStreamSource source, uint code) : base(source, code)
        {
        }
    }
}
