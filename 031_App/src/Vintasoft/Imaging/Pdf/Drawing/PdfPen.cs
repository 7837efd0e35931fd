using System.Drawing;

using Vintasoft.Imaging.Pdf.Tree;

namespace Vintasoft.Imaging.Pdf.Drawing
{
    /// <summary>
    /// Strokes lines and outlines: the stroking colour, line width, dash pattern, line join and
    /// miter limit of the graphics state (ISO 32000-1, 8.4.3), and the line endings drawn at the
    /// ends of open lines.
    /// </summary>
    public class PdfPen
    {

        #region Fields

        Color _color;

        float _width = 1;

        float[] _dashPattern;

        float _dashOffset;

        GraphicsStateLineJoinStyle _lineJoinStyle = GraphicsStateLineJoinStyle.Undefined;

        float _miterLimit;

        PdfLineCap _startCap;

        PdfLineCap _endCap;

        bool _matchesFill = true;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new pen of width 1.
        /// </summary>
        /// <param name="color">The colour (its alpha gives the stroking opacity).</param>
        public PdfPen(Color color)
        {
            _color = color;
        }

        /// <summary>
        /// Initializes a new pen.
        /// </summary>
        /// <param name="color">The colour (its alpha gives the stroking opacity).</param>
        /// <param name="width">The line width in user space units.</param>
        public PdfPen(Color color, float width)
            : this(color)
        {
            _width = width;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets the colour of the pen.
        /// </summary>
        public Color Color
        {
            get { return _color; }
            set { _color = value; }
        }

        /// <summary>
        /// Gets or sets the line width.
        /// </summary>
        public float Width
        {
            get { return _width; }
            set { _width = value; }
        }

        /// <summary>
        /// Gets or sets the dash array (lengths of dashes and gaps); null or empty draws solid lines.
        /// </summary>
        public float[] DashPattern
        {
            get { return _dashPattern; }
            set { _dashPattern = value; }
        }

        /// <summary>
        /// Gets or sets the dash phase.
        /// </summary>
        public float DashOffset
        {
            get { return _dashOffset; }
            set { _dashOffset = value; }
        }

        /// <summary>
        /// Gets or sets the line join style (Undefined keeps the one of the graphics state).
        /// </summary>
        public GraphicsStateLineJoinStyle LineJoinStyle
        {
            get { return _lineJoinStyle; }
            set { _lineJoinStyle = value; }
        }

        /// <summary>
        /// Gets or sets the miter limit (0 keeps the one of the graphics state).
        /// </summary>
        public float MiterLimit
        {
            get { return _miterLimit; }
            set { _miterLimit = value; }
        }

        /// <summary>
        /// Gets or sets the line ending drawn at the first point of an open line, or null.
        /// </summary>
        public PdfLineCap StartCap
        {
            get { return _startCap; }
            set { _startCap = value; }
        }

        /// <summary>
        /// Gets or sets the line ending drawn at the last point of an open line, or null.
        /// </summary>
        public PdfLineCap EndCap
        {
            get { return _endCap; }
            set { _endCap = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether closed line endings are filled with the pen
        /// colour when no brush is given for them.
        /// </summary>
        public bool MatchesFill
        {
            get { return _matchesFill; }
            set { _matchesFill = value; }
        }

        #endregion

    }
}
