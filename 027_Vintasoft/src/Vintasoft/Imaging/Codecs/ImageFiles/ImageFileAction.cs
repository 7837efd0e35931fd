namespace Vintasoft.Imaging.Codecs.ImageFiles
{
    /// <summary>
    /// Specifies the action of an image file that reports progress. No value is named by the
    /// library yet.
    /// </summary>
    public enum ImageFileAction
    {
    }
}
