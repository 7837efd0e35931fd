using System.Collections.Generic;

namespace App.Text
{
	/// <summary>
	/// The operand stack of a PostScript calculator (type 4) function.
	/// </summary>
	internal class OperandStack<T>
	{
		private List<T> items = new List<T>();

		internal void Push(T value)
		{
			items.Add(value);
		}

		internal T Pop()
		{
			T value = Peek();
			items.RemoveAt(items.Count - 1);
			return value;
		}

		internal T Peek()
		{
			return items[items.Count - 1];
		}

		/// <summary>
		/// Replaces the top value.
		/// </summary>
		internal void SetTop(T value)
		{
			items[items.Count - 1] = value;
		}

		/// <summary>
		/// Pushes a copy of the value that lies index places below the top (0 is the top).
		/// </summary>
		internal void PushCopy(int index)
		{
			Push(items[items.Count - 1 - index]);
		}

		/// <summary>
		/// Rolls the top count values by shift places: a positive shift moves values up, the top
		/// ones wrapping round to the bottom of the range.
		/// </summary>
		internal void Roll(int shift, int count)
		{
			if (count < 2)
			{
				return;
			}
			int start = items.Count - count;
			shift %= count;
			if (shift < 0)
			{
				shift += count;
			}
			List<T> range = items.GetRange(start, count);
			for (int i = 0; i < count; i++)
			{
				items[start + (i + shift) % count] = range[i];
			}
		}
	}
}
