/*
 * Holds subset metrics tied to a stream position: glyph count, width and height indexes, glyph
 * offsets and font-wide values. When a parent is set, the width, ascent and default glyph getters
 * follow the parent chain to its root. Otherwise ascent and descent default to 128 and resolution
 * to 72.
 */
using System.Collections.Generic;
using System.Drawing.Drawing2D;

namespace App.Text
{
	internal class SubsetInfo
	{
		private FontStream stream;

		private uint offset;

		private int glyphCount;

		private Dictionary<uint, int> widthIndex;

		private Dictionary<uint, int> heightIndex;

		private uint[] glyphOffsets;

		private double width;

		private MetricsArray metrics;

		private ushort defaultGlyph;

		private SubsetInfo parent;

		private double ascent = 128.0;

		private double descent = 128.0;

		private double resolution = 72.0;

		internal SubsetInfo(FontStream source, uint tableOffset, int count)
		{
			stream = source;
			offset = tableOffset;
			glyphCount = count;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal double GetWidth()
		{
			if (parent != null)
			{
				return parent.GetWidth();
			}
			return width;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal double GetAscent()
		{
			if (parent != null)
			{
				return parent.GetAscent();
			}
			return ascent;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal ushort GetDefaultGlyph()
		{
			if (parent != null)
			{
				return parent.GetDefaultGlyph();
			}
			return defaultGlyph;
		}
	}
}
