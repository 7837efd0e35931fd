namespace App.Resources
{
    /// <summary>
    /// The base of the metadata carried by extension segments (comments, annotations): the data bytes.
    /// </summary>
    internal class SegmentMetadataBase
    {
        /// <summary>
        /// The data of the extension segment.
        /// </summary>
        private byte[] data;

        /// <summary>
        /// Sets the data of the extension segment.
        /// </summary>
        /// <param name="value">The data.</param>
        internal virtual void SetData(byte[] value)
        {
            data = value;
        }

        /// <summary>
        /// Returns the data of the extension segment.
        /// </summary>
        internal virtual byte[] GetData()
        {
            return data;
        }
    }
}
