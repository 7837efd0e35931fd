using System;

namespace Vintasoft.Data
{
    /// <summary>
    /// The base abstract class for data storages that store data with the help of associated identifiers.
    /// </summary>
    public abstract class DataStorageBase : ISimpleDataStorage, IDisposable
    {
        #region Methods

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
        public abstract void AddItem(string itemId, object item);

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
        public abstract void SetItem(string itemId, object item);

        /// <summary>
        /// Returns a copy of an item from this data storage.
        /// </summary>
        /// <param name="itemId">The item identifier.</param>
        /// <returns>A copy of an item.</returns>
        /// <exception cref="ObjectDisposedException">
        /// The data storage was disposed.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// An item with the specified itemId is not exist in the data storage.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <i>itemId</i> is null or empty string.
        /// </exception>
        public virtual object GetItemCopy(string itemId)
        {
            // Delegates with typeof(object) as the target type, so the cast check always passes
            // for any stored item and only the existence, id and disposal checks can fail here.
            return GetItemCopy(itemId, typeof(object));
        }

        /// <summary>
        /// Returns a copy of an item from this data storage as specific data type.
        /// </summary>
        /// <param name="itemId">The item identifier.</param>
        /// <param name="outputDataType">The output data type.</param>
        /// <returns>A copy of an item.</returns>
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
        public abstract object GetItemCopy(string itemId, Type outputDataType);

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
        public abstract void DeleteItem(string itemId);

        /// <summary>
        /// Removes an item from this data storage and returns the copy as specific data type.
        /// </summary>
        /// <param name="itemId">The item identifier.</param>
        /// <returns>A copy of removed item.</returns>
        /// <exception cref="ObjectDisposedException">
        /// The data storage was disposed.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// An item with the specified itemId is not exist in the data storage.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <i>itemId</i> is null or empty string.
        /// </exception>
        public virtual object RemoveItem(string itemId)
        {
            // Passing typeof(object) means removal never fails on the type check; the caller gets
            // the stored instance itself rather than a clone, despite the summary's wording.
            return RemoveItem(itemId, typeof(object));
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
        public abstract object RemoveItem(string itemId, Type outputDataType);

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
        public abstract bool Contains(string itemId);

        /// <summary>
        /// Disposes this data storage.
        /// </summary>
        public abstract void Dispose();

        /// <summary>
        /// Determines whether this data storage can store object of specified type.
        /// </summary>
        /// <param name="type">The type of object that should be checked.</param>
        /// <returns>
        /// <b>true</b> if this data storage can store object of specified type;
        /// otherwise, <b>false</b>.
        /// </returns>
        public abstract bool CanStore(Type type);

        #endregion

    }
}
