namespace App.Text
{
	internal partial class FontProgramData
	{
		/// <summary>
		/// Returns a value indicating whether a glyph of the program is made of other glyphs.
		/// </summary>
		internal bool HasCompositeGlyphs()
		{
			foreach (Glyph glyph in glyf.GetGlyphs())
			{
				if (glyph != null && glyph.HasOutline() && glyph.ContourCount() < 0)
					return true;
			}
			return false;
		}
	}
}
