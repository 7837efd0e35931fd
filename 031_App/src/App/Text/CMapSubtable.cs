/*
 * Base for cmap subtables. One constructor stores a stream, offset and format for reading. The
 * other fills the code-to-glyph map from the supplied codes and marks the subtable as created.
 */
using System;
using System.Collections.Generic;

namespace App.Text
{
	internal abstract partial class CMapSubtable
	{
		private uint offset;

		private FontStream stream;

		private ushort format;

		private uint length;

		private uint language;

		private Dictionary<uint, uint> mapping;

		private bool isCreated;

		internal CMapSubtable(FontStream source, uint tableOffset, ushort subtableFormat)
		{
			stream = source;
			offset = tableOffset;
			format = subtableFormat;
			mapping = new Dictionary<uint, uint>();
		}

		internal CMapSubtable(ushort subtableFormat, uint subtableLanguage, Dictionary<uint, uint> codes)
			: this(null, 0u, subtableFormat)
		{
			language = subtableLanguage;
			// A null code map throws, after the language has already been stored.
			if (codes == null)
			{
				throw new ArgumentNullException(StringTable.DecodeText367());
			}
			foreach (uint key in codes.Keys)
			{
				GetMapping()[key] = codes[key];
			}
			isCreated = true;
		}

		internal void SetLength(uint value)
		{
			length = value;
		}
	}
}
