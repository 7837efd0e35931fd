using System.Collections.Generic;

namespace App.Text
{
	/// <summary>
	/// The glyph table of a TrueType font program.
	/// </summary>
	internal partial class FontProgramDescriptor
	{
		private FontProgramData fontProgram;

		internal FontProgramDescriptor(FontProgramData program)
		{
			fontProgram = program;
		}

		/// <summary>
		/// Keeps the listed glyphs in the new order (glyph i of the subset is glyphIds[i]);
		/// the glyph widths stay those of the font program.
		/// </summary>
		internal void Subset(List<int> glyphIds, List<float> glyphWidths)
		{
			fontProgram.Subset(glyphIds);
		}
	}
}
