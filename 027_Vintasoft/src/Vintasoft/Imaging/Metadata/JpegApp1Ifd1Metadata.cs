using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Represents a thumbnail branch of TIFF metadata tree of JPEG codec application 1 metadata.
    /// </summary>
    public class JpegApp1Ifd1Metadata : TiffIfdMetadata
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="JpegApp1Ifd1Metadata"/> class.
        /// </summary>
        /// <param name="jpegPage">JPEG metadata.</param>
        internal JpegApp1Ifd1Metadata(JpegPage jpegPage)
            : base(MetadataName.JpegApp1Ifd1, jpegPage.Exif.ThumbnailFileDirectory)
        {
        }

        #endregion

    }
}
