/*
 * Font table entry registered under the DecodeText343 tag, holding a metrics array.
 */
namespace App.Text
{
	internal class GlyphMetricsTable : FontEntryBase
	{
		private MetricsArray metrics;

		internal GlyphMetricsTable(FontStream source, GlyphSource glyphSource)
			: base(source, StringTable.DecodeText343(), glyphSource)
		{
		}
	}
}
