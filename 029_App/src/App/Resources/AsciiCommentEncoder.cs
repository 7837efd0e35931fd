/*
 * Holds a string-to-string comment dictionary as segment metadata, with a helper that stores each
 * character in one byte.
 */
using System.Collections.Generic;
namespace App.Resources
{
	internal class AsciiCommentEncoder : SegmentMetadataBase, ICommentHolder
	{
		private Dictionary<string, string> comment;

		public Dictionary<string, string> Comment
		{
			get { return this.comment; }
			set { this.comment = value; }
		}

		/// <summary>
		/// Keeps only the low 8 bits of the character, then advances the position past the written
		/// byte.
		/// </summary>
		private static void WriteChar(byte[] data, ref int from, char ch)
		{
			// Put destination char in data
			data[from++] = (byte)ch;
		}
	}
}
