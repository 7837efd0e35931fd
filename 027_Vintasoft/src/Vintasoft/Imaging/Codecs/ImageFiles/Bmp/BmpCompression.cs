namespace Vintasoft.Imaging.Codecs.ImageFiles.Bmp
{
    /// <summary>
    /// Specifies the compression of the pixels of a BMP image.
    /// </summary>
    public enum BmpCompression
    {
        /// <summary>None.</summary>
        None,
        /// <summary>RLE.</summary>
        RLE,
        /// <summary>Unsupported.</summary>
        Unsupported
    }
}
