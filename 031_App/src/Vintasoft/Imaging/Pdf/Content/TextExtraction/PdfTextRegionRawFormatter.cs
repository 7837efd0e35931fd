/*
 * Splits a text region's symbols into lines at each carriage return or line feed, counting a
 * carriage return directly followed by a line feed as one break.
 */
using System.Collections.Generic;
using System.Drawing;


namespace Vintasoft.Imaging.Pdf.Content.TextExtraction
{
	/// <summary>
	/// Форматер, разбивающий символы области текста на строки
	/// по символам перевода строки.
	/// </summary>
	public class PdfTextRegionRawFormatter : PdfTextRegionFormatter
	{
		#region Methods

		protected override PdfTextRegionLine[] GetLinesFromSymbols(RectangleF symbolsBoundingBox, PdfTextRegionSymbol[] symbols)
		{
			List<PdfTextRegionLine> lines = new List<PdfTextRegionLine>();
			List<PdfTextRegionSymbol> lineSymbols = new List<PdfTextRegionSymbol>();
			int index = 0;
			while (index < symbols.Length)
			{
				PdfTextRegionSymbol symbol = symbols[index++];
				bool isCarriageReturn = symbol.TextSymbol.Symbol == '\r';
				bool isLineFeed = symbol.TextSymbol.Symbol == '\n';
				if (isCarriageReturn || isLineFeed)
				{
					// завершить текущую строку и начать новую
					lines.Add(new PdfTextRegionLine(lineSymbols.ToArray()));
					lineSymbols.Clear();
					// Skipping the line feed makes "a\r\nb" give two lines, not three; separate
					// breaks such as "a\n\nb" still give an empty middle line.
					if (isCarriageReturn && index < symbols.Length && symbols[index].TextSymbol.Symbol == '\n')
						index++;
				}
				else
				{
					// добавить в текущую строку
					lineSymbols.Add(symbol);
				}
			}
			// After a trailing break the buffer is empty, so no empty last line is added.
			if (lineSymbols.Count > 0)
				lines.Add(new PdfTextRegionLine(lineSymbols.ToArray()));

			return lines.ToArray();
		}

		#endregion

	}
}
