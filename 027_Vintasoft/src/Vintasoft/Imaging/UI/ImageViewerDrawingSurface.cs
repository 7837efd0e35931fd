namespace Vintasoft.Imaging.UI
{
    /// <summary>
    /// The surface of an image viewer: its image as the viewer shows it, its client area visible.
    /// </summary>
    public class ImageViewerDrawingSurface : DrawingSurface
    {
        public ImageViewerDrawingSurface(ImageViewer viewer)
            : base(viewer.Image, viewer.ViewerState.GetTransformToViewer(), viewer.ClientRectangle)
        {
        }
    }
}
