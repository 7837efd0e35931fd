/*
 * Gives two arrays from LookupTables two names each, so each pair of fields refers to one shared
 * array.
 */
using System.Security.Cryptography;

namespace App.Text
{
	internal static class BidiClassTables
	{
		public readonly static int[] DigitRangesOne = LookupTables.ExtraFirst;

		public readonly static int[] RightToLeftArabic = DigitRangesOne;

		public readonly static int[] DigitRangesTwo = LookupTables.ExtraSecond;

		public readonly static int[] LeftToRight = DigitRangesTwo;
	}
}
