/*
 * Table entry whose LoadSubset creates its SubsetInfo at the stream's current position with the
 * given count and then marks the entry loaded; before that call GetSubsetInfo returns null.
 */
using System.Drawing.Drawing2D;

namespace App.Text
{
	internal class SubsetTable : FontEntryBase
	{
		private SubsetInfo subsetInfo;

		internal SubsetTable(FontStream source, GlyphSource glyphSource)
			: base(source, StringTable.DecodeText344(), glyphSource)
		{
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal SubsetInfo GetSubsetInfo()
		{
			return subsetInfo;
		}

		internal override void LoadSubset(uint count)
		{
			subsetInfo = new SubsetInfo(this.GetStream(), this.GetStream().GetPosition(), (int)count);
			MarkLoaded();
		}
	}
}
