using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using ColorConversion;
using Vintasoft.Imaging;





namespace Vintasoft.Imaging.Undo
{
    /// <summary>
    /// Manages undo and redo operations by different undo managers.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This undo manager gives flexibility for developers.
    /// You can combine several managers (well-known <b>UndoManager</b> classes) 
    /// into single <b>CompositeUndoManager</b> class.
    /// </para>
    /// </remarks>
    public class CompositeUndoManager : UndoManager
    {

        #region Fields

        /// <summary>
        /// The active undo managers.
        /// </summary>
        List<UndoManager> managers = new List<UndoManager>();

        /// <summary>
        /// The store of actions of the composite undo manager.
        /// </summary>
        ActionStore actionStore = null;

        /// <summary>
        /// Specifies that the current undo manager is one of the active undo managers.
        /// </summary>
        bool isCurrentManagerActive = false;

        /// <summary>
        /// The level of suppression of the events of child undo managers.
        /// </summary>
        int childEventRiseLevel = 0;

        /// <summary>
        /// The count of nested initializations of the undo manager.
        /// </summary>
        int initLevel = 0;

        /// <summary>
        /// Specifies the current undo manager that is used for undo and redo operations.
        /// </summary>
        UndoManager currentManager = null;

        /// <summary>
        /// The currently selected undo manager is about to change.
        /// </summary>
        PropertyChangingEventHandler<UndoManager> currentManagerChanging;

        /// <summary>
        /// The currently selected undo manager has changed.
        /// </summary>
        PropertyChangedEventHandler<UndoManager> currentManagerChanged;

        /// <summary>
        /// Occurs before change of active undo managers is about to change.
        /// </summary>
        EventHandler activeManagersChanging;

        /// <summary>
        /// Occurs after change of active undo managers has changed.
        /// </summary>
        EventHandler activeManagersChanged;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CompositeUndoManager"/> class.
        /// </summary>
        public CompositeUndoManager()
            : base()
        {
            // The store is built with the level the base class holds at this point; later changes
            // reach it through the UndoLevel setter.
            actionStore = new ActionStore(UndoLevel);
            // Navigation is raised from the shared store, not from the child managers, so undo and
            // redo on the merged history report through this one handler.
            actionStore.Navigated += subUndoManager_Navigated;
            // Store changes are forwarded unconditionally, unlike child manager changes, which are
            // filtered by childEventRiseLevel and isCurrentManagerActive.
            actionStore.Changing += CompositeUndoManager_Changing;
            actionStore.Changed += CompositeUndoManager_Changed;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets the active undo managers.
        /// </summary>
        public UndoManager[] ActiveManagers
        {
            get
            {
                return actionStore.GetActiveManagers();
            }
            set
            {
                // This compares array references, not contents, so assigning a new array holding
                // the same managers still goes through the whole update and raises both events.
                if (value != this.ActiveManagers)
                {
                    this.OnActiveManagersChanging(EventArgs.Empty);

                    // activate managers
                    if (value != null)
                    {
                        // Every manager is checked before the store is touched, so a stranger in
                        // the array throws with the active set unchanged; the Changing event has
                        // already been raised by then.
                        foreach (UndoManager undoManager in value)
                        {
                            if (!this.managers.Contains(undoManager))
                                throw new InvalidOperationException(StringTable.SpecifiedUndoManagerNotInList());
                        }
                    }
                    // A null value is passed on to the store as is; IsCurrentUndoManagerValid then
                    // treats a null ActiveManagers as "current manager not active".
                    this.actionStore.SetActiveManagers(value);
                    this.isCurrentManagerActive = this.IsCurrentUndoManagerValid();
                    // The whole merged history is reported as added actions, because the visible
                    // history is rebuilt from the new set of active managers.
                    UndoManagerChangedEventArgs e = new UndoManagerChangedEventArgs(
                        UndoManagerChangeActionType.AddActions,
                        this.actionStore.GetActions().ToArray());
                    this.OnChanged(e);
                    this.OnActiveManagersChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the current undo manager that is used for undo and redo operations.
        /// </summary>
        public UndoManager CurrentManager
        {
            get
            {
                return this.currentManager;
            }
            set
            {
                // The check reads IsInitializing of the current manager only; the composite's own
                // initLevel is never consulted here.
                if (this.IsInitializing)
                    throw new InvalidOperationException(StringTable.CanNotChangeUndoManagerBecauseObjectInitializing());


                // Despite its name this variable holds the candidate new manager, and a Changing
                // handler may replace it through NewValue.
                UndoManager oldSelectedUndoManager = value;

                // if the undo manager is changed
                if (oldSelectedUndoManager != this.CurrentManager)
                {
                    // The handler receives the requested manager as NewValue and may cancel, or
                    // redirect the change by assigning another manager.
                    PropertyChangingEventArgs<UndoManager> e = new PropertyChangingEventArgs<UndoManager>(this.CurrentManager, oldSelectedUndoManager);

                    // raise "CurrentManagerChanging" event
                    this.OnCurrentManagerChanging(e);

                    // if operation is not canceled
                    if (!e.Cancel && e.NewValue != this.CurrentManager)
                    {
                        // The value chosen by the handler is validated here, so a handler cannot
                        // switch to a manager that was never added; null is allowed and clears the
                        // selection.
                        oldSelectedUndoManager = e.NewValue;

                        // if specified undo manager is not presented in the list of all undo managers
                        if (oldSelectedUndoManager != null && !this.managers.Contains(oldSelectedUndoManager))
                            throw new InvalidOperationException(StringTable.UndoManagerNotInList());

                        // The Changed arguments are built before the field is overwritten so that
                        // OldValue holds the manager being replaced.
                        PropertyChangedEventArgs<UndoManager> childEvent = new PropertyChangedEventArgs<UndoManager>(this.currentManager, oldSelectedUndoManager);

                        // unsubscribe from the undo manager events
                        if (this.CurrentManager != null)
                            this.UnsubscribeFromUndoManagerEvents(this.CurrentManager);

                        // Events of the old manager are dropped before the field changes and the
                        // new one is wired afterwards, so at most one child manager feeds this
                        // composite at a time.
                        this.currentManager = oldSelectedUndoManager;
                        // The flag is recomputed after the field changes because it decides
                        // whether child Changing and Changed events are forwarded.
                        this.isCurrentManagerActive = this.IsCurrentUndoManagerValid();

                        // subscribe to the undo manager events
                        if (this.CurrentManager != null)
                            this.SubscribeToUndoManagerEvents(this.CurrentManager);

                        // raise "CurrentManagerChanged" event
                        this.OnCurrentManagerChanged(childEvent);
                    }
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether any manager is initializing.
        /// </summary>
        public override bool IsInitializing
        {
            get
            {
                // With no current manager the composite never reports initialization, so setting
                // CurrentManager from null is never blocked.
                if (CurrentManager == null)
                    return false;
                return CurrentManager.IsInitializing;
            }
        }

        /// <summary>
        /// Gets a value indicating whether current <b>CurrentManager</b> is executing composite action.
        /// </summary>
        public override bool IsCompositeActionStarted
        {
            get { return this.actionStore.IsCompositeActionStarted; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this manager is enabled.
        /// </summary>
        public override bool IsEnabled
        {
            get
            {
                return base.IsEnabled;
            }
            set
            {
                // The flag is pushed to the store and to every child manager, not just the active
                // ones, so a manager activated later keeps the same enabled state.
                base.IsEnabled = value;
                this.actionStore.IsEnabled = value;
                foreach (UndoManager undoManager in this.managers)
                    undoManager.IsEnabled = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of undo operators that are stored in the undo manager.
        /// </summary>
        public override int UndoLevel
        {
            get
            {
                return base.UndoLevel;
            }
            set
            {
                base.UndoLevel = value;
                // Reading back UndoLevel takes the value the base setter actually stored, in case
                // it adjusted the requested one.
                actionStore.UndoLevel = UndoLevel;

                List<UndoAction> removedUndoActions = new List<UndoAction>();
                // Child events are muted while trimming so removal of old actions is not reported
                // once by each child manager.
                IncChildEventRiseLevel();
                // remove less important actions
                if (actionStore.GetActions().Count > UndoLevel)
                {
                    // get removed actions
                    UndoAction[] removedActions = actionStore.RemoveRedoActions(false);
                    removedUndoActions.AddRange(removedActions);
                }
                // One entry more than UndoLevel is kept; with UndoLevel 3 trimming stops at four
                // actions, the first of which serves as the starting point of the history.
                while (actionStore.GetActions().Count > UndoLevel + 1)
                {
                    removedUndoActions.Add(actionStore.GetActions()[0]);
                    this.RemoveFirstAction();
                }
                // The removed actions are collected but are not reported in any event here.
                DecChildEventRiseLevel();
            }
        }

        /// <summary>
        /// Gets the number of actions that can be undone.
        /// </summary>
        public override int UndoCount
        {
            get
            {
                return actionStore.GetUndoCount();
            }
        }

        /// <summary>
        /// Returns the description of the one action that can be undone.
        /// </summary>
        public override string UndoDescription
        {
            get
            {
                return actionStore.GetUndoDescription();
            }
        }

        /// <summary>
        /// Gets the number of actions that can be redone.
        /// </summary>
        public override int RedoCount
        {
            get
            {
                return actionStore.GetRedoCount();
            }
        }

        /// <summary>
        /// Gets the description of the one action that can be redone.
        /// </summary>
        public override string RedoDescription
        {
            get
            {
                return actionStore.GetRedoDescription();
            }
        }

        /// <summary>
        /// Gets or sets an index of current action.
        /// </summary>
        /// <remarks>
        /// The default value is -1.
        /// </remarks>
        public override int CurrentActionIndex
        {
            get
            {
                return actionStore.CurrentActionIndex;
            }
            set
            {
                actionStore.CurrentActionIndex = value;
            }
        }

        /// <summary>
        /// Gets or sets a current action of the manager.
        /// </summary>
        /// <returns>The current undo action.</returns>
        public override UndoAction CurrentAction
        {
            get
            {
                return actionStore.GetCurrentAction();
            }
            set
            {
                // if this manager is enabled and is not initializing and specified action is not valid
                if (!this.IsEnabled || this.IsInitializing || !value.IsValid)
                    return;

                actionStore.SetCurrentAction(value);
            }
        }

        /// <summary>
        /// Gets or sets data storage that must be used for serialization of UndoActions.
        /// </summary>
        public override Vintasoft.Data.IDataStorage DataStorage
        {
            get
            {
                return base.DataStorage;
            }
            set
            {
                // The storage is also copied to every child manager so that actions recorded
                // through any of them use the same storage.
                base.DataStorage = value;
                foreach (UndoManager undoManager in this.managers)
                    undoManager.DataStorage = value;
            }
        }

        #endregion



        #region Internal methods

        /// <summary>
        /// Returns the previous undo action of this undo manager.
        /// </summary>
        internal override UndoAction GetPreviousAction()
        {
            // Actions of disposed images are purged first, so the index below refers to the
            // cleaned history.
            this.RemoveInvalidActions();
            // Returns null when nothing can be undone or no action is current; otherwise the entry
            // just before the current index is returned.
            if (this.UndoCount == 0 || 
                this.CurrentActionIndex == -1)
                return null;
            else
                return actionStore.GetActions()[this.CurrentActionIndex - 1];
        }

        /// <summary>
        /// Returns the length of the history of actions.
        /// </summary>
        internal override int ActionsCount
        {
            // The count covers the whole merged history, undo and redo actions alike.
            get { return actionStore.GetActions().Count; }
        }

        #endregion



        #region Methods
                
        /// <summary>
        /// Adds an undo manager.
        /// </summary>
        public UndoManager AddManager()
        {
            UndoManager undoManager = new UndoManager();
            // New child managers inherit the composite's enabled state and storage at creation;
            // later changes reach them through the IsEnabled and DataStorage setters.
            undoManager.IsEnabled = this.IsEnabled;
            // Children get a practically unlimited level so the history limit is enforced only by
            // the composite through its store.
            undoManager.UndoLevel = int.MaxValue - 1;
            undoManager.DataStorage = this.DataStorage;
            this.managers.Add(undoManager);
            // The manager must be registered in the store as well as the local list; the
            // ActiveManagers and CurrentManager setters validate against the local list.
            this.actionStore.AddManager(undoManager);
            return undoManager;
        }

        /// <summary>
        /// Removes the specified undo manager from this composite undo manager.
        /// </summary>
        /// <param name="undoManager">The undo manager.</param>
        public void RemoveManager(UndoManager undoManager)
        {
            // Removing a manager that was never added, or was already removed, does nothing.
            if (!this.managers.Contains(undoManager))
                return;

            // Clearing the selection first unsubscribes from the manager's events before it is
            // disposed.
            if (this.CurrentManager == undoManager)
                this.CurrentManager = null;
            this.actionStore.RemoveManager(undoManager);
            this.managers.Remove(undoManager);
            // The composite owns its child managers, so removal disposes the manager; callers must
            // not use it afterwards.
            undoManager.Dispose();
        }

        /// <summary>
        /// Begins the batch of initialization tasks.
        /// </summary>
        public override void BeginInit()
        {
            // Initialization is nested; each BeginInit must be matched by one EndInit, which
            // throws when the count is already zero.
            this.initLevel++;
            foreach (UndoManager undoManager in this.managers)
                undoManager.BeginInit();
        }

        /// <summary>
        /// Signals this instance that the batch of initialization tasks is complete.
        /// </summary>
        /// <exception cref="InvalidOperationException">BeginInit() was not called.</exception>
        public override void EndInit()
        {
            if (this.initLevel == 0)
                throw new InvalidOperationException();

            this.initLevel--;
            foreach (UndoManager undoManager in this.managers)
                undoManager.EndInit();
        }

        /// <summary>
        /// Determines whether the <b>UndoManager</b> contains <see cref="UndoAction"/> 
        /// with specified source object.
        /// </summary>
        /// <param name="sourceObject">The source object.</param>
        /// <returns>
        /// <b>True</b> if this instance contains specified source object; otherwise, <b>false</b>.
        /// </returns>
        public override bool ContainsActionForSourceObject(ICloneable sourceObject)
        {
            this.ThrowExceptionIfCurrentManagerIsNull();
            // When the current manager is active and redo actions exist, the search runs over that
            // manager's actions held in the merged store; otherwise the child manager answers
            // directly.
            if (this.isCurrentManagerActive && this.RedoCount != 0)
            {
                Dictionary<UndoManager, List<UndoAction>> managerActions = this.actionStore.GetManagerActions();
                List<UndoAction> managerUndoActions = null;
                return managerActions.TryGetValue(this.CurrentManager, out managerUndoActions) &&
                    this.actionStore.ContainsActionForSourceObject(managerUndoActions, managerUndoActions.Count, sourceObject);
            }
            else
                return this.CurrentManager.ContainsActionForSourceObject(sourceObject);
        }

        /// <summary>
        /// Puts the composite undo manager in composite action mode.
        /// </summary>
        /// <param name="actionSource">The source of the composite action.</param>
        /// <exception cref="InvalidOperationException">A composite action is already in progress.</exception>
        public override void BeginCompositeAction(object actionSource)
        {
            // The composite action uses the storage of the current manager, or none when no
            // manager is selected.
            Vintasoft.Data.IDataStorage dataStorage = null;
            if (this.CurrentManager != null)
                dataStorage = this.CurrentManager.DataStorage;
            this.actionStore.BeginCompositeAction(dataStorage, actionSource);
        }

        /// <summary>
        /// Ends composite action mode. Adds the composite action to the undo manager history.
        /// </summary>
        /// <exception cref="InvalidOperationException">A composite action has not been started.</exception>
        public override void EndCompositeAction()
        {
            // The finished composite action is filed under the current manager, which may be null.
            this.actionStore.EndCompositeAction(this.CurrentManager);
        }

        /// <summary>
        /// Ends composite action mode. Removes the composite action from the undo manager history.
        /// </summary>
        public override void RemoveCompositeAction()
        {
            this.actionStore.RemoveCompositeAction();
        }

        /// <summary>
        /// Records an action, and add it into the undo manager history.
        /// </summary>
        /// <param name="undoAction">The undo operation.</param>
        /// <param name="previousState">The previous state of source object.</param>
        /// <remarks>
        /// This method records the undo operation and assoctipates it with the source object. If the current undo manager is enabled
        /// (that is, if the undo manager does not disable the button or control that the user clicks to undo the operation), 
        /// this method adds the undo operation to the undo history and clears the redo history.
        /// </remarks>
        public override void AddAction(UndoAction undoAction, ICloneable previousState)
        {
            this.ThrowExceptionIfCurrentManagerIsNull();
            // remove the Redo actions
            this.actionStore.RemoveRedoActions(true);
            CurrentManager.AddAction(undoAction, previousState);
        }

        /// <summary>
        /// Undoes the specified number of actions in the list of undoable actions.
        /// An element of the list is selected by moving backward through the list of undoable actions.
        /// All actions between this selected element and the previously current element are undone.
        /// </summary>
        /// <param name="steps">The number of undoable actions to be undone.</param>
        public override void Undo(int steps)
        {
            // Actions whose images were disposed are dropped before stepping so undo never reaches
            // a dead image.
            this.RemoveInvalidActions();
            this.actionStore.Undo(steps);
        }

        /// <summary>
        /// Redoes the specified number of actions in the list of redoable actions.
        /// An element of the list is selected by moving forward through the list of redoable actions.
        /// All actions between this selected element and the previously current element are redone.
        /// </summary>
        /// <param name="steps">The number of redoable actions to be redone.</param>
        public override void Redo(int steps)
        {
            this.RemoveInvalidActions();
            this.actionStore.Redo(steps);
        }

        /// <summary>
        /// Gets the actions of the composite manager.
        /// </summary>
        /// <returns>The copy of list of actions.</returns>
        public override ReadOnlyCollection<UndoAction> GetActions()
        {
            this.RemoveInvalidActions();
            return this.actionStore.GetActions().AsReadOnly();
        }

        /// <summary>
        /// Removes all actions from the composite undo manager.
        /// </summary>
        public override void Clear()
        {
            // Invalid actions are removed before clearing, so the Clear event below lists only
            // actions that were still valid.
            this.RemoveInvalidActions();
            this.actionStore.Clear();
            // Every child manager is cleared too, not only the active ones, so no manager keeps
            // actions that the merged history no longer shows.
            foreach (UndoManager undoManager in this.managers)
                undoManager.Clear();

            // The cleared actions are read from the store after all children are cleared.
            UndoAction[] removedActions = this.actionStore.GetClearedActions();

            // raise ClearActions event
            UndoManagerChangedEventArgs e = new UndoManagerChangedEventArgs(UndoManagerChangeActionType.ClearActions, removedActions);
            this.OnChanged(e);
        }

        /// <summary>
        /// Removes the first action from the composite undo manager.
        /// </summary>
        public override void RemoveFirstAction()
        {
            this.actionStore.RemoveFirstAction();
        }

        /// <summary>
        /// Removes the redo actions of composite undo manager.
        /// </summary>
        public override void RemoveRedoActions()
        {
            this.actionStore.RemoveRedoActions(true);
        }


        /// <summary>
        /// Releases all resources used by this object.
        /// </summary>
        public override void Dispose()
        {
            // Setting the current manager to null unsubscribes from the child events before the
            // children are disposed; this raises the CurrentManager events once more during
            // Dispose.
            this.CurrentManager = null;
            this.actionStore.Navigated -= subUndoManager_Navigated;
            // Each child is detached from the store before disposal.
            foreach (UndoManager undoManager in this.managers)
            {
                this.actionStore.RemoveManager(undoManager);
                undoManager.Dispose();
            }
            this.managers.Clear();
            this.actionStore.Dispose();
        }

        #endregion



        #region Events

        /// <summary>
        /// The currently selected undo manager is about to change.
        /// </summary>
        public event PropertyChangingEventHandler<UndoManager> CurrentManagerChanging
        {
            add { currentManagerChanging += value; }
            remove { currentManagerChanging -= value; }
        }

        /// <summary>
        /// Raises the <see cref="CurrentManagerChanging">CurrentManagerChanging</see> event.
        /// </summary>
        /// <param name="e">Provides data for the event.</param>
        protected virtual void OnCurrentManagerChanging(PropertyChangingEventArgs<UndoManager> e)
        {
            if (currentManagerChanging != null)
                currentManagerChanging(this, e);
        }

        /// <summary>
        /// The currently selected undo manager has changed.
        /// </summary>
        public event PropertyChangedEventHandler<UndoManager> CurrentManagerChanged
        {
            add { currentManagerChanged += value; }
            remove { currentManagerChanged -= value; }
        }

        /// <summary>
        /// Raises the <see cref="CurrentManagerChanged">CurrentManagerChanged</see> event.
        /// </summary>
        /// <param name="e">Provides data for the event.</param>
        protected virtual void OnCurrentManagerChanged(PropertyChangedEventArgs<UndoManager> e)
        {
            if (currentManagerChanged != null)
                currentManagerChanged(this, e);
        }

        /// <summary>
        /// Occurs before change of active undo managers is about to change.
        /// </summary>
        public event EventHandler ActiveManagersChanging
        {
            add { activeManagersChanging += value; }
            remove { activeManagersChanging -= value; }
        }

        /// <summary>
        /// Raises the <see cref="ActiveManagersChanging">ActiveManagersChanging</see> event.
        /// </summary>
        /// <param name="e">Provides data for the event.</param>
        protected virtual void OnActiveManagersChanging(EventArgs e)
        {
            if (activeManagersChanging != null)
                activeManagersChanging(this, e);
        }

        /// <summary>
        /// Occurs after change of active undo managers has changed.
        /// </summary>
        public event EventHandler ActiveManagersChanged
        {
            add { activeManagersChanged += value; }
            remove { activeManagersChanged -= value; }
        }

        /// <summary>
        /// Raises the <see cref="ActiveManagersChanged">ActiveManagersChanged</see> event.
        /// </summary>
        /// <param name="e">Provides data for the event.</param>
        protected virtual void OnActiveManagersChanged(EventArgs e)
        {
            if (activeManagersChanged != null)
                activeManagersChanged(this, e);
        }
        
        #endregion



        #region Internal methods
        
        /// <summary>
        /// Removes the invalid actions from the undo managers.
        /// </summary>
        internal override void RemoveInvalidActions()
        {
            // Cleanup is skipped during initialization or while disabled, so invalid actions may
            // stay until the next call in a normal state.
            if (this.IsInitializing || !this.IsEnabled)
                return;

            // Child events are muted so purging does not report each removal as a change of the
            // composite.
            this.IncChildEventRiseLevel();
            foreach (UndoManager undoManager in this.managers)
                undoManager.RemoveInvalidActions();
            this.DecChildEventRiseLevel();
        }

        #endregion



        #region Helper methods



        /// <summary>
        /// Increases the child event rising level.
        /// </summary>
        void IncChildEventRiseLevel()
        {
            // Increments and decrements must be paired; the counter is a nesting level, and child
            // events pass only when it is zero.
            this.childEventRiseLevel++;
        }

        /// <summary>
        /// Decreases the child event riase level.
        /// </summary>
        void DecChildEventRiseLevel()
        {
            this.childEventRiseLevel--;
        }

        /// <summary>
        /// Determines that current undo manager is valid.
        /// </summary>
        bool IsCurrentUndoManagerValid()
        {
            // True only when a current manager exists and is one of the active managers.
            if (this.CurrentManager == null ||
                this.ActiveManagers == null)
                return false;
            if (Array.IndexOf(this.ActiveManagers, this.CurrentManager) == -1)
                return false;
            return true;
        }

        /// <summary>
        /// Determines that <see cref="CurrentManager"/> is not equal to null.
        /// </summary>
        void ThrowExceptionIfCurrentManagerIsNull()
        {
            if (this.CurrentManager == null)
                throw new InvalidOperationException(StringTable.CurrentUndoManagerIdNull());
        }

        /// <summary>
        /// Subscribes to a current undo manager events.
        /// </summary>
        /// <param name="undoManager">Undo manager.</param>
        void SubscribeToUndoManagerEvents(UndoManager undoManager)
        {
            undoManager.Changed += this.subUndoManager_Changed;
            undoManager.Changing += this.subUndoManager_Changing;
        }

        /// <summary>
        /// Unsubscribes from the events of current undo manager.
        /// </summary>
        /// <param name="undoManager">Undo manager.</param>
        void UnsubscribeFromUndoManagerEvents(UndoManager undoManager)
        {
            undoManager.Changed -= this.subUndoManager_Changed;
            undoManager.Changing -= this.subUndoManager_Changing;
        }

        #endregion



        #region Event handlers

        /// <summary>
        /// Raises the <see cref="E:Changing"/> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Vintasoft.Imaging.Undo.UndoManagerChangingEventArgs"/> instance containing the event data.</param>
        void subUndoManager_Changing(object sender, UndoManagerChangingEventArgs e)
        {
            // Child events are forwarded only when not muted and the current manager is not
            // active; an active manager's changes already arrive through the shared store, so
            // forwarding them would report them twice.
            if (this.childEventRiseLevel == 0 && !isCurrentManagerActive)
                this.OnChanging(e);
        }

        /// <summary>
        /// Raises the <see cref="E:Changed"/> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Vintasoft.Imaging.Undo.UndoManagerChangedEventArgs"/> instance containing the event data.</param>
        void subUndoManager_Changed(object sender, UndoManagerChangedEventArgs e)
        {
            if (this.childEventRiseLevel == 0 && !isCurrentManagerActive)
                this.OnChanged(e);
        }

        /// <summary>
        /// Raises the <see cref="E:Navigated"/> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Vintasoft.Imaging.Undo.UndoManagerNavigatedEventArgs"/> instance containing the event data.</param>
        void subUndoManager_Navigated(object sender, UndoManagerNavigatedEventArgs e)
        {
            this.OnNavigated(e);
        }

        /// <summary>
        /// Handles the Changing event of the childUndoManager control.
        /// Raises the <see cref="E:Changing"/> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Vintasoft.Imaging.Undo.UndoManagerChangingEventArgs"/> instance containing the event data.</param>
        void CompositeUndoManager_Changing(object sender, UndoManagerChangingEventArgs e)
        {
            this.OnChanging(e);
        }

        /// <summary>
        /// Handles the Changed event of the childUndoManager control.
        /// Raises the <see cref="E:Changed"/> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Vintasoft.Imaging.Undo.UndoManagerChangedEventArgs"/> instance containing the event data.</param>
        void CompositeUndoManager_Changed(object sender, UndoManagerChangedEventArgs e)
        {
            this.OnChanged(e);
        }

        #endregion

    }

}
