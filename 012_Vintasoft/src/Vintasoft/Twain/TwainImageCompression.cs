namespace Vintasoft.Twain
{
    /// <summary>
    /// Compression of an acquired image (TWAIN compression values).
    /// </summary>
    public enum TwainImageCompression
    {
        None = 0,
        Group31D = 2,
        Group31DEol = 3,
        Group32D = 4,
        Group4 = 5,
        Jpeg = 6
    }
}
