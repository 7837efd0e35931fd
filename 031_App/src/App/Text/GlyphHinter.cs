namespace App.Text
{
	/// <summary>
	/// The hinting of glyph outlines (render settings); glyph programs are not run.
	/// </summary>
	internal class GlyphHinter
	{
	}

	internal enum TransformKind
	{
		Scale,
	}
}
