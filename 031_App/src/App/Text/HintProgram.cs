using System.Collections.Generic;

namespace App.Text
{
	/// <summary>
	/// The 'hmtx' table: advance widths and left side bearings of the glyphs
	/// (OpenType specification, "hmtx - Horizontal Metrics Table").
	/// </summary>
	internal class HintProgram : FontEntryBase
	{
		private ushort[] advanceWidths;

		private short[] leftSideBearings;

		internal HintProgram(FontStream source, GlyphSource glyphSource)
			: base(source, "hmtx", glyphSource)
		{
		}

		internal void Read(int metricCount, int glyphCount)
		{
			FontStream stream = GetStream();
			stream.SetPosition(GetOffset());
			advanceWidths = new ushort[glyphCount];
			leftSideBearings = new short[glyphCount];
			ushort lastWidth = 0;
			for (int i = 0; i < glyphCount; i++)
			{
				if (i < metricCount)
				{
					lastWidth = stream.ReadUInt16();
					leftSideBearings[i] = stream.ReadInt16();
				}
				else if ((i - metricCount) * 2 + metricCount * 4 + 2 <= GetTableLength())
				{
					leftSideBearings[i] = stream.ReadInt16();
				}
				advanceWidths[i] = lastWidth;
			}
			MarkLoaded();
		}

		internal ushort GetAdvanceWidth(int glyphIndex)
		{
			return advanceWidths[glyphIndex];
		}

		/// <summary>
		/// Returns the horizontal shift that puts a glyph outline at its left side bearing.
		/// </summary>
		internal int GetLeftSideBearingShift(int glyphIndex, short xMin)
		{
			if (glyphIndex >= leftSideBearings.Length)
				return 0;
			return leftSideBearings[glyphIndex] - xMin;
		}

		/// <summary>
		/// Keeps the metrics of the listed glyphs (old indices, -1 = empty glyph) in the new order.
		/// </summary>
		internal void Subset(List<int> glyphIds)
		{
			ushort[] widths = new ushort[glyphIds.Count];
			short[] bearings = new short[glyphIds.Count];
			for (int i = 0; i < glyphIds.Count; i++)
			{
				if (glyphIds[i] >= 0)
				{
					widths[i] = advanceWidths[glyphIds[i]];
					bearings[i] = leftSideBearings[glyphIds[i]];
				}
			}
			advanceWidths = widths;
			leftSideBearings = bearings;
			MarkChanged();
		}

		internal override uint GetLength()
		{
			return (uint)(advanceWidths.Length * 4);
		}

		/// <summary>Writes a full metric for each glyph.</summary>
		internal override void WriteOffsets(FontStreamWriter writer)
		{
			for (int i = 0; i < advanceWidths.Length; i++)
			{
				writer.Write(advanceWidths[i]);
				writer.Write(leftSideBearings[i]);
			}
		}
	}
}
