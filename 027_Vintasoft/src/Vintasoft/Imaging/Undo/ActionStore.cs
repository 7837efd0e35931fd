using System;
using System.Collections.Generic;

using ColorConversion;
using Vintasoft.Data;

namespace Vintasoft.Imaging.Undo
{
    /// <summary>
    /// The history that a <see cref="CompositeUndoManager"/> shows: the actions of its active child managers, merged
    /// in the order they were added, with one current action. Navigating the merged history moves every active child
    /// manager to its last action at or before the new current action.
    /// </summary>
    internal class ActionStore : IDisposable
    {
        /// <summary>
        /// actions is the merged history, always sorted by order. owners and order cover the
        /// actions of every added manager, including managers that are not active.
        /// </summary>
        List<UndoAction> actions = new List<UndoAction>();
        List<UndoManager> managers = new List<UndoManager>();
        Dictionary<UndoAction, UndoManager> owners = new Dictionary<UndoAction, UndoManager>();
        Dictionary<UndoAction, long> order = new Dictionary<UndoAction, long>();
        /// <summary>
        /// Only grows, so a number given to an action stays unique for the life of the store.
        /// </summary>
        long nextOrder;
        UndoManager[] activeManagers;
        UndoAction[] clearedActions = new UndoAction[0];
        /// <summary>
        /// -1 only when the history is empty or no action is current yet. RemoveFromHistory moves
        /// it to 0 whenever actions remain.
        /// </summary>
        int currentActionIndex = -1;
        int undoLevel;
        bool isEnabled = true;
        int compositeActionLevel;
        /// <summary>
        /// A counter, so muted sections can nest. While it is not zero, manager events still update
        /// the history but are not raised again by this store.
        /// </summary>
        int muteLevel;

        internal ActionStore(int undoLevel)
        {
            this.undoLevel = undoLevel;
        }

        /// <summary>
        /// Gets or sets how many actions can be undone; the history keeps one action more, its starting point.
        /// </summary>
        internal int UndoLevel
        {
            get { return undoLevel; }
            set { undoLevel = value; }
        }

        internal bool IsEnabled
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }

        internal bool IsCompositeActionStarted
        {
            get { return compositeActionLevel != 0; }
        }

        internal int CurrentActionIndex
        {
            get { return currentActionIndex; }
            set
            {
                // Only an index of an action already in the history is accepted; -1 cannot be set.
                if (value < 0 || value >= actions.Count)
                    throw new ArgumentOutOfRangeException();
                SetCurrentAction(actions[value]);
            }
        }

        internal UndoManager[] GetActiveManagers()
        {
            return activeManagers;
        }

        /// <summary>
        /// Sets the managers whose actions the history shows and builds the history from their actions.
        /// </summary>
        internal void SetActiveManagers(UndoManager[] value)
        {
            activeManagers = value;
            actions.Clear();
            currentActionIndex = -1;
            if (value == null)
                return;
            foreach (UndoManager manager in value)
                foreach (UndoAction action in manager.GetActions())
                {
                    // Register has to run before the sort, because the sort reads order[] for
                    // every action.
                    Register(action, manager);
                    actions.Add(action);
                }
            actions.Sort((a, b) => order[a].CompareTo(order[b]));
            // the current action is the last one that its manager has done
            for (int i = 0; i < actions.Count; i++)
            {
                UndoManager manager = owners[actions[i]];
                // Later matches overwrite earlier ones, so the loop keeps the last action that is
                // at or before its manager's own current action.
                if (manager.GetActions().IndexOf(actions[i]) <= manager.CurrentActionIndex)
                    currentActionIndex = i;
            }
        }

        internal List<UndoAction> GetActions()
        {
            return actions;
        }

        /// <summary>
        /// Returns the actions of the history by their managers.
        /// </summary>
        internal Dictionary<UndoManager, List<UndoAction>> GetManagerActions()
        {
            Dictionary<UndoManager, List<UndoAction>> result = new Dictionary<UndoManager, List<UndoAction>>();
            foreach (UndoAction action in actions)
            {
                UndoManager manager = owners[action];
                List<UndoAction> list;
                if (!result.TryGetValue(manager, out list))
                {
                    list = new List<UndoAction>();
                    result.Add(manager, list);
                }
                list.Add(action);
            }
            return result;
        }

        /// <summary>
        /// Returns whether one of the first <paramref name="count"/> actions changed the source object.
        /// </summary>
        internal bool ContainsActionForSourceObject(List<UndoAction> actionList, int count, ICloneable sourceObject)
        {
            for (int i = 0; i < count; i++)
            {
                CompositeUndoAction composite = actionList[i] as CompositeUndoAction;
                if (composite != null)
                {
                    if (composite.FindActionBySource(sourceObject) != null)
                        return true;
                }
                else if (actionList[i].Source == sourceObject)
                    return true;
            }
            return false;
        }

        internal int GetUndoCount()
        {
            // Action 0 is the starting point and cannot be undone, so the undo count equals the
            // index. Index 3 allows 3 undos; an index of 0 or -1 allows none.
            return currentActionIndex < 1 ? 0 : currentActionIndex;
        }

        internal int GetRedoCount()
        {
            // With an empty history the index is -1, so this gives 0 - (-1) - 1 = 0.
            return actions.Count - currentActionIndex - 1;
        }

        internal string GetUndoDescription()
        {
            if (GetUndoCount() == 0 || currentActionIndex == -1)
                return string.Empty;
            return actions[currentActionIndex].ToString();
        }

        internal string GetRedoDescription()
        {
            if (GetRedoCount() == 0 || currentActionIndex == -1)
                return string.Empty;
            return actions[currentActionIndex + 1].ToString();
        }

        internal UndoAction GetCurrentAction()
        {
            if (currentActionIndex == -1)
                return null;
            return actions[currentActionIndex];
        }

        /// <summary>
        /// Makes the action the current one: every active manager goes to its last action at or before it (to its
        /// first action when it has none there).
        /// </summary>
        internal void SetCurrentAction(UndoAction action)
        {
            int index = actions.IndexOf(action);
            if (index == -1)
                throw new ArgumentException(StringTable.GetUndoManagerUndoActionNotIncluded());
            int oldIndex = currentActionIndex;
            Dictionary<UndoManager, UndoAction> targets = new Dictionary<UndoManager, UndoAction>();
            for (int i = 0; i < actions.Count; i++)
            {
                UndoManager manager = owners[actions[i]];
                // Actions up to the target keep overwriting, which leaves each manager its last
                // action at or before the target. After the target, only managers that have
                // nothing yet are set, and they get their first action.
                if (i <= index || !targets.ContainsKey(manager))
                    targets[manager] = actions[i];
            }
            // Muted so that each manager's own navigation is not raised again as history changes;
            // a single Navigated event is raised below instead.
            muteLevel++;
            try
            {
                foreach (KeyValuePair<UndoManager, UndoAction> target in targets)
                    if (target.Key.CurrentAction != target.Value)
                        target.Key.CurrentAction = target.Value;
            }
            finally
            {
                muteLevel--;
            }
            currentActionIndex = index;
            // The delta is the new index minus the old one; moving from 5 to 2 gives -3.
            OnNavigated(new UndoManagerNavigatedEventArgs(index - oldIndex));
        }

        internal void Undo(int steps)
        {
            if (!isEnabled || actions.Count == 0)
                return;
            // Math.Abs makes a negative step count undo as well. The target is clamped at action
            // 0, the starting point.
            SetCurrentAction(actions[Math.Max(currentActionIndex - Math.Abs(steps), 0)]);
        }

        internal void Redo(int steps)
        {
            if (!isEnabled || actions.Count == 0)
                return;
            // The target is clamped at the last action, so extra steps stop there.
            SetCurrentAction(actions[Math.Min(currentActionIndex + Math.Abs(steps), actions.Count - 1)]);
        }

        /// <summary>
        /// Removes the actions after the current one from the history and from their managers.
        /// </summary>
        internal UndoAction[] RemoveRedoActions(bool raiseEvents)
        {
            if (!isEnabled || currentActionIndex >= actions.Count - 1)
                return new UndoAction[0];
            // Copied before the managers change, because their Changed events remove these actions
            // from actions.
            UndoAction[] removed = actions.GetRange(currentActionIndex + 1, actions.Count - currentActionIndex - 1).ToArray();
            if (!raiseEvents)
                muteLevel++;
            try
            {
                if (activeManagers != null)
                    foreach (UndoManager manager in activeManagers)
                        manager.RemoveRedoActions();
                foreach (UndoAction action in removed)
                    actions.Remove(action);
            }
            finally
            {
                if (!raiseEvents)
                    muteLevel--;
            }
            return removed;
        }

        /// <summary>
        /// Removes the first action of the history, and from its manager.
        /// </summary>
        internal void RemoveFirstAction()
        {
            if (!isEnabled || actions.Count == 0)
                return;
            UndoAction action = actions[0];
            UndoManager manager = owners[action];
            // The manager loses the action only when it is that manager's own first action;
            // otherwise the action leaves only the merged history.
            if (manager.GetActions().IndexOf(action) == 0)
                manager.RemoveFirstAction();
            RemoveFromHistory(action);
        }

        /// <summary>
        /// Empties the history; the actions are kept for <see cref="GetClearedActions"/>.
        /// </summary>
        internal void Clear()
        {
            // Only the history is emptied. The managers, owners and order stay as they are, so
            // SetActiveManagers can rebuild the history later.
            clearedActions = actions.ToArray();
            actions.Clear();
            currentActionIndex = -1;
        }

        internal UndoAction[] GetClearedActions()
        {
            return clearedActions;
        }

        /// <summary>
        /// Starts a composite action in every manager; the managers share the storage of the composite manager.
        /// </summary>
        internal void BeginCompositeAction(IDataStorage dataStorage, object actionSource)
        {
            // A counter, so composite actions can nest; each End or Remove undoes one level.
            compositeActionLevel++;
            foreach (UndoManager manager in managers)
                manager.BeginCompositeAction(actionSource);
        }

        /// <summary>
        /// Ends the composite action; the manager that got actions files them as one composite action.
        /// </summary>
        internal void EndCompositeAction(UndoManager currentManager)
        {
            if (compositeActionLevel == 0)
                throw new InvalidOperationException(StringTable.GetUndoManagerCompositeActionIsNotStarted());
            compositeActionLevel--;
            foreach (UndoManager manager in managers)
                if (manager.IsCompositeActionStarted)
                    manager.EndCompositeAction();
        }

        internal void RemoveCompositeAction()
        {
            // Unlike EndCompositeAction, this does not throw when no composite action is started.
            if (compositeActionLevel == 0)
                return;
            compositeActionLevel--;
            foreach (UndoManager manager in managers)
                manager.RemoveCompositeAction();
        }

        internal void AddManager(UndoManager manager)
        {
            managers.Add(manager);
            // Actions of a manager that is not active are numbered too, so a later
            // SetActiveManagers can sort them. Managers added later get later numbers.
            foreach (UndoAction action in manager.GetActions())
                Register(action, manager);
            manager.Changing += manager_Changing;
            manager.Changed += manager_Changed;
        }

        internal void RemoveManager(UndoManager manager)
        {
            // Removing a manager that was never added does nothing.
            if (!managers.Remove(manager))
                return;
            manager.Changing -= manager_Changing;
            manager.Changed -= manager_Changed;
            foreach (UndoAction action in manager.GetActions())
            {
                RemoveFromHistory(action);
                owners.Remove(action);
                order.Remove(action);
            }
            if (activeManagers != null && Array.IndexOf(activeManagers, manager) != -1)
                activeManagers = Array.FindAll(activeManagers, m => m != manager);
        }

        public void Dispose()
        {
            // Copied first because RemoveManager changes managers while the loop runs.
            foreach (UndoManager manager in managers.ToArray())
                RemoveManager(manager);
            actions.Clear();
            currentActionIndex = -1;
        }

        void Register(UndoAction action, UndoManager manager)
        {
            owners[action] = manager;
            // An action keeps the first number it got, so registering it again does not move it in
            // the order.
            if (!order.ContainsKey(action))
                order.Add(action, nextOrder++);
        }

        bool IsActive(UndoManager manager)
        {
            return activeManagers != null && Array.IndexOf(activeManagers, manager) != -1;
        }

        bool RemoveFromHistory(UndoAction action)
        {
            int index = actions.IndexOf(action);
            if (index == -1)
                return false;
            actions.RemoveAt(index);
            // Removing an action at or before the current one shifts the current index down with
            // the list. Removing action 0 while the index is 0 leaves the next action as current.
            if (currentActionIndex >= index)
                currentActionIndex--;
            if (currentActionIndex == -1 && actions.Count > 0)
                currentActionIndex = 0;
            return true;
        }

        void manager_Changing(object sender, UndoManagerChangingEventArgs e)
        {
            if (muteLevel != 0)
                return;
            // Added actions are not in the history yet, so only whether the sender is active
            // matters. Any other change is passed on only when one of its actions is shown.
            bool concernsHistory = e.ChangeActionType == UndoManagerChangeActionType.AddActions
                ? IsActive((UndoManager)sender)
                : Array.Exists(e.ChangingUndoActions, a => actions.Contains(a));
            if (concernsHistory)
                OnChanging(e);
        }

        void manager_Changed(object sender, UndoManagerChangedEventArgs e)
        {
            UndoManager manager = (UndoManager)sender;
            bool changed = false;
            if (e.ChangeActionType == UndoManagerChangeActionType.AddActions)
            {
                foreach (UndoAction action in e.ChangedUndoActions)
                {
                    // Registered even when the manager is inactive, so the action already has its
                    // order number if the manager becomes active.
                    Register(action, manager);
                    if (IsActive(manager))
                    {
                        actions.Add(action);
                        // A newly added action always becomes the current one.
                        currentActionIndex = actions.Count - 1;
                        changed = true;
                    }
                }
            }
            else
            {
                foreach (UndoAction action in e.ChangedUndoActions)
                {
                    changed |= RemoveFromHistory(action);
                    owners.Remove(action);
                    order.Remove(action);
                }
            }
            // When muted, the history is still updated, but no events are raised and no trimming
            // is done.
            if (!changed || muteLevel != 0)
                return;
            OnChanged(e);
            if (e.ChangeActionType == UndoManagerChangeActionType.AddActions)
            {
                OnNavigated(new UndoManagerNavigatedEventArgs(1));
                // The history keeps undoLevel + 1 actions, counting the starting point; an
                // undoLevel of 3 keeps 4 actions. Trimming runs after the events for the new
                // action have been raised.
                while (actions.Count > undoLevel + 1)
                    RemoveFirstAction();
            }
        }

        void OnChanging(UndoManagerChangingEventArgs e)
        {
            if (Changing != null)
                Changing(this, e);
        }

        void OnChanged(UndoManagerChangedEventArgs e)
        {
            if (Changed != null)
                Changed(this, e);
        }

        void OnNavigated(UndoManagerNavigatedEventArgs e)
        {
            if (Navigated != null)
                Navigated(this, e);
        }

        internal event EventHandler<UndoManagerChangingEventArgs> Changing;

        internal event EventHandler<UndoManagerChangedEventArgs> Changed;

        internal event EventHandler<UndoManagerNavigatedEventArgs> Navigated;
    }
}
