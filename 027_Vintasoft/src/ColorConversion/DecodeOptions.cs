namespace ColorConversion
{
    /// <summary>
    /// Options of the JPEG block decoders (no values are named by the callers yet).
    /// </summary>
    internal enum DecodeOptions
    {
        None
    }
}
