using System.IO;

namespace ContentWriters
{
    /// <summary>
    /// Abstract class provides functionality that enables rewriting image data
    /// to other stream with some procession (filtering).
    /// </summary>
    internal abstract class ContentWriter
    {
        /// <summary>
        /// Stream where filtering of image data will be written.
        /// </summary>
        protected Stream output;

        /// <summary>
        /// Initializes a new instance of the ContentWriter class.
        /// </summary>
        /// <param name="output">Stream where will be written filtered image data.</param>
        internal ContentWriter(Stream output)
        {
            this.output = output;
        }

        /// <summary>
        /// Filter a buffer and place the filtered output into
        /// the output stream.
        /// </summary>
        /// <param name="buffer">The buffer to be filtered.</param>
        internal abstract void Write(byte[] buffer);
    }
}
