/*
 * Precomputes 16 lookup tables, one per Golomb parameter k, that map the next 8 stream bits to a
 * signed value and its code length. Signed values are folded so that 0, -1, 1 and -2 become codes
 * 0, 1, 2 and 3, and each code of at most 8 bits fills every slot whose leading bits match it.
 */
namespace ColorConversion
{
	internal partial class GolombTableSet
	{
		private const int TableCount = 16;

		private CodeEntry[][] tables = new CodeEntry[16][];

		internal GolombTableSet(int precision)
		{
			// Each table holds at least 256 entries, which is enough for every 8-bit peek.
			int tableSize = System.Math.Max(1 << precision, 1 << 8);
			for (int i = 0; i < 16; i++)
			{
				CodeEntry[] array = new CodeEntry[tableSize];
				int j = 0;
				while (true)
				{
					// For non-negative j below 2^30 the shift yields 0, giving 2j; for negative
					// values it yields -1, giving -2j-1.
					int mappedValue = j >> 30 ^ 2 * j;
					// Unary prefix of mappedValue >> i zeros, one stop bit, then i low bits; for
					// k=0 and j=1 this gives the 3-bit code 001, which fills slots 32 to 63.
					int codeLength = (mappedValue >> i) + i + 1;
					if (codeLength > 8)
					{
						break;
					}
					int code = 1 << i | (mappedValue & (1 << i) - 1);
					CodeEntry entry = new CodeEntry(j, codeLength);
					for (int k = 0; k < 1 << 8 - codeLength; k++)
					{
						array[(code << 8 - codeLength) + k] = entry;
					}
					j++;
				}
				for (int l = -1; l >= -256; l--)
				{
					int mappedValue = l >> 30 ^ 2 * l;
					int codeLength = (mappedValue >> i) + i + 1;
					if (codeLength > 8)
					{
						break;
					}
					int code = 1 << i | (mappedValue & (1 << i) - 1);
					CodeEntry entry2 = new CodeEntry(l, codeLength);
					for (int m = 0; m < 1 << 8 - codeLength; m++)
					{
						array[(code << 8 - codeLength) + m] = entry2;
					}
				}
				for (int n = 0; n < array.Length; n++)
				{
					// Codes longer than 8 bits leave slots with length zero, and DecodeSample then
					// falls back to DecodeRemainder.
					if (array[n] == null)
					{
						array[n] = new CodeEntry();
					}
				}
				this.tables[i] = array;
			}
		}
	}
}
