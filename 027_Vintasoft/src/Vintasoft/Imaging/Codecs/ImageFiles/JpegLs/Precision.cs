namespace Vintasoft.Imaging.Codecs.ImageFiles.JpegLs
{
    /// <summary>
    /// The sample precision mode of a JPEG-LS frame.
    /// </summary>
    internal enum Precision
    {
    }
}
