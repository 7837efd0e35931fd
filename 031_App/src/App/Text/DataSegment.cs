namespace App.Text
{
    /// <summary>
    /// Data segment of a font program.
    /// </summary>
    internal class DataSegment : FontProgramSection
    {
        #region Fields

        /// <summary>
        /// Kept alongside the end position, which the base receives as the source position at
        /// construction plus this length.
        /// </summary>
        uint _length;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DataSegment"/> class.
        /// </summary>
        /// <param name="source">The source data.</param>
        /// <param name="length">The segment length.</param>
        internal DataSegment(ContentStreamSource source, uint length)
            : base(source, source.GetPosition() + length)
        {
            _length = length;
        }

        #endregion
    }
}
