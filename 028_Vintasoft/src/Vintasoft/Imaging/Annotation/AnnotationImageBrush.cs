using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// A brush that tiles an image.
    /// </summary>
    [Serializable]
    public class AnnotationImageBrush : AnnotationBrushBase, ISerializable
    {

        VintasoftImage _image;
        WrapMode _wrapMode;
        Matrix _transform = new Matrix();

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationImageBrush"/> class.
        /// </summary>
        public AnnotationImageBrush(VintasoftImage image, WrapMode wrapMode)
            : base(AnnotationBrushType.ImageBrush)
        {
            _image = image;
            _wrapMode = wrapMode;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationImageBrush"/> class from serialized data.
        /// </summary>
        protected AnnotationImageBrush(SerializationInfo info, StreamingContext context)
            : base(AnnotationBrushType.ImageBrush)
        {
            Bitmap bitmap = (Bitmap)info.GetValue("Image", typeof(Bitmap));
            if (bitmap != null)
                _image = new VintasoftImage(bitmap, true);
            _wrapMode = (WrapMode)info.GetValue("WrapMode", typeof(WrapMode));
            float[] m = (float[])info.GetValue("Transform", typeof(float[]));
            _transform = new Matrix(m[0], m[1], m[2], m[3], m[4], m[5]);
        }

        /// <summary>Gets the image of the brush.</summary>
        public VintasoftImage Image
        {
            get { return _image; }
        }

        /// <summary>Gets how the image is tiled.</summary>
        public WrapMode WrapMode
        {
            get { return _wrapMode; }
        }

        /// <summary>Gets the transform of the image.</summary>
        public Matrix Transform
        {
            get { return _transform; }
        }

        /// <summary>Creates a copy of the brush (with a copy of the image).</summary>
        public override object Clone()
        {
            AnnotationImageBrush brush = new AnnotationImageBrush(_image == null ? null : (VintasoftImage)_image.Clone(), _wrapMode);
            brush._transform = _transform.Clone();
            return brush;
        }

        /// <summary>Releases the image.</summary>
        public override void Dispose()
        {
            if (_image != null)
            {
                _image.Dispose();
                _image = null;
            }
        }

        /// <summary>Writes the brush into <paramref name="info"/>.</summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Image", _image == null ? null : _image.GetAsBitmap());
            info.AddValue("WrapMode", _wrapMode);
            info.AddValue("Transform", _transform.Elements);
        }

    }
}
