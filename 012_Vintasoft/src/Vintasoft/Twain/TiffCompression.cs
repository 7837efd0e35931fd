namespace Vintasoft.Twain
{
    /// <summary>
    /// Specifies the types of compression of the TIFF image.
    /// </summary>
    public enum TiffCompression
    {
        /// <summary>
        /// No compression.
        /// </summary>
        None = 0,

        /// <summary>
        /// CCITT Group 4 compresion.
        /// </summary>
        CCITGroup4 = 4,

        /// <summary>
        /// LZW compression.
        /// </summary>
        LZW = 5,

        /// <summary>
        /// LZ77 compression (same as in the ZIP utility) implemented according to 
        /// "Adobe TIFF Technical Note #2, 3 Mar 2002.".
        /// </summary>
        ZIP = 6,

        /// <summary>
        /// JPEG compression.
        /// </summary>
        JPEG = 7,

        /// <summary>
        /// Vintasoft selects the best compression for TIFF image.
        /// </summary>
        Auto = 10
    }
}
