using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// Base class of the annotations that show an image in a rectangle.
    /// </summary>
    [Serializable]
    public abstract class ImageAnnotationData : RectangleAnnotationData
    {

        bool _maintainAspectRatio;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageAnnotationData"/> class.
        /// </summary>
        protected ImageAnnotationData()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageAnnotationData"/> class from serialized data.
        /// </summary>
        protected ImageAnnotationData(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            _maintainAspectRatio = info.GetBoolean("MaintainAspectRatio");
        }

        /// <summary>
        /// Gets or sets a value indicating whether the image keeps its aspect ratio in the rectangle.
        /// </summary>
        public bool MaintainAspectRatio
        {
            get { return _maintainAspectRatio; }
            set { SetValue("MaintainAspectRatio", ref _maintainAspectRatio, value); }
        }

        /// <summary>
        /// Copies the state of this annotation to <paramref name="target"/>.
        /// </summary>
        public override void CopyTo(AnnotationData target)
        {
            ImageAnnotationData annotation = (ImageAnnotationData)target;
            base.CopyTo(annotation);
            annotation.MaintainAspectRatio = MaintainAspectRatio;
        }

        /// <summary>
        /// Writes the annotation into <paramref name="info"/>.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("MaintainAspectRatio", _maintainAspectRatio);
        }

    }
}
