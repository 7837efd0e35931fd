/*
 * Format 0 cmap subtable, read from a stream or built from a code map; its reported length is a
 * fixed 262 bytes whatever the mapping holds.
 */
using System.Collections.Generic;

namespace App.Text
{
	internal partial class ByteEncodingSubtable : CMapSubtable
	{
		private const ushort SubtableLength = 262;

		internal ByteEncodingSubtable(FontStream source, uint offset)
			: base(source, offset, 0)
		{
		}

		internal ByteEncodingSubtable(ushort language, Dictionary<uint, uint> codes)
			: base(0, language, codes)
		{
		}

		internal override uint GetLength()
		{
			return 262u;
		}
	}
}
