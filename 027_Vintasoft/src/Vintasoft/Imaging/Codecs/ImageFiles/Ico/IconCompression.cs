namespace Vintasoft.Imaging.Codecs.ImageFiles.Ico
{
    /// <summary>
    /// Specifies the compression of an icon image.
    /// </summary>
    public enum IconCompression
    {
        /// <summary>Bmp.</summary>
        Bmp,
        /// <summary>Png.</summary>
        Png
    }
}
