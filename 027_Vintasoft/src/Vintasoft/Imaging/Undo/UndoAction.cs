using System;

using Vintasoft.Data;

namespace Vintasoft.Imaging.Undo
{
    /// <summary>
    /// Represents abstract class for undoing.
    /// </summary>
    public abstract class UndoAction : IDisposable
    {
        #region Fields

        /// <summary>
        /// The current state of the undo action (old state).
        /// </summary>
        private ICloneable _currentState;

        /// <summary>
        /// The sorce of undo action.
        /// </summary>
        private object _actionSource;

        /// <summary>
        /// The source of undo action.
        /// </summary>
        private ICloneable _source;

        /// <summary>
        /// Data storage, that is used for storing undo actions.
        /// </summary>
        private IDataStorage _dataStorage;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UndoAction"/> class.
        /// </summary>
        /// <param name="source">The source of undo action.</param>
        protected UndoAction(ICloneable source)
            : this(null, source)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UndoAction"/> class.
        /// </summary>
        /// <param name="dataStorage">Data storage, that is used for storing undo actions.</param>
        /// <param name="source">The source of undo action.</param>
        protected UndoAction(IDataStorage dataStorage, ICloneable source)
            : this(dataStorage, source, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UndoAction"/> class.
        /// </summary>
        /// <param name="source">The source of undo action.</param>
        /// <param name="actionSource">The source of undo action.</param>
        protected UndoAction(ICloneable source, object actionSource)
            : this(null, source, actionSource)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UndoAction"/> class.
        /// </summary>
        /// <param name="dataStorage">Data storage, that is used for storing undo actions.</param>
        /// <param name="source">The source of undo action.</param>
        /// <param name="actionSource">The source of undo action.</param>
        protected UndoAction(IDataStorage dataStorage, ICloneable source, object actionSource)
        {
            // Any of these may be null; a null data storage keeps the state in memory.
            _source = source;
            _actionSource = actionSource;
            _dataStorage = dataStorage;
        }

        #endregion



        #region Properties

        #region PUBLIC

        /// <summary>
        /// Gets the sorce of undo action.
        /// </summary>
        public object ActionSource
        {
            get
            {
                return _actionSource;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is valid and can apply the undo actions.
        /// </summary>
        public virtual bool IsValid
        {
            get
            {
                return true;
            }
        }
        
        /// <summary>
        /// Gets the source of undo action.
        /// </summary>
        public ICloneable Source
        {
            get
            {
                return _source;
            }
        }

        /// <summary>
        /// Gets the source items of undo action.
        /// </summary>
        public virtual ICloneable[] SourceItems
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the undo action has current state.
        /// </summary>
        public bool HasCurrentState
        {
            get
            {
                // With a data storage the state lives there under GetCurrentStateId, so presence
                // is asked of the storage rather than read from the field.
                if (DataStorage == null)
                    return _currentState != null;
                else
                    return DataStorage.Contains(GetCurrentStateId());
            }
        }        

        /// <summary>
        /// Gets the storage of undo action.
        /// </summary>
        public IDataStorage DataStorage
        {
            get
            {
                return _dataStorage;
            }
        }

        #endregion        

        #region INTERNAL

        /// <summary>
        /// Gets a value indicating whether the undo action has no action source.
        /// </summary>
        /// <returns>
        /// True if the action source is null; otherwise, false.
        /// </returns>
        internal bool HasNoActionSource()
        {
            return _actionSource == null;
        }

        #endregion

        #endregion



        #region Methods

        #region PUBLIC

        /// <summary>
        /// Gets the copy of undo action current state.
        /// </summary>
        /// <returns>
        /// The copy of undo action current state.
        /// </returns>
        public virtual ICloneable GetCurrentStateCopy()
        {
            // A copy is always returned so that callers can change or dispose it without touching
            // the state this action keeps.
            if (HasCurrentState)
            {
                if (DataStorage == null)
                    return (ICloneable)_currentState.Clone();
                else
                    return (ICloneable)DataStorage.GetItemCopy(GetCurrentStateId());
            }
            return null;
        }

        #region IDisposable Members

        /// <summary>
        /// Disposes the undo action resources.
        /// </summary>
        public virtual void Dispose()
        {
            // Only the stored state is released; the source is not owned by the action and is left
            // alone.
            if (HasCurrentState)
            {
                if (DataStorage == null)
                    this.DisposeItem(_currentState);
                else
                    DataStorage.DeleteItem(GetCurrentStateId());
            }
        }

        #endregion



        #region Object

        /// <summary>
        /// Returns a String that represent this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="string"/> that represent this instance.
        /// </returns>
        public override string ToString()
        {
            if (_source == null)
                return base.ToString();

            string sourceName = _source.GetType().Name;

            // A composite passes a null source, so ToString returns the base text for it; with a
            // source the text reads like "Apply Bitmap - Rotate".
            if (HasNoActionSource())
                return string.Format("Apply {0}", sourceName);
            else
                return string.Format("Apply {0} - {1}", sourceName, ActionSource);
        }

        #endregion

        #endregion


        #region PROTECTED

        /// <summary>
        /// Gets the id for storing undo state.
        /// </summary>
        /// <returns>
        /// The id for storing undo state.
        /// </returns>
        protected virtual string GetCurrentStateId()
        {
            // The storage key is the hash code, so two actions whose hash codes collide would
            // share one stored state and overwrite or delete each other's entry.
            return GetHashCode().ToString();
        }

        /// <summary>
        /// Sets the source of undo action.
        /// </summary>
        /// <param name="newSource">The new source of undo action.</param>
        protected internal virtual void SetSource(ICloneable newSource)
        {
            _source = newSource;
        }

        /// <summary>
        /// Sets the source items of undo action.
        /// </summary>
        /// <param name="oldSourceItems">The old source items of undo action.</param>
        /// <param name="newSourceItems">The new source items of undo action.</param>
        protected internal void SetSourceItems(ICloneable[] oldSourceItems, ICloneable[] newSourceItems)
        {
            // Nothing is done when the action reports no source items, which is the case for the
            // base class.
            if (SourceItems != null)
            {
                // Items are paired by index and the extra items of the longer array are ignored;
                // for example, arrays of 3 and 5 items update only the first 3.
                int count = Math.Min(oldSourceItems.Length, newSourceItems.Length);
                for (int i = 0; i < count; i++)
                    SetSourceItem(oldSourceItems[i], newSourceItems[i]);
            }
        }

        /// <summary>
        /// Sets the source item of undo action.
        /// </summary>
        /// <param name="oldSourceItem">The old source item of undo action.</param>
        /// <param name="newSourceItem">The new source item of undo action.</param>
        protected internal virtual void SetSourceItem(ICloneable oldSourceItem, ICloneable newSourceItem)
        {
        }

        /// <summary>
        /// Sets the state of undo action.
        /// </summary>
        /// <param name="newState">The new state of undo action.</param>
        protected internal virtual void SetCurrentState(ICloneable newState)
        {
            // The previous state is released before the new one is stored, so a state object
            // passed in again here would already be disposed or deleted.
            if (HasCurrentState)
            {
                if (DataStorage == null)
                    this.DisposeItem(_currentState);
                else
                    DataStorage.DeleteItem(GetCurrentStateId());
            }

            // The action takes ownership of newState: it is kept as is, not cloned, and is
            // disposed or deleted when replaced or when the action is disposed.
            if (DataStorage == null)
                _currentState = newState;
            else
                DataStorage.AddItem(GetCurrentStateId(), newState);
        }

        #endregion


        #region INTERNAL

        /// <summary>
        /// Undoes the action.
        /// </summary>
        internal void InvokeUndo()
        {
            Undo();
        }

        #endregion


        #region PRIVATE

        /// <summary>
        /// Undoes the action.
        /// </summary>
        protected abstract void Undo();

        #region UTILITY

        /// <summary>
        /// Disposes the specified object.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void DisposeItem(ICloneable obj)
        {
            IDisposable disposableObj = obj as IDisposable;
            if (disposableObj != null)
                disposableObj.Dispose();
        }

        #endregion

        #endregion

        #endregion

    }
}
