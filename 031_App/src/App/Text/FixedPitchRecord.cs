namespace App.Text
{
    /// <summary>
    /// Flag record for fixed pitch, parsed as true or false.
    /// </summary>
    internal class FixedPitchRecord : BoolRecord
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FixedPitchRecord"/> class.
        /// </summary>
        internal FixedPitchRecord(ContentStreamSource source, uint code) : base(source, code)
		{
		}
    }
}
