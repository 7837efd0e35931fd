using System.Collections.Generic;

namespace App.Text
{
	/// <summary>
	/// The tables of this class whose content is not part of the sources (the standard encoding's
	/// code-to-name table and the name-to-code table the Macintosh cmaps use): they stay empty.
	/// </summary>
	internal static partial class GlyphCodeTables
	{
		private static readonly Dictionary<uint, string> standardEncoding = new Dictionary<uint, string>();

		internal static Dictionary<uint, string> GetStandardEncoding()
		{
			return standardEncoding;
		}

		internal static Dictionary<uint, string> oar()
		{
			return standardEncoding;
		}

		private static void BuildNameToCodeTable()
		{
			nameToCode = new Dictionary<string, uint>();
		}
	}
}
