/*
 * Tag block that passes source, offset, length and tag code straight to KindedImageBlock.
 */
using Vintasoft.Imaging.Codecs.ImageFiles;

namespace ColorConversion
{
    internal partial class ReservedTagBlock : KindedImageBlock
    {
        internal ReservedTagBlock(ImageFileSource source, long offset, long length, TagCode tag) :
            base(source, offset, length, tag)
        { }
    }
}
