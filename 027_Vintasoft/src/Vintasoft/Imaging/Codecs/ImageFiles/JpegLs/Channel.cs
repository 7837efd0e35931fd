namespace Vintasoft.Imaging.Codecs.ImageFiles.JpegLs
{
    /// <summary>
    /// The interleave mode (ILV) of a JPEG-LS scan, as the scan header stores it.
    /// </summary>
    internal enum Channel : byte
    {
    }
}
