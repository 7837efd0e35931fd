using System.IO;

using AnnotationSupport;

namespace Vintasoft.Imaging.Annotation
{
    public partial class AnnotationDataCollection
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationDataCollection"/> class with the
        /// annotations stored in a stream (Vintasoft binary, Vintasoft XMP or WANG format).
        /// </summary>
        /// <param name="stream">The stream with the annotations.</param>
        /// <param name="imageResolution">The resolution of the image the annotations belong to.</param>
        public AnnotationDataCollection(Stream stream, Resolution imageResolution)
            : this()
        {
            AddRange(new AnnotationPersistence().ReadAnnotations(stream, imageResolution));
        }

    }
}
