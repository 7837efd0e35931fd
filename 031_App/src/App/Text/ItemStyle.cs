namespace App.Text
{
	/// <summary>
	/// The accent composition of a glyph (the field type of PathItem and GlyphState).
	/// </summary>
	internal partial class ItemStyle
	{
	}
}
