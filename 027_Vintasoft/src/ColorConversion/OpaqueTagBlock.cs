/*
 * Tag block that forwards source, offset, length and tag code to KindedImageBlock.
 */
using Vintasoft.Imaging.Codecs.ImageFiles;

namespace ColorConversion
{
    internal partial class OpaqueTagBlock : KindedImageBlock
    {
        internal OpaqueTagBlock(ImageFileSource source, long offset, long length, TagCode tag) :
            base(source, offset, length, tag)
        { }
    }
}
