using System;

using Vintasoft.Imaging.ImageProcessing;


namespace Vintasoft.Imaging.Undo
{
    /// <summary>
    /// Undo-action of image processing operation.
    /// </summary>
    /// <seealso cref="Vintasoft.Imaging.ImageProcessing.ProcessingCommandBase"/>
    public class ImageProcessingUndoAction : UndoAction
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageProcessingUndoAction"/> class.
        /// </summary>
        /// <param name="source">Original image.</param>
        /// <param name="command">Image processing command.</param>
        public ImageProcessingUndoAction(VintasoftImage source, ProcessingCommandBase command)
            : this(null, source, command)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageProcessingUndoAction"/> class.
        /// </summary>
        /// <param name="dataStorage">The storage that used for storing backup states, store current state of undo operation, 
        /// if specified storage is not null.</param>
        /// <param name="source">Original image.</param>
        /// <param name="command">Image processing command.</param>
        public ImageProcessingUndoAction(Vintasoft.Data.IDataStorage dataStorage, VintasoftImage source, ProcessingCommandBase command)
            : base(dataStorage, source, command)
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
                // Same validity rule as the other image actions: null or disposed images make the
                // action invalid.
                if (this.Source == null)
                    return false;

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
            if (!HasCurrentState)
                throw new InvalidOperationException();

            VintasoftImage image = (VintasoftImage)Source;
            VintasoftImage backupImage = (VintasoftImage)GetCurrentStateCopy();
            image.SetImage(backupImage);
        }

        #endregion

    }
}
