using Vintasoft.Imaging.Pdf.Tree.Fonts;
using Vintasoft.Imaging.Processing;
using Vintasoft.Imaging.Processing.Analyzers;

namespace Vintasoft.Imaging.Pdf.Processing
{
    /// <summary>
    /// Returns the font of font processing parameters.
    /// </summary>
    public class PdfFontAnalyzer : Analyzer<PdfFontProcessingParams, PdfFont>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfFontAnalyzer"/> class.
        /// </summary>
        public PdfFontAnalyzer()
            : base("PDF font")
        {
        }

        /// <summary>
        /// Returns the font.
        /// </summary>
        public override ProcessingResult Execute(PdfFontProcessingParams target, ProcessingState processingState)
        {
            return new AnalyzerResult<PdfFont>(this, target, target.Font);
        }
    }
}
