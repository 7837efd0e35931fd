namespace Vintasoft.Imaging
{
    /// <summary>
    /// Provides data for the progress event of saving an image collection.
    /// </summary>
    public sealed class ImageCollectionSavingProgressEventArgs : ProgressEventArgs
    {
        ImageCollection _images;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageCollectionSavingProgressEventArgs"/> class.
        /// </summary>
        /// <param name="images">The images being saved.</param>
        /// <param name="progress">The progress, in percent.</param>
        /// <param name="canCancel">If it is set to <b>true</b>, then saving can be canceled.</param>
        public ImageCollectionSavingProgressEventArgs(ImageCollection images, int progress, bool canCancel)
            : base(progress, canCancel)
        {
            _images = images;
        }

        /// <summary>
        /// Gets the images being saved.
        /// </summary>
        public ImageCollection Images
        {
            get { return _images; }
        }
    }
}
