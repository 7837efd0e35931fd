using System.IO;
using BitStreams;
using Pdf.Encoding;

namespace ContentWriters
{
    /// <summary>
    /// Writer that compresses data with LZW (TIFF compression 5).
    /// </summary>
    internal class EncodedWriter : ContentWriter
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EncodedWriter"/> class.
        /// </summary>
        /// <param name="os">Stream where will be written filtered image data.</param>
        internal EncodedWriter(Stream os)
            : base(os)
        {
        }

        #endregion



        #region Methods

        /// <summary>
        /// Encodes bytes buffer and places the encoded output into
        /// the output stream.
        /// </summary>
        /// <param name="buffer">Input bytes buffer.</param>
        internal override void Write(byte[] buffer)
        {
            // Each buffer (a strip) is written as one LZW stream, from a clear code to the end code.
            byte[] data = LzwDecoder.Encode(buffer);
            output.Write(data, 0, data.Length);
        }

        #endregion

    }
}
