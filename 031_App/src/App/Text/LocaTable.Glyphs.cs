using System.Collections.Generic;
using System.IO;

namespace App.Text
{
	/// <summary>
	/// The glyph data of the 'glyf' table: reading the glyphs and writing a subset
	/// (OpenType specification, "glyf - Glyph Data").
	/// </summary>
	internal partial class LocaTable
	{
		internal void Read(GlyphOffsetTable glyphOffsets, HintProgram metrics, ushort maxDepth, GlyphInfo info)
		{
			offsets = glyphOffsets.Offsets();
			glyphs = new Glyph[offsets.Length - 1];
			for (int i = 0; i < glyphs.Length; i++)
			{
				glyphs[i] = new Glyph(GetStream(), glyphs, (ushort)i, GetOffset(), offsets, maxDepth, info);
				glyphs[i].SetHints(metrics);
			}
			MarkLoaded();
		}

		internal Glyph[] GetGlyphs()
		{
			return glyphs;
		}

		/// <summary>
		/// Adds the components of the composite glyphs in the list to its end.
		/// </summary>
		internal void AddComponents(List<int> glyphIds)
		{
			for (int i = 0; i < glyphIds.Count; i++)
			{
				Glyph glyph = glyphIds[i] >= 0 ? glyphs[glyphIds[i]] : null;
				if (glyph != null && glyph.HasOutline() && glyph.ContourCount() < 0)
				{
					List<ushort> components = new List<ushort>();
					glyph.CollectComponentIds(components);
					foreach (ushort component in components)
					{
						if (!glyphIds.Contains(component))
							glyphIds.Add(component);
					}
				}
			}
		}

		/// <summary>
		/// Keeps the listed glyphs (old indices, -1 = empty glyph) in the new order.
		/// </summary>
		internal void Subset(List<int> glyphIds)
		{
			glyphOrder = new List<ushort>();
			glyphMap = new Dictionary<ushort, ushort>();
			for (int i = 0; i < glyphIds.Count; i++)
			{
				glyphOrder.Add(glyphIds[i] >= 0 ? (ushort)glyphIds[i] : ushort.MaxValue);
				if (glyphIds[i] >= 0 && !glyphMap.ContainsKey((ushort)glyphIds[i]))
					glyphMap[(ushort)glyphIds[i]] = (ushort)i;
			}
			data = null;
			MarkChanged();
		}

		/// <summary>Builds the glyph data of the table.</summary>
		private void BuildGlyphData()
		{
			if (glyphOrder == null)
			{
				data = new byte[GetTableLength()];
				System.Array.Copy(GetStream().GetData(), GetOffset(), data, 0, data.Length);
				return;
			}
			using (MemoryStream stream = new MemoryStream())
			{
				FontStreamWriter writer = new FontStreamWriter(stream);
				foreach (ushort glyphIndex in glyphOrder)
				{
					if (glyphIndex != ushort.MaxValue)
						glyphs[glyphIndex].WriteComponents(writer, glyphMap);
				}
				data = stream.ToArray();
			}
		}

		internal override void WriteOffsets(FontStreamWriter writer)
		{
			if (data == null)
				BuildGlyphData();
			writer.WriteBytes(data, 0, data.Length);
		}
	}
}
