namespace Vintasoft.Imaging.Codecs.ImageFiles.Gif
{
    /// <summary>
    /// Specifies the version of a GIF file.
    /// </summary>
    public enum GifFileVersion
    {
        /// <summary>Version87a.</summary>
        Version87a,
        /// <summary>Version89a.</summary>
        Version89a
    }
}
