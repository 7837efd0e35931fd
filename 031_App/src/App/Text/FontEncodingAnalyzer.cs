/*
 * Flags a simple, non-standard font whose encoding has a differences table containing a glyph name
 * that the glyph name table lacks. CanApplyTo checks every precondition first, so Analyze can cast
 * and dereference without null checks.
 */
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Fonts;
using Vintasoft.Imaging.Pdf.Processing;
using Vintasoft.Imaging.Processing.Analyzers;

namespace App.Text
{
	internal class FontEncodingAnalyzer : PredicateAnalyzer<PdfFontProcessingParams>
	{
		#region Constructors

		internal FontEncodingAnalyzer()
			: base(StringTable.DecodeText3574())
		{ }

		#endregion Constructors


		#region Methods

		public override bool CanApplyTo(PdfFontProcessingParams target)
		{
			return (target.Font is SimpleFont)
					&& (target.GetFontSource() is FontDescriptor)
					&& (target.Font.GetFontInfo() != null)
					&& !(target.Font.GetFontInfo().IsStandard())
					&& ((target.Font as SimpleFont).GetFontInfo() != null)
					&& ((target.Font as SimpleFont).GetFontInfo().HasDifferences());
		}

		protected override bool Analyze(PdfFontProcessingParams target)
		{
			FontEncoding fontDescriptor = ((target.Font as SimpleFont)).GetFontInfo();

			// Returns true at the first unknown name; it returns false only when all names are
			// known or the table is empty.
			foreach (string glyph in fontDescriptor.GetDifferences().Values)
				if (!GlyphTable.GetGlyphNameTable().ContainsKey(glyph))
					return true;

			return false;
		}

		#endregion Methods
	}
}
