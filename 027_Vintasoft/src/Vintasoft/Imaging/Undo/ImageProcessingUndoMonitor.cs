using System;
using System.Linq;

using ColorConversion;
using Vintasoft.Data;
using Vintasoft.Imaging.ImageProcessing;

namespace Vintasoft.Imaging.Undo
{
    /// <summary>
    /// An undo monitor that tracks image processing operations and register undo operations to the manager.
    /// </summary>
    /// <remarks><para>
    /// This monitor collects all applied image process commands and add <see cref="UndoAction"/> object to <see cref="UndoManager"/> when
    /// image processing operation is finished.
    /// </para>
    /// </remarks>
    public class ImageProcessingUndoMonitor : UndoMonitor
    {

        #region Fields

        /// <summary>
        /// An image, processing state of which will be logged.
        /// </summary>
        VintasoftImage image;

        /// <summary>
        /// Image processing command.
        /// </summary>
        ProcessingCommandBase command;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageProcessingUndoMonitor"/> class.
        /// </summary>
        /// <param name="undoManager">The undo manager.</param>
        /// <param name="command">Command associated with this monitor.</param>
        public ImageProcessingUndoMonitor(UndoManager undoManager, ProcessingCommandBase command)
            : base(undoManager)
        {
            // Command events are hooked in the constructor, so the monitor records every run of
            // the command until it is disposed.
            this.command = command;
            SubscribeToCommandEvents(this.command);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Releases all resources used by this <b>ImageProcessingUndoMonitor</b>.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            // The saved copy of the image is owned by the monitor and is freed on disposal.
            DisposeImage(image);
            UnsubscribeCommandEvents(command);
        }

        /// <summary>
        /// Determines whether specified data storage can be used by this undo monitor.
        /// </summary>
        /// <param name="dataStorage">The data storage.</param>
        /// <exception cref="ArgumentNullException">The <paramref name="dataStorage"/> is not specified.</exception>
        protected override bool CanUseStorage(IDataStorage dataStorage)
        {
            // Null throws ArgumentNullException; callers in the base class filter null out first.
            if (dataStorage == null)
                throw new ArgumentNullException(StringTable.DataStorageNotSpecified());

            // if specified storage is working with the VintasoftImage class
            if (dataStorage.CanStore(typeof(VintasoftImage)))
                return true;

            return false;
        }

        #endregion




        #region Helper methods

        /// <summary>
        /// Subscribes to command events.
        /// </summary>
        /// <param name="command">Image processing command.</param>
        void SubscribeToCommandEvents(ProcessingCommandBase command)
        {
            command.Started += command_Started;
            command.Finished += CurrentCommand_Finished;
        }

        /// <summary>
        /// Unsubscribes from command events.
        /// </summary>
        /// <param name="command">Image processing command.</param>
        void UnsubscribeCommandEvents(ProcessingCommandBase command)
        {
            // The null check lets Dispose run safely with a command that was null.
            if (command != null)
            {
                command.Started -= command_Started;
                command.Finished -= CurrentCommand_Finished;
            }
        }

        /// <summary>
        /// Disposes the image.
        /// </summary>
        /// <param name="image">The image.</param>
        void DisposeImage(VintasoftImage image)
        {
            if (image != null && !image.IsDisposed)
            {
                image.Dispose();
            }
        }

        #endregion



        #region Event handlers

        /// <summary>
        /// Handles the Started event of the command control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Vintasoft.Imaging.ImageProcessing.ImageProcessingEventArgs"/> instance containing the event data.</param>
        void command_Started(object sender, ImageProcessingEventArgs e)
        {
            // if monitor is disabled
            if (!IsEnabled)
                return;

            // Any copy kept from an earlier start is freed before the image is cloned again.
            DisposeImage(image);
            // The clone holds the state before processing; it becomes the previous state of the
            // processing action.
            image = e.Image.Clone() as VintasoftImage;
        }

        /// <summary>
        /// Handles the Finished event of the command control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Vintasoft.Imaging.ImageProcessing.ImageProcessedEventArgs"/> instance containing the event data.</param>
        void CurrentCommand_Finished(object sender, ImageProcessedEventArgs e)
        {
            // if monitor is disabled or undo manager is in inizialization mode
            if (!IsEnabled || this.UndoManager.IsInitializing)
            {
                DisposeImage(image);
                return;
            }

            ProcessingCommandBase command = sender as ProcessingCommandBase;

            if (e.IsImageChanged)
            {
                // preserve the state of image
                if (!this.UndoManager.ContainsActionForSourceObject(e.GetImage()))
                    this.UndoManager.AddAction(new ChangeImageUndoAction(this.DataStorage, e.GetImage()), null);
                // The processing action is given the copy taken at start as its previous state.
                this.UndoManager.AddAction(new ImageProcessingUndoAction(this.DataStorage, e.GetImage(), command), image);
            }

            // The copy is freed whether or not the image changed; the manager receives it in
            // AddAction before this point.
            DisposeImage(image);
        }

        #endregion

    }

}
