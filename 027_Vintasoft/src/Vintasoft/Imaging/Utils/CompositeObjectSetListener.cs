using System;
using System.Collections.Generic;

namespace Vintasoft.Imaging.Utils
{
    /// <summary>
    /// An object set that joins the sets of several listeners: it holds each object of those sets
    /// once and reports their changes as its own.
    /// </summary>
    /// <typeparam name="T">The type of the objects.</typeparam>
    public class CompositeObjectSetListener<T> : ObjectSetListenerBase<T>
    {

        #region Fields

        IObjectSetListener<T>[] _listeners;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CompositeObjectSetListener{T}"/> class.
        /// </summary>
        /// <param name="listeners">The listeners whose sets are joined.</param>
        public CompositeObjectSetListener(IObjectSetListener<T>[] listeners)
        {
            _listeners = listeners;
            foreach (IObjectSetListener<T> listener in listeners)
                listener.Changed += new EventHandler<ObjectSetListenerEventArgs<T>>(listener_Changed);
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns an enumerator over the objects of all sets, each object once.
        /// </summary>
        public override IEnumerator<T> GetEnumerator()
        {
            HashSet<T> seen = new HashSet<T>();
            foreach (IObjectSetListener<T> listener in _listeners)
                foreach (T item in listener)
                    if (seen.Add(item))
                        yield return item;
        }

        void listener_Changed(object sender, ObjectSetListenerEventArgs<T> e)
        {
            OnChanged(e);
        }

        #endregion

    }
}
