/*
 * Font header table entry registered under TableTag. It holds version and revision spans, flags,
 * units per em, bounding-box blocks, format hints, and created and modified dates.
 */
using System;

namespace App.Text
{
	internal partial class HeadTable : FontEntryBase
	{
		internal static readonly string TableTag = StringTable.DecodeText338();

		private const uint MagicNumber = 1594834165u;

		private TableSpan version;

		private TableSpan fontRevision;

		private ushort flags;

		private ushort unitsPerEm;

		private short fontDirectionHint;

		private short indexToLocFormat;

		private ushort macStyle;

		private ushort lowestRecPpem;

		private FontBlock xMin;

		private FontBlock yMin;

		private FontBlock xMax;

		private FontBlock yMax;

		private short glyphDataFormat;

		private DateTime created;

		private DateTime modified;

		internal HeadTable(FontStream source, GlyphSource glyphSource)
			: base(source, TableTag, glyphSource)
		{
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal FontBlock GetYMax()
		{
			return yMax;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal DateTime GetModified()
		{
			return modified;
		}

		/// <summary>
		/// Reports a fixed 54-byte length, whatever field values are held.
		/// </summary>
		internal override uint GetLength()
		{
			return 54u;
		}
	}
}
