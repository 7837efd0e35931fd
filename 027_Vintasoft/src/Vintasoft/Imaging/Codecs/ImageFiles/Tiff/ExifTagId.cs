namespace Vintasoft.Imaging.Codecs.ImageFiles.Tiff
{
    /// <summary>
    /// Ids of the EXIF tags that the code refers to.
    /// </summary>
    public enum ExifTagId : ushort
    {
        MakerNote = 37500
    }
}
