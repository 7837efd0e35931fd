namespace Vintasoft.Imaging.Codecs.ImageFiles.Tiff
{
    /// <summary>
    /// Data types of TIFF tag values (the type field of a directory entry).
    /// </summary>
    public enum TiffTagDataType : ushort
    {
        Byte = 1,
        Ascii = 2,
        Short = 3,
        Long = 4,
        Rational = 5,
        SByte = 6,
        Undefined = 7,
        SShort = 8,
        SLong = 9,
        SRational = 10,
        Float = 11,
        Double = 12,
        IFD = 13,
        Long8 = 16,
        SLong8 = 17,
        IFD8 = 18
    }
}
