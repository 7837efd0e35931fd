namespace Vintasoft.Imaging
{
    /// <summary>
    /// Specifies the type of the image source.
    /// </summary>
    public enum ImageSourceType
    {
        /// <summary>The image has no source.</summary>
        None,
        /// <summary>The image is loaded from a file.</summary>
        File,
        /// <summary>The image is loaded from a stream.</summary>
        Stream,
        /// <summary>The image is created from another image.</summary>
        Image
    }
}
