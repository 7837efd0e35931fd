namespace Vintasoft.Imaging.UI
{
    /// <summary>
    /// The rest of the <see cref="ThumbnailViewer"/>: where its thumbnail events come from.
    /// </summary>
    public partial class ThumbnailViewer
    {
        /// <summary>
        /// Returns the object that raises the thumbnail events of the viewer: its thumbnail rendering queue.
        /// </summary>
        internal ThumbnailRenderingQueue GetThumbnailEventRaiser()
        {
            return thumbnailGenerator;
        }
    }
}
