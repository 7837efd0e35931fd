/*
 * Glyph path made of child paths, with a parallel list of offsets and a point count, all empty
 * when constructed.
 */
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using Vintasoft.Imaging.Utils;

namespace App.Text
{
	internal partial class GlyphGroup : GlyphPathBase
	{
		private List<GlyphPathBase> children;

		private List<int> childOffsets;

		private int pointCount;

		internal GlyphGroup()
		{
			pointCount = 0;
			children = new List<GlyphPathBase>();
			childOffsets = new List<int>();
		}
	}
}
