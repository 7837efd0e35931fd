/*
 * Declares a segment type for the DHP marker with no content handling of its own.
 */
using Vintasoft.Imaging.Codecs.ImageFiles;

namespace ColorConversion
{
    class HierarchicalProgressionBlock : SegmentBase
    {
        internal HierarchicalProgressionBlock(ImageFileSource source)
            : base(source, JpegMarker.Dhp)
        { }
    }
}
