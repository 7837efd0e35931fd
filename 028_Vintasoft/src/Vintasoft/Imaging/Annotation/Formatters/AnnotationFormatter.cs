using System;
using System.IO;
using System.Runtime.Serialization;

namespace Vintasoft.Imaging.Annotation.Formatters
{
    /// <summary>
    /// Base class of the formatters that write annotations into a stream and read them back.
    /// </summary>
    public abstract class AnnotationFormatter
    {

        #region Fields

        Resolution _imageResolution;
        StreamingContext _context = new StreamingContext(StreamingContextStates.All);

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationFormatter"/> class.
        /// </summary>
        protected AnnotationFormatter()
            : this(Resolution.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationFormatter"/> class for the
        /// annotations of an image of <paramref name="imageResolution"/>.
        /// </summary>
        protected AnnotationFormatter(Resolution imageResolution)
        {
            _imageResolution = imageResolution;
        }

        #endregion



        #region Properties

        /// <summary>Gets the resolution of the image the annotations belong to.</summary>
        public Resolution ImageResolution
        {
            get { return _imageResolution; }
        }

        /// <summary>Gets or sets the streaming context used for serialization.</summary>
        public virtual StreamingContext Context
        {
            get { return _context; }
            set { _context = value; }
        }

        #endregion



        #region Events

        /// <summary>
        /// Occurs when an annotation could not be read; the other annotations are still read.
        /// </summary>
        public event EventHandler<AnnotationDataDeserializationExceptionEventArgs> AnnotationDataDeserializationException;

        #endregion



        #region Methods

        /// <summary>Reads annotations from <paramref name="serializationStream"/> (an AnnotationData[]).</summary>
        public abstract object Deserialize(Stream serializationStream);

        /// <summary>Writes <paramref name="graph"/> (annotations) into <paramref name="serializationStream"/>.</summary>
        public abstract void Serialize(Stream serializationStream, object graph);

        /// <summary>Raises the <see cref="AnnotationDataDeserializationException"/> event.</summary>
        protected virtual void OnAnnotationDataDeserializationException(AnnotationDataDeserializationExceptionEventArgs e)
        {
            if (AnnotationDataDeserializationException != null)
                AnnotationDataDeserializationException(this, e);
        }

        /// <summary>
        /// Returns the annotations of a graph: an <see cref="AnnotationDataCollection"/>, an
        /// array of annotations or one annotation.
        /// </summary>
        internal static AnnotationData[] GetAnnotations(object graph)
        {
            if (graph is AnnotationDataCollection)
                return ((AnnotationDataCollection)graph).ToArray();
            if (graph is AnnotationData[])
                return (AnnotationData[])graph;
            if (graph is AnnotationData)
                return new AnnotationData[] { (AnnotationData)graph };
            throw new ArgumentException(null, "graph");
        }

        #endregion

    }
}
