/*
 * Checks the embedded font program of a Type0 font's descendant font against the font's glyph
 * source. CanApplyTo requires a font name, a font source and an embedded descendant font stream.
 * Analyze wraps the stream's raw bytes in a BitMask and passes it to ContainsGlyphs with the
 * subset source or the full source.
 */
using System.Text;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Fonts;
using Vintasoft.Imaging.Pdf.Processing;
using Vintasoft.Imaging.Processing.Analyzers;

namespace App.Text
{
    internal partial class FontProgramAnalyzer : PredicateAnalyzer<PdfFontProcessingParams>
    {
        #region Constructors

        /// <summary>
        /// When set, Analyze needs a subset and checks against the subset source instead of the
        /// full font source.
        /// </summary>
        bool useSubset;

        internal FontProgramAnalyzer(bool useSubset)
            : base(StringTable.DecodeFontProgramAnalyzerName())
        {
            this.useSubset = useSubset;
        }

        #endregion Constructors

        #region Methods

        public override bool CanApplyTo(PdfFontProcessingParams target)
        {
            return (target.Font is Type0Font)
                    && (target.Font.FontName != null)
                    && (target.GetFontSource() != null)
                    && (((Type0Font)target.Font).GetDescendantFont().GetFontInfo() is EmbeddedFontFile)
                    && ((((Type0Font)target.Font).GetDescendantFont().GetFontInfo() as EmbeddedFontFile).GetFontStream() != null);
        }

        protected override bool Analyze(PdfFontProcessingParams target)
        {
            // A font with no subset cannot be checked in subset mode, so it counts as not
            // matching.
            if (useSubset && !target.HasSubset())
                return false;

            Type0Font compositeFont = (Type0Font)target.Font;
            EmbeddedFontFile CIDFontFile2 = ((compositeFont).GetDescendantFont().GetFontInfo() as EmbeddedFontFile);
            BitMask FontProgram;
            // Any exception while reading the stream bytes makes the result false, so the analysis
            // does not fail.
            try
            {
                byte[] fontStreamBytes = CIDFontFile2.GetFontStream().GetBytes();
                FontProgram = new BitMask(fontStreamBytes);
            }
            catch
            {
                return false;
            }
            if (useSubset)
                return ContainsGlyphs(FontProgram, compositeFont, target.GetSubsetSource());
            return ContainsGlyphs(FontProgram, compositeFont, target.GetFontSource());
        }

        #endregion Methods
    }
}
