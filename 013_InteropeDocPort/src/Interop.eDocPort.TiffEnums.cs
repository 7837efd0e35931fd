namespace Interop.eDocPort
{
    /// <summary>
    /// B&W compression.
    /// </summary>
    public enum tiffBwCompression
    {
        /// <summary>
        /// TIFF RLE compression.
        /// </summary>
        typeTiffRLE = 0,

        /// <summary>
        /// TIFF Group 3 compression.
        /// </summary>
        typeTiffGroup3 = 1,

        /// <summary>
        /// TIFF Group 3 2D compression.
        /// </summary>
        typeTiffGroup32d = 2,

        /// <summary>
        /// TIFF Group 4 compression.
        /// </summary>
        typeTiffGroup4 = 3,

        /// <summary>
        /// TIFF LZW compression.
        /// </summary>
        typeTiffLZW = 4,

        /// <summary>
        /// TIFF packbit compression.
        /// </summary>
        typeTiffPackBits = 5,
    }

    /// <summary>
    /// Compression method for color scanning.
    /// </summary>
    public enum tiffColorCompression
    {
        /// <summary>
        /// The uncompressed file.
        /// </summary>
        typeTiffColorUncompressed = 0,

        /// <summary>
        /// The jpeg compression file.
        /// </summary>
        typeTiffColorJpeg = 1,

        /// <summary>
        /// The lzw compression file.
        /// </summary>
        typeTiffColorLzw = 2,

        /// <summary>
        /// The pack compression file.
        /// </summary>
        typeTifColorPack = 3,
    }

    /// <summary>
    /// Tiff formats.
    /// </summary>
    public enum tiffFormat
    {
        /// <summary>
        /// B&W tiff.
        /// </summary>
        typeTiffMono = 0,

        /// <summary>
        /// Color tiff.
        /// </summary>
        typeTiffColor = 1,
    }

    /// <summary>
    /// Color subsampling options.
    /// </summary>
    public enum tiffSubsampling
    {
        /// <summary>
        /// No subsampling.
        /// </summary>
        typeTiffSubsamplingNo = 0,

        /// <summary>
        /// Subsample in x axis.
        /// </summary>
        typeTiffSubsamplingHorz = 1,

        /// <summary>
        /// Subsample in y axis.
        /// </summary>
        typeTiffSubsamplingVert = 2,

        /// <summary>Subsample in both axes.
        /// </summary>
        typeTiffSubsamplingHorzVert = 3,
    }
}
