using System;
using System.Drawing;

namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// A brush of one colour.
    /// </summary>
    [Serializable]
    public class AnnotationSolidBrush : AnnotationBrushBase
    {

        Color _color;

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationSolidBrush"/> class (black).
        /// </summary>
        public AnnotationSolidBrush()
            : this(Color.Black)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationSolidBrush"/> class.
        /// </summary>
        public AnnotationSolidBrush(Color color)
            : base(AnnotationBrushType.SolidBrush)
        {
            _color = color;
        }

        /// <summary>Gets the brush colour.</summary>
        public Color Color
        {
            get { return _color; }
        }

        /// <summary>Creates a copy of the brush.</summary>
        public override object Clone()
        {
            return new AnnotationSolidBrush(_color);
        }

    }
}
