namespace ColorConversion
{
    /// <summary>
    /// Device attribute: reflective or transparent media (ICC profile header).
    /// </summary>
    internal enum ScanState
    {
        Reflective,
        Transparent,
    }

    /// <summary>
    /// Device attribute: glossy or matte media (ICC profile header).
    /// </summary>
    internal enum OutputMode
    {
        Glossy,
        Matte,
    }

    /// <summary>
    /// Device attribute: positive or negative media (ICC profile header).
    /// </summary>
    internal enum ReadMode
    {
        Positive,
        Negative,
    }

    /// <summary>
    /// Device attribute: color or monochrome media (ICC profile header).
    /// </summary>
    internal enum SyncMode
    {
        Color,
        Monochrome,
    }
}
