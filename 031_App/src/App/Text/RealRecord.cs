namespace App.Text
{
    /// <summary>
    /// Real-valued record whose reading is handled by its base type.
    /// </summary>
    internal class RealRecord : CffValueRecord
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RealRecord"/> class.
        /// </summary>
        internal RealRecord(ContentStreamSource source, uint code) : base(source, code)
		{
		}
    }
}
