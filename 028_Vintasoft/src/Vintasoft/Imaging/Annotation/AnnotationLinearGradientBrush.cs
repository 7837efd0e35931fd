using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// A brush of a linear colour gradient.
    /// </summary>
    [Serializable]
    public class AnnotationLinearGradientBrush : AnnotationBrushBase, ISerializable
    {

        RectangleF _rectangle;
        Color[] _linearColors;
        LinearGradientMode _linearGradientMode;
        Blend _blend;
        bool _gammaCorrection;
        ColorBlend _interpolationColors;
        WrapMode _wrapMode = WrapMode.Tile;
        Matrix _transform = new Matrix();

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationLinearGradientBrush"/> class.
        /// </summary>
        public AnnotationLinearGradientBrush(RectangleF rectangle, Color color1, Color color2, LinearGradientMode linearGradientMode)
            : base(AnnotationBrushType.LinearGradientBrush)
        {
            _rectangle = rectangle;
            _linearColors = new Color[] { color1, color2 };
            _linearGradientMode = linearGradientMode;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationLinearGradientBrush"/> class from serialized data.
        /// </summary>
        protected AnnotationLinearGradientBrush(SerializationInfo info, StreamingContext context)
            : base(AnnotationBrushType.LinearGradientBrush)
        {
            _rectangle = (RectangleF)info.GetValue("Rectangle", typeof(RectangleF));
            _linearColors = (Color[])info.GetValue("LinearColors", typeof(Color[]));
            _linearGradientMode = (LinearGradientMode)info.GetValue("LinearGradientMode", typeof(LinearGradientMode));
            float[] factors = (float[])info.GetValue("BlendFactors", typeof(float[]));
            if (factors != null)
            {
                _blend = new Blend(factors.Length);
                _blend.Factors = factors;
                _blend.Positions = (float[])info.GetValue("BlendPositions", typeof(float[]));
            }
            _gammaCorrection = info.GetBoolean("GammaCorrection");
            Color[] colors = (Color[])info.GetValue("InterpolationColors", typeof(Color[]));
            if (colors != null)
            {
                _interpolationColors = new ColorBlend(colors.Length);
                _interpolationColors.Colors = colors;
                _interpolationColors.Positions = (float[])info.GetValue("InterpolationPositions", typeof(float[]));
            }
            _wrapMode = (WrapMode)info.GetValue("WrapMode", typeof(WrapMode));
            float[] m = (float[])info.GetValue("Transform", typeof(float[]));
            _transform = new Matrix(m[0], m[1], m[2], m[3], m[4], m[5]);
        }

        /// <summary>Gets the gradient rectangle.</summary>
        public RectangleF Rectangle
        {
            get { return _rectangle; }
        }

        /// <summary>Gets the start and end colours.</summary>
        public Color[] LinearColors
        {
            get { return _linearColors; }
        }

        /// <summary>Gets the gradient direction.</summary>
        public LinearGradientMode LinearGradientMode
        {
            get { return _linearGradientMode; }
        }

        /// <summary>Gets or sets the blend; null means a linear blend.</summary>
        public Blend Blend
        {
            get { return _blend; }
            set { _blend = value; }
        }

        /// <summary>Gets or sets a value indicating whether gamma correction is used.</summary>
        public bool GammaCorrection
        {
            get { return _gammaCorrection; }
            set { _gammaCorrection = value; }
        }

        /// <summary>Gets or sets the multicolour gradient; null means two colours.</summary>
        public ColorBlend InterpolationColors
        {
            get { return _interpolationColors; }
            set { _interpolationColors = value; }
        }

        /// <summary>Gets or sets the wrap mode.</summary>
        public WrapMode WrapMode
        {
            get { return _wrapMode; }
            set { _wrapMode = value; }
        }

        /// <summary>Gets the transform of the gradient.</summary>
        public Matrix Transform
        {
            get { return _transform; }
        }

        /// <summary>Creates a copy of the brush.</summary>
        public override object Clone()
        {
            AnnotationLinearGradientBrush brush = (AnnotationLinearGradientBrush)MemberwiseClone();
            brush._linearColors = (Color[])_linearColors.Clone();
            brush._transform = _transform.Clone();
            return brush;
        }

        /// <summary>Writes the brush into <paramref name="info"/>.</summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Rectangle", _rectangle);
            info.AddValue("LinearColors", _linearColors);
            info.AddValue("LinearGradientMode", _linearGradientMode);
            info.AddValue("BlendFactors", _blend == null ? null : _blend.Factors);
            info.AddValue("BlendPositions", _blend == null ? null : _blend.Positions);
            info.AddValue("GammaCorrection", _gammaCorrection);
            info.AddValue("InterpolationColors", _interpolationColors == null ? null : _interpolationColors.Colors);
            info.AddValue("InterpolationPositions", _interpolationColors == null ? null : _interpolationColors.Positions);
            info.AddValue("WrapMode", _wrapMode);
            info.AddValue("Transform", _transform.Elements);
        }

    }
}
