using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Vintasoft.Imaging.Pdf.Content.TextExtraction
{
    /// <summary>
    /// Splits the symbols of a text region into lines: symbols on one baseline make a line,
    /// lines go from the top of the page down and symbols of a line from left to right.
    /// </summary>
    public class PdfTextRegionFormatter
    {

        #region Methods

        /// <summary>
        /// Returns the lines of the symbols.
        /// </summary>
        internal PdfTextRegionLine[] GetLines(PdfTextRegionSymbol[] symbols)
        {
            return GetLinesFromSymbols(GetBoundingBox(symbols), symbols);
        }

        /// <summary>
        /// Returns the lines of the symbols. A symbol joins the first line whose baseline is nearer
        /// to its own than half its font size.
        /// </summary>
        protected virtual PdfTextRegionLine[] GetLinesFromSymbols(RectangleF symbolsBoundingBox, PdfTextRegionSymbol[] symbols)
        {
            List<float> baselines = new List<float>();
            List<List<PdfTextRegionSymbol>> lines = new List<List<PdfTextRegionSymbol>>();
            foreach (PdfTextRegionSymbol symbol in symbols)
            {
                float baseline = symbol.Location.Y;
                float tolerance = Math.Max(symbol.Rectangle.Height / 2, 0.01f);
                int index = baselines.FindIndex(value => Math.Abs(value - baseline) < tolerance);
                if (index < 0)
                {
                    baselines.Add(baseline);
                    lines.Add(new List<PdfTextRegionSymbol>());
                    index = lines.Count - 1;
                }
                lines[index].Add(symbol);
            }
            // page space goes up: the top line has the greatest baseline (the sorts are stable)
            return Enumerable.Range(0, lines.Count)
                .OrderByDescending(i => baselines[i])
                .Select(i => new PdfTextRegionLine(lines[i].OrderBy(symbol => symbol.Location.X).ToArray()))
                .ToArray();
        }

        /// <summary>
        /// Returns the rectangle that holds the symbols (empty when there are none).
        /// </summary>
        internal static RectangleF GetBoundingBox(IEnumerable<PdfTextRegionSymbol> symbols)
        {
            RectangleF result = RectangleF.Empty;
            bool first = true;
            foreach (PdfTextRegionSymbol symbol in symbols)
            {
                result = first ? symbol.Rectangle : RectangleF.Union(result, symbol.Rectangle);
                first = false;
            }
            return result;
        }

        #endregion

    }
}
