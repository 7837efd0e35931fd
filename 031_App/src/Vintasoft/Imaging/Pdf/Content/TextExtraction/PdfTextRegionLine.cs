using System.Drawing;
using System.Text;

namespace Vintasoft.Imaging.Pdf.Content.TextExtraction
{
    /// <summary>
    /// A line of a text region: its symbols from left to right.
    /// </summary>
    public partial class PdfTextRegionLine
    {

        #region Fields

        PdfTextRegionSymbol[] _symbols;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfTextRegionLine"/> class.
        /// </summary>
        /// <param name="symbols">The symbols of the line, in reading order.</param>
        internal PdfTextRegionLine(PdfTextRegionSymbol[] symbols)
        {
            _symbols = symbols;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the text of the line. A space is put between two symbols that stand apart by more
        /// than a fifth of the font size and have no white space between them.
        /// </summary>
        public string TextContent
        {
            get
            {
                StringBuilder result = new StringBuilder();
                PdfTextRegionSymbol previous = null;
                foreach (PdfTextRegionSymbol symbol in _symbols)
                {
                    if (previous != null && result.Length > 0 && !char.IsWhiteSpace(result[result.Length - 1]) &&
                        !(symbol.Text.Length > 0 && char.IsWhiteSpace(symbol.Text[0])))
                    {
                        RectangleF last = previous.Rectangle;
                        float gap = symbol.Rectangle.X - (last.X + last.Width);
                        if (gap > last.Height / 5)
                            result.Append(' ');
                    }
                    result.Append(symbol.Text);
                    previous = symbol;
                }
                return result.ToString();
            }
        }

        #endregion

    }
}
