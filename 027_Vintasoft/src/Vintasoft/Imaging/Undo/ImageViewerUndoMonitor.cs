using System;
using System.Collections.Generic;
using System.Collections;

using Vintasoft.Data;

using Vintasoft.Imaging.UI;
using Vintasoft.Imaging.UI.VisualTools;

namespace Vintasoft.Imaging.Undo
{
	/// <summary>
	/// Monitors changes of operations in the <see cref="Vintasoft.Imaging.UI.ImageViewer"/>.
	/// </summary>
	public class ImageViewerUndoMonitor : UndoMonitor
	{

		#region Fields

		/// <summary>
		/// Image viewer, for which undo/redo functionality must be monitored.
		/// </summary>
		ImageViewer _imageViewer;
		/// <summary>
		/// Active undo managers.
		/// </summary>
		UndoManager[] _activeManagers;
		/// <summary>
		/// An undo monitor of the <see cref="Vintasoft.Imaging.UI.VisualTools.VisualTool"/>.
		/// </summary>
		VisualToolUndoMonitor _visualToolUndoMonitor;

		/// <summary>
		/// A flag indicating that undo/redo history must be processed only for displayed images.
		/// </summary>
		bool _showHistoryForDisplayedImages = true;
		/// <summary>
		/// Specifies whether an undo monitor of the <see cref="Vintasoft.Imaging.UI.VisualTools.VisualTool"/> is enabled.
		/// </summary>
		bool _isVisualToolUndoMonitorEnabled = true;

		/// <summary>
		/// A dispatcher of undo managers in the image collection.
		/// </summary>
		ImageCollectionUndoManagersDispatcher _imageCollectionDispatcher;

		#endregion



		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ImageViewerUndoMonitor"/> class.
		/// </summary>
		/// <param name="undoManager">An instance of the <see cref="UndoManager"/> or 
		/// <see cref="CompositeUndoManager"/> class for monitoring.</param>
		/// <param name="imageViewer">An instance of the <see cref="Vintasoft.Imaging.UI.ImageViewer"/> class,
		/// for which undo/redo functionality must be monitored.</param>
		public ImageViewerUndoMonitor(UndoManager undoManager, ImageViewer imageViewer)
			: base(undoManager)
		{
			if (imageViewer == null)
				throw new ArgumentNullException("imageViewer");

			_imageViewer = imageViewer;


			// if undo manager is CompositeUndoManager
			if (undoManager is CompositeUndoManager)
			{
				// create dispatcher of undo managers in the image collection
				_imageCollectionDispatcher = new ImageCollectionUndoManagersDispatcher((CompositeUndoManager)undoManager, imageViewer.Images);
			}

			// Active managers are set before the current manager so the focused image's history is
			// chosen from an up-to-date active set. Both calls rely on the dispatcher created
			// above, and each returns early when the manager is not a CompositeUndoManager.
			UpdateActiveManagers();
			FocusedIndexChangedHandler(imageViewer.FocusedIndex);

			// The visual tool monitor is created only after the base constructor has run, so it
			// copies this monitor's DataStorage and IsEnabled.
			AttachVisualToolHandlers(imageViewer.VisualTool);

			// Viewer handlers are attached last, so no viewer event can reach this monitor before
			// its state is set up.
			AttachImageViewerHandlers(imageViewer);
		}

		#endregion



		#region Properties

		/// <summary>
		/// Gets or sets a value indicating that undo/redo history is processed only for displayed images.
		/// </summary>
		public virtual bool ShowHistoryForDisplayedImages
		{
			get
			{
				return _showHistoryForDisplayedImages;
			}
			set
			{
				if (_showHistoryForDisplayedImages != value)
				{
					_showHistoryForDisplayedImages = value;
					// Switching between displayed and all images changes which histories take part
					// in undo/redo.
					UpdateActiveManagers();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether an undo monitor of the <see cref="Vintasoft.Imaging.UI.VisualTools.VisualTool"/> is enabled.
		/// </summary>
		public virtual bool IsVisualToolUndoMonitorEnabled
		{
			get
			{
				return _isVisualToolUndoMonitorEnabled;
			}
			set
			{
				// Toggling rebuilds the monitor for the current tool. Turning it off disposes the
				// monitor through AttachVisualToolHandlers.
				if (this.IsVisualToolUndoMonitorEnabled != value)
				{
					_isVisualToolUndoMonitorEnabled = value;
					AttachVisualToolHandlers(_imageViewer.VisualTool);
				}
			}
		}

		/// <summary>
		/// Gets or sets the data storage for this object.
		/// </summary>
		public override IDataStorage DataStorage
		{
			get
			{
				return base.DataStorage;
			}
			set
			{
				base.DataStorage = value;
				
                // The tool monitor shares this monitor's storage, so both record into the same
                // place.
                if (_visualToolUndoMonitor != null)
                    _visualToolUndoMonitor.DataStorage = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the monitor is enabled.
		/// </summary>
		public override bool IsEnabled
		{
			get
			{
				return base.IsEnabled;
			}
			set
			{
				base.IsEnabled = value;
                // Enabling or disabling also applies to the tool monitor, so tool edits stop being
                // recorded together with viewer tracking.
                if (_visualToolUndoMonitor != null)
                    _visualToolUndoMonitor.IsEnabled = value;
			}
		}

		/// <summary>
		/// Gets a dispatcher of undo managers in the image collection.
		/// </summary>
		protected ImageCollectionUndoManagersDispatcher ImageCollectionDispatcher
		{
			get
			{
				return _imageCollectionDispatcher;
			}
		}

		#endregion



		#region Methods

		/// <summary>
		/// Releases all resources used by this UndoMonitor.
		/// </summary>
		public override void Dispose()
		{
			// Viewer handlers are removed first, so no event can recreate the tool monitor or
			// touch the dispatcher while they are being released.
			DetachImageViewerHandlers(_imageViewer);

			DetachVisualToolHandlers();

			if (_imageCollectionDispatcher != null)
			{
				_imageCollectionDispatcher.Dispose();
				// The field is cleared so a second Dispose call skips the dispatcher.
				_imageCollectionDispatcher = null;
			}

			base.Dispose();
		}

		/// <summary>
		/// Checks that this object support the specified data storage.
		/// </summary>
		/// <param name="dataStorage">The data storage to check.</param>
		/// <returns>
		/// True if the data storage is supported.
		/// </returns>
		protected override bool CanUseStorage(IDataStorage dataStorage)
		{
			// Any data storage is accepted, including the one passed on to the tool monitor.
			return true;
		}

		/// <summary>
		/// Creates an undo monitor of the <see cref="Vintasoft.Imaging.UI.VisualTools.VisualTool"/>.
		/// </summary>
		/// <param name="undoManager">An instance of the <see cref="UndoManager"/> or 
		/// <see cref="CompositeUndoManager"/> class for monitoring.</param>
		/// <param name="visualTool">The visual tool.</param>
		/// <returns>
		/// An undo monitor of the <see cref="Vintasoft.Imaging.UI.VisualTools.VisualTool"/>.
		/// </returns>
		protected virtual VisualToolUndoMonitor CreateVisualToolUndoMonitor(
			UndoManager undoManager, VisualTool visualTool)
		{
			return new VisualToolUndoMonitor(undoManager, visualTool);
		}



		#region EventHandlers

		#region ImageViewer

		/// <summary>
		/// Attaches the handler to the image viewer.
		/// </summary>
		/// <param name="imageViewer">The image viewer.</param>
		private void AttachImageViewerHandlers(ImageViewer imageViewer)
		{
			imageViewer.FocusedIndexChanged += new EventHandler<FocusedIndexChangedEventArgs>(ImageViewer_FocusedIndexChanged);
			imageViewer.DisplayModeChanged += new EventHandler(ImageViewer_DisplayModeChanged);
			imageViewer.VisualToolChanged += new EventHandler<VisualToolChangedEventArgs>(ImageViewer_VisualToolChanged);
		}

		/// <summary>
		/// Detaches the handler from the image viewer.
		/// </summary>
		/// <param name="imageViewer">The image viewer.</param>
		private void DetachImageViewerHandlers(ImageViewer imageViewer)
		{
			imageViewer.FocusedIndexChanged -= new EventHandler<FocusedIndexChangedEventArgs>(ImageViewer_FocusedIndexChanged);
			imageViewer.DisplayModeChanged -= new EventHandler(ImageViewer_DisplayModeChanged);
			imageViewer.VisualToolChanged -= new EventHandler<VisualToolChangedEventArgs>(ImageViewer_VisualToolChanged);
		}

		/// <summary>
		/// Handles the DisplayModeChanged event of the ImageViewer.
		/// </summary>
		/// <param name="sender">The event source.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> 
		/// instance containing the event data.</param>
		void ImageViewer_DisplayModeChanged(object sender, EventArgs e)
		{
			UpdateActiveManagers();
		}

		/// <summary>
		/// Updates the active undo managers.
		/// </summary>
		void UpdateActiveManagers()
		{
            // While disabled, or without a composite manager, the active set stays as it was until
            // the next call after re-enabling.
            if (!this.IsEnabled || !(this.UndoManager is CompositeUndoManager))
				return;

			UndoManager[] newActiveManagers = GetActiveUndoManagers(ShowHistoryForDisplayedImages);
            // Comparison ignores order: [A, B] and [B, A] count as equal, so the composite manager
            // is not reassigned when only the display order changes.
            if (!AreActiveManagersEqual(_activeManagers, newActiveManagers))
            {
                // set new composite manager
                CompositeUndoManager compositeManager = (CompositeUndoManager)this.UndoManager;
                compositeManager.ActiveManagers = newActiveManagers;

                _activeManagers = newActiveManagers;
            }
		}

		/// <summary>
		/// Checks that two lists contains same undo managers.
		/// </summary>
		bool AreActiveManagersEqual(UndoManager[] list1, UndoManager[] list2)
		{
			if (list1 == list2)
				return true;

			if (list1 != null && list2 == null)
				return false;
			if (list1 == null && list2 != null)
				return false;

			// Equal length plus every element of list1 being found in list2 is what decides
			// equality here.
			if (list1.Length != list2.Length)
				return false;

			for (int i = 0; i < list1.Length; i++)
			{
				if (Array.IndexOf(list2, list1[i]) == -1)
					return false;
			}

			return true;
		}

		/// <summary>
		/// Gets the active undo managers.
		/// </summary>
		/// <param name="displayedImagesOnly">if set to <c>true</c> only displayed images must be returned.</param>
		/// <returns>
		/// The active undo managers.
		/// </returns>
		UndoManager[] GetActiveUndoManagers(bool displayedImagesOnly)
		{
			IEnumerable images = null;

			if (displayedImagesOnly)
			{
				// get displayed images
				images = _imageViewer.GetDisplayedImages();
			}
			else
			{
				// get all images
				images = _imageViewer.Images;
			}

			// create temporary list
			List<UndoManager> undoManagersList = new List<UndoManager>();
			// Null entries in the image list are skipped, so the result can be shorter than the
			// number of displayed images.
			foreach (VintasoftImage image in images)
			{
				if (image == null)
					continue;

				// One manager per image comes from the dispatcher, so the same image always maps
				// to the same history.
				undoManagersList.Add(_imageCollectionDispatcher.GetUndoManager(image));
			}
			return undoManagersList.ToArray();
		}


		/// <summary>
		/// Handles the FocusedIndexChanged event of the ImageViewer.
		/// </summary>
		/// <param name="sender">The event source.</param>
		/// <param name="e">The <see cref="Vintasoft.Imaging.UI.FocusedIndexChangedEventArgs"/> 
		/// instance containing the event data.</param>
		void ImageViewer_FocusedIndexChanged(
			object sender,
			FocusedIndexChangedEventArgs e)
		{
			// The active set is refreshed before the current manager is picked, so the focused
			// image's manager is chosen against the new set.
			UpdateActiveManagers();
			FocusedIndexChangedHandler(e.FocusedIndex);
		}

		/// <summary>
		/// Handles the VisualToolChanged event of the ImageViewer.
		/// </summary>
		/// <param name="sender">The event source.</param>
		/// <param name="e">The <see cref="Vintasoft.Imaging.UI.VisualToolChangedEventArgs"/> 
		/// instance containing the event data.</param>
		void ImageViewer_VisualToolChanged(object sender, VisualToolChangedEventArgs e)
		{
			// A new tool replaces the monitor of the old one. A null tool only disposes the old
			// monitor.
			AttachVisualToolHandlers(e.VisualTool);
		}

		#endregion


		#region Visual tool

		/// <summary>
		/// Attaches the handlers to the visual tool.
		/// </summary>
		/// <param name="visualTool">The current visual tool.</param>
		private void AttachVisualToolHandlers(VisualTool visualTool)
		{
			// The previous tool's monitor is always disposed first, so at most one visual tool
			// monitor exists at a time.
			DetachVisualToolHandlers();

			// When the feature is off or the viewer has no tool, no monitor is created and the
			// field stays null.
			if (IsVisualToolUndoMonitorEnabled && visualTool != null)
			{
				_visualToolUndoMonitor = CreateVisualToolUndoMonitor(this.UndoManager, visualTool);
				// An override of CreateVisualToolUndoMonitor may return null to opt out of tool
				// monitoring.
				if (_visualToolUndoMonitor != null)
				{
                    _visualToolUndoMonitor.DataStorage = this.DataStorage;
                    _visualToolUndoMonitor.IsEnabled = this.IsEnabled;
				}
			}
		}

		/// <summary>
		/// Detaches the handlers from the visual tool.
		/// </summary>
		private void DetachVisualToolHandlers()
		{
			if (_visualToolUndoMonitor != null)
			{
				_visualToolUndoMonitor.Dispose();
				_visualToolUndoMonitor = null;
			}
		}

		#endregion


		/// <summary>
		/// Handles the change of the focused index in the ImageViewer.
		/// </summary>
		/// <param name="focusedIndex">The focused index.</param>
		void FocusedIndexChangedHandler(int focusedIndex)
		{
			// A disabled monitor leaves the current manager unchanged when focus moves.
			if (!this.IsEnabled)
                return;

			UndoManager currentUndoManager = null;
			
			CompositeUndoManager compositeUndoManager = this.UndoManager as CompositeUndoManager;
			// if undoManager is not composite manager
			if (compositeUndoManager == null)
			{
				// clear history
				this.UndoManager.Clear();
				// With a plain UndoManager there is one shared history, so it is cleared on each
				// focus change to avoid undoing edits of another image.
				return;
			}

			// if focused image exists
			if (focusedIndex != -1)
			{
				// get current image
				VintasoftImage image = _imageViewer.Images[focusedIndex];

				// get undo manager of current image
				currentUndoManager = _imageCollectionDispatcher.GetUndoManager(image);
			}

			// set undo manager for focused image
			compositeUndoManager.CurrentManager = currentUndoManager;
		}

		#endregion

		#endregion

	}
}
