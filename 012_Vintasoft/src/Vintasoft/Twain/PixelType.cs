namespace Vintasoft.Twain
{
    /// <summary>
    /// Pixel type of an image (TWAIN pixel type values).
    /// </summary>
    public enum PixelType
    {
        BW = 0,
        Gray = 1,
        RGB = 2,
        Palette = 3
    }
}
