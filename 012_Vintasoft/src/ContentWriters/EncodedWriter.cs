using System.IO;
using BitStreams;

namespace ContentWriters
{
    /// <summary>
    /// Writer that encodes data to hexadecimal text.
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
            // Each buffer is written as hexadecimal text straight to the output.
            HexEncoder.Encode(buffer, output);
        }

        #endregion

    }
}
