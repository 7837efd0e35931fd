namespace Vintasoft.Imaging.Codecs.ImageFiles.Tiff
{
    /// <summary>
    /// Values of the SampleFormat tag.
    /// </summary>
    public enum SampleFormat
    {
        UnsignedIntegerData = 1
    }
}
