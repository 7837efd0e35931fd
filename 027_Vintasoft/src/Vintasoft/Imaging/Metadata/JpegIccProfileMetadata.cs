using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg;

namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// Represents the ICC profile of JPEG file (the APP2 ICC_PROFILE segments).
    /// </summary>
    public class JpegIccProfileMetadata : IccProfileMetadata
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="JpegIccProfileMetadata"/> class.
        /// </summary>
        /// <param name="file">JPEG file, which contains the ICC profile.</param>
        internal JpegIccProfileMetadata(JpegFile file)
            : base(file.GetIccProfile())
        {
        }

        #endregion

    }
}
