using System;
using System.Collections.Generic;

namespace Vintasoft.Imaging.Annotation.UI
{
    /// <summary>
    /// Specifies which annotations should be drawed on image.
    /// </summary>
    public class AnnotationViewController : IDisposable
    {

        #region Fields

        AnnotationDataControllerBase _dataController;

        /// <summary>
        /// Holds one cached view collection per data collection, created lazily and guarded by
        /// lockObject.
        /// </summary>
        Dictionary<AnnotationDataCollection, AnnotationViewCollection> _viewCollections = new Dictionary<AnnotationDataCollection, AnnotationViewCollection>();

        object lockObject = new object();

        #endregion



        #region Constructor

        /// <summary>
        /// Creates a new instance of the <b>AnnotationViewController</b> class that stores the
        /// specified annotation data controller.
        /// </summary>
        /// <param name="dataController">Manages the annotations.</param>
        public AnnotationViewController(AnnotationDataControllerBase dataController)
        {
            if (dataController == null)
                throw new ArgumentNullException("dataController");

            _dataController = dataController;
            // The handler drops cached views when their data collection is removed; Dispose
            // unsubscribes it.
            _dataController.CollectionRemoved += new EventHandler<AnnotationDataControllerDataCollectionEventArgs>(dataController_CollectionRemoved);
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the container of images that include displayed annotations.
        /// </summary>
        public ImageCollection Images
        {
            get
            {
                return _dataController.Images;
            }
        }

        /// <summary>
        /// Gets the container of annotation data.
        /// </summary>
        public AnnotationDataControllerBase DataController
        {
            get
            {
                return _dataController;
            }
        }

        #endregion



        #region Methods

        #region PUBLIC

        /// <summary>
        /// Gets the annotation view collection of the image at the specified index.
        /// </summary>
        /// <param name="index">Image index.</param>
        public AnnotationViewCollection this[int index]
        {
            get
            {
                return GetAnnotationsView(index);
            }
        }

        /// <summary>
        /// Gets the annotation view collection of the image at the specified index.
        /// </summary>
        /// <param name="index">Image index.</param>
        public AnnotationViewCollection GetAnnotationsView(int index)
        {
            return GetAnnotationsView(Images[index]);
        }

        /// <summary>
        /// Gets the annotation view collection of the specified image.
        /// </summary>
        /// <param name="image">The image.</param>
        public AnnotationViewCollection GetAnnotationsView(VintasoftImage image)
        {
            return GetAnnotationsView(_dataController.GetAnnotations(image));
        }

        /// <summary>
        /// Gets the annotation view collection for data collection.
        /// </summary>
        /// <param name="dataCollection">Data collection.</param>
        public AnnotationViewCollection GetAnnotationsView(AnnotationDataCollection dataCollection)
        {
            AnnotationViewCollection viewCollection;
            lock (lockObject)
            {
                // The same data collection always maps to the same view collection, so edits made
                // through one view are visible through every caller.
                _viewCollections.TryGetValue(dataCollection, out viewCollection);
                if (viewCollection == null)
                {
                    viewCollection = new AnnotationViewCollection(dataCollection);
                    _viewCollections[dataCollection] = viewCollection;
                }
                return viewCollection;
            }
        }

        /// <summary>
        /// Gets the cloned image from the container, that marked with given <b>index</b>, and with burned at it
        /// annotations from the container, that marked with the same <b>index</b>.
        /// </summary>
        /// <param name="index">Index of the image.</param>
        /// <returns>
        /// Cloned image from the container, that marked with given <b>index</b>, and with burned at it
        /// annotations from the container, that marked with the same <b>index</b>.
        /// </returns>
        /// <exception cref="System.ArgumentOutOfRangeException">An argument is out of range.</exception>
        public VintasoftImage GetImageWithAnnotations(int index)
        {
            if (index < 0 || index >= Images.Count)
                throw new ArgumentOutOfRangeException(AnnotationResources.AnnotationDataController_IndexIsInvalid);

            VintasoftImage image = (VintasoftImage)Images[index].Clone();
            AnnotationViewCollection annotationViewCollection = GetAnnotationsView(index);
            annotationViewCollection.Draw(image, Images[index]);
            return image;
        }

        /// <summary>
        /// Burns the annotation collection to images.
        /// </summary>
        /// <param name="annotations">Annotation collection that should be burned.</param>
        public void BurnAnnotationCollectionOnImages(AnnotationViewCollection annotations)
        {
            // Draws the given collection onto every image after clearing each image's own
            // annotations.
            for (int i = 0; i < Images.Count; i++)
            {
                AnnotationViewCollection viewCollection = GetAnnotationsView(i);
                viewCollection.ClearAndDisposeItems();
                // Annotations are drawn onto a clone, and the clone then replaces the image
                // content.
                VintasoftImage previousImage = (VintasoftImage)Images[i].Clone();

                annotations.Draw(previousImage, Images[i]);
                Images[i].SetImage(previousImage);
            }
        }

        /// <summary>
        /// Burns the annotation collection of the image with a specified index.
        /// </summary>
        /// <param name="index">Image index.</param>
        public void BurnAnnotationCollectionOnImage(int index)
        {
            AnnotationViewCollection annotationViewCollection = GetAnnotationsView(index);
            // An image with no annotations is left unchanged.
            if (annotationViewCollection.Count > 0)
            {
                VintasoftImage previousImage = (VintasoftImage)Images[index].Clone();

                annotationViewCollection.Draw(previousImage, Images[index]);
                Images[index].SetImage(previousImage);
                annotationViewCollection.ClearAndDisposeItems();
            }
        }

        /// <summary>
        /// Burns the annotation collection of the specified image.
        /// </summary>
        /// <param name="image">Image for that need to burn annotations.</param>
        public void BurnAnnotationCollectionOnImage(VintasoftImage image)
        {
            // If the image isn't in Images, IndexOf gives -1 and the indexed lookup fails.
            BurnAnnotationCollectionOnImage(Images.IndexOf(image));
        }

        /// <summary>
        /// Releases resources that are owned by this annotation view controller.
        /// </summary>
        public void Dispose()
        {
            // A null dictionary marks the controller as already disposed, so a second Dispose call
            // does nothing.
            if (_viewCollections == null)
                return;

            _dataController.CollectionRemoved -= new EventHandler<AnnotationDataControllerDataCollectionEventArgs>(dataController_CollectionRemoved);

            // The views are copied out and the dictionary cleared before they're disposed, so the
            // controller no longer refers to them while they're being disposed.
            AnnotationViewCollection[] collections = new AnnotationViewCollection[_viewCollections.Count];
            _viewCollections.Values.CopyTo(collections, 0);
            _viewCollections.Clear();
            _viewCollections = null;

            foreach (AnnotationViewCollection collection in collections)
                collection.Dispose();
        }

        #endregion

        #region PRIVATE

        private void dataController_CollectionRemoved(object sender, AnnotationDataControllerDataCollectionEventArgs e)
        {
            // The removed collection's view is dropped from the cache but not disposed here.
            _viewCollections.Remove(e.AnnotationDataCollection);
        }

        #endregion

        #endregion

    }
}
