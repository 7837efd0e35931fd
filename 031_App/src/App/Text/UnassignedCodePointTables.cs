/*
 * Both fields refer to the same LookupTables.PrimaryIndices array, under two names.
 */
using System.Runtime.CompilerServices;

namespace App.Text
{
	internal static class UnassignedCodePointTables
	{
		public readonly static int[] UnassignedRanges = LookupTables.PrimaryIndices;

		public readonly static int[] UnassignedCodePoints = LookupTables.PrimaryIndices;
	}
}
