namespace ColorConversion
{
    /// <summary>
    /// Units of the JFIF density fields (the byte that stands in the JFIF APP0 segment).
    /// </summary>
    internal enum JfifResolutionUnit : byte
    {
        PixelAspectRatio = 0,
        DotsPerInch = 1,
        DotsPerCm = 2
    }
}
