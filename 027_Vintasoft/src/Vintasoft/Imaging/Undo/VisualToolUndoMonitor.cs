using System;
using System.Linq;

using Vintasoft.Imaging;
using Vintasoft.Imaging.UI.VisualTools;
using Vintasoft.Data;


namespace Vintasoft.Imaging.Undo
{
    /// <summary>
    /// Undo monitor that monitors <see cref="VisualTool"/> object.
    /// </summary>
    public class VisualToolUndoMonitor : UndoMonitor
    {
        #region Fields

        /// <summary>
        /// Image that was changed by this visual tool.
        /// </summary>
        VintasoftImage _changedImage;

        /// <summary>
        /// Visual tool.
        /// </summary>
        Vintasoft.Imaging.UI.VisualTools.VisualTool _visualTool;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="VisualToolUndoMonitor"/> class.
        /// </summary>
        /// <param name="undoManager">Undo manager.</param>
        /// <param name="visualTool">Visual tool.</param>
        public VisualToolUndoMonitor(UndoManager undoManager,
            Vintasoft.Imaging.UI.VisualTools.VisualTool visualTool)
            : base(undoManager)
        {
            // A null tool, or one that cannot modify images, is never subscribed to, leaving
            // _visualTool null and the monitor idle.
            if (visualTool != null)
                if (visualTool.CanModifyImage)
                {
                    _visualTool = visualTool;
                    // subscribe to visual tool events
                    SubscribeToVisualToolEvents(_visualTool);
                }
        }

        #endregion

        #region Methods

        #region PUBLIC

        /// <summary>
        /// Releases all resources used by the object.
        /// </summary>
        public override void Dispose()
        {
            // Unsubscribing tolerates the null tool left by the constructor.
            base.Dispose();
            // unsubscribe from visual tool events
            UnsubscribeFromVisualToolEvents(_visualTool);
        }

        #endregion

        #region PROTECTED

        /// <summary>
        /// Check that the specifed storage can be used to store objects
        /// that will be used in <see cref="UndoAction"/> delegates.
        /// </summary>
        /// <param name="dataStorage">Storage that will be checked.</param>
        /// <returns>
        /// True - storage can be used for undo monitor;
        /// False - the specifed storage can not be used for undo monitor.
        /// </returns>
        protected override bool CanUseStorage(IDataStorage dataStorage)
        {
            if (dataStorage == null)
                throw new ArgumentNullException("dataStorage");

            // Only storage that can hold VintasoftImage objects is accepted, because each undo
            // step stores a copy of the image.
            if (dataStorage.CanStore(typeof(VintasoftImage)))
                return true;

            return false;
        }

        #endregion

        #region PRIVATE

        #region Event handling methods

        /// <summary>
        /// Subscribes to visual tool events.
        /// </summary>
        /// <param name="visualTool">Visual tool.</param>
        private void SubscribeToVisualToolEvents(Vintasoft.Imaging.UI.VisualTools.VisualTool visualTool)
        {
            visualTool.ImageChanging += new EventHandler<Vintasoft.Imaging.ImageChangedEventArgs>(visualTool_ImageChanging);
            visualTool.ImageChanged += new EventHandler<Vintasoft.Imaging.ImageChangedEventArgs>(visualTool_ImageChanged);
        }

        /// <summary>
        /// Unsubscribes from visual tool events.
        /// </summary>
        /// <param name="visualTool">Visual tool.</param>
        private void UnsubscribeFromVisualToolEvents(Vintasoft.Imaging.UI.VisualTools.VisualTool visualTool)
        {
            if (visualTool != null)
            {
                visualTool.ImageChanging -= new EventHandler<Vintasoft.Imaging.ImageChangedEventArgs>(visualTool_ImageChanging);
                visualTool.ImageChanged -= new EventHandler<Vintasoft.Imaging.ImageChangedEventArgs>(visualTool_ImageChanged);
            }
        }

        /// <summary>
        /// Disposes the image.
        /// </summary>
        /// <param name="image">Image.</param>
        private void DisposeImage(VintasoftImage image)
        {
            // Already disposed or null images are skipped, so calling this twice on the same copy
            // is harmless.
            if (image != null && !image.IsDisposed)
            {
                image.Dispose();
                // This clears only the parameter; the caller's field still references the disposed
                // image.
                image = null;
            }
        }

        #endregion

        #region visualTool event handling methods

        /// <summary>
        /// Creates undo action when image is changing by Visual tool.
        /// </summary>
        private void visualTool_ImageChanging(object sender, ImageChangedEventArgs e)
        {
            // The first change to a viewer image records a base ChangeImageUndoAction for it, even
            // when this monitor is disabled, so later steps have a starting point; an image that
            // already has an action gets none.
            if (!this.UndoManager.ContainsActionForSourceObject(_visualTool.ImageViewer.Image))
            {
                ChangeImageUndoAction action =
                    new ChangeImageUndoAction(this.DataStorage, _visualTool.ImageViewer.Image);
                this.UndoManager.AddAction(action, null);
            }

            if (!IsEnabled)
                return;

            // dispose the image
            DisposeImage(_changedImage);
            // clone the image
            _changedImage = e.Image.Clone() as VintasoftImage;
        }

        /// <summary>
        /// Creates undo action when image is changed by Visual tool.
        /// </summary>
        private void visualTool_ImageChanged(object sender, ImageChangedEventArgs e)
        {
            // While the manager is initializing, or the monitor is disabled, no step is recorded,
            // but the copy is still released so it does not outlive the change.
            if (!IsEnabled || this.UndoManager.IsInitializing)
            {
                // dispose the image
                DisposeImage(_changedImage);
                return;
            }

            // get the Visual tool
            VisualTool visualTool = sender as VisualTool;

            // create VisualToolUndoAction for the Visual tool image viewer
            VisualToolUndoAction action = new VisualToolUndoAction(
                this.DataStorage, _visualTool.ImageViewer.Image, visualTool);
            // add undo action to the undo action collection
            this.UndoManager.AddAction(action, _changedImage);
            // dispose the image
            DisposeImage(_changedImage);
        }

        #endregion

        #endregion

        #endregion
    }
}
