namespace App.Text
{
	internal partial class GlyphInfo
	{
		/// <summary>
		/// Passes over the instructions of a composite glyph (glyph programs are not run).
		/// </summary>
		internal void SkipInstructions(GlyphPathBase shape, FontStream buffer, int count)
		{
			buffer.SetPosition(buffer.GetPosition() + (uint)count);
		}
	}
}
