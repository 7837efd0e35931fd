namespace App.Text
{
	/// <summary>
	/// Reads and writes the 'head' table (OpenType specification, "head - Font Header Table").
	/// </summary>
	internal partial class HeadTable
	{
		internal void Read()
		{
			FontStream stream = iys();
			stream.izr(GetOffset());
			version = new TableSpan(stream.zix());
			fontRevision = new TableSpan(stream.zix());
			stream.zix();
			if (stream.zix() != MagicNumber)
				throw new FontProgramException(GetTag());
			flags = stream.izr();
			unitsPerEm = stream.izr();
			stream.izr(stream.izq() + 16);
			xMin = stream.ziz();
			yMin = stream.ziz();
			xMax = stream.ziz();
			yMax = stream.ziz();
			macStyle = stream.izr();
			lowestRecPpem = stream.izr();
			fontDirectionHint = stream.izt();
			indexToLocFormat = stream.izt();
			glyphDataFormat = stream.izt();
			iza();
		}

		internal ushort GetUnitsPerEm()
		{
			return unitsPerEm;
		}

		/// <summary>The bounding box of all glyphs: xMin, yMin, xMax, yMax.</summary>
		internal short[] GetBoundingBox()
		{
			return new short[] { xMin.oxs, yMin.oxs, xMax.oxs, yMax.oxs };
		}

		internal short GetIndexToLocFormat()
		{
			return indexToLocFormat;
		}

		internal void SetIndexToLocFormat(short value)
		{
			indexToLocFormat = value;
			izc();
		}

		/// <summary>Writes the table with its current index-to-location format.</summary>
		internal override void WriteOffsets(FontStreamWriter writer)
		{
			byte[] data = iys().izo();
			writer.jae(data, (int)GetOffset(), 50);
			writer.jai(indexToLocFormat);
			writer.jae(data, (int)GetOffset() + 52, (int)GetLength() - 52);
		}
	}
}
