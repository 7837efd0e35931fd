using Vintasoft.Imaging.Codecs.ImageFiles;

namespace ColorConversion
{
    /// <summary>
    /// Base class for blocks of a GIF file.
    /// </summary>
    abstract class GifBlock : ImageFileBlockBase
    {
        /// <summary>
        /// Starts the block at the source's current position.
        /// </summary>
        internal GifBlock(ImageFileSource source)
            : base(source)
        {
        }

        internal GifBlock(ImageFileSource source, long offset)
            : base(source, offset)
        {
        }

        /// <summary>
        /// A block with no source gets offset -1.
        /// </summary>
        internal GifBlock()
            : base()
        {
        }

        /// <summary>
        /// Points the block at the source that now holds its data (after the file was rewritten).
        /// </summary>
        internal virtual void CreateBlock(ImageFileSource source)
        {
            SetSource(source);
        }
    }
}
