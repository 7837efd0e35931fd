/*
 * Horizontal header table entry registered under TableTag, holding ascender, descender, gap,
 * extent, caret and metric-count fields.
 */
namespace App.Text
{
	internal partial class HheaTable : FontEntryBase
	{
		internal static readonly string TableTag = StringTable.DecodeText337();

		private TableSpan version;

		private FontBlock ascender;

		private FontBlockTable descender;

		private FontBlock lineGap;

		private FontBlock advanceWidthMax;

		private FontBlock minLeftSideBearing;

		private short caretSlopeRise;

		private short caretSlopeRun;

		private FontBlock minRightSideBearing;

		private short metricDataFormat;

		private FontBlock blockG;

		private FontBlock maxExtent;

		private ushort metricCount;

		internal HheaTable(FontStream source, GlyphSource glyphSource)
			: base(source, TableTag, glyphSource)
		{
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal FontBlock GetBlockG()
		{
			return blockG;
		}

		/// <summary>
		/// The length is a fixed 36 bytes, independent of the stored fields.
		/// </summary>
		internal override uint GetLength()
		{
			return 36u;
		}
	}
}
