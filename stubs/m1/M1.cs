// Stand-in for the licence module m1 of the company (not in this code base), which 015 and 018 ask for the licence
// mode of a product. No licence can be registered with it: V() answers 0, no licence, and the callers refuse.
namespace m1
{
	public class M1
	{
		public M1(string product, int first, int second)
		{
		}

		public object V()
		{
			return 0;
		}
	}
}
