using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// An image annotation that holds its image.
    /// </summary>
    [Serializable]
    public class EmbeddedImageAnnotationData : ImageAnnotationData
    {

        [NonSerialized]
        VintasoftImage _image;

        /// <summary>
        /// Initializes a new instance of the <see cref="EmbeddedImageAnnotationData"/> class.
        /// </summary>
        public EmbeddedImageAnnotationData()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EmbeddedImageAnnotationData"/> class from serialized data.
        /// </summary>
        public EmbeddedImageAnnotationData(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Bitmap bitmap = (Bitmap)info.GetValue("Image", typeof(Bitmap));
            if (bitmap != null)
                _image = new VintasoftImage(bitmap, true);
        }

        /// <summary>Gets or sets the image.</summary>
        public VintasoftImage Image
        {
            get { return _image; }
            set { SetValue("Image", ref _image, value); }
        }

        /// <summary>
        /// Creates a copy of the annotation (with a copy of the image).
        /// </summary>
        public override object Clone()
        {
            EmbeddedImageAnnotationData annotation = new EmbeddedImageAnnotationData();
            CopyTo(annotation);
            return annotation;
        }

        /// <summary>
        /// Copies the state of this annotation to <paramref name="target"/>.
        /// </summary>
        public override void CopyTo(AnnotationData target)
        {
            EmbeddedImageAnnotationData annotation = (EmbeddedImageAnnotationData)target;
            base.CopyTo(annotation);
            annotation.Image = Image == null ? null : (VintasoftImage)Image.Clone();
        }

        /// <summary>
        /// Writes the annotation into <paramref name="info"/>.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Image", _image == null ? null : _image.GetAsBitmap());
        }

        /// <summary>
        /// Releases the image and the brushes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && _image != null)
            {
                _image.Dispose();
                _image = null;
            }
            base.Dispose(disposing);
        }

    }
}
