/*
 * Marker filter: GlyphFilterChain stops and returns true when it reaches one.
 */
namespace App.Text
{
	internal class TerminalGlyphFilter : GlyphFilter
	{
		internal TerminalGlyphFilter()
		{
		}
	}
}
