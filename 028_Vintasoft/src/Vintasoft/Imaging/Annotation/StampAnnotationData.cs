using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// A rubber stamp: a text in a rectangle with rounded corners.
    /// </summary>
    [Serializable]
    public class StampAnnotationData : TextAnnotationData
    {

        float _cornerRadius;

        /// <summary>
        /// Initializes a new instance of the <see cref="StampAnnotationData"/> class.
        /// </summary>
        public StampAnnotationData()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StampAnnotationData"/> class from serialized data.
        /// </summary>
        public StampAnnotationData(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            _cornerRadius = info.GetSingle("CornerRadius");
        }

        /// <summary>Gets or sets the radius of the corners, in pixels.</summary>
        public float CornerRadius
        {
            get { return _cornerRadius; }
            set { SetValue("CornerRadius", ref _cornerRadius, value); }
        }

        /// <summary>
        /// Creates a copy of the annotation.
        /// </summary>
        public override object Clone()
        {
            StampAnnotationData annotation = new StampAnnotationData();
            CopyTo(annotation);
            return annotation;
        }

        /// <summary>
        /// Copies the state of this annotation to <paramref name="target"/>.
        /// </summary>
        public override void CopyTo(AnnotationData target)
        {
            StampAnnotationData annotation = (StampAnnotationData)target;
            base.CopyTo(annotation);
            annotation.CornerRadius = CornerRadius;
        }

        /// <summary>
        /// Writes the annotation into <paramref name="info"/>.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("CornerRadius", _cornerRadius);
        }

    }
}
