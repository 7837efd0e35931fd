namespace Vintasoft.Twain
{
    /// <summary>
    /// File formats.
    /// </summary>
    public enum FileFormat
        : int
    {
        /// <summary>
        /// Tag Image File Format (TIFF). 
        /// </summary>
        Tiff = 0,

        /// <summary>
        /// Picture file. 
        /// </summary>
        Pict,

        /// <summary>
        /// Windows Bitmap file (BMP).
        /// </summary>
        Bmp,

        /// <summary>
        /// X bitmap file. 
        /// </summary>
        XBM,

        /// <summary>
        /// JPEG File Interchange Format (JFIF).
        /// </summary>
        Jpeg,

        /// <summary>
        /// FlashPix Format. 
        /// </summary>
        FlashPix,

        /// <summary>
        /// Multipage TIFF file.
        /// </summary>
        TiffMulti,

        /// <summary>
        /// Portable Network Graphics file.
        /// </summary>
        Png,

        /// <summary>
        /// Still Picture Interchange File Format.
        /// </summary>
        SPIFF,

        /// <summary>
        /// Exchangeable Image File Format.
        /// </summary>
        EXIF,

        /// <summary>
        /// Portable Document Format. 
        /// </summary>
        PDF,

        /// <summary>
        /// Members without an explicit value continue counting from Tiff = 0, so Jpeg2000 is 11
        /// after PDF at 10.
        /// </summary>
        Jpeg2000,

        /// <summary>
        /// Implicit value 12; inserting a member above this point shifts this and every later
        /// value.
        /// </summary>
        Jpeg2000JPN,

        Jpeg2000JPX,

        /// <summary>
        /// Implicit value 14, so PDFA follows as 15; keep the order if these numbers are stored or
        /// exchanged.
        /// </summary>
        Dejavu,

        /// <summary>
        /// PDF/A, ISO 19005-1.
        /// </summary>
        PDFA,
    }
}
