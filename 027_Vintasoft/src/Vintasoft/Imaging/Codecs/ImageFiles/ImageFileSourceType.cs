namespace Vintasoft.Imaging.Codecs.ImageFiles
{
    /// <summary>
    /// Specifies the type of the source of an image file.
    /// </summary>
    public enum ImageFileSourceType
    {
        /// <summary>File.</summary>
        File,
        /// <summary>Stream.</summary>
        Stream
    }
}
