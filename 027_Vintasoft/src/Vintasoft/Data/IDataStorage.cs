using System;

namespace Vintasoft.Data
{
    /// <summary>
    /// A data storage that stores data with the help of associated identifiers.
    /// </summary>
    public interface IDataStorage : IDisposable
    {
        /// <summary>
        /// Adds an item to this data storage.
        /// </summary>
        /// <param name="itemId">The item identifier.</param>
        /// <param name="item">The item.</param>
        void AddItem(string itemId, object item);

        /// <summary>
        /// Returns a copy of an item from this data storage.
        /// </summary>
        /// <param name="itemId">The item identifier.</param>
        /// <returns>A copy of an item.</returns>
        object GetItemCopy(string itemId);

        /// <summary>
        /// Deletes an item from this data storage.
        /// </summary>
        /// <param name="itemId">The item identifier.</param>
        void DeleteItem(string itemId);

        /// <summary>
        /// Determines whether this data storage contains an item with the specified identifier.
        /// </summary>
        /// <param name="itemId">The item identifier.</param>
        bool Contains(string itemId);

        /// <summary>
        /// Determines whether this data storage can store object of specified type.
        /// </summary>
        /// <param name="type">The type of object that should be checked.</param>
        bool CanStore(Type type);
    }
}
