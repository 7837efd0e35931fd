using System;
using System.Drawing;
using System.Linq;

using Vintasoft.Imaging.Text;

namespace Vintasoft.Imaging.Pdf.Content.TextExtraction
{
    /// <summary>
    /// A region of text of a PDF page: its symbols, split into lines by a formatter.
    /// </summary>
    public class PdfTextRegion : TextRegion
    {

        #region Fields

        PdfTextRegionSymbol[] _symbols;

        PdfTextRegionFormatter _formatter;

        PdfTextRegionLine[] _lines;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfTextRegion"/> class.
        /// </summary>
        /// <param name="symbols">The symbols of the region, in the order they are shown.</param>
        /// <param name="formatter">The formatter that splits the symbols into lines.</param>
        internal PdfTextRegion(PdfTextRegionSymbol[] symbols, PdfTextRegionFormatter formatter)
        {
            _symbols = symbols;
            _formatter = formatter;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the lines of the region, from the top down.
        /// </summary>
        internal PdfTextRegionLine[] Lines
        {
            get
            {
                if (_lines == null)
                    _lines = _formatter.GetLines(_symbols);
                return _lines;
            }
        }

        /// <summary>
        /// Gets the rectangle of the region in page space.
        /// </summary>
        public override RectangleF Rectangle
        {
            get
            {
                return PdfTextRegionFormatter.GetBoundingBox(_symbols);
            }
        }

        /// <summary>
        /// Gets the text of the region: its lines joined by new lines.
        /// </summary>
        public override string TextContent
        {
            get
            {
                return string.Join(Environment.NewLine, Lines.Select(line => line.TextContent).ToArray());
            }
        }

        #endregion

    }
}
