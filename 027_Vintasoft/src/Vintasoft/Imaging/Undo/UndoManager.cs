using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

using ColorConversion;

using Vintasoft.Data;

namespace Vintasoft.Imaging.Undo
{
    #region UndoManager

    /// <summary>
    /// Represents the undo manager.
    /// </summary>
    public class UndoManager : IDisposable, ISupportInitialize
    {

        #region Fields

        /// <summary>
        /// List of undo actions.
        /// </summary>
        List<UndoAction> undoActions = new List<UndoAction>();

        /// <summary>
        /// Composite action, those actions are now are added to stack.
        /// </summary>
        Stack<CompositeUndoAction> postponedCompositeUndoActions = new Stack<CompositeUndoAction>();

        /// <summary>
        /// Indicates that this undo manager is initializing.
        /// </summary>
        int initializeCount;

        /// <summary>
        /// Indicates that undo action now changes source of other actions.
        /// </summary>
        bool isCorrectingOtherActions;

        /// <summary>
        /// Indicates whether the undo manager is enabled.
        /// </summary>
        bool isEnabled = true;

        /// <summary>
        /// Maximum available steps for undo.
        /// </summary>
        int undoLevel = 6;
        /// <summary>
        /// Index of current undo action.
        /// </summary>
        int currentActionIndex = -1;

        /// <summary>
        /// Data storage for undo actions.
        /// </summary>
        IDataStorage dataStorage;

        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UndoManager"/> class.
        /// </summary>
        public UndoManager()
        {
        }

        #endregion



        #region Events

        /// <summary>
        /// Occurs before changes in undo manager.
        /// </summary>
        public event EventHandler<UndoManagerChangingEventArgs> Changing;

        /// <summary>
        /// Occurs after changes in the undo manager.
        /// </summary>
        public event EventHandler<UndoManagerChangedEventArgs> Changed;

        /// <summary>
        /// Occurs after undo manager is navigated.
        /// </summary>
        public event EventHandler<UndoManagerNavigatedEventArgs> Navigated;

        #endregion



        #region Properties

        #region IsInitializing

        /// <summary>
        /// Gets a value indicating whether artifact is initializing now.
        /// </summary>
        public virtual bool IsInitializing
        {
            get
            {
                return (this.initializeCount != 0);
            }
        }

        #endregion


        #region IsCompositeActionStarted

        /// <summary>
        /// Gets a value indicating whether composite action is started.
        /// </summary>
        public virtual bool IsCompositeActionStarted
        {
            get
            {
                return (this.postponedCompositeUndoActions.Count != 0);
            }
        }

        #endregion


        #region IsEnabled

        /// <summary>
        /// Gets or sets a value indicating whether the undo manager is enabled.
        /// </summary>
        public virtual bool IsEnabled
        {
            set
            {
                this.isEnabled = value;
                if (value)
                    RemoveInvalidActions();
            }
            get
            {
                return this.isEnabled;
            }
        }

        #endregion


        #region UndoLevel

        /// <summary>
        /// Gets or sets value, that specify maximum available steps for undo.
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException">The value cannot be less than 1.</exception>
        public virtual int UndoLevel
        {
            get
            {
                return this.undoLevel - 1;
            }
            set
            {
                if (value < 1)
                    throw new ArgumentOutOfRangeException();

                // The stored level keeps one slot more than the public value, so the getter
                // subtracts 1. Setting 5 stores 6, which leaves room for five undo steps plus the
                // current action.
                int newUndoLevel = value + 1;

                if (this.undoLevel > newUndoLevel)
                {
                    // This only counts actions that lie beyond the new limit. With a stored level
                    // of 8, 10 actions and a new level of 6, min(8, 10) - 6 = 2 actions are
                    // removed.
                    int actionsForRemove = Math.Min(undoLevel, undoActions.Count) - newUndoLevel;
                    if (actionsForRemove > 0)
                    {
                        // lock performing of actions
                        lock (undoActions)
                        {
                            int newCurrentActionIndex = this.currentActionIndex;

                            List<UndoAction> removedUndoActions = new List<UndoAction>();

                            // Redo actions are dropped first, from the end of the list, so that
                            // the current state and the undo history survive for as long as
                            // possible.
                            int totalRedoActions = undoActions.Count - currentActionIndex - 1;
                            if (totalRedoActions > 0)
                            {
                                int redoActionsForRemove = Math.Min(totalRedoActions, actionsForRemove);
                                int redoActionsStartIndex = undoActions.Count - redoActionsForRemove;
                                for (int i = 0; i < redoActionsForRemove; i++)
                                {
                                    removedUndoActions.Add(undoActions[redoActionsStartIndex + i]);
                                }

                                actionsForRemove -= redoActionsForRemove;
                            }

                            if (actionsForRemove > 0)
                            {
                                // Any remaining excess comes from the oldest actions at the front.
                                // The current index moves down by the same amount so it still
                                // points at the same action.
                                for (int i = 0; i < actionsForRemove; i++)
                                {
                                    removedUndoActions.Add(undoActions[i]);
                                }

                                newCurrentActionIndex -= actionsForRemove;
                            }

                            var actionsArgs = new UndoManagerChangingEventArgs(UndoManagerChangeActionType.RemoveActions, removedUndoActions.ToArray());
                            OnChanging(actionsArgs);
                            // The collected redo and oldest actions are removed and disposed only
                            // after the Changing event.
                            foreach (UndoAction ua in removedUndoActions)
                            {
                                undoActions.Remove(ua);
                                ua.Dispose();
                            }
                            this.currentActionIndex = newCurrentActionIndex;

                            var actionsArgsAfterChanging = new UndoManagerChangedEventArgs(UndoManagerChangeActionType.RemoveActions, removedUndoActions.ToArray());
                            OnChanged(actionsArgsAfterChanging);
                        }
                    }
                }

                this.undoLevel = newUndoLevel;
            }
        }

        #endregion


        #region UndoCount

        /// <summary>
        /// Gets undo step count.
        /// </summary>
        /// <example>See example in the <see cref="UndoDescription"/> property.</example>
        public virtual int UndoCount
        {
            get
            {
                // The action at index 0 is the base state and cannot itself be undone, so an index
                // of 0 or -1 gives no undo steps.
                if (CurrentActionIndex < 1)
                    return 0;
                return CurrentActionIndex;
            }
        }

        #endregion


        #region UndoDescription

        /// <summary>
        /// Gets description of available undo step.
        /// </summary>
        /// <example>
        /// <code source="..\DevGuide\Classes\Vintasoft.Imaging.Media\Vintasoft.Imaging.Undo.UndoManager.cs" region="UndoRedoImage" lang="C#" />
        /// <code source="..\DevGuide\Classes\Vintasoft.Imaging.Media\Vintasoft.Imaging.Undo.UndoManager.vb" region="UndoRedoImage" lang="VB.NET" />
        /// </example>
        public virtual string UndoDescription
        {
            get
            {
                if (UndoCount == 0 || CurrentActionIndex == -1)
                    return string.Empty;
                return undoActions[CurrentActionIndex].ToString();
            }
        }

        #endregion


        #region RedoCount

        /// <summary>
        /// Gets redo step count.
        /// </summary>
        /// <example>See example in the <see cref="RedoDescription"/> property.</example>
        public virtual int RedoCount
        {
            get
            {
                RemoveInvalidActions();
                // Everything after the current index counts as redo. With 5 actions and a current
                // index of 2 this gives 2.
                return (undoActions.Count - currentActionIndex - 1);
            }
        }

        #endregion


        #region RedoDescription

        /// <summary>
        /// Gets description of available redo step.
        /// </summary>
        /// <example>
        /// <code source="..\DevGuide\Classes\Vintasoft.Imaging.Media\Vintasoft.Imaging.Undo.UndoManager.cs" region="UndoRedoImage" lang="C#" />
        /// <code source="..\DevGuide\Classes\Vintasoft.Imaging.Media\Vintasoft.Imaging.Undo.UndoManager.vb" region="UndoRedoImage" lang="VB.NET" />
        /// </example>
        public virtual string RedoDescription
        {
            get
            {
                RemoveInvalidActions();
                // An index of -1 means the list is empty, so there is nothing to redo.
                if (RedoCount == 0 || CurrentActionIndex == -1)
                    return string.Empty;
                return undoActions[currentActionIndex + 1].ToString();
            }
        }

        #endregion


        #region CurrentActionIndex

        /// <summary>
        /// Gets or sets index of the current undo action.
        /// </summary>
        /// <remarks>
        /// <para style="padding-left: 30px;"><b>Set:</b> performing the action
        /// with specified index. If new <see cref="CurrentActionIndex"/> is less than
        /// old <see cref="CurrentActionIndex"/>, then <b>Undo</b> operation is performed.
        /// If new <see cref="CurrentActionIndex"/> is greater than old <see cref="CurrentActionIndex"/>,
        /// then <b>Redo</b> operation is performed.</para>
        /// </remarks>
        /// <exception cref="System.ArgumentOutOfRangeException">The value is less than 0 or grater that <see cref="GetActions"/>.<see cref="IList.Count"/>.</exception>
        public virtual int CurrentActionIndex
        {
            get
            {
                RemoveInvalidActions();
                return currentActionIndex;
            }
            set
            {
                if (!IsEnabled || IsInitializing)
                    return;

                RemoveInvalidActions();
                // The upper bound allows value == Count to get past this check, and in that case
                // the indexer below throws instead.
                if (value < 0 || value > undoActions.Count)
                    throw new ArgumentOutOfRangeException();

                CurrentAction = undoActions[value];
            }
        }

        #endregion


        #region CurrentAction

        /// <summary>
        /// Gets or sets current undo action.
        /// </summary>
        /// <remarks>
        /// <para><b>Get:</b> returns current doun action.</para>
        /// <para><b>Set:</b> setting the value to <see cref="CurrentAction"/> property calls
        /// <see cref="UndoAction.Redo"/> or <see cref="UndoAction.Undo"/> method.
        /// <see cref="UndoAction.Undo"/> method is called, if current undo action is before the value; 
        /// <see cref="UndoAction.Redo"/> method is called, if current undo action is after the value;
        /// </para>
        /// </remarks>
        public virtual UndoAction CurrentAction
        {
            get
            {
                if (CurrentActionIndex == -1)
                    return null;
                return undoActions[CurrentActionIndex];
            }
            set
            {
                // value must not be null, because IsValid is read before any other check.
                if (!IsEnabled || IsInitializing || !value.IsValid)
                    return;

                RemoveInvalidActions();

                int oldIndex = currentActionIndex;

                // perform navigation between undo actions
                PerformNavigation(value);

                // The index is looked up again after navigation, because PerformNavigation can
                // change the list and the index through its nested calls.
                currentActionIndex = undoActions.IndexOf(value);

                // A positive step count means redo and a negative one means undo, measured against
                // the index before navigation.
                int steps = currentActionIndex - oldIndex;
                UndoManagerNavigatedEventArgs args = new UndoManagerNavigatedEventArgs(steps);
                OnNavigated(args);
            }
        }

        #endregion


        #region DataStorage

        /// <summary>
        /// Gets or sets data storage for undo actions.
        /// </summary>
        /// <value>Data storage.</value>
        public virtual IDataStorage DataStorage
        {
            get { return dataStorage; }
            set
            {
                dataStorage = value;
            }
        }

        #endregion


        #region ActionsCount

        /// <summary>
        /// Gets a count of actions in an undo manager.
        /// </summary>
        /// <value>The count of actions in an undo manager.</value>
        internal virtual int ActionsCount
        {
            get
            {
                return undoActions.Count;
            }
        }

        #endregion
        
        #endregion


        #region Methods


        /// <summary>
        /// Returns the undo action, that is located before the current undo action.
        /// </summary>
        /// <returns>The previous undo action or null if there is no undo step.</returns>
        internal virtual UndoAction GetPreviousAction()
        {
            RemoveInvalidActions();
            if (UndoCount == 0 || CurrentActionIndex == -1)
                return null;
            // UndoCount is at least 1 here, which makes CurrentActionIndex at least 1, so index -
            // 1 is never negative.
            return undoActions[CurrentActionIndex - 1];
        }

        /// <summary>
        /// Signals the object that initialization is about to begin.
        /// </summary>
        public virtual void BeginInit()
        {
            // Initialization is counted, so nested BeginInit calls need the same number of EndInit
            // calls before the manager acts again.
            initializeCount++;
        }

        /// <summary>
        /// Signals the object that initialization is complete.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">EndInit method must be called after BeginInit.</exception>
        public virtual void EndInit()
        {
            if (initializeCount == 0)
                throw new InvalidOperationException();
            
            initializeCount--;
        }


        /// <summary>
        /// Determines whether this <see cref="UndoManager"/> contains the specified source object.
        /// </summary>
        /// <param name="sourceObject">The source object.</param>
        /// <returns>
        /// true if the specified source object is source object for at least one undo action;
        /// otherwise, false.
        /// </returns>
        public virtual bool ContainsActionForSourceObject(ICloneable sourceObject)
        {
            // lock performing of actions
            lock (undoActions)
            {
                // Only the current action and the ones before it are searched. Redo actions are
                // left out, as are composite actions that are still open.
                int count = Math.Min(currentActionIndex + 1, undoActions.Count);
                for (int i = 0; i < count; i++)
                {
                    UndoAction action = undoActions[i];

                    if (action is CompositeUndoAction)
                    {
                        if (((CompositeUndoAction)action).FindActionBySource(sourceObject) != null)
                            return true;
                    }
                    else
                    {
                        if (undoActions[i].Source == sourceObject)
                            return true;
                    }
                }

                if (postponedCompositeUndoActions.Count > 0)
                {
                    foreach (var postponedUndoAction in postponedCompositeUndoActions)
                        if (postponedUndoAction.FindActionBySource(sourceObject) != null)
                            return true;
                }

                return false;

            }
        }

        /// <summary>
        /// Begins the composite action.
        /// </summary>
        /// <param name="actionSource">Source object that launches composite action.</param>
        /// <remarks>
        /// <para>All actions, added after "BeginCompositeAction" method call,
        /// to the <see cref="UndoManager"/> is grouped in <see cref="CompositeUndoAction"/>.</para>
        /// <para>For closing composite operation "EndCompositeAction" method must be called.</para>
        /// </remarks>
        public virtual void BeginCompositeAction(object actionSource)
        {
            CompositeUndoAction undoAction = new CompositeUndoAction(this.DataStorage, actionSource);
            // The composite action gets no source of its own. The actions added to it later supply
            // the sources.
            undoAction.SetSource(null);

            this.postponedCompositeUndoActions.Push(undoAction);
        }

        /// <summary>
        /// Signals the object that composite action ends.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">EndCompositeAction method must be called after BeginCompositeAction.</exception>
        public virtual void EndCompositeAction()
        {
            // The resource string name says that no composite action has been started.
            if (postponedCompositeUndoActions.Count == 0)
                throw new InvalidOperationException(StringTable.GetUndoManagerCompositeActionIsNotStarted());

            CompositeUndoAction action = postponedCompositeUndoActions.Pop();

            // A composite action that collected nothing is thrown away. An empty group never
            // becomes a history entry.
            if (action.GetActionList().Count > 0)
            {
                // When an outermost composite action is the first entry, an empty placeholder
                // action goes in first. The composite action then sits at index 1 and can be
                // undone, because index 0 is always the base state.
                if (postponedCompositeUndoActions.Count == 0 && undoActions.Count == 0)
                {
                    string emptyActionDescription = string.Format(StringTable.GetUndoManagerUndoDescriptionCompositeParametersFormat(), action.ToString());
                    AddAction(new EmptyUndoAction(emptyActionDescription));
                }
                // When composite actions are nested, the stack is still not empty at this point.
                // AddAction then puts the finished inner group into the enclosing one instead of
                // into the history.
                AddAction(action, null);
            }
        }

        /// <summary>
        /// Remove composite action from collection of composite action.
        /// </summary>
        public virtual void RemoveCompositeAction()
        {
            if (postponedCompositeUndoActions.Count == 0)
                return;

            postponedCompositeUndoActions.Pop();
        }

        /// <summary>
        /// Adds the undo action to undo manager.
        /// </summary>
        /// <param name="undoAction">The undo action.</param>
        /// <exception cref="System.ArgumentNullException">The value of undoAction parameter is null.</exception>
        public virtual void AddAction(UndoAction undoAction)
        {
            AddAction(undoAction, null);
        }

        /// <summary>
        /// Adds the undo action to undo manager and set the previous state for an action, that is located before the added action.
        /// </summary>
        /// <param name="undoAction">The undo action.</param>
        /// <param name="previousState">The previous state of object, that was changed by an action, that is located before the added action</param>
        /// <exception cref="System.ArgumentNullException">The value of undoAction parameter is null.</exception>
        public virtual void AddAction(UndoAction undoAction, ICloneable previousState)
        {
            // if undo manager is disabled or initializing
            if (!isEnabled || IsInitializing)
            {
                // Actions passed in while the manager is disabled or initializing are disposed
                // here, because the manager takes ownership of every action it receives.
                if (undoAction != null)
                    undoAction.Dispose();
                return;
            }

            if (undoAction == null)
                throw new ArgumentNullException(StringTable.GetUndoManagerAddActionArgumentNull());

            // if undo action is valid
            if (undoAction.IsValid)
            {
                // if composite action is started
                if (postponedCompositeUndoActions.Count > 0)
                {
                    // While a composite action is open, the action goes only into the innermost
                    // group. No events are raised and the history list is not touched.
                    CompositeUndoAction action = postponedCompositeUndoActions.Peek();
                    action.AddAction(undoAction, previousState);
                    return;
                }

                UndoManagerChangingEventArgs argsBefore = new UndoManagerChangingEventArgs(UndoManagerChangeActionType.AddActions, undoAction);
                OnChanging(argsBefore);

                // The manager is set to initializing so that nested calls made from event handlers
                // or removals cannot navigate or add while the list is being rebuilt.
                BeginInit();
                // lock performing of actions
                lock (undoActions)
                {
                    // A new action starts a new branch, so any redo actions that were present are
                    // dropped first.
                    RemoveRedoActions();

                    if (currentActionIndex != -1)
                    {
                        // try extract previous state
                        UndoAction undoActionBeforeCurrent = undoActions[currentActionIndex];
                        // The previous action only receives the supplied state when both actions
                        // work on the same source. A clone is stored so that later edits to the
                        // caller's object do not change it.
                        if (undoActionBeforeCurrent.Source == undoAction.Source && previousState != null)
                        {
                            ICloneable previousStateClone = previousState.Clone() as ICloneable;
                            undoActionBeforeCurrent.SetCurrentState(previousStateClone);
                        }
                    }

                    // Without a state of its own, the action records a clone of its source as it
                    // is now. Navigating to this action then restores that clone.
                    if (undoAction != null && !undoAction.HasCurrentState && undoAction.Source != null)
                    {
                        ICloneable cloned = undoAction.Source.Clone() as ICloneable;
                        undoAction.SetCurrentState(cloned);
                    }

                    undoActions.Add(undoAction);

                    // The stored level is one larger than UndoLevel, so the history holds
                    // UndoLevel undo steps plus the base state. Only one action is ever added at a
                    // time, so removing one is enough.
                    if (undoActions.Count > undoLevel)
                    {
                        RemoveFirstAction();
                    }

                    // The newly added action always becomes the current action.
                    currentActionIndex = undoActions.Count - 1;
                }
                EndInit();

                RemoveInvalidActions();

                UndoManagerChangedEventArgs argsAfter = new UndoManagerChangedEventArgs(UndoManagerChangeActionType.AddActions, undoAction);
                OnChanged(argsAfter);

                // Adding an action is always reported as moving forward by one step.
                UndoManagerNavigatedEventArgs navigateArgs = new UndoManagerNavigatedEventArgs(1);
                OnNavigated(navigateArgs);
            }
            else
                undoAction.Dispose();
        }

        /// <summary>
        /// Performs the specified number of <b>Undo</b> steps.
        /// </summary>
        /// <param name="steps">The number of steps.</param>
        public virtual void Undo(int steps)
        {
            // The sign is forced, so a negative value still means undo.
            StepsForwardOrBack(-Math.Abs(steps));
        }

        /// <summary>
        /// Performs the specified number of <b>Redo</b> steps.
        /// </summary>
        /// <param name="steps">The number of steps.</param>
        public virtual void Redo(int steps)
        {
            StepsForwardOrBack(Math.Abs(steps));
        }

        /// <summary>
        /// Gets the collection of actions in the undo manager in chronological order.
        /// </summary>
        /// <returns>Collection of <see cref="UndoAction"/>.</returns>
        public virtual ReadOnlyCollection<UndoAction> GetActions()
        {
            RemoveInvalidActions();
            return undoActions.AsReadOnly();
        }

        /// <summary>
        /// Removes the first action from undo queue.
        /// </summary>
        public virtual void RemoveFirstAction()
        {
            // When the manager is disabled, the first action is kept and the current index stays
            // as it is.
            if (!isEnabled)
                return;

            if (undoActions.Count == 0)
                return;

            // raise 'Changing' event
            UndoAction action = undoActions[0];
            UndoManagerChangingEventArgs args = new UndoManagerChangingEventArgs(UndoManagerChangeActionType.RemoveActions, action);
            OnChanging(args);

            undoActions.RemoveAt(0);
            if (currentActionIndex > 0 || undoActions.Count == 0)
                currentActionIndex--;
            action.Dispose();

            // raise 'Changed' event
            UndoManagerChangedEventArgs argsAfter = new UndoManagerChangedEventArgs(UndoManagerChangeActionType.RemoveActions, action);
            OnChanged(argsAfter);
        }

        /// <summary>
        /// Removes the redo actions from undo queue.
        /// </summary>
        public virtual void RemoveRedoActions()
        {
            if (!IsEnabled)
                return;

            // lock performing of actions
            lock (undoActions)
            {
                // There is nothing to remove when the current action is already the last one.
                if (currentActionIndex < undoActions.Count - 1)
                {
                    List<UndoAction> removedUndoActions = new List<UndoAction>();

                    int count = undoActions.Count;
                    int nextActionIndex = currentActionIndex + 1;
                    for (int i = nextActionIndex; i < count; i++)
                    {
                        removedUndoActions.Add(undoActions[i]);
                    }

                    if (removedUndoActions.Count > 0)
                    {
                        UndoManagerChangingEventArgs argsBefore =
                            new UndoManagerChangingEventArgs(UndoManagerChangeActionType.RemoveActions, removedUndoActions.ToArray());
                        OnChanging(argsBefore);

                        foreach (UndoAction ua in removedUndoActions)
                        {
                            undoActions.Remove(ua);
                            ua.Dispose();
                        }

                        UndoManagerChangedEventArgs argsAfter =
                            new UndoManagerChangedEventArgs(UndoManagerChangeActionType.RemoveActions, removedUndoActions.ToArray());
                        OnChanged(argsAfter);
                    }
                }
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public virtual void Clear()
        {
            if (!isEnabled)
                return;
            // Clear raises the ClearActions events, but Dispose removes the actions without
            // notifying anyone.
            Dispose(true);
        }

        /// <summary>
        /// Releases all resources used by this object.
        /// </summary>
        public virtual void Dispose()
        {
            Dispose(false);
        }

        #endregion


        /// <summary>
        /// Raises the ChangingUndoManager event.
        /// </summary>
        /// <param name="e">A <see cref="UndoManagerChangingEventArgs"/> that contains the event data.</param>
        /// <exception cref="System.ArgumentNullException">e is null.</exception>
        protected virtual void OnChanging(UndoManagerChangingEventArgs e)
        {
            if (Changing != null)
                Changing(this, e);
        }

        /// <summary>
        /// Raises the ChangedUndoManager event.
        /// </summary>
        /// <param name="e">A <see cref="UndoManagerChangedEventArgs"/> that contains the event data.</param>
        /// <exception cref="System.ArgumentNullException">e is null.</exception>
        protected virtual void OnChanged(UndoManagerChangedEventArgs e)
        {
            if (Changed != null)
                Changed(this, e);
        }

        /// <summary>
        /// Raises the ChangedUndoManager event.
        /// </summary>
        /// <param name="e">A <see cref="UndoManagerNavigatedEventArgs"/> that contains the event data.</param>
        /// <exception cref="System.ArgumentNullException">e is null.</exception>
        protected virtual void OnNavigated(UndoManagerNavigatedEventArgs e)
        {
            if (Navigated != null)
                Navigated(this, e);
        }

        /// <summary>
        /// Determines whether the specified <see cref="UndoAction"/> changes the source object.
        /// </summary>
        internal bool HasSourceItem(UndoAction undoAction, ICloneable undoActionSource)
        {
            ICloneable[] sourceItems = undoAction.SourceItems;
            if (sourceItems == null)
                return false;

            foreach (ICloneable item in sourceItems)
                if (item == undoActionSource)
                    return true;

            return false;
        }

        internal bool CanRestoreTo(UndoAction undoAction, bool isUndoActionOnTop)
        {
            int undoActionIndex = undoActions.IndexOf(undoAction);

            // An action that is not in the list blocks nothing.
            if (undoActionIndex == -1)
                return true;

            // The first action is the base state and may only be restored when the caller says it
            // is on top.
            if (undoActionIndex == 0)
                return isUndoActionOnTop;

            // An action at or before the current index has already been applied, so its state
            // cannot be restored to.
            if (CurrentActionIndex >= undoActionIndex)
                return false;

            return true;
        }

        /// <summary>
        /// Removes invalid undo actions.
        /// </summary>
        internal virtual void RemoveInvalidActions()
        {
            if (IsInitializing || !IsEnabled)
                return;

            // lock performing of actions
            lock (undoActions)
            {
                List<UndoAction> actionsForRemove = new List<UndoAction>();
                int actionIndexAfterRemove = this.currentActionIndex;

                // The list is walked from the end. For each removed action at or below the current
                // index, the new current index moves down by one.
                for (int i = undoActions.Count - 1; i >= 0; i--)
                {
                    UndoAction action = undoActions[i];
                    if (!action.IsValid)
                    {
                        actionsForRemove.Add(action);
                        if (actionIndexAfterRemove >= i)
                            actionIndexAfterRemove--;
                    }
                }

                if (actionsForRemove.Count > 0)
                {
                    // raise 'Changing' event
                    var argsBefore = new UndoManagerChangingEventArgs(UndoManagerChangeActionType.RemoveActions, actionsForRemove.ToArray());
                    OnChanging(argsBefore);

                    // While removal is in progress, the manager counts as initializing. This stops
                    // nested calls to RemoveInvalidActions from running again while the list is
                    // being changed.
                    BeginInit();
                    foreach (UndoAction action in actionsForRemove)
                    {
                        undoActions.Remove(action);
                        action.Dispose();
                    }

                    this.currentActionIndex = actionIndexAfterRemove;
                    EndInit();

                    // raise 'Changed' event
                    var argsAfter = new UndoManagerChangedEventArgs(UndoManagerChangeActionType.RemoveActions, actionsForRemove.ToArray());
                    OnChanged(argsAfter);
                }
                
            }
        }



        /// <summary>
        /// Performs the navigation between undo actions.
        /// </summary>
        private void PerformNavigation(UndoAction newCurrentAction)
        {
            // The manager counts as initializing for the whole navigation, including recursive
            // calls. AddAction and the other navigation paths therefore do nothing until the
            // finally block runs.
            BeginInit();
            try
            {
                // lock performing of actions
                lock (undoActions)
                {
                    CompositeUndoAction cNewCurrentAction = newCurrentAction as CompositeUndoAction;
                    // A composite action is navigated through its last inner action, because the
                    // flattened list is built from inner actions only.
                    if (cNewCurrentAction != null)
                        newCurrentAction = cNewCurrentAction.GetLastAction();

                    UndoAction oldCurrentAction = CurrentAction;

                    CompositeUndoAction cOldCurrentAction = oldCurrentAction as CompositeUndoAction;
                    if (cOldCurrentAction != null)
                    {
                        oldCurrentAction = cOldCurrentAction.GetLastAction();
                        if (oldCurrentAction == null)
                            oldCurrentAction = cOldCurrentAction;
                    }

                    // This works on a flattened copy, so inner actions of composite actions can be
                    // looked up by index.
                    List<UndoAction> allActions = mGetAllUndoActions();

                    if (!newCurrentAction.IsValid)
                        throw new ArgumentException(StringTable.GetUndoManagerUndoActionNotValid());
                    if (!allActions.Contains(newCurrentAction))
                        throw new ArgumentException(StringTable.GetUndoManagerUndoActionNotIncluded());

                    // Actions on other sources between the two points are restored first. The
                    // state of the target's own source is applied after that.
                    ChangeSourceObjects(oldCurrentAction, newCurrentAction);

                    ICloneable oldCurrentActionSource = newCurrentAction.Source;
                    ICloneable[] oldCurrentActionSourceItems = newCurrentAction.SourceItems;

                    // InvokeUndo can replace the source object. Because of that, the source and
                    // its items are read both before and after the call.
                    newCurrentAction.InvokeUndo();

                    ICloneable newCurrentActionSource = newCurrentAction.Source;
                    ICloneable[] newCurrentActionSourceItems = newCurrentAction.SourceItems;

                    // When the source was replaced, every action that refers to the old object,
                    // either as its source or as one of its items, is redirected to the new
                    // object.
                    if (oldCurrentActionSource != newCurrentActionSource)
                    {
                        foreach (UndoAction action in allActions)
                        {
                            if (action.Source == oldCurrentActionSource)
                            {
                                action.SetSource(newCurrentActionSource);
                            }
                            if (HasSourceItem(action, oldCurrentActionSource))
                            {
                                action.SetSourceItem(oldCurrentActionSource, newCurrentActionSource);
                            }
                        }
                    }

                    if (oldCurrentActionSourceItems != null && newCurrentActionSourceItems != null)
                    {
                        if (oldCurrentActionSourceItems.Length != 0)
                        {
                            // The name suggests the opposite of what the method returns. It
                            // returns true only when both arrays hold the same objects. Items are
                            // therefore renamed across all actions only when the sets differ.
                            if (!DoesObjecstsChanged(oldCurrentActionSourceItems, newCurrentActionSourceItems))
                                ChangeSourceItems(oldCurrentActionSourceItems, newCurrentActionSourceItems);

                            for (int i = 0; i < Math.Min(oldCurrentActionSourceItems.Length, newCurrentActionSourceItems.Length); i++)
                            {
                                // This copies into the old items array, as far as the shorter of
                                // the two arrays reaches.
                                oldCurrentActionSourceItems[i] = newCurrentActionSourceItems[i];
                            }

                            // When the number of items changed, the items found in only one of the
                            // two arrays are cloned, and the actions that use them are moved over
                            // to the clones.
                            if (oldCurrentActionSourceItems.Length != newCurrentActionSourceItems.Length)
                            {
                                ICloneable[] itemArray = null;
                                if (oldCurrentActionSourceItems.Length > newCurrentActionSourceItems.Length)
                                    itemArray = GetNotContainedItems(oldCurrentActionSourceItems, newCurrentActionSourceItems);
                                else
                                    itemArray = GetNotContainedItems(newCurrentActionSourceItems, oldCurrentActionSourceItems);
                                newCurrentActionSourceItems = new ICloneable[itemArray.Length];
                                for (int i = 0; i < itemArray.Length; i++)
                                {
                                    newCurrentActionSourceItems[i] = itemArray[i].Clone() as ICloneable;
                                }
                                ChangeSourceItems(itemArray, newCurrentActionSourceItems);
                            }
                        }
                    }

                    // The index is set to the inner action. The CurrentAction setter looks up the
                    // index again afterwards, using the top-level action.
                    currentActionIndex = undoActions.IndexOf(newCurrentAction);
                }
            }
            finally
            {
                EndInit();
            }
        }


        /// <summary>
        /// Changes the old source object on a new source object for each action in 
        /// <see cref="undoActions"/> array.
        /// </summary>
        private void ChangeSourceObjects(UndoAction oldCurrentAction, UndoAction newCurrentAction)
        {
            // The flag keeps recursive PerformNavigation calls from correcting other actions a
            // second time while a correction is already running.
            if (isCorrectingOtherActions)
                return;

            isCorrectingOtherActions = true;

            List<UndoAction> allActions = mGetAllUndoActions();

            int oldCurrentIndex = allActions.IndexOf(oldCurrentAction);
            int newCurrentIndex = allActions.IndexOf(newCurrentAction);
            int maxIndex = Math.Max(oldCurrentIndex, newCurrentIndex);
            int minIndex = Math.Min(oldCurrentIndex, newCurrentIndex);

            // The steps are not adjacent, so every source touched between them, other than the
            // target's, has to be brought to the right state. Each source is handled once.
            if (maxIndex - minIndex > 1)
            {   // not adjacent items
                List<UndoAction> actions = new List<UndoAction>();
                bool actionContained = false;
                for (int i = maxIndex; i >= minIndex; i--)
                {
                    actionContained = false;
                    UndoAction currentAction = allActions[i];
                    if (currentAction.Source != newCurrentAction.Source)
                    {
                        foreach (UndoAction undoAction in actions)
                        {
                            if (undoAction.Source == currentAction.Source)
                            {
                                actionContained = true;
                                break;
                            }
                        }
                        if (!actionContained)
                            actions.Add(currentAction);
                    }
                }
                if (actions.Count > 0)
                {
                    // reorder actions
                    if (oldCurrentIndex > newCurrentIndex)
                    {
                        UndoAction[] actionArray = actions.ToArray();
                        actions.Clear();
                        for (int i = 0; i < actionArray.Length; i++)
                            {
                            ICloneable source = actionArray[i].Source;
                            for (int j = minIndex - 1; j >= 0; j--)
                            {
                                if (source == allActions[j].Source)
                                {
                                    actions.Add(allActions[j]);
                                    break;
                                }
                            }
                            for (int j = minIndex; j < allActions.Count; j++)
                            {
                                if (source == allActions[j].Source)
                                {
                                    actions.Add(allActions[j]);
                                    break;
                                }
                            }
                        }
                        if (actions.Count == 0)
                        {
                            for (int i = 0; i < actionArray.Length; i++)
                                {
                                for (int j = 0; j < allActions.Count; j++)
                                {
                                    if (actionArray[i].Source == allActions[j].Source)
                                        {
                                        actions.Add(allActions[j]);
                                        break;
                                    }
                                }
                            }
                        }
                        // Actions that have source items are navigated first, and actions without
                        // items after them. Containers are therefore set up before the objects
                        // inside them.
                        for (int i = actions.Count - 1; i >= 0; i--)
                            {
                            if (actions[i].SourceItems != null)
                            {
                                PerformNavigation(actions[i]);

                                ICloneable[] sourceItems = actions[i].SourceItems;
                                
                                foreach (ICloneable item in sourceItems)
                                {
                                    UndoAction sourceUndoAction = GetPreviousUndoAction(allActions, oldCurrentIndex, item);
                                    if (sourceUndoAction != null)
                                        PerformNavigation(sourceUndoAction);
                                }
                            }
                        }
                        for (int i = actions.Count - 1; i >= 0; i--)
                            
                        {
                            if (actions[i].SourceItems == null)
                                PerformNavigation(actions[i]);
                        }
                    }
                    else
                    {
                        foreach (UndoAction action in actions)
                        {
                            if (action.SourceItems != null)
                            {
                                PerformNavigation(action);
                            }
                        }
                        foreach (UndoAction action in actions)
                        {
                            if (action.SourceItems == null)
                                PerformNavigation(action);
                        }
                    }
                }

            }
            // Undoing by a single step across different sources restores the old source through
            // its previous action. Each source item also gets its previous state back.
            if (oldCurrentIndex - newCurrentIndex == 1)
            {   // adjacent items
                if (oldCurrentAction.Source != newCurrentAction.Source)
                {
                    UndoAction sourceUndoAction = GetPreviousUndoAction(allActions, oldCurrentIndex, oldCurrentAction.Source);

                    if (sourceUndoAction != null)
                    {
                        PerformNavigation(sourceUndoAction);

                        if (sourceUndoAction.SourceItems != null)
                        {
                            foreach (ICloneable item in sourceUndoAction.SourceItems)
                            {
                                UndoAction sourceUndoActionWithSourceOjectAsItem =
                                    GetPreviousUndoAction(allActions, oldCurrentIndex, item);
                                if (sourceUndoActionWithSourceOjectAsItem != null)
                                    PerformNavigation(sourceUndoActionWithSourceOjectAsItem);
                            }
                        }
                    }
                }
            }
            isCorrectingOtherActions = false;
        }


        /// <summary>
        /// Performs the specified number of <b>Undo/Redo</b> steps.
        /// </summary>
        /// <param name="steps">The number of steps.</param>
        private void StepsForwardOrBack(int steps)
        {
            if (!IsEnabled || IsInitializing)
                return;

            if (steps == 0)
                return;

            // lock performing of actions
            lock (undoActions)
            {
                RemoveInvalidActions();
                if (undoActions.Count == 0)
                    return;
                // The index is clamped to the valid range. At index 2 of 4 actions, Undo(5) goes
                // to index 0 and Redo(5) goes to index 3.
                int finalIndex = Math.Min(Math.Max(CurrentActionIndex + steps, 0), undoActions.Count - 1);

                UndoAction finalAction = undoActions[finalIndex];
                CurrentAction = finalAction;
            }
        }

        /// <summary>
        /// Renews the <see cref="UndoAction.SourceItems"/> with new objects.
        /// </summary>
        /// <param name="oldSourceItems">Collection of old source items.</param>
        /// <param name="newSourceItems">Collection of new source items.</param>
        private void ChangeSourceItems(ICloneable[] oldSourceItems, ICloneable[] newSourceItems)
        {
            // if there are no objects
            if (oldSourceItems.Length == 0 || newSourceItems.Length == 0)
                return;

            List<UndoAction> undoActions = mGetAllUndoActions();

            foreach (UndoAction action in undoActions)
            {
                if (action.SourceItems == null)
                {
                    // When the two item arrays differ in length, only the pairs in their shared
                    // prefix are mapped from old to new.
                    int length = Math.Min(newSourceItems.Length, oldSourceItems.Length);
                    for(int i = 0; i < length; i++)
                    {
                        if (action.Source == oldSourceItems[i])
                        {
                            action.SetSource(newSourceItems[i]);
                            break;
                        }
                    }
                }
                else
                {
                    action.SetSourceItems(oldSourceItems, newSourceItems);
                }
            }
        }

        /// <summary>
        /// Determines whether two collections have equal elements.
        /// </summary>
        private bool DoesObjecstsChanged(ICloneable[] collectionOne, ICloneable[] collectionTwo)
        {
            // Arrays of different length always count as different. Arrays of equal length are
            // compared as sets by reference, so order does not matter.
            if (collectionOne.Length != collectionTwo.Length)
                return false;
            bool itemContains = false;
            for (int i = 0; i < collectionOne.Length; i++)
            {
                itemContains = false;
                for (int j = 0; j < collectionTwo.Length; j++)
                {
                    if (collectionOne[i] == collectionTwo[j])
                    {
                        itemContains = true;
                        break;
                    }
                }
                if (!itemContains)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Extract difference between two arrays.
        /// </summary>
        private ICloneable[] GetNotContainedItems(ICloneable[] collectionOne, ICloneable[] collectionTwo)
        {
            List<ICloneable> differenceArray = new List<ICloneable>();
            bool contains = false;
            foreach (ICloneable item in collectionOne)
            {                                      
                contains = false;
                foreach (ICloneable otherItem in collectionTwo)
                {                                    
                    // Items are compared by reference and not by value equality.
                    if (item == otherItem)
                    {
                        contains = true;
                        break;
                    }
                }
                if (!contains)
                    differenceArray.Add(item);                
            }
            return differenceArray.ToArray();
        }

        /// <summary>
        /// Removes undo actions form undo actions list. Disposes recvoved undo actions.
        /// </summary>
        private void Dispose(bool raiseUndoManagerEvents)
        {
            UndoManagerChangedEventArgs argsAfter = null;

            // Both event arguments are created before any action is removed, so they still list
            // the actions that are about to be cleared.
            if (raiseUndoManagerEvents)
            {
                UndoManagerChangingEventArgs argsBefore =
                    new UndoManagerChangingEventArgs(UndoManagerChangeActionType.ClearActions, undoActions.ToArray());
                OnChanging(argsBefore);

                argsAfter = new UndoManagerChangedEventArgs(UndoManagerChangeActionType.ClearActions, undoActions.ToArray());
            }

            // lock performing of actions
            lock (undoActions)
            {
                foreach (UndoAction action in undoActions)
                    action.Dispose();

                undoActions.Clear();
            }

            currentActionIndex = -1;

            if (raiseUndoManagerEvents)
                OnChanged(argsAfter);
        }

        /// <summary>
        /// Gets previous operation with specified source.
        /// </summary>
        private UndoAction GetPreviousUndoAction(List<UndoAction> allActions, int currentActionIndex, ICloneable sourceObject)
        {
            // The search moves backward from the index just before the given one. Inside a
            // composite action it looks for an inner action with the same source.
            for (int i = currentActionIndex - 1; i >= 0; i--)
            {
                UndoAction undoAction = allActions[i];
                if (undoAction is CompositeUndoAction)
                {
                    UndoAction foundUndoAction = ((CompositeUndoAction)undoAction).FindActionBySource(sourceObject);
                    if (foundUndoAction != null)
                        return foundUndoAction;
                }
                else
                {
                    if (undoAction.Source == sourceObject)
                        return undoAction;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the copy of all undo aactions int the undo manager
        /// </summary>
        private List<UndoAction> mGetAllUndoActions()
        {
            List<UndoAction> allActions = new List<UndoAction>(undoActions);

            for (int i = 0; i < allActions.Count; i++)
            {
                // Each composite action is replaced in place by its flattened inner actions. The
                // index then skips past what was inserted, so the walk stays linear. An empty
                // composite action simply disappears, because i then drops by one.
                if (allActions[i] is CompositeUndoAction)
                {
                    CompositeUndoAction action = (CompositeUndoAction)allActions[i];
                    allActions.RemoveAt(i);

                    UndoAction[] actions = action.GetFlattenedActions();

                    int index = i;
                    for (int j = 0; j < actions.Length; j++)
                    {
                        allActions.Insert(index, actions[j]);
                        index++;
                    }
                    i += actions.Length - 1;
                }
            }
            return allActions;
        }

        #endregion

    }

    #endregion


    #region UndoManagerNavigatedEventArgs

    /// <summary>
    /// Provides the data for <see cref="UndoManager.Navigated"/> event.
    /// </summary>
    public class UndoManagerNavigatedEventArgs : EventArgs
    {
        int steps;

        /// <summary>
        /// Initializes a new instance of the <see cref="UndoManagerNavigatedEventArgs"/> class.
        /// </summary>
        /// <param name="steps">The received increment step.</param>
        public UndoManagerNavigatedEventArgs(int steps)
        {
            this.steps = steps;
        }


        #region Properties

        /// <summary>
        /// Gets count of step, that was preformed.
        /// </summary>
        public int Steps
        {
            get
            {
                return this.steps;
            }
        }

        #endregion

    }

    #endregion


    #region UndoManagerChangingEventArgs

    /// <summary>
    /// Provides the data for <see cref="UndoManager.Changing"/>  event.
    /// </summary>
    public class UndoManagerChangingEventArgs : EventArgs
    {
        UndoManagerChangeActionType changeActionType;

        UndoAction[] changingUndoActions;

        /// <summary>
        /// Initializes a new instance of the <see cref="UndoManagerChangingEventArgs"/> class.
        /// </summary>
        /// <param name="changeActionType">Type of undo manager changing action.</param>
        /// <param name="changingUndoActions">Array of changing actions.</param>
        public UndoManagerChangingEventArgs(
            UndoManagerChangeActionType changeActionType, params UndoAction[] changingUndoActions)
        {
            this.changeActionType = changeActionType;
            this.changingUndoActions = changingUndoActions;
        }


        #region Properties

        /// <summary>
        /// Gets type of changing action in undo manager.
        /// </summary>
        /// <example>See example in the <see cref="UndoManager.Changing"/> event.</example>
        public UndoManagerChangeActionType ChangeActionType
        {
            get
            {
                return this.changeActionType;
            }
        }

        /// <summary>
        /// Gets changing undo actions.
        /// </summary>
        /// <example>See example in the <see cref="UndoManager.Changing"/> event.</example>
        public UndoAction[] ChangingUndoActions
        {
            get
            {
                return this.changingUndoActions;
            }
        }

        #endregion

    }

    #endregion


    #region UndoManagerChangedEventArgs

    /// <summary>
    /// Provides the data for <see cref="UndoManager.Changed"/>  event.
    /// </summary>
    public class UndoManagerChangedEventArgs : EventArgs
    {
        UndoManagerChangeActionType changeActionType;

        UndoAction[] changedUndoActions;

        /// <summary>
        /// Initializes a new instance of the <see cref="UndoManagerChangedEventArgs"/> class.
        /// </summary>
        /// <param name="changeActionType">Type of undo manager changing action.</param>
        /// <param name="changedUndoActions">Changed undo actions.</param>
        public UndoManagerChangedEventArgs(
            UndoManagerChangeActionType changeActionType, params UndoAction[] changedUndoActions)
        {
            this.changeActionType = changeActionType;
            this.changedUndoActions = changedUndoActions;
        }


        #region Properties

        /// <summary>
        /// Gets type of changing action in undo manager.
        /// </summary>
        public UndoManagerChangeActionType ChangeActionType
        {
            get
            {
                return this.changeActionType;
            }
        }

        /// <summary>
        /// Gets changed undo actions.
        /// </summary>
        public UndoAction[] ChangedUndoActions
        {
            get
            {
                return this.changedUndoActions;
            }
        }

        #endregion

    }

    #endregion

}
