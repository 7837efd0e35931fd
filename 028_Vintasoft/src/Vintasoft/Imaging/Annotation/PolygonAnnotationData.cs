using System;
using System.Runtime.Serialization;

namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// A polygon annotation (a closed polyline that may be filled).
    /// </summary>
    [Serializable]
    public class PolygonAnnotationData : LinesAnnotationData
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="PolygonAnnotationData"/> class.
        /// </summary>
        public PolygonAnnotationData()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PolygonAnnotationData"/> class from serialized data.
        /// </summary>
        public PolygonAnnotationData(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Creates a copy of the annotation.
        /// </summary>
        public override object Clone()
        {
            PolygonAnnotationData annotation = new PolygonAnnotationData();
            CopyTo(annotation);
            return annotation;
        }

    }
}
