namespace ColorConversion
{
    /// <summary>
    /// The colour type of a PNG image (the value in the header chunk).
    /// </summary>
    internal enum ScanFlag : byte
    {
        Grayscale = 0,
        Truecolor = 2,
        Indexed = 3,
        GrayscaleAlpha = 4,
        TruecolorAlpha = 6
    }

    /// <summary>
    /// The interlace method of a PNG image (the value in the header chunk).
    /// </summary>
    internal enum ToggleState : byte
    {
        Off = 0,
        On = 1
    }

    /// <summary>
    /// Where reading or writing of a PNG file failed.
    /// </summary>
    internal enum ProcessingStage
    {
        Signature,
        Header,
        Compression,
        Palette,
        ImageData,
        Unsupported,
        InvalidFileFormat,
        IncorrectFileAccess
    }
}
