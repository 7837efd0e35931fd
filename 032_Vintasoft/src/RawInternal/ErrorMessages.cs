namespace RawInternal
{
    /// <summary>
    /// Messages of the exceptions thrown while a RAW page is parsed.
    /// </summary>
    internal static class ErrorMessages
    {
        /// <summary>
        /// Each text names the tag as the TIFF and EXIF specifications do, not as the field here is
        /// named.
        /// </summary>
        internal static readonly string BitsPerSampleTagNotFound = "BitsPerSample tag is not found.";
        internal static readonly string ByteCountsTagNotFound = "StripByteCounts tag is not found.";
        internal static readonly string CfaPatternTagNotFound = "CFAPattern tag is not found.";
        internal static readonly string CfaRepeatPatternDimTagNotFound = "CFARepeatPatternDim tag is not found.";
        internal static readonly string CompressionTagNotFound = "Compression tag is not found.";
        /// <summary>
        /// The TIFF tag that holds the height is named ImageLength.
        /// </summary>
        internal static readonly string ImageHeightTagNotFound = "ImageLength tag is not found.";
        internal static readonly string ImageWidthTagNotFound = "ImageWidth tag is not found.";
        internal static readonly string MakeTagNotFound = "Make tag is not found.";
        internal static readonly string MakerNoteTagNotFound = "MakerNote tag is not found.";
        internal static readonly string ModelTagNotFound = "Model tag is not found.";
        internal static readonly string OffsetsTagNotFound = "StripOffsets tag is not found.";
        internal static readonly string PhotometricTagNotFound = "PhotometricInterpretation tag is not found.";
        internal static readonly string RowsPerStripTagNotFound = "RowsPerStrip tag is not found.";
        internal static readonly string SensingMethodTagNotFound = "SensingMethod tag is not found.";
        internal static readonly string SubIfdsTagNotFound = "SubIFDs tag is not found.";
        /// <summary>
        /// This is the only message here that is not about a missing tag.
        /// </summary>
        internal static readonly string UnsupportedCompression = "Compression of raw data is not supported.";
    }
}
