/*
 * Collects items into a chain of arrays. Append fills the current array; Grow retires it into the
 * chunk list and allocates a larger one; ToArray joins the retired chunks and the used part of the
 * current array into a single result. Growth never copies existing items, so copying happens only
 * in ToArray.
 */
namespace ColorConversion
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    internal class GrowableBuffer<T>
    {
        private List<T[]> chunks;
        private T[] current;
        private int completedLength;
        private int currentLength;
        private double growthFactor;
        private int growthIncrement;

        internal GrowableBuffer() : this(0x1000)
        {
        }

        internal GrowableBuffer(int capacity) : this(capacity, 1.25, 0)
        {
        }

        private GrowableBuffer(int capacity, double growthFactor, int growthIncrement)
        {
            // Capacities below 4 are raised to 4, and Grow keeps the same floor.
            capacity = Math.Max(4, capacity);
            this.growthFactor = growthFactor;
            this.growthIncrement = growthIncrement;
            this.chunks = new List<T[]>();
            this.current = new T[capacity];
        }

        [SpecialName]
        internal int GetLength() => 
            (this.completedLength + this.currentLength);

        internal void Append(T item)
        {
            if (this.currentLength == this.current.Length)
            {
                this.Grow();
            }
            this.current[this.currentLength++] = item;
        }

        internal T[] ToArray()
        {
            // With no retired chunk, the live internal array itself is returned; its Length is the
            // capacity, not GetLength().
            if (this.completedLength == 0)
            {
                return this.current;
            }
            T[] array = new T[this.GetLength()];
            int dstOffset = 0;
            // Buffer.BlockCopy counts in bytes and accepts only arrays of primitive elements, so
            // count and dstOffset are byte amounts.
            int elementSize = Marshal.SizeOf(default(T));
            for (int i = 0; i < this.chunks.Count; i++)
            {
                int count = this.chunks[i].Length * elementSize;
                Buffer.BlockCopy(this.chunks[i], 0, array, dstOffset, count);
                dstOffset += count;
            }
            Buffer.BlockCopy(this.current, 0, array, dstOffset, this.currentLength * elementSize);
            return array;
        }

        private void Grow()
        {
            this.chunks.Add(this.current);
            this.completedLength += this.current.Length;
            // Default growth is ×1.25 with no increment, so 4096 becomes 5120, then 6400.
            this.current = new T[Math.Max(4, (int) ((this.current.Length * this.growthFactor) + this.growthIncrement))];
            this.currentLength = 0;
        }
    }
}
