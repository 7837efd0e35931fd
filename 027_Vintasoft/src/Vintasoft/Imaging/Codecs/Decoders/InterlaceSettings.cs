namespace Vintasoft.Imaging.Codecs.Decoders
{
    /// <summary>
    /// The settings of the line by line decoding of an image.
    /// </summary>
    public class InterlaceSettings
    {
    }
}
