using System;

namespace Vintasoft.Imaging.Utils
{
    /// <summary>
    /// Provides data for the event that occurs when a set of objects is changed.
    /// </summary>
    /// <typeparam name="T">The type of the objects.</typeparam>
    public class ObjectSetListenerEventArgs<T> : EventArgs
    {

        T[] _newElements;

        T[] _removedElements;

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectSetListenerEventArgs{T}"/> class.
        /// </summary>
        /// <param name="newElements">The objects added to the set, or null.</param>
        /// <param name="removedElements">The objects removed from the set, or null.</param>
        public ObjectSetListenerEventArgs(T[] newElements, T[] removedElements)
        {
            _newElements = newElements;
            _removedElements = removedElements;
        }

        /// <summary>
        /// Gets the objects added to the set, or null.
        /// </summary>
        public T[] NewElements
        {
            get { return _newElements; }
        }

        /// <summary>
        /// Gets the objects removed from the set, or null.
        /// </summary>
        public T[] RemovedElements
        {
            get { return _removedElements; }
        }

    }
}
