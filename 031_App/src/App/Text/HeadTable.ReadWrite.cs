namespace App.Text
{
	/// <summary>
	/// Reads and writes the 'head' table (OpenType specification, "head - Font Header Table").
	/// </summary>
	internal partial class HeadTable
	{
		internal void Read()
		{
			FontStream stream = GetStream();
			stream.SetPosition(GetOffset());
			version = new TableSpan(stream.ReadUInt32());
			fontRevision = new TableSpan(stream.ReadUInt32());
			stream.ReadUInt32();
			if (stream.ReadUInt32() != MagicNumber)
				throw new FontProgramException(GetTag());
			flags = stream.ReadUInt16();
			unitsPerEm = stream.ReadUInt16();
			stream.SetPosition(stream.GetPosition() + 16);
			xMin = stream.ReadFWord();
			yMin = stream.ReadFWord();
			xMax = stream.ReadFWord();
			yMax = stream.ReadFWord();
			macStyle = stream.ReadUInt16();
			lowestRecPpem = stream.ReadUInt16();
			fontDirectionHint = stream.ReadInt16();
			indexToLocFormat = stream.ReadInt16();
			glyphDataFormat = stream.ReadInt16();
			MarkLoaded();
		}

		internal ushort GetUnitsPerEm()
		{
			return unitsPerEm;
		}

		/// <summary>The bounding box of all glyphs: xMin, yMin, xMax, yMax.</summary>
		internal short[] GetBoundingBox()
		{
			return new short[] { xMin.Value, yMin.Value, xMax.Value, yMax.Value };
		}

		internal short GetIndexToLocFormat()
		{
			return indexToLocFormat;
		}

		internal void SetIndexToLocFormat(short value)
		{
			indexToLocFormat = value;
			MarkChanged();
		}

		/// <summary>Writes the table with its current index-to-location format.</summary>
		internal override void WriteOffsets(FontStreamWriter writer)
		{
			byte[] data = GetStream().GetData();
			writer.WriteBytes(data, (int)GetOffset(), 50);
			writer.Write(indexToLocFormat);
			writer.WriteBytes(data, (int)GetOffset() + 52, (int)GetLength() - 52);
		}
	}
}
