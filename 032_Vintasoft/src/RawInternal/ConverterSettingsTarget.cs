namespace RawInternal
{
    /// <summary>
    /// Receives the options of the raw data (JPEG-packed, lossless) before decoding.
    /// </summary>
    internal interface ConverterSettingsTarget
    {
        void SetOption(bool value);
    }
}
