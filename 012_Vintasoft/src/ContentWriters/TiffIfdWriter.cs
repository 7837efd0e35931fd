namespace ContentWriters
{
    /// <summary>
    /// Writes the entries of a TIFF image file directory.
    /// </summary>
    internal partial class TiffIfdWriter
    {

        /// <summary>
        /// Entries are written at the stream's current position, in call order.
        /// </summary>
        private TiffStream _stream;

        /// <summary>
        /// Initializes a new instance of the <see cref="TiffIfdWriter"/> class.
        /// </summary>
        /// <param name="stream">The TIFF stream.</param>
        internal TiffIfdWriter(TiffStream stream)
        {
            _stream = stream;
        }

    }
}
