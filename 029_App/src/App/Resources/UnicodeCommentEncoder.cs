/*
 * Holds a comment dictionary that starts empty, as segment metadata; its helper writes each
 * character as two bytes, high byte first, so 'A' becomes 0x00 0x41.
 */
using System.Collections.Generic;
namespace App.Resources 
{
	internal class UnicodeCommentEncoder : SegmentMetadataBase, ICommentHolder
	{
		Dictionary<string, string> comment = new Dictionary<string, string>();

		public Dictionary<string, string> Comment
		{
			get { return this.comment; }
			set { this.comment = value; }
		}

		private static void WriteChar(byte[] data, ref int position, char ch)
		{
			// Put destination char in data
			data[position++] = (byte)(ch >> 8);
			data[position++] = (byte)(ch & 0xff); 
		}
	}
}
