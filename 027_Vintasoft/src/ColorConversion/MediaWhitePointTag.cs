/*
 * Gets a white point by casting the tag's value to ColorantTableBlock and returning its first
 * triple, so the value must be of that type and hold at least one triple.
 */
using Vintasoft.Imaging.Codecs.ImageFiles;

namespace ColorConversion
{
    internal class MediaWhitePointTag : KindedImageBlock
    {
        internal MediaWhitePointTag(ImageFileSource source, long offset, long length, TagCode tag) :
            base(source, offset, length, tag)
        { }

        internal ColorTriple GetWhitePoint()
        {
            var array = ((ColorantTableBlock)GetTagValue()).GetColors();
            return array[0];
        }
    }
}
