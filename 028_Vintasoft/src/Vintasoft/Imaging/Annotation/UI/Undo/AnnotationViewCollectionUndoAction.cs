using System;

using Vintasoft.Imaging.Undo;
using Vintasoft.Data;

namespace Vintasoft.Imaging.Annotation.UI.Undo
{
    /// <summary>
    /// Represents the action that allows to undo and redo editing in <see cref="AnnotationViewCollection"/>.
    /// </summary>
    public class AnnotationViewCollectionUndoAction : UndoAction
    {

        #region Fields

        /// <summary>
        /// Holds the views being tracked; Undo and SetSourceItem replace its entries.
        /// </summary>
        ICloneable[] _sourceItems;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="AnnotationViewCollectionUndoAction"/> class.
        /// </summary>
        /// <param name="annotationViewCollection">The annotation view collection.</param>
        /// <param name="actionSource">Source of an action.</param>
        public AnnotationViewCollectionUndoAction(AnnotationViewCollection annotationViewCollection,
            object actionSource)
            : this(null, annotationViewCollection, actionSource)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="AnnotationViewCollectionUndoAction"/> class.
        /// </summary>
        /// <param name="dataStorage">The data storage where the data will be stored.</param>
        /// <param name="annotationViewCollection">The annotation view collection.</param>
        /// <param name="actionSource">Source of an action.</param>
        public AnnotationViewCollectionUndoAction(ISimpleDataStorage dataStorage, 
            AnnotationViewCollection annotationViewCollection, object actionSource)
            : base(dataStorage, annotationViewCollection, actionSource)
        {
            // Captures the views present when the action is created.
            _sourceItems = new ICloneable[annotationViewCollection.Count];
            for (int i = 0; i < _sourceItems.Length; i++)
                _sourceItems[i] = annotationViewCollection[i];
        }

        /// <summary>
        /// Initializes a new instance of <see cref="AnnotationViewCollectionUndoAction"/> class.
        /// </summary>
        /// <param name="annotationViewCollection">The annotation view collection.</param>
        public AnnotationViewCollectionUndoAction(AnnotationViewCollection annotationViewCollection)
            : this(null, annotationViewCollection)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="AnnotationViewCollectionUndoAction"/> class.
        /// </summary>
        /// <param name="dataStorage">The data storage where the data will be stored.</param>
        /// <param name="annotationViewCollection">The annotation view collection.</param>
        public AnnotationViewCollectionUndoAction(ISimpleDataStorage dataStorage, AnnotationViewCollection annotationViewCollection)
            : this(dataStorage, annotationViewCollection, null)
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets array of source items, that are editied by this undo action.
        /// </summary>
        public override ICloneable[] SourceItems
        {
            get
            {
                return _sourceItems;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this action is valid.
        /// </summary>
        /// <value>
        /// <b>True</b> - action is valid, <b>false</b> - action is not valid.
        /// </value>
        public override bool IsValid
        {
            get
            {
                // The action is valid only while its source collection is still set.
                return Source != null;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Refreshes the undone state of source items.
        /// </summary>
        /// <exception cref="InvalidOperationException">Current state is not defined.</exception>
        protected override void Undo()
        {
            if (!HasCurrentState)
                throw new InvalidOperationException();

            AnnotationViewCollection source = (AnnotationViewCollection)Source;
            AnnotationViewCollection current = (AnnotationViewCollection)GetCurrentStateCopy();

            // The data collection and the view list are both cleared before the saved views are
            // added back, so neither keeps any entries from the current state.
            source.DataCollection.Clear();
            source.Clear();
            AnnotationView[] newSourceItems = new AnnotationView[current.Count];
            AnnotationView annotationView = null;
            for (int i = 0; i < newSourceItems.Length; i++)
            {
                annotationView = current[i];
                newSourceItems[i] = annotationView;
                source.Add(annotationView);
            }
            // After Undo, the tracked items are the restored views, not the ones captured at
            // construction.
            _sourceItems = newSourceItems;
        }

        /// <summary>
        /// Replaces view of source item with the specified view.
        /// </summary>
        /// <param name="oldSourceItem">The old source item.</param>
        /// <param name="newSourceItem">The new source item.</param>
        protected override void SetSourceItem(ICloneable oldSourceItem, ICloneable newSourceItem)
        {
            for (int i = 0; i < _sourceItems.Length; i++)
            {
                // Matches by reference, and only the first match is replaced.
                if (_sourceItems[i] == oldSourceItem)
                {
                    _sourceItems[i] = newSourceItem;
                    break;
                }
            }
        }

        internal void SetCurrentStateItem(ICloneable oldState)
        {
            SetCurrentState(oldState);
        }

        #endregion
    }
}
