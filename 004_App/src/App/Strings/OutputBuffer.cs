/*
 * Holds one row buffer of the given capacity, allocated rounded up to a multiple of 4 (10 becomes
 * 12) while Capacity reports the requested size; subclasses define Flush, and Dispose calls
 * ReleaseResources.
 */
using System;

namespace App.Strings
{
	internal abstract class OutputBuffer : IDisposable
	{
		private int capacity;

		private byte[] buffer;

		protected int _lineCount;

		internal abstract void Flush();

		internal OutputBuffer(int size)
		{
			capacity = size;
			int length = capacity;
			if (length % 4 != 0)
			{
				length += 4 - length % 4;
			}
			buffer = new byte[length];
		}

		internal int Capacity()
		{
			return capacity;
		}

		internal byte[] Buffer()
		{
			return buffer;
		}

		internal int WrittenCount()
		{
			return _lineCount;
		}

		internal virtual void ReleaseResources()
		{
		}

		public virtual void Dispose()
		{
			ReleaseResources();
		}
	}
}
