namespace App.Text
{
	internal abstract partial class FontProgram
	{
		/// <summary>
		/// Gets the glyph table of a TrueType font program (null for other programs).
		/// </summary>
		internal FontProgramDescriptor ProgramDescriptor
		{
			get
			{
				FontProgramData trueTypeProgram = this as FontProgramData;
				return trueTypeProgram == null ? null : trueTypeProgram.GetGlyphTable();
			}
		}
	}
}
