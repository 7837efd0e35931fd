namespace App.Text
{
	/// <summary>
	/// A font program (the glyph outlines of a font) read from its data.
	/// </summary>
	internal abstract partial class FontProgram
	{
	}
}
