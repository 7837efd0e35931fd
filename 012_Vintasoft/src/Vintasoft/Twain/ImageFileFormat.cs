namespace Vintasoft.Twain
{
    /// <summary>
    /// Defines the valid formats of the image file.
    /// </summary>
    public enum ImageFileFormat
    {
        /// <summary>
        /// Bitmap file format.
        /// </summary>
        BMP = 0,

        /// <summary>
        /// JPEG file format.
        /// </summary>
        JPEG = 1,

        /// <summary>
        /// TIFF file format.
        /// </summary>
        TIFF = 2,

        /// <summary>
        /// Portable network graphic file format.
        /// </summary>
        PNG = 3,

        /// <summary>
        /// Graphics interchange format file format.
        /// </summary>
        GIF = 4,

        /// <summary>
        /// PDF file format.
        /// </summary>
        PDF = 5
    }
}
