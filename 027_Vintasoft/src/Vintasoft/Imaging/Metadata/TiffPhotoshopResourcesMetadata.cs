using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Represents the Photoshop image resources of a TIFF page (TIFF tag PhotoshopImageResources).
    /// </summary>
    public class TiffPhotoshopResourcesMetadata : TiffTagMetadata
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TiffPhotoshopResourcesMetadata"/> class.
        /// </summary>
        /// <param name="tiffTags">TIFF tags of the page, with the PhotoshopImageResources tag.</param>
        internal TiffPhotoshopResourcesMetadata(TiffTagCollection tiffTags)
            : base(tiffTags.Find(TiffTagId.PhotoshopImageResources))
        {
        }

        #endregion

    }
}
