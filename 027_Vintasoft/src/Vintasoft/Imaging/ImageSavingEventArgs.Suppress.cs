namespace Vintasoft.Imaging
{
    public sealed partial class ImageSavingEventArgs
    {
        bool _suppress;

        /// <summary>
        /// Gets or sets a value indicating whether the image is left out of the saving without
        /// cancelling the saving of the other images.
        /// </summary>
        public bool Suppress
        {
            get { return _suppress; }
            set { _suppress = value; }
        }
    }
}
