namespace Vintasoft.Imaging.Pdf.Content.TextExtraction
{
    public partial class PdfTextRegionLine
    {

        #region Properties

        /// <summary>
        /// Gets the symbols of the line, from left to right.
        /// </summary>
        internal PdfTextRegionSymbol[] Symbols
        {
            get
            {
                return _symbols;
            }
        }

        #endregion

    }
}
