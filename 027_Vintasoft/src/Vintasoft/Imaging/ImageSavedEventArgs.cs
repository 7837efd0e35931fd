namespace Vintasoft.Imaging
{
    /// <summary>
    /// Provides data for the event that occurs when an image has been saved.
    /// </summary>
    public sealed class ImageSavedEventArgs : ImageEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImageSavedEventArgs"/> class.
        /// </summary>
        /// <param name="image">The saved image.</param>
        public ImageSavedEventArgs(VintasoftImage image)
            : base(image)
        {
        }
    }
}
