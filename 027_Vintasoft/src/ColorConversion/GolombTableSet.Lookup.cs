namespace ColorConversion
{
	internal partial class GolombTableSet
	{
		/// <summary>
		/// Gives the code of parameter k that the next 8 bits begin with; a code of length 0 if it is longer than 8 bits.
		/// </summary>
		internal CodeEntry Lookup(int k, int bits)
		{
			return this.tables[k][bits];
		}
	}
}
