namespace Vintasoft.Imaging.Codecs.ImageFiles.Jpeg2000
{
    /// <summary>
    /// Formats of JPEG 2000 data.
    /// </summary>
    public enum Jpeg2000FileFormat
    {
        /// <summary>
        /// The format is not known.
        /// </summary>
        Unknown,
        /// <summary>
        /// The data is not JPEG 2000.
        /// </summary>
        NotJpeg2000,
        /// <summary>
        /// A JP2 file (boxes around the codestream).
        /// </summary>
        Jp2File,
        /// <summary>
        /// A bare JPEG 2000 codestream.
        /// </summary>
        J2kFile
    }
}
