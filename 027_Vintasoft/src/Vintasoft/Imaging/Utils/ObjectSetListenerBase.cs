using System;
using System.Collections;
using System.Collections.Generic;

namespace Vintasoft.Imaging.Utils
{
    /// <summary>
    /// Base class for listener, that supports set of objects.
    /// </summary>
    /// <typeparam name="T">
    /// The type of objects.
    /// </typeparam>
    public abstract class ObjectSetListenerBase<T> : IObjectSetListener<T>
    {
        #region Methods

        /// <summary>
        /// Gets the enumerator of objects.
        /// </summary>
        /// <returns>
        /// The enumerator.
        /// </returns>
        public abstract IEnumerator<T> GetEnumerator();

        /// <summary>
        /// Raises the <see cref="ObjectSetListenerBase{T}.Changed" /> event.
        /// </summary>
        /// <param name="e">The <see cref="ObjectSetListenerEventArgs{T}" /> instance containing the event data.</param>
        protected virtual void OnChanged(ObjectSetListenerEventArgs<T> e)
        {
            // Copying the delegate to a local first means a subscriber removed on another thread
            // between the null check and the call cannot leave a null to be invoked.
            var h = Changed;
            if (h != null)
                h(this, e);
        }

        /// <summary>
        /// Explicit non-generic implementation, so foreach and older non-generic callers reach the
        /// same typed enumerator that derived classes supply through the abstract method.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion



        #region Event

        /// <summary>
        /// Occurs when set of listened objects is changed.
        /// </summary>
        public event EventHandler<ObjectSetListenerEventArgs<T>> Changed;

        #endregion
    }
}
