/*
 * Stores a CodePointRanges and a base int table as the state of a CharLookup.
 */
namespace App.Text
{
	internal class SubsetCharacterMap : CharLookup
	{
		private readonly CodePointRanges ranges;
		private readonly int[] baseTable;

		internal SubsetCharacterMap(CodePointRanges remapper, int[] baseSack)
		{
			this.ranges = remapper;
			this.baseTable = baseSack;
		}
	}
}
