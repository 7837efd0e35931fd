namespace Vintasoft.Imaging.Codecs.ImageFiles.Tiff
{
    /// <summary>
    /// Ids of the TIFF tags that the code refers to.
    /// </summary>
    public enum TiffTagId : ushort
    {
        NewSubFileType = 254,
        ImageWidth = 256,
        ImageLength = 257,
        BitsPerSample = 258,
        Compression = 259,
        PhotometricInterpretation = 262,
        Make = 271,
        Model = 272,
        StripOffsets = 273,
        Orientation = 274,
        SamplesPerPixel = 277,
        RowsPerStrip = 278,
        StripByteCounts = 279,
        XResolution = 282,
        YResolution = 283,
        PlanarConfiguration = 284,
        T4Options = 292,
        ResolutionUnit = 296,
        Predictor = 317,
        ColorMap = 320,
        TileWidth = 322,
        TileLength = 323,
        TileOffsets = 324,
        TileByteCounts = 325,
        SubIFDs = 330,
        ExtraSamples = 338,
        SampleFormat = 339,
        JPEGTables = 347,
        JPEGInterchangeFormat = 513,
        JPEGInterchangeFormatLength = 514,
        XMP = 700,
        WangAnno = 32932,
        PhotoshopImageResources = 34377,
        ExifIfd = 34665,
        ICCProfile = 34675,
        GpsIfd = 34853,
        InteroperabilityIfd = 40965,
        // tags of the annotation blocks: no file or caller gives their numbers, so they carry no
        // initializer (the compiler numbers them after InteroperabilityIfd)
        VintasoftBinaryAnnotations,
        VintasoftXmpAnnotations
    }
}
