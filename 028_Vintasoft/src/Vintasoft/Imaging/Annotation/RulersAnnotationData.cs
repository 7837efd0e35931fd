using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// A polyline ruler: a polyline labelled with its length.
    /// </summary>
    [Serializable]
    public class RulersAnnotationData : LinesAnnotationData
    {

        AnnotationFont _font = new AnnotationFont(FontFamily.GenericSansSerif.Name, 12f);
        Color _foreColor = Color.Black;
        UnitOfMeasure _unitOfMeasure = UnitOfMeasure.Inches;

        /// <summary>
        /// Initializes a new instance of the <see cref="RulersAnnotationData"/> class.
        /// </summary>
        public RulersAnnotationData()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RulersAnnotationData"/> class from serialized data.
        /// </summary>
        public RulersAnnotationData(SerializationInfo info, StreamingContext context)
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
        /// Returns the length of the polyline in <see cref="UnitOfMeasure"/> at the specified resolution.
        /// </summary>
        public string GetRulerText(Resolution resolution)
        {
            return RulerAnnotationData.GetLengthText(GetLinePointsInImageSpace(), _unitOfMeasure, resolution);
        }

        /// <summary>
        /// Creates a copy of the annotation.
        /// </summary>
        public override object Clone()
        {
            RulersAnnotationData annotation = new RulersAnnotationData();
            CopyTo(annotation);
            return annotation;
        }

        /// <summary>
        /// Copies the state of this annotation to <paramref name="target"/>.
        /// </summary>
        public override void CopyTo(AnnotationData target)
        {
            RulersAnnotationData annotation = (RulersAnnotationData)target;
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
