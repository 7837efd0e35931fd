using System.Collections.Generic;
using System.Globalization;

namespace App.Text
{
	internal partial class IntegerParser
	{
		/// <summary>
		/// Parses a decimal integer with an optional sign; returns false when the text is not one
		/// or does not fit an int.
		/// </summary>
		internal static bool TryParseInt32(string value, out int result)
		{
			return int.TryParse(value, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out result);
		}

		/// <summary>
		/// Returns the reverse of a dictionary: each value mapped to its key. Where several keys
		/// share a value, the last one added wins.
		/// </summary>
		internal static Dictionary<TValue, TKey> ReverseDictionary<TKey, TValue>(Dictionary<TKey, TValue> table)
		{
			Dictionary<TValue, TKey> reverse = new Dictionary<TValue, TKey>();
			foreach (KeyValuePair<TKey, TValue> entry in table)
			{
				reverse[entry.Value] = entry.Key;
			}
			return reverse;
		}
	}
}
