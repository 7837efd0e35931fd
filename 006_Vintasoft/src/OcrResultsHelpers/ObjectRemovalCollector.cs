using System.Collections.Generic;
using Vintasoft.Imaging.Ocr.Results;

namespace OcrResultsHelpers
{
    internal partial class ObjectRemovalCollector : OcrResultsVisitor
    {
        /// <summary>
        /// Objects whose parents are being collected.
        /// </summary>
        OcrObject[] objects;

        /// <summary>
        /// Parents found while walking the page.
        /// </summary>
        List<OcrObject> parentObjects = new List<OcrObject>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectRemovalCollector"/> class.
        /// </summary>
        /// <param name="objects">OCR objects.</param>
        private ObjectRemovalCollector(OcrObject[] objects)
        {
            // The array is stored, not copied.
            this.objects = objects;
        }

        /// <summary>
        /// Visits the specified page.
        /// </summary>
        /// <param name="page">The page.</param>
        protected override void Visit(OcrPage page)
        {
            // Children are visited first, so lower levels are handled before the page level.
            base.Visit(page);
            // Page-level regions have no parent object, so null is passed.
            GetParents<OcrRegion>(null, page.Regions);
        }
        /// <summary>
        /// Visits the specified region.
        /// </summary>
        /// <param name="region">The region.</param>
        protected override void Visit(OcrTextRegion region)
        {
            // Children first, then this region's paragraphs.
            base.Visit(region);
            // Paragraph level, with this region as parent.
            GetParents<OcrParagraph>(region, region.Paragraphs);
        }
        /// <summary>
        /// Visits the specified paragraph.
        /// </summary>
        /// <param name="paragraph">The paragraph.</param>
        protected override void Visit(OcrParagraph paragraph)
        {
            // Children first, then this paragraph's lines.
            base.Visit(paragraph);
            // Line level, with this paragraph as parent.
            GetParents<OcrTextLine>(paragraph, paragraph.TextLines);
        }
        /// <summary>
        /// Visits the specified line.
        /// </summary>
        /// <param name="line">The line.</param>
        protected override void Visit(OcrTextLine line)
        {
            // Children first, then this line's words.
            base.Visit(line);
            // Word level, with this line as parent.
            GetParents<OcrWord>(line, line.Words);
        }
        /// <summary>
        /// Visits the specified word.
        /// </summary>
        /// <param name="word">The word.</param>
        protected override void Visit(OcrWord word)
        {
            // Children first, then this word's symbols.
            base.Visit(word);
            // Symbols are the lowest level.
            GetParents<OcrSymbol>(word, word.Symbols);   
        }
    }
}
