/*
 * Keeps items in a binary min-heap stored in a list, so Dequeue returns the smallest item by
 * CompareTo. Enqueue appends the item and sifts it up, while Dequeue moves the last item to the
 * root and sifts it down.
 */
using System;
using System.Collections.Generic;

namespace BarcodeOCR.Core.Collection
{
    public class PriorityQueue<T> where T : IComparable<T>
    {
        private readonly List<T> _heap = new List<T>();

        public int Count
        {
            get
            {
                return _heap.Count;
            }

        }

        /// <summary>
        /// Items come back in heap array order, not in sorted order.
        /// </summary>
        public Array ToArray()
        {
            return _heap.ToArray();
        }

        public void Enqueue(T item)
        {
            _heap.Add(item);
            HeapifyUp();
        }

        private void HeapifyUp()
        {
            int index = _heap.Count - 1;
            while (index > 0)
            {
                // The children of index i sit at 2i+1 and 2i+2, so index 5 has parent 2.
                int parentIndex = (index - 1) / 2;
                // An equal parent stops the sift, so a new item never rises past an equal one.
                if (_heap[index].CompareTo(_heap[parentIndex]) >= 0)
                {
                    break;
                }

                Swap(index, parentIndex);
                index = parentIndex;
            }
        }

        /// <summary>
        /// An empty queue throws from the list indexer here.
        /// </summary>
        public T Dequeue()
        {
            T result = _heap[0];
            ReplaceRootWithLast();
            HeapifyDown();

            return result; ;
        }

        /// <summary>
        /// With one item, the root is overwritten by itself and then removed, which leaves the list
        /// empty.
        /// </summary>
        private void ReplaceRootWithLast()
        {
            int lastIndex = _heap.Count - 1;
            _heap[0] = _heap[lastIndex];
            _heap.RemoveAt(lastIndex);
        }

        private void HeapifyDown()
        {
            int lastIndex = _heap.Count - 1;
            int index = 0;
            while (true)
            {
                int childIndex = index * 2 + 1;
                if (childIndex > lastIndex)
                {
                    break;
                }

                int rightChildIndex = childIndex + 1;
                // Picks the smaller child, so whichever child moves up stays no greater than its
                // sibling.
                if (rightChildIndex <= lastIndex && _heap[rightChildIndex].CompareTo(_heap[childIndex]) < 0)
                {
                    childIndex = rightChildIndex;
                }

                // Only a strictly smaller parent stops the sift, so equal items still swap down.
                if (_heap[index].CompareTo(_heap[childIndex]) < 0)
                {
                    break;
                }

                Swap(index, childIndex);
                index = childIndex;
            }
        }

        private void Swap(int index, int parentIndex)
        {
            T tmp = _heap[index];
            _heap[index] = _heap[parentIndex];
            _heap[parentIndex] = tmp;
        }
    }
}
