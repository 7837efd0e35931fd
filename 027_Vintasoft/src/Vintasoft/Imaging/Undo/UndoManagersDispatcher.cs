using System;
using System.Collections.Generic;
using System.Linq;

using ColorConversion;
using Vintasoft.Imaging;

namespace Vintasoft.Imaging.Undo
{
    /// <summary>
    /// Provides data for the <see cref="UndoManagersDispatcher{T}.Changed"/> event.
    /// </summary>
    /// <typeparam name="T">Type of object.</typeparam>
    public class UndoManagersDispatcherChangedEventArgs<T> : EventArgs
    {
        #region Fields

        /// <summary>
        /// The arguments hold the kind of change and the item it concerns.
        /// </summary>
        UndoManagersDispatcherChangeActionType action;
        T changedItem;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UndoManagersDispatcherChangedEventArgs&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="changeActionType">Type of the change undo manager dispatcher action.</param>
        /// <param name="changedItem">The item of changed undo manager.</param>
        public UndoManagersDispatcherChangedEventArgs(UndoManagersDispatcherChangeActionType changeActionType, T changedItem)
        {
            this.action = changeActionType;
            this.changedItem = changedItem;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the action.
        /// </summary>
        public UndoManagersDispatcherChangeActionType Action
        {
            get
            {
                return this.action;
            }
        }

        /// <summary>
        /// Gets the changed item.
        /// </summary>
        public T Item
        {
            get
            {
                return this.changedItem;
            }
        }

        #endregion

    }

    /// <summary>
    /// Dispatcher over undo managers which are associated with items.
    /// </summary>
    /// <typeparam name="T">Type of item.</typeparam>
    public abstract class UndoManagersDispatcher<T> : IDisposable
    {
        #region Fields

        /// <summary>
        /// The composite undo manager.
        /// </summary>
        CompositeUndoManager compositeUndoManager;

        /// <summary>
        /// The undo managers of items.
        /// </summary>
        Dictionary<T, UndoManager> itemUndoManagers;

        /// <summary>
        /// Specifies that this dispatcher is disposed.
        /// </summary>
        bool isDisposed;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UndoManagersDispatcher&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="undoManager">Composite undo manager.</param>
        protected UndoManagersDispatcher(CompositeUndoManager undoManager)
        {
            this.itemUndoManagers = new Dictionary<T, UndoManager>();
            // The map is created before the null check, so the field is set even when the
            // constructor throws.
            if (undoManager == null)
                throw new ArgumentNullException(StringTable.CompositeUndoManagerNull());

            this.compositeUndoManager = undoManager;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets a value indicating whether this dispatcher is disposed.
        /// </summary>
        public bool IsDisposed
        {
            get
            {
                return this.isDisposed;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns the undo manager of the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>The undo manager of the item, if the item is found; otherwise, <b>null</b>.</returns>
        public UndoManager GetUndoManager(T item)
        {
            ThrowIfDisposed();
            UndoManager undoManager = null;
            // A missing item gives null rather than an exception; a null item throws from the
            // dictionary.
            this.itemUndoManagers.TryGetValue(item, out undoManager);
            return undoManager;
        }

        /// <summary>
        /// Releases all resources used by this object.
        /// </summary>
        public virtual void Dispose()
        {
            // All items are removed before isDisposed is set, since RemoveItem throws once the
            // flag is set; a second Dispose therefore throws.
            RemoveAllItems();
            this.compositeUndoManager = null;
            this.isDisposed = true;
        }

        /// <summary>
        /// Adds an undo manager for the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <exception cref="InvalidOperationException">The item is already added.</exception>
        protected virtual void AddItem(T item)
        {
            ThrowIfDisposed();
            // Duplicates are refused before a child manager is created, so a failed add leaves the
            // composite unchanged.
            if (this.itemUndoManagers.ContainsKey(item))
                throw new InvalidOperationException();

            // The composite creates and owns the manager; this map only keeps the association with
            // the item.
            UndoManager undoManager = this.compositeUndoManager.AddManager();
            this.itemUndoManagers.Add(item, undoManager);

            UndoManagersDispatcherChangedEventArgs<T> e = new UndoManagersDispatcherChangedEventArgs<T>(UndoManagersDispatcherChangeActionType.AddItem, item);
            OnChanged(e);
        }

        /// <summary>
        /// Removes the undo manager of the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        protected virtual void RemoveItem(T item)
        {
            ThrowIfDisposed();
            UndoManager undoManager;
            // Unknown items are ignored and raise no event.
            if (this.itemUndoManagers.TryGetValue(item, out undoManager))
            {
                CompositeUndoManager compositeUndoManager = this.compositeUndoManager;
                // The composite is checked because Dispose clears this field.
                if (compositeUndoManager != null)
                    compositeUndoManager.RemoveManager(undoManager);
                this.itemUndoManagers.Remove(item);

                UndoManagersDispatcherChangedEventArgs<T> e = new UndoManagersDispatcherChangedEventArgs<T>(UndoManagersDispatcherChangeActionType.RemovedItem, item);
                OnChanged(e);
            }
        }

        /// <summary>
        /// Removes the undo managers of all items.
        /// </summary>
        protected void RemoveAllItems()
        {
            ThrowIfDisposed();
            // Keys are copied first because RemoveItem modifies the dictionary, which would break
            // a live enumeration.
            T[] items = new T[this.itemUndoManagers.Count];
            this.itemUndoManagers.Keys.CopyTo(items, 0);
            foreach (T item in items)
                RemoveItem(item);
        }

        /// <summary>
        /// Raises the <see cref="Changed"/> event.
        /// </summary>
        /// <param name="e">Provides data for the event.</param>
        protected virtual void OnChanged(UndoManagersDispatcherChangedEventArgs<T> e)
        {
            if (Changed != null)
                Changed(this, e);
        }

        #endregion



        #region Helper methods

        /// <summary>
        /// Throws an exception if this dispatcher is disposed.
        /// </summary>
        void ThrowIfDisposed()
        {
            if (IsDisposed)
                throw new ObjectDisposedException(GetType().Name);
        }

        #endregion



        #region Events

        /// <summary>
        /// Occurs when an item is added to or removed from the dispatcher.
        /// </summary>
        public event EventHandler<UndoManagersDispatcherChangedEventArgs<T>> Changed;

        #endregion

    }

}
