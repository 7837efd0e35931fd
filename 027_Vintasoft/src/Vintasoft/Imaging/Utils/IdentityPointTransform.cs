namespace Vintasoft.Imaging.Utils
{
    /// <summary>
    /// The transform that leaves points unchanged (as <see cref="PixelsToImageViewerPointFTransform"/> does).
    /// </summary>
    internal class IdentityPointTransform : PixelsToImageViewerPointFTransform
    {
    }
}
