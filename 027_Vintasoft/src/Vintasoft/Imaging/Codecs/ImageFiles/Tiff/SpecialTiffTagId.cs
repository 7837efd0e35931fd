namespace Vintasoft.Imaging.Codecs.ImageFiles.Tiff
{
    /// <summary>
    /// Ids of the tags that hold file offsets (image data, sub-directories); their values belong
    /// to one file, so such tags are not copied from one metadata tree to another.
    /// </summary>
    public enum SpecialTiffTagId : ushort
    {
        StripOffsets = 273,
        StripByteCounts = 279,
        TileOffsets = 324,
        TileByteCounts = 325,
        SubIFDs = 330,
        JPEGInterchangeFormat = 513,
        JPEGInterchangeFormatLength = 514,
        ExifIfd = 34665,
        GpsIfd = 34853,
        InteroperabilityIfd = 40965
    }
}
