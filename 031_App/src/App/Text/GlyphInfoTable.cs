/*
 * Font table entry registered under the DecodeText348 tag, holding subset information.
 */
namespace App.Text
{
	internal class GlyphInfoTable : FontEntryBase
	{
		private SubsetInfo info;

		internal GlyphInfoTable(FontStream source, GlyphSource glyphSource)
			: base(source, StringTable.DecodeText348(), glyphSource)
		{
		}
	}
}
