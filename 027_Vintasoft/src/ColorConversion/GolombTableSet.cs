namespace ColorConversion
{
	internal partial class GolombTableSet
	{
		private const int TableCount = 16;

		private CodeEntry[][] tables = new CodeEntry[16][];

		internal GolombTableSet(int precision)
		{
			int num = System.Math.Max(1 << precision, 1 << 8);
			for (int i = 0; i < 16; i++)
			{
				CodeEntry[] array = new CodeEntry[num];
				int j = 0;
				while (true)
				{
					int num2 = j >> 30 ^ 2 * j;
					int num3 = (num2 >> i) + i + 1;
					if (num3 > 8)
					{
						break;
					}
					int num4 = 1 << i | (num2 & (1 << i) - 1);
					CodeEntry entry = new CodeEntry(j, num3);
					for (int k = 0; k < 1 << 8 - num3; k++)
					{
						array[(num4 << 8 - num3) + k] = entry;
					}
					j++;
				}
				for (int l = -1; l >= -256; l--)
				{
					int num5 = l >> 30 ^ 2 * l;
					int num6 = (num5 >> i) + i + 1;
					if (num6 > 8)
					{
						break;
					}
					int num7 = 1 << i | (num5 & (1 << i) - 1);
					CodeEntry entry2 = new CodeEntry(l, num6);
					for (int m = 0; m < 1 << 8 - num6; m++)
					{
						array[(num7 << 8 - num6) + m] = entry2;
					}
				}
				for (int n = 0; n < array.Length; n++)
				{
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
