using System;
using System.Runtime.Serialization;

namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// A highlight: a rectangle blended with the image by multiplication.
    /// </summary>
    [Serializable]
    public class HighlightAnnotationData : RectangleAnnotationData
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="HighlightAnnotationData"/> class.
        /// </summary>
        public HighlightAnnotationData()
            : base()
        {
            BlendingMode = Vintasoft.Imaging.ImageProcessing.BlendingMode.Multiply;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HighlightAnnotationData"/> class from serialized data.
        /// </summary>
        public HighlightAnnotationData(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Creates a copy of the annotation.
        /// </summary>
        public override object Clone()
        {
            HighlightAnnotationData annotation = new HighlightAnnotationData();
            CopyTo(annotation);
            return annotation;
        }

    }
}
