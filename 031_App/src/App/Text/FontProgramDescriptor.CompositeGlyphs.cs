namespace App.Text
{
	internal partial class FontProgramDescriptor
	{
		/// <summary>
		/// Returns a value indicating whether the font program holds composite glyphs.
		/// </summary>
		internal bool IsComposite()
		{
			return fontProgram.HasCompositeGlyphs();
		}
	}
}
