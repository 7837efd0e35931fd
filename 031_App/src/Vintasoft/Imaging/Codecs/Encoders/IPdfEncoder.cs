namespace Vintasoft.Imaging.Codecs.Encoders
{
    /// <summary>
    /// Marks an encoder that saves images as PDF documents.
    /// </summary>
    public interface IPdfEncoder
    {
    }
}
