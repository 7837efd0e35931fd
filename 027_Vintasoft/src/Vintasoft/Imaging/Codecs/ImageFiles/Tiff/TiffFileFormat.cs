namespace Vintasoft.Imaging.Codecs.ImageFiles.Tiff
{
    /// <summary>
    /// Specifies the byte order of a TIFF file.
    /// </summary>
    public enum TiffFileFormat
    {
        /// <summary>LittleEndian.</summary>
        LittleEndian,
        /// <summary>BigEndian.</summary>
        BigEndian
    }
}
