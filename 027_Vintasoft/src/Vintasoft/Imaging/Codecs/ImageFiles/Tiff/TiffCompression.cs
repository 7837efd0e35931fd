namespace Vintasoft.Imaging.Codecs.ImageFiles.Tiff
{
    /// <summary>
    /// Compressions of TIFF image data (the values of the Compression tag).
    /// </summary>
    public enum TiffCompression
    {
        Unknown = 0,
        None = 1,
        CcittRle = 2,
        CcittGroup3 = 3,
        CcittGroup4 = 4,
        Lzw = 5,
        OldJpeg = 6,
        Jpeg = 7,
        Zip = 8,
        Jpeg2000 = 34712,
        NikonNef = 34713,
        Packbits = 32773
    }
}
