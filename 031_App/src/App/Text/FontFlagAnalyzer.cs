/*
 * Reports whether a simple, non-standard font with a font descriptor source has an encoding
 * differences table. CanApplyTo filters by font kind, source and standard status, and Analyze then
 * answers from HasDifferences alone.
 */
using Vintasoft.Imaging.Pdf.Processing;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Fonts;
using Vintasoft.Imaging.Processing.Analyzers;

namespace App.Text
{
    internal class FontFlagAnalyzer : PredicateAnalyzer<PdfFontProcessingParams>
    {
        #region Constructors

        internal FontFlagAnalyzer()
            : base(StringTable.DecodeFontFlagAnalyzerName())
        {
        }

        #endregion Constructors

        #region Methods

        public override bool CanApplyTo(PdfFontProcessingParams target)
        {
            return (target.Font is SimpleFont)
                    && (target.GetFontSource() is FontDescriptor)
                    && (target.Font.GetFontInfo() != null)
                    && !(target.Font.GetFontInfo().IsStandard());
        }

        protected override bool Analyze(PdfFontProcessingParams target)
        {
            FontEncoding fontDescriptor = ((target.Font as SimpleFont)).GetFontInfo();
            // A missing encoding yields false rather than an exception.
            if (fontDescriptor == null)
                return false;
            return fontDescriptor.HasDifferences();
        }

        #endregion Methods
    }
}
