namespace Vintasoft.Imaging.Codecs.ImageFiles.JpegLs
{
    /// <summary>
    /// The exception that is thrown when a JPEG-LS stream (ITU-T T.87) holds values the decoder can not use.
    /// </summary>
    public class JpegLsFileException : ImageFileException
    {
        internal JpegLsFileException(SingleValue error)
            : base(null)
        {
        }
    }
}
