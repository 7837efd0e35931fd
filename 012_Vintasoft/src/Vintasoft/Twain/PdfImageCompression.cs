namespace Vintasoft.Twain
{
    /// <summary>
    /// Defines the types of compression of the PDF image.
    /// </summary>
    public enum PdfImageCompression
    {
        /// <summary>
        /// Compression is not used.
        /// </summary>
        None = 0,

        /// <summary>
        /// CCITT Fax compression.
        /// </summary>
        CcittFax = 1,

        /// <summary>
        /// LZW compression.
        /// </summary>
        LZW = 2,

        /// <summary>
        /// JPEG compression.
        /// </summary>
        JPEG = 3,

        /// <summary>
        /// ZIP compression.
        /// </summary>
        ZIP = 4,

        /// <summary>
        /// Vintasoft selects the best compression for PDF image.
        /// </summary>
        Auto = 10
    }
}
