using System;

namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// Provides data for the event raised when an annotation could not be read.
    /// </summary>
    public class AnnotationDataDeserializationExceptionEventArgs : ExceptionEventArgs
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationDataDeserializationExceptionEventArgs"/> class.
        /// </summary>
        public AnnotationDataDeserializationExceptionEventArgs(Exception exception)
            : base(exception)
        {
        }

    }
}
