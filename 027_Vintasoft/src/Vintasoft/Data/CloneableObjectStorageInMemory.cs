using System;
using System.Collections.Generic;

namespace Vintasoft.Data
{
    /// <summary>
    /// Data storage that stores cloneable objects in computer's memory.
    /// </summary>
    public class CloneableObjectStorageInMemory : DataStorageBase
    {

        #region Fields

        /// <summary>
        /// Specifies whether data storage is disposed.
        /// </summary>
        private bool isDisposed;
        /// <summary>
        /// Storage of items.
        /// </summary>
        private Dictionary<string, ICloneable> itemStorage = new Dictionary<string, ICloneable>();

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CloneableObjectStorageInMemory"/> class.
        /// </summary>
        public CloneableObjectStorageInMemory()
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets a value indicating whether this data storage is disposed.
        /// </summary>
        /// <returns>
        /// <b>true</b> if data storage is disposed;
        /// otherwise, <b>false</b>.
        /// </returns>
        protected bool IsDisposed
        {
            get
            {
                return isDisposed;
            }
        }

        #endregion



        #region Methods

        #region PUBLIC

        /// <summary>
        /// Adds an item to this data storage.
        /// </summary>
        /// <param name="itemId">The item identifier.</param>
        /// <param name="item">The item.</param>
        /// <exception cref="ObjectDisposedException">
        /// The data storage was disposed.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// An item with the specified itemId already exist in the data storage.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// Data storage cannot save item of type <c>item.GetType().Name</c>.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <i>itemId</i> is null or empty string.
        /// </exception>
        public override void AddItem(string itemId, object item)
        {
            if (string.IsNullOrEmpty(itemId))
                throw new ArgumentNullException("itemId");

            // The type check runs before the lock and before the disposal check, so on a disposed
            // storage a wrong item type gives ArgumentException rather than
            // ObjectDisposedException.
            ThrowExceptionIfCannotStore(item);

            lock (itemStorage)
            {
                ThrowExceptionIfDisposed();

                if (Contains(itemId))
                    throw new ArgumentException(string.Format("Item with itemId = \"{0}\" already exist in the storage!", itemId));

                // ThrowExceptionIfCannotStore has already passed, so this cast succeeds for any
                // non-null item, and a null item stays null.
                itemStorage.Add(itemId, (ICloneable)item);
            }
        }

        /// <summary>
        /// Sets an item to this data storage.
        /// </summary>
        /// <param name="itemId">The item identifier.</param>
        /// <param name="item">The item.</param>
        /// <exception cref="ObjectDisposedException">
        /// The data storage was disposed.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// Data storage cannot save item of type <c>item.GetType().Name</c>.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <i>itemId</i> is null or empty string.
        /// </exception>
        public override void SetItem(string itemId, object item)
        {
            if (string.IsNullOrEmpty(itemId))
                throw new ArgumentNullException("itemId");

            ThrowExceptionIfCannotStore(item);

            lock (itemStorage)
            {
                ThrowExceptionIfDisposed();

                // The replaced item goes through DeleteItem, so a disposable old value is disposed
                // before the new one is added. Monitor locks are reentrant, so the nested
                // Contains, DeleteItem and AddItem calls re-enter this lock on the same thread
                // without deadlock.
                if (Contains(itemId))
                    DeleteItem(itemId);

                AddItem(itemId, item);
            }
        }

        /// <summary>
        /// Returns a copy of an item from this data storage as specific data type.
        /// </summary>
        /// <param name="itemId">The item identifier.</param>
        /// <param name="outputDataType">The output data type.</param>
        /// <returns>
        /// A copy of an item.
        /// </returns>
        /// <exception cref="ObjectDisposedException">
        /// The data storage was disposed.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// An item with the specified itemId is not exist in the data storage.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <i>itemId</i> is null or empty string.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <i>outputDataType</i> is null.
        /// </exception>
        /// <exception cref="InvalidCastException">
        /// An item cannot be casted to specific data type.
        /// </exception>
        public override object GetItemCopy(string itemId, Type outputDataType)
        {
            if (string.IsNullOrEmpty(itemId))
                throw new ArgumentNullException("itemId");
            if (outputDataType == null)
                throw new ArgumentNullException("outputDataType");

            lock (itemStorage)
            {
                ThrowExceptionIfDisposed();

                ICloneable item = null;
                if (itemStorage.TryGetValue(itemId, out item))
                {
                    // A null item can be stored, because ThrowExceptionIfCannotStore lets null
                    // through; it is returned as null for any output type instead of being cloned.
                    if (item == null)
                        return null;

                    // The copy comes from the item's own Clone, so how deep the copy goes depends
                    // on the item's type. The result is cast to ICloneable, so a Clone that
                    // returns a non-cloneable object throws InvalidCastException here.
                    ICloneable clone = (ICloneable)item.Clone();
                    return CastToType(clone, outputDataType);
                }
                else
                    throw new ArgumentException(string.Format("Item with itemId = \"{0}\" is not exist in the storage!", itemId));
            }
        }

        /// <summary>
        /// Deletes an item from this data storage.
        /// </summary>
        /// <param name="itemId">The item identifier.</param>
        /// <exception cref="ObjectDisposedException">
        /// The data storage was disposed.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <i>itemId</i> is null or empty string.
        /// </exception>
        public override void DeleteItem(string itemId)
        {
            // Contains and RemoveItem each take the lock separately, so another thread may remove
            // the item between them and RemoveItem then throws ArgumentException. Called from
            // SetItem or Dispose, the outer lock is already held and the pair is atomic.
            if (Contains(itemId))
            {
                // Removal returns the stored instance, not a clone, so disposing it here releases
                // the object the storage held and no caller can still be using a copy from this
                // path.
                object item = RemoveItem(itemId, typeof(object));
                IDisposable item2 = item as IDisposable;
                if (item2 != null)
                    item2.Dispose();
            }
        }

        /// <summary>
        /// Removes an item from this data storage and returns the copy as specific data type.
        /// </summary>
        /// <param name="itemId">The item identifier.</param>
        /// <param name="outputDataType">The output data type.</param>
        /// <returns>
        /// A copy of removed item.
        /// </returns>
        /// <exception cref="ObjectDisposedException">
        /// The data storage was disposed.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// An item with the specified itemId is not exist in the data storage.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <i>itemId</i> is null or empty string.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <i>outputDataType</i> is null.
        /// </exception>
        /// <exception cref="InvalidCastException">
        /// An item cannot be casted to specific data type.
        /// </exception>
        public override object RemoveItem(string itemId, Type outputDataType)
        {
            if (string.IsNullOrEmpty(itemId))
                throw new ArgumentNullException("itemId");
            if (outputDataType == null)
                throw new ArgumentNullException("outputDataType");

            lock (itemStorage)
            {
                ThrowExceptionIfDisposed();

                ICloneable item = null;
                if (itemStorage.TryGetValue(itemId, out item))
                {
                    // The cast runs before Remove, so an InvalidCastException leaves the item in
                    // the storage; swapping these two lines would lose the item whenever the cast
                    // fails.
                    object result = CastToType(item, outputDataType);
                    itemStorage.Remove(itemId);
                    return result;
                }
                else
                    throw new ArgumentException(string.Format("Item with itemId = \"{0}\" is not exist in the storage!", itemId));
            }
        }

        /// <summary>
        /// Determines whether this data storage contains an item with specified identifier.
        /// </summary>
        /// <param name="itemId">The item identifier.</param>
        /// <returns>
        /// <b>true</b> if this data storage contains an item with specified identifier;
        /// otherwise, <b>false</b>.
        /// </returns>
        /// <exception cref="ObjectDisposedException">
        /// The data storage was disposed.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <i>itemId</i> is null or empty string.
        /// </exception>
        public override bool Contains(string itemId)
        {
            if (string.IsNullOrEmpty(itemId))
                throw new ArgumentNullException("itemId");

            lock (itemStorage)
            {
                ThrowExceptionIfDisposed();

                return itemStorage.ContainsKey(itemId);
            }
        }

        /// <summary>
        /// Disposes this data storage.
        /// </summary>
        public override void Dispose()
        {
            // This unlocked check is only a shortcut; the check inside the lock decides, so two
            // concurrent Dispose calls delete the items only once.
            if (IsDisposed)
                return;

            lock (itemStorage)
            {
                if (isDisposed)
                    return;

                // Keys are copied into an array first because DeleteItem removes from the
                // dictionary, and enumerating Keys while the dictionary changes would throw
                // InvalidOperationException.
                string[] itemIds = new string[itemStorage.Count];
                itemStorage.Keys.CopyTo(itemIds, 0);
                foreach (string itemId in itemIds)
                    DeleteItem(itemId);

                // The flag is set only after every item is deleted, because DeleteItem calls
                // ThrowExceptionIfDisposed and would throw if the storage were already marked
                // disposed.
                isDisposed = true;
            }
        }

        /// <summary>
        /// Determines whether this data storage can store object of specified type.
        /// </summary>
        /// <param name="type">The type of object that should be checked.</param>
        /// <returns>
        /// <b>true</b> if this data storage can store object of specified type;
        /// otherwise, <b>false</b>.
        /// </returns>
        public override bool CanStore(Type type)
        {
            // The rule is runtime-type based: any type implementing ICloneable, including
            // interfaces derived from it, can be stored. A null type makes IsAssignableFrom return
            // false.
            if (typeof(ICloneable).IsAssignableFrom(type))
                return true;
            return false;
        }

        #endregion

        #region INTERNAL

        /// <summary>
        /// Throws exception if data storage is disposed.
        /// </summary>   
        /// <exception cref="ObjectDisposedException">
        /// Data storage is disposed.
        /// </exception>
        internal void ThrowExceptionIfDisposed()
        {
            // This reads the flag without taking the lock, so callers check it inside lock
            // (itemStorage) to see a value consistent with Dispose.
            if (IsDisposed)
                throw new ObjectDisposedException(GetType().Name);
        }

        /// <summary>
        /// Throws exception if this data storage cannot store object of specified type.
        /// </summary>
        /// <param name="item">The item that should be checked.</param>
        /// <exception cref="ArgumentException">
        /// Data storage cannot save item of type <c>item.GetType().Name</c>.
        /// </exception>
        internal virtual void ThrowExceptionIfCannotStore(object item)
        {
            // Null is accepted for any storage, so AddItem and SetItem can store a null value
            // under an id.
            if (item == null)
                return;

            Type itemType = item.GetType();
            if (!CanStore(itemType))
            {
                string message = string.Format("Data storage \"{0}\" cannot save item of type \"{1}\"!",
                    GetType().Name, itemType.Name);
                throw new ArgumentException(message); 
            }
        }

        /// <summary>
        /// Casts object of type <b>object</b> to specified type.
        /// </summary>
        /// <param name="item">The item of type <b>object</b>.</param>
        /// <param name="outputDataType">The output data type.</param>
        /// <returns>
        /// An item that has a type specified by <i>outputDataType</i>.
        /// </returns>
        internal virtual object CastToType(object item, Type outputDataType)
        {
            if (item == null)
                return null;

            // Matches the item's runtime type, so a base class or an implemented interface is
            // accepted. For example, a string item can be returned as object or as ICloneable.
            if (outputDataType.IsAssignableFrom(item.GetType()))
                return item;

            string message = string.Format("Item of type \"{0}\" cannot be casted to type \"{1}\"!",
                item.GetType().Name, outputDataType.Name);
            throw new InvalidCastException(message);
        }

        #endregion

        #endregion

    }
}
