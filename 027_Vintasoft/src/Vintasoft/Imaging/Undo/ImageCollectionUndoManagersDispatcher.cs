using System;
using System.Linq;

using ColorConversion;
using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageProcessing;

namespace Vintasoft.Imaging.Undo
{
    /// <summary>
    /// Dispatcher over undo managers which are associated with images of image collection.
    /// </summary>
    public class ImageCollectionUndoManagersDispatcher : UndoManagersDispatcher<VintasoftImage>
    {
        #region Fields

        ImageCollection images;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageCollectionUndoManagersDispatcher"/> class.
        /// </summary>
        /// <param name="undoManager">Composite undo manager.</param>
        /// <param name="imageCollection">Image collection.</param>
        public ImageCollectionUndoManagersDispatcher(CompositeUndoManager undoManager, ImageCollection imageCollection)
            : base(undoManager)
        {
            // The collection is checked after the base constructor has already validated the
            // composite manager.
            if (imageCollection == null)
                throw new ArgumentNullException(StringTable.PdfImageCollectionNull());

            this.images = imageCollection;

            // add managers for current images
            AddImagesManagers(images);
            // subscribe to events of image collection
            SubscribeToCollectionEvents(images);
        }

        #endregion
        


        #region Methods

        /// <summary>
        /// Releases all resources used by this object.
        /// </summary>
        public override void Dispose()
        {
            // The collection events are dropped before the base removes the items, so no
            // collection change can add managers during disposal.
            UnSubscribeCollectionEvents(images);
            images = null;
            base.Dispose();
        }

        #endregion
        

        #region Helper methods

        /// <summary>
        /// Adds the undo managers of images.
        /// </summary>
        /// <param name="images">The images.</param>
        void AddImagesManagers(ImageCollection images)
        {
            foreach (VintasoftImage image in images)
                this.AddItem(image);
        }

        /// <summary>
        /// Subscribes to collection events.
        /// </summary>
        /// <param name="collection">The collection.</param>
        void SubscribeToCollectionEvents(ImageCollection collection)
        {
            // The Changing event is handled, so managers are added or removed before the
            // collection itself changes.
            collection.ImageCollectionChanging += collection_ImageCollectionChanging;

        }

        /// <summary>
        /// Unsubscribes from collection events.
        /// </summary>
        /// <param name="collection">The collection.</param>
        void UnSubscribeCollectionEvents(ImageCollection collection)
        {
            collection.ImageCollectionChanging -= collection_ImageCollectionChanging;
        }

        /// <summary>
        /// Add/Remove/Clear undo managers of the images in the list.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ImageCollectionChangeEventArgs"/> 
        /// instance containing the event data.</param>
        void collection_ImageCollectionChanging(object sender, ImageCollectionChangeEventArgs e)
        {
            // Other collection actions are ignored; images are tracked only by add, remove and
            // clear.
            switch (e.Action)
            {
                case ImageCollectionChangeAction.Clear:
                    this.RemoveAllItems();
                    break;

                case ImageCollectionChangeAction.AddImages:
                    // add undo managers
                    AddImagesManagers(e.Images);
                    break;

                case ImageCollectionChangeAction.RemoveImages:
                    // remove undo managers
                    RemoveImagesManagers(e.Images);
                    break;
            }
        }

        /// <summary>
        /// Adds the undo managers of images.
        /// </summary>
        /// <param name="images">The images.</param>
        void AddImagesManagers(params VintasoftImage[] images)
        {
            foreach (VintasoftImage image in images)
                this.AddItem(image);
        }

        /// <summary>
        /// Removes the undo managers of images.
        /// </summary>
        /// <param name="images">The images.</param>
        void RemoveImagesManagers(params VintasoftImage[] images)
        {
            foreach (VintasoftImage image in images)
                this.RemoveItem(image);
        }


        #endregion

    }

}
