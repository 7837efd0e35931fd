using System;

using Vintasoft.Data;
using Vintasoft.Imaging.UI.VisualTools;

namespace Vintasoft.Imaging.Undo
{
    /// <summary>
    ///  Represents the action, that changes the <see cref="VintasoftImage"/>.
    /// </summary>
    public class VisualToolUndoAction : UndoAction
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="VisualToolUndoAction"/> class.
        /// </summary>
        /// <param name="source">The image.</param>
        /// <param name="visualTool">The visual tool.</param>
        public VisualToolUndoAction(
            VintasoftImage source,
            VisualTool visualTool)
            : this(null, source, visualTool)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VisualToolUndoAction"/> class.
        /// </summary>
        /// <param name="dataStorage">A data storage.</param>
        /// <param name="source">The image.</param>
        /// <param name="visualTool">The visual tool.</param>
        public VisualToolUndoAction(
            IDataStorage dataStorage,
            VintasoftImage source,
            VisualTool visualTool)
            : base(dataStorage, source, visualTool)
        {
        }

        #endregion




        #region Properties

        /// <summary>
        /// Gets a value indicating whether action is valid
        /// (see <see cref="UndoAction.Source"/> and <see cref="UndoAction.CurrentState"/> is valid).
        /// </summary>
        /// <value><b>true</b> if action is valid; otherwise, <b>false</b>.</value>
        public override bool IsValid
        {
            get
            {
                // A null source makes the action invalid before any cast or disposal check is
                // tried.
                if (Source == null)
                    return false;

                // The "as" cast yields null for a source that is not a VintasoftImage, and the
                // next line would then throw instead of returning false.
                VintasoftImage image = Source as VintasoftImage;

                // A disposed image cannot take the saved state back, so the action counts as
                // invalid once the image is disposed.
                return !image.IsDisposed;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Undoes the action by restoring the image from its saved current state.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">
        /// If action does not have the current state.
        /// </exception>
        protected override void Undo()
        {
            // Without a saved current state there is nothing to restore, so the call fails rather
            // than leaving the image unchanged without notice.
            if (!HasCurrentState)
                throw new InvalidOperationException();

            VintasoftImage image = (VintasoftImage)Source;
            // Works on a copy of the saved state, so the stored state is left as it was after
            // SetImage.
            VintasoftImage currentStateImage = (VintasoftImage)GetCurrentStateCopy();
            // Replaces the content of the existing image object rather than swapping the Source
            // reference, so holders of that image see the restored data.
            image.SetImage(currentStateImage);
        }

        #endregion

    }
}
