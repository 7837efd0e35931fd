using System.IO;
using BitStreams;

namespace ContentWriters
{
    /// <summary>
    /// Class to represent an Outputter that filters through a zlib compressor.
    /// </summary>
    internal class CompressedWriter : ContentWriter
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CompressedWriter"/> class.
        /// </summary>
        /// <param name="writer">Writer stream.</param>
        internal CompressedWriter(Stream writer)
            : base(writer)
        {
        }

        #endregion



        #region Methods

        /// <summary>
        /// Filter a buffer and place the filtered output into
        /// the output stream.
        /// </summary>
        /// <param name="buffer">The buffer to be filtered.</param>
        internal override void Write(byte[] buffer)
        {
            // Each call writes a separate complete zlib stream; calling Write twice gives two
            // streams one after the other.
            ZlibStream os = new ZlibStream(output, new ZlibSettings());
            os.Write(buffer, 0, buffer.Length);
            os.Finish();
        }

        #endregion

    }
}
