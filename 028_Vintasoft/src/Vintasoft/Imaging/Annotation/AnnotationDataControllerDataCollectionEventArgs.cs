using System;

namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// Provides data for the <see cref="AnnotationDataControllerBase.CollectionRemoved"/> event.
    /// </summary>
    public class AnnotationDataControllerDataCollectionEventArgs : EventArgs
    {

        AnnotationDataCollection _annotationDataCollection;

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationDataControllerDataCollectionEventArgs"/> class.
        /// </summary>
        public AnnotationDataControllerDataCollectionEventArgs(AnnotationDataCollection annotationDataCollection)
        {
            _annotationDataCollection = annotationDataCollection;
        }

        /// <summary>Gets the annotation collection.</summary>
        public AnnotationDataCollection AnnotationDataCollection
        {
            get { return _annotationDataCollection; }
        }

    }
}
