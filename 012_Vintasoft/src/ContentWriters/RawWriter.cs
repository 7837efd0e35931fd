using System.IO;

namespace ContentWriters
{
    /// <summary>
    /// Class to represent an Outputter that doesn't filter current buffer.
    /// </summary>
    internal class RawWriter : ContentWriter
    {
        #region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="RawWriter"/> class.
		/// </summary>
		/// <param name="writer">Output data stream.</param>
        internal RawWriter(Stream writer)
            : base(writer)
        {
        }

        #endregion



        #region Methods

		/// <summary>
        /// Writes image data to other stream.
		/// </summary>
		/// <param name="buffer">Image data buffer.</param>
        internal override void Write(byte[] buffer)
        {
            // Copies the whole buffer unchanged.
            output.Write(buffer, 0, buffer.Length);
                	}

        #endregion
    }
}
