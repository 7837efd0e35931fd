/*
 * Float stack backed by a 100-slot array. The count marks the top, so Clear only resets the count
 * and leaves the stored values in place.
 */
using System;

namespace App.Text
{
	internal class FloatStack
	{
		private const int Capacity = 100;

		private float[] values;

		private int count;

		internal FloatStack()
		{
			values = new float[100];
			count = 0;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int GetCount()
		{
			return count;
		}

		internal void Push(float value)
		{
			// The check fires when the count would reach 100, so the stack holds at most 99
			// values.
			if (count + 1 == 100)
			{
				throw new ApplicationException(StringTable.DecodeText370());
			}
			values[count++] = value;
		}

		internal float Pop()
		{
			if (count == 0)
			{
				throw new ApplicationException(StringTable.DecodeText369());
			}
			count--;
			return values[count];
		}

		internal float Peek()
		{
			if (count == 0)
			{
				throw new ApplicationException(StringTable.DecodeText369());
			}
			return values[count - 1];
		}

		internal float ItemAt(int index)
		{
			if (index >= GetCount())
			{
				throw new ApplicationException(StringTable.DecodeText368());
			}
			return values[index];
		}

		/// <summary>
		/// Rotates the top length values in place, moving one position per pass. With [a, b, c] on
		/// top, shift 1 gives [c, a, b] and shift -1 gives [b, c, a]; shift 4 acts like 1 and shift
		/// -4 like -1. A length below 2 does nothing and returns true. A length larger than the
		/// stack returns false and leaves it unchanged.
		/// </summary>
		internal bool RotateRange(int length, int shift)
		{
			if (length < 2)
			{
				return true;
			}
			if (length > GetCount())
			{
				return false;
			}
			if (shift < 0)
			{
				shift = -(-shift % length);
			}
			else
			{
				shift %= length;
			}
			if (shift == 0)
			{
				return true;
			}
			if (shift > 0)
			{
				for (int step = 0; step < shift; step++)
				{
					int top = count - 1;
					float last = values[top];
					for (int i = 0; i < length - 1; i++)
					{
						values[top - i] = values[top - i - 1];
					}
					values[count - length] = last;
				}
				return true;
			}
			for (int j = 0; j < -shift; j++)
			{
				int bottom = count - length;
				float first = values[bottom];
				for (int k = 0; k < length - 1; k++)
				{
					values[bottom + k] = values[bottom + k + 1];
				}
				values[count - 1] = first;
			}
			return true;
		}

		internal void Clear()
		{
			count = 0;
		}
	}
}
