namespace ColorConversion
{
    /// <summary>
    /// Specifies the error found in a BMP or DIB file.
    /// </summary>
    internal enum SegmentKind
    {
        /// <summary>The data of the file are invalid.</summary>
        InvalidData,
        /// <summary>The signature of the file is invalid.</summary>
        InvalidSignature,
        /// <summary>The data of the file are not supported.</summary>
        UnsupportedData,
        /// <summary>The stream can not be written.</summary>
        StreamNotWritable,
        /// <summary>The stream is read-only.</summary>
        ReadOnlyStream
    }
}
