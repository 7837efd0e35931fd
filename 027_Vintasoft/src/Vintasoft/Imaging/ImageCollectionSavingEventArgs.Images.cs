namespace Vintasoft.Imaging
{
    public sealed partial class ImageCollectionSavingEventArgs
    {
        ImageCollection _images;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageCollectionSavingEventArgs"/> class.
        /// </summary>
        /// <param name="images">The images that are going to be saved.</param>
        public ImageCollectionSavingEventArgs(ImageCollection images)
        {
            _images = images;
        }

        /// <summary>
        /// Gets the images that are going to be saved.
        /// </summary>
        public ImageCollection Images
        {
            get { return _images; }
        }
    }
}
