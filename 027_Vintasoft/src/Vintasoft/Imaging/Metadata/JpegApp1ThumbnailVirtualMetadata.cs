using System.Drawing;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Represents a virtual thumbnail of JPEG codec application 1 segment metadata.
    /// </summary>
    public class JpegApp1ThumbnailVirtualMetadata : ThumbnailMetadata
    {

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="JpegApp1ThumbnailVirtualMetadata"/> class.
        /// </summary>
        internal JpegApp1ThumbnailVirtualMetadata() : base(MetadataName.Thumbnail)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JpegApp1ThumbnailVirtualMetadata"/> class.
        /// </summary>
        /// <param name="size">Size of image thumbnail.</param>
        internal JpegApp1ThumbnailVirtualMetadata(Size size) : base(MetadataName.Thumbnail, size)
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets a value indicating whether metadata node can be removed from parent node.
        /// </summary>
        /// <returns>
        /// <b>True</b> if metadata node can be removed from parent node; otherwise, <b>false</b>.
        /// </returns>
        public override bool CanRemove
        {
            get
            {
                // The EXIF thumbnail may always be removed from its segment.
                return true;
            }
        }

        #endregion

    }
}
