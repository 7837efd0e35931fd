using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// A polyline annotation.
    /// </summary>
    [Serializable]
    public class LinesAnnotationData : LineAnnotationDataBase
    {

        bool _useInterpolation;
        AnnotationLineStyle _lineStyle = AnnotationLineStyle.Solid;
        float _lineStylePatternSize = 10;

        /// <summary>
        /// Initializes a new instance of the <see cref="LinesAnnotationData"/> class.
        /// </summary>
        public LinesAnnotationData()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LinesAnnotationData"/> class from serialized data.
        /// </summary>
        public LinesAnnotationData(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            _useInterpolation = info.GetBoolean("UseInterpolation");
            _lineStyle = (AnnotationLineStyle)info.GetValue("LineStyle", typeof(AnnotationLineStyle));
            _lineStylePatternSize = info.GetSingle("LineStylePatternSize");
        }

        /// <summary>
        /// Gets or sets a value indicating whether the lines are drawn as an interpolated curve.
        /// </summary>
        [DefaultValue(false)]
        public bool UseInterpolation
        {
            get { return _useInterpolation; }
            set { SetValue("UseInterpolation", ref _useInterpolation, value); }
        }

        /// <summary>
        /// Gets or sets the line style.
        /// </summary>
        public AnnotationLineStyle LineStyle
        {
            get { return _lineStyle; }
            set { SetValue("LineStyle", ref _lineStyle, value); }
        }

        /// <summary>
        /// Gets or sets the size of the pattern of the line style.
        /// </summary>
        public float LineStylePatternSize
        {
            get { return _lineStylePatternSize; }
            set { SetValue("LineStylePatternSize", ref _lineStylePatternSize, value); }
        }

        /// <summary>
        /// Creates a copy of the annotation.
        /// </summary>
        public override object Clone()
        {
            LinesAnnotationData annotation = new LinesAnnotationData();
            CopyTo(annotation);
            return annotation;
        }

        /// <summary>
        /// Copies the state of this annotation to <paramref name="target"/>.
        /// </summary>
        public override void CopyTo(AnnotationData target)
        {
            LinesAnnotationData annotation = (LinesAnnotationData)target;
            base.CopyTo(annotation);
            annotation.UseInterpolation = UseInterpolation;
            annotation.LineStyle = LineStyle;
            annotation.LineStylePatternSize = LineStylePatternSize;
        }

        /// <summary>
        /// Writes the annotation into <paramref name="info"/>.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("UseInterpolation", _useInterpolation);
            info.AddValue("LineStyle", _lineStyle);
            info.AddValue("LineStylePatternSize", _lineStylePatternSize);
        }

    }
}
