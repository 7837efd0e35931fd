using Vintasoft.Imaging.Codecs.ImageFiles;

namespace ColorConversion
{
    /// <summary>
    /// Block whose contents are not interpreted; only its position and length are recorded so it
    /// can be skipped or copied.
    /// </summary>
    internal class UnparsedImageFileBlock : ImageFileBlock
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="UnparsedImageFileBlock"/> class.
        /// </summary>
        /// <param name="source">The image file source.</param>
        /// <param name="position">The position of block.</param>
        /// <param name="length">The length of block data.</param>
        internal UnparsedImageFileBlock(ImageFileSource source, long position, uint length)
            : base(source, position)
        {
            // The length counts data bytes only and is given by the caller, not read from the
            // source.
            SetLength(length);
        }

        #endregion

        /// <summary>
        /// The block's contents are not interpreted.
        /// </summary>
        protected override void Parse()
        {
        }

    }
}
