namespace Vintasoft.Imaging.Codecs.ImageFiles.Tiff
{
    /// <summary>
    /// Specifies the version of a TIFF file: standard TIFF (version 42) or BigTIFF (version 43).
    /// </summary>
    public enum TiffFileVersion
    {
        StandardTIFF,
        BigTIFF
    }
}
