/*
 * Holds a value and its code length in bits. The parameterless form has length zero, which marks
 * an unfilled Golomb table slot.
 */
namespace ColorConversion
{
	internal class CodeEntry
	{
		private int value;

		private int length;

		internal CodeEntry() : this(0, 0)
		{
		}

		internal CodeEntry(int value, int length)
		{
			this.value = value;
			this.length = length;
		}

		internal int Value()
		{
			return this.value;
		}

		internal int Length()
		{
			return this.length;
		}
	}
}
