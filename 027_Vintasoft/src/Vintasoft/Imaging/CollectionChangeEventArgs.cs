using System;

namespace Vintasoft.Imaging
{
    /// <summary>
    /// Provides data for collection change events.
    /// </summary>
    public class CollectionChangeEventArgs<T> : EventArgs
    {
        #region Fields

        /// <summary>
        /// Provides data for an event that represents a reorder of a collection.
        /// </summary>
        public static readonly CollectionChangeEventArgs<T> ReorderItems =
            new CollectionChangeEventArgs<T>(CollectionChangeActionType.ReorderItems);

        /// <summary>
        /// Provides data for an event that represents that a collection is cleared and some items are added to the collection.
        /// </summary>
        public static readonly CollectionChangeEventArgs<T> ClearAndAddItems =
            new CollectionChangeEventArgs<T>(CollectionChangeActionType.ClearAndAddItems);

        /// <summary>
        /// Provides data for an event that represents that a collection is cleared.
        /// </summary>
        public static readonly CollectionChangeEventArgs<T> Clear =
            new CollectionChangeEventArgs<T>(CollectionChangeActionType.Clear);

        /// <summary>
        /// Type of action.
        /// </summary>
        CollectionChangeActionType action;

        /// <summary>
        /// Index.
        /// </summary>
        int index;

        /// <summary>
        /// Old item.
        /// </summary>
        T oldItem;

        /// <summary>
        /// New item.
        /// </summary>
        T newItem;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CollectionChangeEventArgs&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="index">Index of item.</param>
        /// <param name="oldItem">Old item.</param>
        /// <param name="newItem">New item.</param>
        private CollectionChangeEventArgs(int index, T oldItem, T newItem)
        {
            // Set-item events are the only kind that carry both an old and a new value.
            this.action = CollectionChangeActionType.SetItem;
            this.index = index;
            this.oldItem = oldItem;
            this.newItem = newItem;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CollectionChangeEventArgs&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="action">Type of action.</param>
        /// <param name="index">Index of item.</param>
        /// <param name="item">Item.</param>
        private CollectionChangeEventArgs(CollectionChangeActionType action, int index, T item)
        {
            // InsertItem stores the item as the new value, and every other action stores it as the
            // old value. RemoveItem therefore fills OldValue, and the shared instances get the
            // default value with index -1.
            this.action = action;
            this.index = index;
            if (action == CollectionChangeActionType.InsertItem)
                this.newItem = item;
            else
                this.oldItem = item;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CollectionChangeEventArgs&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="action">Type of action.</param>
        private CollectionChangeEventArgs(CollectionChangeActionType action)
            : this(action, -1, default(T))
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the type of action, which is associated with collection.
        /// </summary>
        public CollectionChangeActionType Action
        {
            get
            {
                return action;
            }
        }

        /// <summary>
        /// Gets the index of inserted, removed or updated item.
        /// </summary>
        public int Index
        {
            get
            {
                return index;
            }
        }

        /// <summary>
        /// Old value.
        /// </summary>
        public T OldValue
        {
            get
            {
                return oldItem;
            }
        }

        /// <summary>
        /// New value.
        /// </summary>
        public T NewValue
        {
            get
            {
                return newItem;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Creates an instance of the <see cref="CollectionChangeEventArgs&lt;T&gt;"/> class for the set item collection operation.
        /// </summary>
        /// <param name="index">Index of item.</param>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValue">New value.</param>
        public static CollectionChangeEventArgs<T> CreateSetItemEventArgs(int index, T oldValue, T newValue)
        {
            // Each call builds a new instance. Only Clear, ClearAndAddItems and ReorderItems are
            // shared, and they stay unchanged because no member outside the class writes to the
            // fields.
            return new CollectionChangeEventArgs<T>(index, oldValue, newValue);
        }

        /// <summary>
        /// Creates an instance of the <see cref="CollectionChangeEventArgs&lt;T&gt;"/> class for the insert item collection operation.
        /// </summary>
        /// <param name="index">Index of item.</param>
        /// <param name="item">Item.</param>
        public static CollectionChangeEventArgs<T> CreateInsertItemEventArgs(int index, T item)
        {
            return new CollectionChangeEventArgs<T>(CollectionChangeActionType.InsertItem, index, item);
        }

        /// <summary>
        /// Creates an instance of the <see cref="CollectionChangeEventArgs&lt;T&gt;"/> class for the remove item collection operation.
        /// </summary>
        /// <param name="index">Index of item.</param>
        /// <param name="item">Item.</param>
        public static CollectionChangeEventArgs<T> CreateRemoveItemEventArgs(int index, T item)
        {
            return new CollectionChangeEventArgs<T>(CollectionChangeActionType.RemoveItem, index, item);
        }

        /// <summary>
        /// Converts <see cref="CollectionChangeEventArgs&lt;T&gt;"/> to <see cref="CollectionChangeEventArgs&lt;ResultType&gt;"/>.
        /// </summary>
        public CollectionChangeEventArgs<ResultType> ConvertTo<ResultType>()
        {
            // The set-item constructor copies both values and the index. The cast through object
            // throws InvalidCastException when a value is not a ResultType.
            CollectionChangeEventArgs<ResultType> result = new CollectionChangeEventArgs<ResultType>(
                this.Index, (ResultType)(object)this.OldValue, (ResultType)(object)this.NewValue);
            // The action is overwritten because that constructor always sets SetItem. The result
            // is never one of ResultType's shared instances, so compare Action, not references.
            result.action = this.Action;
            return result;
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this <see cref="CollectionChangeEventArgs&lt;T&gt;"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this <see cref="CollectionChangeEventArgs&lt;T&gt;"/>.
        /// </returns>
        public override string ToString()
        {
            // RemoveItem and InsertItem share one three-argument format, and SetItem uses a
            // four-argument one. Both are formatted with the current culture. Any other action
            // prints only its name.
            switch (action)
            {
                case CollectionChangeActionType.RemoveItem:
                    return string.Format(ColorConversion.StringTable.lgv(), action, index, oldItem);

                case CollectionChangeActionType.InsertItem:
                    return string.Format(ColorConversion.StringTable.lgv(), action, index, newItem);

                case CollectionChangeActionType.SetItem:
                    return string.Format(ColorConversion.StringTable.lgw(), action, index, oldItem, newItem);

                default:
                    return action.ToString();
            }
        }

        #endregion

    }
}
