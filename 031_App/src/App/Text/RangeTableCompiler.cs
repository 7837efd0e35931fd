/*
 * Combines base tables, inclusion ranges and removal ranges into one int array by way of the
 * helpers jef and jeh.
 */
namespace App.Text
{
	internal static partial class RangeTableCompiler
	{
		public static int[] Compile(int[][] baseTables, int[] inclusions, int[] removals)
		{
			foreach (int[] table in baseTables)
				jef(table);
			jef(inclusions);
			jef(removals);
			return jef(jeh(jeh(jeh(baseTables), inclusions)), removals).ToArray();
		}
	}
}
