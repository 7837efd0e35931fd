using System;


namespace Vintasoft.Imaging.Undo
{
    /// <summary>
    /// Undo-action of VintasoftImage class instance image change.
    /// </summary>
    /// <remarks>
    /// This action is used to automatically store the state of an image before third party code is used to process the 
    /// image. Using this wrapper, IxbevelSoft .NET Imaging library fully encapsulates changes made to the image.
    /// </remarks>
    public class ChangeImageUndoAction : UndoAction
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeImageUndoAction"/> class.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="actionSource">Source object.</param>
        public ChangeImageUndoAction(VintasoftImage image, object actionSource)
            : this(null, image, actionSource)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeImageUndoAction"/> class.
        /// </summary>
        /// <param name="dataStorage">The storage that used for storing backup states, store current state of undo operation, 
        /// if specified storage is not null.</param>
        /// <param name="image">The image.</param>
        /// <param name="actionSource">Source object.</param>
        public ChangeImageUndoAction(Vintasoft.Data.IDataStorage dataStorage, VintasoftImage image, object actionSource)
            : base(dataStorage, image, actionSource)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeImageUndoAction"/> class.
        /// </summary>
        /// <param name="image">The image.</param>
        public ChangeImageUndoAction(VintasoftImage image)
            : this(null, image)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeImageUndoAction"/> class.
        /// </summary>
        /// <param name="dataStorage">The storage that used for storing backup states, store current state of undo operation, 
        /// if specified storage is not null.</param>
        /// <param name="image">The image.</param>
        public ChangeImageUndoAction(Vintasoft.Data.IDataStorage dataStorage, VintasoftImage image)
            : base(dataStorage, image)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets a value indicating whether this undo-action is valid.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                // An action whose image is missing or disposed is invalid; the managers drop such
                // actions before undo, redo and listing.
                if (this.Source == null)
                    return false;

                // A source that is not a VintasoftImage gives null here and the IsDisposed read
                // throws.
                VintasoftImage image = this.Source as VintasoftImage;
                return !image.IsDisposed;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Performs actual object state restoration to the previously saved state.
        /// </summary>
        /// <remarks>You should not call to that method. 
        /// If you whant to revert sourceobject to the previous state without undo manager, use ApplyCurrentState() method.
        /// </remarks>
        protected override void Undo()
        {
            // Undo needs a saved state; without one this throws instead of leaving the image
            // unchanged.
            if (!HasCurrentState)
                throw new InvalidOperationException();

            VintasoftImage image = (VintasoftImage)Source;
            // A copy of the saved state is applied, so the stored state stays available for
            // repeated undo.
            VintasoftImage backupImage = (VintasoftImage)GetCurrentStateCopy();
            image.SetImage(backupImage);
        }

        #endregion

    }

}
