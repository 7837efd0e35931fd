using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Security.Permissions;

using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// A ruler: a line labelled with its length.
    /// </summary>
    [Serializable]
    public class RulerAnnotationData : LineAnnotationData
    {

        AnnotationFont _font = new AnnotationFont(FontFamily.GenericSansSerif.Name, 12f);
        Color _foreColor = Color.Black;
        UnitOfMeasure _unitOfMeasure = UnitOfMeasure.Inches;

        /// <summary>
        /// Initializes a new instance of the <see cref="RulerAnnotationData"/> class.
        /// </summary>
        public RulerAnnotationData()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RulerAnnotationData"/> class from serialized data.
        /// </summary>
        public RulerAnnotationData(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            _font = (AnnotationFont)info.GetValue("Font", typeof(AnnotationFont));
            _foreColor = (Color)info.GetValue("ForeColor", typeof(Color));
            _unitOfMeasure = (UnitOfMeasure)info.GetValue("UnitOfMeasure", typeof(UnitOfMeasure));
        }

        /// <summary>Gets or sets the font of the ruler text.</summary>
        public AnnotationFont Font
        {
            get { return _font; }
            set { SetValue("Font", ref _font, value); }
        }

        /// <summary>Gets or sets the color of the ruler text.</summary>
        public Color ForeColor
        {
            get { return _foreColor; }
            set { SetValue("ForeColor", ref _foreColor, value); }
        }

        /// <summary>Gets or sets the unit the length is given in.</summary>
        public UnitOfMeasure UnitOfMeasure
        {
            get { return _unitOfMeasure; }
            set { SetValue("UnitOfMeasure", ref _unitOfMeasure, value); }
        }

        /// <summary>
        /// Returns the length of the line in <see cref="UnitOfMeasure"/> at the specified resolution.
        /// </summary>
        public string GetRulerText(Resolution resolution)
        {
            return GetLengthText(GetLinePointsInImageSpace(), _unitOfMeasure, resolution);
        }

        /// <summary>
        /// Returns the length of a polyline, converted from pixels to a unit at a resolution.
        /// </summary>
        internal static string GetLengthText(PointF[] points, UnitOfMeasure unitOfMeasure, Resolution resolution)
        {
            double length = 0;
            for (int i = 1; i < points.Length; i++)
            {
                double dx = (points[i].X - points[i - 1].X) / resolution.Horizontal;
                double dy = (points[i].Y - points[i - 1].Y) / resolution.Vertical;
                length += Math.Sqrt(dx * dx + dy * dy);
            }
            // the length in inches, as pixels of a 1 dpi image
            return (length / UnitOfMeasureConverter.ConvertToPixels(1, unitOfMeasure, 1)).ToString("0.##");
        }

        /// <summary>
        /// Creates a copy of the annotation.
        /// </summary>
        public override object Clone()
        {
            RulerAnnotationData annotation = new RulerAnnotationData();
            CopyTo(annotation);
            return annotation;
        }

        /// <summary>
        /// Copies the state of this annotation to <paramref name="target"/>.
        /// </summary>
        public override void CopyTo(AnnotationData target)
        {
            RulerAnnotationData annotation = (RulerAnnotationData)target;
            base.CopyTo(annotation);
            annotation.Font = Font == null ? null : (AnnotationFont)Font.Clone();
            annotation.ForeColor = ForeColor;
            annotation.UnitOfMeasure = UnitOfMeasure;
        }

        /// <summary>
        /// Writes the annotation into <paramref name="info"/>.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Font", _font);
            info.AddValue("ForeColor", _foreColor);
            info.AddValue("UnitOfMeasure", _unitOfMeasure);
        }

    }
}
