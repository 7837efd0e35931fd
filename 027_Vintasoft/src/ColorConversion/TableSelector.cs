namespace ColorConversion
{
    /// <summary>
    /// The smoothing algorithm of <see cref="SmoothingCommand"/>.
    /// </summary>
    internal enum TableSelector
    {
        Mean,
        Median,
        Midpoint
    }
}
