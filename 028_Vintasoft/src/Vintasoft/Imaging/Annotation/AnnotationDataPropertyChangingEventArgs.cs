using System;
using System.Security.Permissions;
using System.Runtime.Serialization.Formatters.Binary;

namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// Provides data for <see cref="AnnotationData.PropertyChanging"/> event.
    /// </summary>
    public class AnnotationDataPropertyChangingEventArgs : EventArgs
    {
        #region Fields

        /// <summary>
        /// Neither field is checked for null, so either property may return null.
        /// </summary>
        AnnotationData _annotationData;
        /// <summary>
        /// Holds the changing arguments as given, so a handler that changes NewValue changes the
        /// value the sender applies.
        /// </summary>
        ObjectPropertyChangingEventArgs _changingArgs;

        #endregion



        #region Constructors

        /// <overloads>
        /// Initializes a new instance of the <see cref="AnnotationDataPropertyChangingEventArgs"/> class.
        /// </overloads>
        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationDataPropertyChangingEventArgs"/> class.
        /// </summary>
        /// <param name="annotationData">The annotation data.</param>
        /// <param name="changingArgs">The <see cref="ObjectPropertyChangingEventArgs"/> object containing event data.</param>
        public AnnotationDataPropertyChangingEventArgs(AnnotationData annotationData, ObjectPropertyChangingEventArgs changingArgs)
        {
            // The reference is stored as passed; no copy is made.
            _annotationData = annotationData;
            // The reference is stored as passed, so this object and the sender share one argument
            // object.
            _changingArgs = changingArgs;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the annotation data.
        /// </summary>
        /// <value>The annotation data.</value>
        public AnnotationData AnnotationData
        {
            // Returns the annotation whose property is changing.
            get { return _annotationData; }
        }

        /// <summary>
        /// Gets the <see cref="ObjectPropertyChangingEventArgs"/> object containing event data.
        /// </summary>
        /// <value>The <see cref="ObjectPropertyChangingEventArgs"/> object containing event data.</value>
        public ObjectPropertyChangingEventArgs ChangingArgs
        {
            // Through these arguments a handler can read or replace the new value.
            get { return _changingArgs; }
        }

        #endregion
    }
}
