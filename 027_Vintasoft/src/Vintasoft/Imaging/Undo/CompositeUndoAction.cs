using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Vintasoft.Data;

namespace Vintasoft.Imaging.Undo
{
    /// <summary>
    /// Represents composite undo action.
    /// </summary>
    public class CompositeUndoAction : UndoAction
    {
        #region Fields

        /// <summary>
        /// List of undo actions.
        /// </summary>
        private List<UndoAction> _items = new List<UndoAction>();

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CompositeUndoAction"/> class.
        /// </summary>
        /// <param name="actionSource">The action source.</param>
        internal CompositeUndoAction(object actionSource)
            : this(null, actionSource)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CompositeUndoAction"/> class.
        /// </summary>
        /// <param name="dataStorage">Data storage, that is used for storing undo actions.</param>
        /// <param name="actionSource">The action source.</param>
        internal CompositeUndoAction(IDataStorage dataStorage, object actionSource)
            : base(dataStorage, null, actionSource)
        {
        }

        #endregion



        #region Properties

        #region PUBLIC

        /// <summary>
        /// Gets a value indicating whether this instance is valid and can apply the undo actions.
        /// Returns true, if this instance has not actions or has valid actions.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                lock (_items)
                {
                    // An empty composite counts as valid so that a newly created group is not
                    // removed before its first action is added.
                    if (_items.Count == 0)
                        return true;

                    // One valid child is enough; invalid children are removed later by
                    // RemoveInvalidUndoActions rather than invalidating the whole group.
                    for (int i = 0; i < _items.Count; i++)
                        if (_items[i].IsValid)
                            return true;

                    return false;
                }
            }
        }

        #endregion

        #region INTERNAL

        /// <summary>
        /// Gets the items of undo action.
        /// </summary>
        /// <returns>
        /// The list of undo actions.
        /// </returns>
        internal List<UndoAction> GetActionList()
        {
            return _items;
        }

        #endregion

        #endregion



        #region Methods

        #region PUBLIC

        /// <summary>
        /// Gets the internal undo actions.
        /// </summary>
        /// <returns>
        /// A read-only collection of undo actions.
        /// </returns>
        public ReadOnlyCollection<UndoAction> GetActions()
        {
            // Invalid actions are dropped first so the returned view holds only valid ones; the
            // view is live and shows later changes to the list.
            RemoveInvalidUndoActions();

            lock (_items)
            {
                return _items.AsReadOnly();
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Disposes the undo action resources and the resources of internal undo actions.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            // Children are disposed after the composite's own state; the loop does not take the
            // lock.
            for (int i = 0; i < _items.Count; i++ )
                _items[i].Dispose();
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
            string str;
            if (ActionSource != null)
                str = ActionSource.ToString();
            else
                str = base.ToString();
            return str;
        }

        #endregion

        #endregion


        #region PROTECTED

        /// <summary>
        /// Undoes the action.
        /// </summary>
        protected override void Undo()
        {
        }

        #endregion


        #region INTERNAL

        /// <summary>
        /// Gets the last valid action.
        /// </summary>
        /// <returns>
        /// The last valid action or null.
        /// </returns>
        internal UndoAction GetLastAction()
        {
            RemoveInvalidUndoActions();

            lock (_items)
            {
                if (_items.Count == 0)
                    return null;

                // Nested composites are entered recursively, so the result is the deepest last
                // action, or null when that nested composite is empty.
                UndoAction action = _items[_items.Count - 1];

                if (action is CompositeUndoAction)
                    action = ((CompositeUndoAction)action).GetLastAction();

                return action;
            }
        }

        /// <summary>
        /// Gets a action, when the action is applied to specified source.
        /// </summary>
        /// <param name="source">The source of undo action.</param>
        /// <returns>
        /// The undo action.
        /// </returns>
        internal UndoAction FindActionBySource(ICloneable source)
        {
            RemoveInvalidUndoActions();

            lock (_items)
            {
                // The search runs from the newest action back so the latest action for the source
                // wins; comparison is by reference.
                for (int i = _items.Count - 1; i >= 0; i--)
                {
                    if (_items[i] is CompositeUndoAction)
                    {
                        UndoAction actionResult = ((CompositeUndoAction)_items[i]).FindActionBySource(source);
                        // A nested composite without a match does not end the search; older items
                        // are still checked.
                        if (actionResult == null)
                            continue;

                        return actionResult;
                    }
                    else
                    {
                        if (_items[i].Source == source)
                            return _items[i];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Adds the specified action to collection.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="newState">The new state of undo action.</param>
        internal void AddAction(UndoAction action, ICloneable newState)
        {
            RemoveInvalidUndoActions();

            lock (_items)
            {
                // When the new action targets the same source as the last one, the last action
                // gets a clone of the new state, so stepping back to it restores the state after
                // it.
                if (_items.Count > 0)
                {
                    UndoAction lastUndoAction = _items[_items.Count - 1];
                    // Reads action.Source before the null check below, so a null action with a
                    // non-empty list throws here.
                    if (lastUndoAction.Source == action.Source && newState != null)
                    {
                        ICloneable newStateCopy = newState.Clone() as ICloneable;
                        lastUndoAction.SetCurrentState(newStateCopy);
                    }
                }

                if (action != null)
                {
                    // The earlier state is captured as a clone of the source at the time of
                    // adding, unless the action already holds a state.
                    if (!action.HasCurrentState && action.Source != null)
                    {
                        ICloneable actionSource = action.Source.Clone() as ICloneable;
                        action.SetCurrentState(actionSource);
                    }
                }

                // A null action is still added to the list.
                _items.Add(action);
            }
        }

        /// <summary>
        /// Determines whether the collection contains the specified action.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <returns>
        /// True if the action is found; otherwise, false.
        /// </returns>
        internal bool ContainsAction(UndoAction action)
        {
            RemoveInvalidUndoActions();

            lock (_items)
            {
                for (int i = 0; i < _items.Count; i++)
                {
                    // Composites are searched recursively and other actions are matched by
                    // reference.
                    if (_items[i] is CompositeUndoAction)
                    {
                        CompositeUndoAction compositeAction = (CompositeUndoAction)_items[i];
                        if (compositeAction.ContainsAction(action))
                            return true;
                    }
                    else
                    {
                        if (_items[i] == action)
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the single undo actions.
        /// </summary>
        internal UndoAction[] GetFlattenedActions()
        {
            List<UndoAction> list = new List<UndoAction>();

            RemoveInvalidUndoActions();

            lock (_items)
            {
                for (int i = 0; i < _items.Count; i++)
                {
                    // Nested composites are expanded in order, so the result lists the single
                    // actions oldest first, at any depth.
                    if (_items[i] is CompositeUndoAction)
                        list.AddRange(((CompositeUndoAction)_items[i]).GetFlattenedActions());
                    else
                        list.Add(_items[i]);
                }
            }

            return list.ToArray();
        }
        #endregion


        #region PRIVATE
        private void RemoveInvalidUndoActions()
        {
            lock (_items)
            {
                // Removal runs from the end so that removing an item does not shift the indexes
                // still to be checked; removed actions are not disposed.
                for (int i = _items.Count - 1; i >= 0; i--)
                {
                    UndoAction item = _items[i];
                    if (!item.IsValid)
                        _items.RemoveAt(i);
                }
            }
        }
        #endregion

        #endregion
    }
}
