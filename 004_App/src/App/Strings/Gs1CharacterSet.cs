/*
 * Answers whether a character belongs to a fixed set of 82: a-z, A-Z, 0-9 and 20 punctuation
 * marks; space and everything else are rejected.
 */
using System.Collections.Generic;

namespace App.Strings
{
	internal class Gs1CharacterSet
	{
		/// <summary>
		/// Only the keys matter; every value is true.
		/// </summary>
		private static Dictionary<char, bool> allowedCharacters;

		static Gs1CharacterSet()
		{
			allowedCharacters = new Dictionary<char, bool>();

			// Latin letters
			for (char c = 'a'; c <= 'z'; c++)
				allowedCharacters.Add(c, true);
			for (char c = 'A'; c <= 'Z'; c++)
				allowedCharacters.Add(c, true);

			// Digits
			for (char c = '0'; c <= '9'; c++)
				allowedCharacters.Add(c, true);

			// Punctuation
			foreach (char c in "_!\"%&'()*+,-./:;<=>?")
				allowedCharacters.Add(c, true);
		}

		internal static bool IsAllowed(char c)
		{
			return allowedCharacters.ContainsKey(c);
		}
	}
}
