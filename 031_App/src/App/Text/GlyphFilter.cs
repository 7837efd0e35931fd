namespace App.Text
{
	/// <summary>
	/// An operator of a glyph program (charstring).
	/// </summary>
	internal class GlyphFilter
	{
	}
}
