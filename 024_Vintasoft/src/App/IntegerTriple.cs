namespace App
{
	/// <summary>
	/// The three values are fixed at construction.
	/// </summary>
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
		internal int lx()
		{
			return third;
		}

		internal int ly()
		{
			return first;
		}

		internal int lz()
		{
			return second;
		}
	}
}
