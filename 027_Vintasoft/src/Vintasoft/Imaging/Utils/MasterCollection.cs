using System.Collections;
using System.Collections.Generic;

namespace Vintasoft.Imaging.Utils
{
    /// <summary>
    /// A list whose changes are made in its slave collections too: a slave added with
    /// <see cref="AddSlaveCollection"/> gets the items of the master, and then every insert, set, removal and clear
    /// of the master.
    /// </summary>
    /// <typeparam name="T">The type of the items.</typeparam>
    public class MasterCollection<T> : IList<T>
    {
        List<T> items = new List<T>();
        List<IList> slaves = new List<IList>();

        public T this[int index]
        {
            get { return items[index]; }
            set
            {
                T oldItem = items[index];
                items[index] = value;
                foreach (IList slave in slaves)
                    slave[slave.IndexOf(oldItem)] = value;
            }
        }

        public int Count
        {
            get { return items.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Makes the collection a slave of this one: it gets the items of this collection, then its changes.
        /// </summary>
        public void AddSlaveCollection(IList collection)
        {
            slaves.Add(collection);
            foreach (T item in items)
                collection.Add(item);
        }

        /// <summary>
        /// Ends the following of this collection by the slave; the items of this collection leave it.
        /// </summary>
        public void RemoveSlaveCollection(IList collection)
        {
            if (!slaves.Remove(collection))
                return;
            foreach (T item in items)
                collection.Remove(item);
        }

        public void Add(T item)
        {
            items.Add(item);
            foreach (IList slave in slaves)
                slave.Add(item);
        }

        public void Insert(int index, T item)
        {
            // the item goes before the slave's copy of the item it is put before (at the end when there is none)
            T next = index < items.Count ? items[index] : default(T);
            bool hasNext = index < items.Count;
            items.Insert(index, item);
            foreach (IList slave in slaves)
            {
                if (hasNext)
                    slave.Insert(slave.IndexOf(next), item);
                else
                    slave.Add(item);
            }
        }

        public bool Remove(T item)
        {
            if (!items.Remove(item))
                return false;
            foreach (IList slave in slaves)
                slave.Remove(item);
            return true;
        }

        public void RemoveAt(int index)
        {
            T item = items[index];
            items.RemoveAt(index);
            foreach (IList slave in slaves)
                slave.Remove(item);
        }

        public void Clear()
        {
            foreach (IList slave in slaves)
                foreach (T item in items)
                    slave.Remove(item);
            items.Clear();
        }

        public bool Contains(T item)
        {
            return items.Contains(item);
        }

        public int IndexOf(T item)
        {
            return items.IndexOf(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            items.CopyTo(array, arrayIndex);
        }

        public T[] ToArray()
        {
            return items.ToArray();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }
}
