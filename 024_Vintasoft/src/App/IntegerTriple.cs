/*
 * Stores three integers fixed at construction: GetColumn returns the first, GetRow the second and
 * GetSize the third constructor argument.
 */
namespace App
{
	internal class IntegerTriple
	{
		private int third;
		
		private int first;
		
		private int second;
		
		internal IntegerTriple(int first, int second, int third)
		{
			this.first = first;

			this.second = second;

			this.third = third;
		}
		internal int GetSize()
		{
			return third;
		}

		internal int GetColumn()
		{
			return first;
		}

		internal int GetRow()
		{
			return second;
		}
	}
}
