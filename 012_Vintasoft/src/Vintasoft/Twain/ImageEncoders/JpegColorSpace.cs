namespace Vintasoft.Twain.ImageEncoders
{
    /// <summary>
    /// Color space of the JPEG data.
    /// </summary>
    public enum JpegColorSpace
    {
        Auto
    }
}
