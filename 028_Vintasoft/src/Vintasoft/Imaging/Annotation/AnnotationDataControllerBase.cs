using System;
using System.Collections.Generic;

namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// Keeps one <see cref="AnnotationDataCollection"/> for each image of an
    /// <see cref="ImageCollection"/>; a collection is made, and filled by
    /// <see cref="LoadAnnotations"/>, when it is first asked for, and dropped when its image leaves
    /// the image collection.
    /// </summary>
    public abstract class AnnotationDataControllerBase : IDisposable
    {

        #region Fields

        ImageCollection _images;
        Dictionary<VintasoftImage, AnnotationDataCollection> _annotations = new Dictionary<VintasoftImage, AnnotationDataCollection>();
        object _lockObject = new object();

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationDataControllerBase"/> class.
        /// </summary>
        protected AnnotationDataControllerBase(ImageCollection images)
        {
            _images = images;
            _images.ImageCollectionChanged += Images_ImageCollectionChanged;
        }

        #endregion



        #region Properties

        /// <summary>Gets the images whose annotations are kept.</summary>
        public ImageCollection Images
        {
            get { return _images; }
        }

        #endregion



        #region Events

        /// <summary>
        /// Occurs when the annotation collection of an image that left the image collection is dropped.
        /// </summary>
        public event EventHandler<AnnotationDataControllerDataCollectionEventArgs> CollectionRemoved;

        /// <summary>
        /// Occurs when an annotation could not be read.
        /// </summary>
        public event EventHandler<AnnotationDataDeserializationExceptionEventArgs> AnnotationDataDeserializationException;

        #endregion



        #region Methods

        #region PUBLIC

        /// <summary>Returns the annotations of the image at <paramref name="index"/>.</summary>
        public AnnotationDataCollection GetAnnotations(int index)
        {
            return GetAnnotations(_images[index]);
        }

        /// <summary>Returns the annotations of <paramref name="image"/>.</summary>
        public AnnotationDataCollection GetAnnotations(VintasoftImage image)
        {
            lock (_lockObject)
            {
                AnnotationDataCollection annotations;
                if (!_annotations.TryGetValue(image, out annotations))
                {
                    annotations = new AnnotationDataCollection();
                    LoadAnnotations(image, annotations);
                    _annotations[image] = annotations;
                    SubscribeToImageEvents(image);
                }
                return annotations;
            }
        }

        /// <summary>
        /// Stops following the image collection and its images.
        /// </summary>
        public void Dispose()
        {
            _images.ImageCollectionChanged -= Images_ImageCollectionChanged;
            lock (_lockObject)
            {
                foreach (VintasoftImage image in _annotations.Keys)
                    UnsubscribeFromImageEvents(image);
                _annotations.Clear();
            }
        }

        #endregion


        #region PROTECTED

        /// <summary>Fills <paramref name="annotations"/> with the annotations stored in <paramref name="image"/>.</summary>
        protected abstract void LoadAnnotations(VintasoftImage image, AnnotationDataCollection annotations);

        /// <summary>Starts following the events of <paramref name="image"/>.</summary>
        protected abstract void SubscribeToImageEvents(VintasoftImage image);

        /// <summary>Stops following the events of <paramref name="image"/>.</summary>
        protected abstract void UnsubscribeFromImageEvents(VintasoftImage image);

        /// <summary>Raises the <see cref="AnnotationDataDeserializationException"/> event.</summary>
        protected virtual void OnAnnotationDataDeserializationException(AnnotationDataDeserializationExceptionEventArgs e)
        {
            if (AnnotationDataDeserializationException != null)
                AnnotationDataDeserializationException(this, e);
        }

        /// <summary>Raises the <see cref="CollectionRemoved"/> event.</summary>
        protected virtual void OnCollectionRemoved(AnnotationDataControllerDataCollectionEventArgs e)
        {
            if (CollectionRemoved != null)
                CollectionRemoved(this, e);
        }

        #endregion


        #region PRIVATE

        void Images_ImageCollectionChanged(object sender, ImageCollectionChangeEventArgs e)
        {
            if (e.Action != ImageCollectionChangeAction.RemoveImages && e.Action != ImageCollectionChangeAction.Clear)
                return;
            List<AnnotationDataCollection> removed = new List<AnnotationDataCollection>();
            lock (_lockObject)
            {
                List<VintasoftImage> images = new List<VintasoftImage>(_annotations.Keys);
                foreach (VintasoftImage image in images)
                {
                    if (_images.IndexOf(image) >= 0)
                        continue;
                    UnsubscribeFromImageEvents(image);
                    removed.Add(_annotations[image]);
                    _annotations.Remove(image);
                }
            }
            foreach (AnnotationDataCollection annotations in removed)
                OnCollectionRemoved(new AnnotationDataControllerDataCollectionEventArgs(annotations));
        }

        #endregion

        #endregion

    }
}
