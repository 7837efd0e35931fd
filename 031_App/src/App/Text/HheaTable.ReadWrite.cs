namespace App.Text
{
	/// <summary>
	/// Reads and writes the 'hhea' table (OpenType specification, "hhea - Horizontal Header Table").
	/// </summary>
	internal partial class HheaTable
	{
		internal void Read()
		{
			FontStream stream = iys();
			stream.izr(GetOffset());
			version = new TableSpan(stream.zix());
			ascender = stream.ziz();
			descender = new FontBlockTable(stream.izt());
			lineGap = stream.ziz();
			advanceWidthMax = stream.ziz();
			minLeftSideBearing = stream.ziz();
			minRightSideBearing = stream.ziz();
			maxExtent = stream.ziz();
			caretSlopeRise = stream.izt();
			caretSlopeRun = stream.izt();
			blockG = stream.ziz();
			stream.izr(stream.izq() + 8);
			metricDataFormat = stream.izt();
			metricCount = stream.izr();
			iza();
		}

		internal short GetAscender()
		{
			return ascender.oxs;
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
			izc();
		}

		/// <summary>Writes the table with its current number of horizontal metrics.</summary>
		internal override void WriteOffsets(FontStreamWriter writer)
		{
			writer.jae(iys().izo(), (int)GetOffset(), 34);
			writer.jai(metricCount);
		}
	}
}
