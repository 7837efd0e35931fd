namespace ColorConversion
{
    /// <summary>
    /// The kind of a JPEG file error (the segment reader passes the default one).
    /// </summary>
    internal enum JpegSampleMode
    {
        Default
    }
}
