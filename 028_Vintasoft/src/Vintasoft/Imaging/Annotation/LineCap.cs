using System;
using System.Drawing;

namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// Describes the cap drawn at a line end: its style and size.
    /// </summary>
    [Serializable]
    public class LineCap : ICloneable
    {

        LineCapStyles _style = LineCapStyles.None;
        SizeF _size;

        /// <summary>
        /// Initializes a new instance of the <see cref="LineCap"/> class (no cap).
        /// </summary>
        public LineCap()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LineCap"/> class.
        /// </summary>
        public LineCap(LineCapStyles style, SizeF size)
        {
            _style = style;
            _size = size;
        }

        /// <summary>Gets the cap style.</summary>
        public LineCapStyles Style
        {
            get { return _style; }
        }

        /// <summary>Gets the cap size.</summary>
        public SizeF Size
        {
            get { return _size; }
        }

        /// <summary>Creates a copy of the cap.</summary>
        public object Clone()
        {
            return new LineCap(_style, _size);
        }

    }
}
