/*
 * Runs a chain of glyph filters that is built from the program bytes on the first Evaluate and
 * reused by later calls. Evaluation returns true at the first TerminalGlyphFilter, and false at
 * the first filter whose nuu fails.
 */
using System.Drawing.Drawing2D;

namespace App.Text
{
	internal class GlyphFilterChain : GlyphFilter
	{
		private byte[] program;

		private int programLength;

		private bool isType2;

		private GlyphFilter[] filters;

		internal GlyphFilterChain(byte[] data, int length, bool type2)
		{
			isType2 = type2;
			program = data;
			programLength = length;
		}

		internal override bool Evaluate(GraphicsPath path, GlyphState state)
		{
			if (filters == null)
			{
				filters = FilterFactory.nuv(program, programLength, isType2, state);
			}
			for (int i = 0; i < filters.Length; i++)
			{
				if (filters[i] is TerminalGlyphFilter)
				{
					return true;
				}
				if (!filters[i].nuu(path, state))
				{
					return false;
				}
			}
			return true;
		}
	}
}
