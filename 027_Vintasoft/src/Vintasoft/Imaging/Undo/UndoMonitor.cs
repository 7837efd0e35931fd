using System;

using ColorConversion;
using Vintasoft.Data;

namespace Vintasoft.Imaging.Undo
{
    /// <summary>
    /// A monitor that tracks some source object and register undo operations to the manager.
    /// </summary>
    public abstract class UndoMonitor : IDisposable
    {

        #region Fields

        /// <summary>
        /// An undo manager, where undo-actions of source object are stored. 
        /// </summary>
        UndoManager undoManager;

        /// <summary>
        /// Specifies that undo monitor is enabled.
        /// </summary>
        bool isEnabled = true;

        /// <summary>
        /// The storage that used for storing backup states.
        /// </summary>
        IDataStorage dataStorage;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UndoMonitor"/> class.
        /// </summary>
        /// <param name="undoManager">The undo manager.</param>
        /// <exception cref="NullReferenceException"><paramref name="undoManager"/> is <b>null</b>.</exception>
        protected UndoMonitor(UndoManager undoManager)
        {
            // A null manager throws NullReferenceException, not ArgumentNullException.
            if (undoManager == null)
                throw new NullReferenceException();

            this.undoManager = undoManager;
            // The manager's storage is inherited only when this monitor can use it; otherwise the
            // monitor keeps no storage, and no exception is thrown.
            if (undoManager.DataStorage != null && CanUseStorage(undoManager.DataStorage))
                this.DataStorage = undoManager.DataStorage;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether this monitor is enabled.
        /// </summary>
        public virtual bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                isEnabled = value;
            }
        }

        /// <summary>
        /// Gets the undo manager.
        /// </summary>
        /// <value>The undo manager.</value>
        public UndoManager UndoManager
        {
            get { return undoManager; }
        }

        /// <summary>
        /// Gets or sets the storage that must be used for serialization of UndoActions.
        /// </summary>
        public virtual IDataStorage DataStorage
        {
            get
            {
                return dataStorage;
            }
            set
            {
                // Null clears the storage; a storage the monitor cannot use throws
                // ArgumentException naming both types.
                if (value != null && !CanUseStorage(value))
                {
                    string message = string.Format(StringTable.UndoMonitorInvalidDataStorage(), GetType().Name, value.GetType().Name);
                    throw new ArgumentException(message);
                }
                this.dataStorage = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Determines whether specified data storage can be used by this undo monitor.
        /// </summary>
        /// <param name="dataStorage">The data storage.</param>
        protected abstract bool CanUseStorage(IDataStorage dataStorage);

        /// <summary>
        /// Releases all resources used by this <b>UndoMonitor</b>.
        /// </summary>
        public virtual void Dispose()
        {
        }

        #endregion

    }
}
