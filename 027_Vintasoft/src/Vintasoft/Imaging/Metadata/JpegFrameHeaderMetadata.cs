using ColorConversion;
using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Represents the frame header (SOFn segment) of JPEG file: sample precision, image size and
    /// number of components; read-only.
    /// </summary>
    public class JpegFrameHeaderMetadata : MetadataNode
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="JpegFrameHeaderMetadata"/> class.
        /// </summary>
        /// <param name="file">JPEG file, which contains the frame header.</param>
        /// <param name="frameHeader">The frame header segment.</param>
        internal JpegFrameHeaderMetadata(JpegFile file, SegmentBase frameHeader)
            : base(frameHeader.GetMarker().ToString(), true)
        {
            AddChild(new IntMetadataNode("SamplePrecision", frameHeader.precision, true));
            AddChild(new IntMetadataNode("Width", frameHeader.width, true));
            AddChild(new IntMetadataNode("Height", frameHeader.height, true));
            AddChild(new IntMetadataNode("ComponentCount", frameHeader.componentIds.Length, true));
        }

        #endregion

    }
}
