/*
 * Holds one shared static table that maps string keys to integer values.
 */
using System.Collections.Generic;

internal class NameIndex
{
	internal static Dictionary<string, int> entries;
}
