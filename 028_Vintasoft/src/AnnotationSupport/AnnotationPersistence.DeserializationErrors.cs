using Vintasoft.Imaging.Annotation;

namespace AnnotationSupport
{
    internal partial class AnnotationPersistence
    {

        /// <summary>
        /// Passes a formatter's report of an annotation that could not be read on to this
        /// object's handlers.
        /// </summary>
        private void OnAnnotationDataDeserializationExceptionHandler(object sender, AnnotationDataDeserializationExceptionEventArgs e)
        {
            OnAnnotationDataDeserializationException(e);
        }

    }
}
