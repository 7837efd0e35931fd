namespace Vintasoft.Imaging.Codecs.ImageFiles
{
    /// <summary>
    /// Specifies the action of an image file that reports progress.
    /// </summary>
    public enum ImageFileAction
    {
        /// <summary>The image file is being saved.</summary>
        Saving,
    }
}
