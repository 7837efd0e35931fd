using System.Drawing;

using Vintasoft.Imaging.Pdf.Tree;

namespace Vintasoft.Imaging.Pdf.Drawing
{
    /// <summary>
    /// Fills areas with a colour (the nonstroking colour of the graphics state).
    /// </summary>
    public partial class PdfBrush
    {

        #region Fields

        Color _color;

        GraphicsStateBlendMode _blendMode = GraphicsStateBlendMode.Normal;

        bool _isSuitableForTransparencyGroupObject = true;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfBrush"/> class.
        /// </summary>
        /// <param name="color">The colour (its alpha gives the constant opacity).</param>
        public PdfBrush(Color color)
        {
            _color = color;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfBrush"/> class.
        /// </summary>
        /// <param name="color">The colour (its alpha gives the constant opacity).</param>
        /// <param name="blendMode">The blend mode.</param>
        public PdfBrush(Color color, GraphicsStateBlendMode blendMode)
            : this(color)
        {
            _blendMode = blendMode;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the colour of the brush.
        /// </summary>
        public Color Color
        {
            get { return _color; }
        }

        /// <summary>
        /// Gets the blend mode the brush paints with.
        /// </summary>
        public GraphicsStateBlendMode BlendMode
        {
            get { return _blendMode; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the brush may paint inside a transparency group object.
        /// </summary>
        public bool IsSuitableForTransparencyGroupObject
        {
            get { return _isSuitableForTransparencyGroupObject; }
            set { _isSuitableForTransparencyGroupObject = value; }
        }

        #endregion

    }
}
