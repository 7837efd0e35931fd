using System.Drawing;

namespace Vintasoft.Imaging.Pdf.Content.TextExtraction
{
    /// <summary>
    /// A symbol of a text region: a text symbol placed on the page.
    /// </summary>
    public class PdfTextRegionSymbol
    {

        #region Fields

        PdfTextSymbol _textSymbol;

        string _text;

        PointF _location;

        float _width;

        float _height;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfTextRegionSymbol"/> class.
        /// </summary>
        /// <param name="textSymbol">The text symbol.</param>
        /// <param name="text">The Unicode text of the symbol.</param>
        /// <param name="location">The origin of the symbol on its baseline, in page space.</param>
        /// <param name="width">The advance width of the symbol in page space.</param>
        /// <param name="height">The font size of the symbol in page space.</param>
        internal PdfTextRegionSymbol(PdfTextSymbol textSymbol, string text, PointF location, float width, float height)
        {
            _textSymbol = textSymbol;
            _text = text;
            _location = location;
            _width = width;
            _height = height;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the text symbol.
        /// </summary>
        public PdfTextSymbol TextSymbol
        {
            get
            {
                return _textSymbol;
            }
        }

        /// <summary>
        /// Gets the rectangle of the symbol in page space: from its baseline up by the font size.
        /// </summary>
        public RectangleF Rectangle
        {
            get
            {
                return new RectangleF(_location.X, _location.Y, _width, _height);
            }
        }

        /// <summary>
        /// Gets the Unicode text of the symbol.
        /// </summary>
        internal string Text
        {
            get
            {
                return _text;
            }
        }

        /// <summary>
        /// Gets the origin of the symbol on its baseline, in page space.
        /// </summary>
        internal PointF Location
        {
            get
            {
                return _location;
            }
        }

        #endregion

    }
}
