namespace ColorConversion
{
    /// <summary>
    /// The strategy of the deflate encoder (the values of the deflater engine's strategy).
    /// </summary>
    internal enum ScanPhase
    {
        Default = 0,
        Filtered = 1,
        HuffmanOnly = 2
    }
}
