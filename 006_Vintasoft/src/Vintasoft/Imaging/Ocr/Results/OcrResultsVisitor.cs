namespace Vintasoft.Imaging.Ocr.Results
{
    /// <summary>
    /// Implements the visitor pattern for a graph of OCR engine result objects.
    /// </summary>
    public class OcrResultsVisitor
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="OcrResultsVisitor"/> class.
        /// </summary>
        protected OcrResultsVisitor()
        {
        }



        #region Methods

        /// <summary>
        /// Visits the OCR document.
        /// </summary>
        /// <param name="document">The OCR document, that should be visited.</param>
        protected virtual void Visit(OcrDocument document)
        {
            // Each Visit overload walks one level and hands children to the next overload. An
            // override that does not call the base stops the descent below its level.
            foreach (OcrPage page in document.Pages)
                Visit(page);
        }

        /// <summary>
        /// Visits the OCR page.
        /// </summary>
        /// <param name="page">The OCR page, that should be visited.</param>
        protected virtual void Visit(OcrPage page)
        {
            // Regions that are not OcrTextRegion are skipped, so their contents are never visited.
            for (int i = 0; i < page.Regions.Count; i++)
            {
                OcrTextRegion textRegion = page.Regions[i] as OcrTextRegion;
                if (textRegion != null)
                    Visit(textRegion);
            }
        }

        /// <summary>
        /// Visits the OCR text region.
        /// </summary>
        /// <param name="region">The OCR text region, that should be visited.</param>
        protected virtual void Visit(OcrTextRegion region)
        {
            // The visitor walks the live lists, so adding or removing children during a visit can
            // break the enumeration.
            foreach (OcrParagraph paragraph in region.Paragraphs)
                Visit(paragraph);
        }

        /// <summary>
        /// Visits the OCR paragraph.
        /// </summary>
        /// <param name="paragraph">The OCR paragraph, that should be visited.</param>
        protected virtual void Visit(OcrParagraph paragraph)
        {
            foreach (OcrTextLine textLine in paragraph.TextLines)
                Visit(textLine);
        }

        /// <summary>
        /// Visits the OCR text line.
        /// </summary>
        /// <param name="line">The OCR text line, that should be visited.</param>
        protected virtual void Visit(OcrTextLine line)
        {
            foreach (OcrWord word in line.Words)
                Visit(word);
        }

        /// <summary>
        /// Visits the OCR word.
        /// </summary>
        /// <param name="word">The OCR word, that should be visited.</param>
        protected virtual void Visit(OcrWord word)
        {
            // Symbols are the leaves, and the symbol overload does nothing by default.
            foreach (OcrSymbol symbol in word.Symbols)
                Visit(symbol);
        }

        /// <summary>
        /// Visits the OCR symbol.
        /// </summary>
        /// <param name="symbol">The OCR symbol, that should be visited.</param>
        protected virtual void Visit(OcrSymbol symbol)
        {
        }

        #endregion

    }
}
