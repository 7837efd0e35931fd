/*
 * Replaces each mapped UTF-16 char with its mapped code points and keeps every other char. An
 * empty mapping deletes the char, and a value outside 0–0xFFFF makes Convert.ToChar throw
 * OverflowException.
 */
using System;
using System.Text;

namespace App.Text
{
	internal class CharMapTransform : StringValidator
	{
		private readonly CharLookup mappings;

		internal CharMapTransform(CharLookup mappingList)
		{
			this.mappings = mappingList;
		}

		internal override string Apply(string text)
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			foreach (char c in text)
			{
				if (this.mappings.IsMapped(c))
				{
					int[] mappedChar = this.mappings.GetMapping(c);
					foreach (int mc in mappedChar)
						stringBuilder.Append(Convert.ToChar(mc));
				}
				else
					stringBuilder.Append(c);
			}
			return stringBuilder.ToString();
		}
	}
}
