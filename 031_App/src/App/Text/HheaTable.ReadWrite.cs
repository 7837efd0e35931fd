namespace App.Text
{
	/// <summary>
	/// Reads and writes the 'hhea' table (OpenType specification, "hhea - Horizontal Header Table").
	/// </summary>
	internal partial class HheaTable
	{
		internal void Read()
		{
			FontStream stream = GetStream();
			stream.SetPosition(GetOffset());
			version = new TableSpan(stream.ReadUInt32());
			ascender = stream.ReadFWord();
			descender = new FontBlockTable(stream.ReadInt16());
			lineGap = stream.ReadFWord();
			advanceWidthMax = stream.ReadFWord();
			minLeftSideBearing = stream.ReadFWord();
			minRightSideBearing = stream.ReadFWord();
			maxExtent = stream.ReadFWord();
			caretSlopeRise = stream.ReadInt16();
			caretSlopeRun = stream.ReadInt16();
			blockG = stream.ReadFWord();
			// Skips four reserved 16-bit fields, reaching metricDataFormat at offset 32.
			stream.SetPosition(stream.GetPosition() + 8);
			metricDataFormat = stream.ReadInt16();
			metricCount = stream.ReadUInt16();
			MarkLoaded();
		}

		internal short GetAscender()
		{
			return ascender.Value;
		}

		internal short GetDescender()
		{
			return descender.Value;
		}

		/// <summary>numberOfHMetrics.</summary>
		internal ushort GetMetricCount()
		{
			return metricCount;
		}

		internal void SetMetricCount(ushort value)
		{
			metricCount = value;
			MarkChanged();
		}

		/// <summary>Writes the table with its current number of horizontal metrics.</summary>
		internal override void WriteOffsets(FontStreamWriter writer)
		{
			// The first 34 bytes are copied as read, so only metricCount reflects changes; the
			// table written is 36 bytes.
			writer.WriteBytes(GetStream().GetData(), (int)GetOffset(), 34);
			writer.Write(metricCount);
		}
	}
}
