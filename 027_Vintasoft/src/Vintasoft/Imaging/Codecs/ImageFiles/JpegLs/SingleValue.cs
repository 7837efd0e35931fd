namespace Vintasoft.Imaging.Codecs.ImageFiles.JpegLs
{
    /// <summary>
    /// The errors a JPEG-LS stream can give.
    /// </summary>
    internal enum SingleValue
    {
        /// <summary>
        /// The preset parameters (LSE marker segment) are not valid.
        /// </summary>
        InvalidPresetParameters
    }
}
