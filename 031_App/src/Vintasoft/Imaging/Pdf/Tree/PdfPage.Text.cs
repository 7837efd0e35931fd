using App.Text;
using Vintasoft.Imaging.Pdf.Content.TextExtraction;

namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// The text of a page.
    /// </summary>
    public partial class PdfPage
    {
        #region Properties

        /// <summary>
        /// Gets the text region of the page: all text of its content, in lines from the top down.
        /// </summary>
        public PdfTextRegion TextRegion
        {
            get
            {
                ContentTextExtractor extractor = new ContentTextExtractor(Document);
                PdfResources resources = GetResources();
                extractor.Execute(GetContentData(), resources == null ? null : resources.GetDictionary());
                return new PdfTextRegion(extractor.Symbols, new PdfTextRegionFormatter());
            }
        }

        #endregion
    }
}
