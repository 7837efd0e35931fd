using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// Describes the pen that draws an annotation outline: colour or brush, width, dashes, caps
    /// and joins.
    /// </summary>
    [Serializable]
    public class AnnotationPen : ICloneable, ISerializable
    {

        #region Fields

        Color _color;
        float _width;
        AnnotationBrushBase _brush;
        AnnotationPenDashStyle _dashStyle = AnnotationPenDashStyle.Solid;
        float[] _dashPattern;
        float _dashOffset;
        AnnotationPenDashCap _dashCap = AnnotationPenDashCap.Flat;
        LineCap _startCap = new LineCap();
        LineCap _endCap = new LineCap();
        AnnotationPenLineJoin _lineJoin = AnnotationPenLineJoin.Miter;
        float _miterLimit = 10;
        AnnotationPenAlignment _alignment = AnnotationPenAlignment.Center;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationPen"/> class.
        /// </summary>
        public AnnotationPen(Color color, float width)
        {
            _color = color;
            _width = width;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationPen"/> class from serialized data.
        /// </summary>
        protected AnnotationPen(SerializationInfo info, StreamingContext context)
        {
            _color = (Color)info.GetValue("Color", typeof(Color));
            _width = info.GetSingle("Width");
            _brush = (AnnotationBrushBase)info.GetValue("Brush", typeof(AnnotationBrushBase));
            _dashStyle = (AnnotationPenDashStyle)info.GetValue("DashStyle", typeof(AnnotationPenDashStyle));
            _dashPattern = (float[])info.GetValue("DashPattern", typeof(float[]));
            _dashOffset = info.GetSingle("DashOffset");
            _dashCap = (AnnotationPenDashCap)info.GetValue("DashCap", typeof(AnnotationPenDashCap));
            _startCap = (LineCap)info.GetValue("StartCap", typeof(LineCap));
            _endCap = (LineCap)info.GetValue("EndCap", typeof(LineCap));
            _lineJoin = (AnnotationPenLineJoin)info.GetValue("LineJoin", typeof(AnnotationPenLineJoin));
            _miterLimit = info.GetSingle("MiterLimit");
            _alignment = (AnnotationPenAlignment)info.GetValue("Alignment", typeof(AnnotationPenAlignment));
        }

        #endregion



        #region Properties

        /// <summary>Gets or sets the pen colour (used when <see cref="Brush"/> is null).</summary>
        public Color Color
        {
            get { return _color; }
            set { _color = value; }
        }

        /// <summary>Gets or sets the pen width.</summary>
        public float Width
        {
            get { return _width; }
            set { _width = value; }
        }

        /// <summary>Gets or sets the brush of the pen; null means a solid pen of <see cref="Color"/>.</summary>
        public AnnotationBrushBase Brush
        {
            get { return _brush; }
            set { _brush = value; }
        }

        /// <summary>Gets or sets the dash style.</summary>
        public AnnotationPenDashStyle DashStyle
        {
            get { return _dashStyle; }
            set { _dashStyle = value; }
        }

        /// <summary>Gets or sets the dash pattern; null or empty means a solid line.</summary>
        public float[] DashPattern
        {
            get { return _dashPattern; }
            set { _dashPattern = value; }
        }

        /// <summary>Gets or sets the distance from the line start to the dash pattern start.</summary>
        public float DashOffset
        {
            get { return _dashOffset; }
            set { _dashOffset = value; }
        }

        /// <summary>Gets or sets the cap of the dashes.</summary>
        public AnnotationPenDashCap DashCap
        {
            get { return _dashCap; }
            set { _dashCap = value; }
        }

        /// <summary>Gets or sets the cap at the line start.</summary>
        public LineCap StartCap
        {
            get { return _startCap; }
            set { _startCap = value; }
        }

        /// <summary>Gets or sets the cap at the line end.</summary>
        public LineCap EndCap
        {
            get { return _endCap; }
            set { _endCap = value; }
        }

        /// <summary>Gets or sets the join of line segments.</summary>
        public AnnotationPenLineJoin LineJoin
        {
            get { return _lineJoin; }
            set { _lineJoin = value; }
        }

        /// <summary>Gets or sets the limit of the miter join.</summary>
        public float MiterLimit
        {
            get { return _miterLimit; }
            set { _miterLimit = value; }
        }

        /// <summary>Gets or sets the alignment of the pen relative to the line.</summary>
        public AnnotationPenAlignment Alignment
        {
            get { return _alignment; }
            set { _alignment = value; }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Creates a deep copy of the pen.
        /// </summary>
        public object Clone()
        {
            AnnotationPen pen = (AnnotationPen)MemberwiseClone();
            if (_brush != null)
                pen._brush = (AnnotationBrushBase)_brush.Clone();
            if (_dashPattern != null)
                pen._dashPattern = (float[])_dashPattern.Clone();
            if (_startCap != null)
                pen._startCap = (LineCap)_startCap.Clone();
            if (_endCap != null)
                pen._endCap = (LineCap)_endCap.Clone();
            return pen;
        }

        /// <summary>
        /// Writes the pen into <paramref name="info"/>.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Color", _color);
            info.AddValue("Width", _width);
            info.AddValue("Brush", _brush);
            info.AddValue("DashStyle", _dashStyle);
            info.AddValue("DashPattern", _dashPattern);
            info.AddValue("DashOffset", _dashOffset);
            info.AddValue("DashCap", _dashCap);
            info.AddValue("StartCap", _startCap);
            info.AddValue("EndCap", _endCap);
            info.AddValue("LineJoin", _lineJoin);
            info.AddValue("MiterLimit", _miterLimit);
            info.AddValue("Alignment", _alignment);
        }

        #endregion

    }
}
