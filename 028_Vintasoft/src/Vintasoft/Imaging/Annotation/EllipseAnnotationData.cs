using System;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Drawing;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using AnnotationSupport;

namespace Vintasoft.Imaging.Annotation
{
    #region EllipseAnnotationData

    /// <summary>
    /// Represents an ellipse annotation.
    /// </summary>
    [Serializable]
    public class EllipseAnnotationData : RectangleAnnotationData
    {
        #region Constructors

        #region Public

        /// <summary>
        /// Initializes a new instance of the <see cref="EllipseAnnotationData"/> class.
        /// </summary>
        public EllipseAnnotationData()
            : base()
        {
            // set style
            Border = true;
            // Sets the same style as the base constructor, which has already run.
            FillBrush = new AnnotationSolidBrush(Color.White);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EllipseAnnotationData"/> class.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> object containing the information required to serialize the <see cref="EllipseAnnotationData"/> object.</param>
        /// <param name="context">The <see cref="StreamingContext"/> structure containing the source and destination of the serialized stream associated with the <see cref="EllipseAnnotationData"/> object.</param>
        /// <exception cref="ArgumentNullException">The <b>info</b> parameter is a <b>null</b> reference (Nothing in Visual Basic).</exception>
        public EllipseAnnotationData(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }

        #endregion

        #endregion



        #region Methods

        #region PUBLIC

        /// <summary>
        /// Gets the bounding box of annotation with the specified location, size and rotation angle.
        /// </summary>
        /// <param name="location">The location of the center of the annotation.</param>
        /// <param name="size">The size of the annotation.</param>
        /// <param name="rotation">The angle of the annotation.</param>
        /// <returns>
        /// The bounding box of annotation.
        /// </returns>
        public override RectangleF GetBoundingBox(
            PointF location,
            SizeF size,
            float rotation)
        {
            // normalize angle
            double angle = GeometryUtils.NormalizeAngle(rotation);
            // half of width
            double halfWidth = size.Width / 2.0;
            // half of height
            double halfHeight = size.Height / 2.0;

            // Each half-axis is rotated into a vector; the box's half-sizes come from combining
            // these vectors.
            double tmpX = halfWidth * Math.Cos(angle);
            // This is the y part of the rotated half-width vector.
            double tmpY = halfWidth * Math.Sin(angle);
            // The height axis lies 90° from the width axis.
            double tmpX1 = halfHeight * Math.Cos(angle + Math.PI / 2.0);
            // This is the y part of the rotated half-height vector.
            double tmpY1 = halfHeight * Math.Sin(angle + Math.PI / 2.0);

            // For a rotated ellipse the half-width is sqrt(a²cos²θ + b²sin²θ). Example: a=10, b=5
            // at 90° gives 5.
            float w = (float)Math.Sqrt(tmpX * tmpX + tmpX1 * tmpX1);
            // The half-height is sqrt(a²sin²θ + b²cos²θ); at 0° this equals b.
            float h = (float)Math.Sqrt(tmpY * tmpY + tmpY1 * tmpY1);

            // The box is centered on the location.
            PointF p = new PointF(location.X - w, location.Y - h);
            // Full sizes are twice the computed half-sizes.
            SizeF s = new SizeF(w * 2, h * 2);

            // This fits the curve itself, so it is tighter than the rotated rectangle's box.
            return new RectangleF(p, s);
        }

        #endregion


        #region ICloneable Members

        /// <overloads>
        /// Creates a new object that is a copy of the annotation.
        /// </overloads>
        /// <summary>
        /// Creates a new object that is a copy of the current annotation.
        /// </summary>
        /// <returns>A new object that is a copy of this annotation.</returns>
        public override object Clone()
        {
            // A new ellipse is created so the copy keeps the ellipse type.
            EllipseAnnotationData annotation = new EllipseAnnotationData();
            // Copying is done through CopyTo so that all base fields are copied.
            CopyTo(annotation);
            // The copy is returned as object, as ICloneable requires.
            return annotation;
        }

        #endregion



        #region AnnotationData Members

        /// <summary>
        /// Copies the contents of the current annotation to a target annotation.
        /// </summary>
        /// <param name="target">An annotation that receives the contents of the current annotation.</param>
        /// <exception cref="ArgumentNullException"><b>target</b> is <b>null</b>.</exception>
        public override void CopyTo(AnnotationData target)
        {
            // A target that is not an EllipseAnnotationData throws InvalidCastException.
            EllipseAnnotationData annotation = (EllipseAnnotationData)target;
            // The ellipse adds no fields, so the base copy is the whole copy.
            base.CopyTo(annotation);
        }

        #endregion

        #endregion
    }

    #endregion
}
