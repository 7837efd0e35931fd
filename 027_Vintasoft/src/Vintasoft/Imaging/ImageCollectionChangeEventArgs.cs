using System;

namespace Vintasoft.Imaging
{
    /// <summary>
    /// Data of the events raised when an <see cref="ImageCollection"/> changes.
    /// </summary>
    public class ImageCollectionChangeEventArgs : EventArgs
    {
        ImageCollectionChangeAction _action;

        bool _areImagesAssigned;

        VintasoftImage[] _images;

        public ImageCollectionChangeEventArgs(ImageCollectionChangeAction action, VintasoftImage[] images)
            : this(action, true, images)
        {
        }

        public ImageCollectionChangeEventArgs(ImageCollectionChangeAction action, bool areImagesAssigned, VintasoftImage[] images)
        {
            _action = action;
            _areImagesAssigned = areImagesAssigned;
            _images = images;
        }

        /// <summary>
        /// Gets the kind of change.
        /// </summary>
        public ImageCollectionChangeAction Action
        {
            get { return _action; }
        }

        /// <summary>
        /// Gets the images that are added, removed or reordered.
        /// </summary>
        public VintasoftImage[] Images
        {
            get { return _images; }
        }

        /// <summary>
        /// Gets a value indicating whether the images are assigned to the collection.
        /// </summary>
        public bool AreImagesAssigned
        {
            get { return _areImagesAssigned; }
        }
    }
}
