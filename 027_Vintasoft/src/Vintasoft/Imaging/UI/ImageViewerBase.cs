using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Threading;
using System.Windows.Forms;

using ColorConversion;
using Vintasoft.Imaging.Codecs.Decoders;

namespace Vintasoft.Imaging.UI
{
    /// <summary>
    /// Base class for controls which can display image.
    /// </summary>
    [Docking(DockingBehavior.Ask)]
    public abstract class ImageViewerBase : ScrollableControl
    {
        #region Fields

        /// <summary>
        /// Busy counter.
        /// </summary>
        int busyCount;

        /// <summary>
        /// Synchronize invoke.
        /// </summary>
        SynchronizationContext syncInvoke;

        /// <summary>
        /// Cursors stack.
        /// </summary>
        Stack<Cursor> cursors = new Stack<Cursor>();
            
        /// <summary>
        /// Scroll position in the control.
        /// </summary>
        PointF _autoScrollPositionEx = new PointF();

        /// <summary>
        /// Minimum size of container.
        /// </summary>
        Size _autoScrollMinSizeEx = new Size();

        /// <summary>
        /// Current image decoding settings.
        /// </summary>
        DecodingSettings _imageDecodingSettings = null;

        /// <summary>
        /// Main (master) viewer.
        /// </summary>
        ImageViewerBase masterViewer;

        /// <summary>
        /// Border style of the control.
        /// </summary>
        BorderStyle borderStyle;

        /// <summary>
        /// Parent form of the control.
        /// </summary>
        Form parentForm;

        /// <summary>
        /// Queue of the repaint tasks.
        /// </summary>
        ViewerTaskQueue taskQueue;

        /// <summary>
        /// Focused image, which is removed from the collection.
        /// </summary>
        VintasoftImage deletedFocusedImage;

        /// <summary>
        /// Value indicates if it is need to draw background around an image of zoomed or rotated.
        /// </summary>
        bool paintImageBackground = true;

        /// <summary>
        /// Distance from the control edge, in pixels, used for scrolling at edges.
        /// </summary>
        private const int ScrollableOffset = 25;

        #region Images

        /// <summary>
        /// Collection of image.
        /// </summary>
        ImageCollection images = new ImageCollection();

        /// <summary>
        /// Collection of presentation.
        /// </summary>
        ImageCollection _images;

        /// <summary>
        /// Focused image index.
        /// </summary>
        internal int focusedIndex = -1;

        #endregion

        #region Shortcuts

        /// <summary>
        /// Key, which represents a special function - delete object.
        /// </summary>
        Shortcut _shortcutDelete = Shortcut.Del;

        /// <summary>
        /// Key, which represents a special function - insert object.
        /// </summary>
        Shortcut _shortcutInsert = Shortcut.CtrlV;

        /// <summary>
        /// Key, which represents a special function - cut object to clipboard.
        /// </summary>
        Shortcut _shortcutCut = Shortcut.CtrlX;

        /// <summary>
        /// Key, which represents a special function - copy object to clipboard.
        /// </summary>
        Shortcut _shortcutCopy = Shortcut.CtrlC;

        /// <summary>
        /// Key, which represents a special function - select all.
        /// </summary>
        Shortcut _shortcutSelectAll = Shortcut.CtrlA;

        #endregion

        #region Delegate instances

        /// <summary>
        /// These delegates are created once in InitEvents and reused by InvokeOnUiThread for
        /// marshalled calls.
        /// </summary>
        MasterViewerChangedHandler onMasterViewerChanged;
        ImagesChangingHandler onImagesChanging;
        ImagesChangedHandler onImagesChanged;
        FocusedIndexChangingHandler onFocusedIndexChanging;
        FocusedIndexChangedHandler onFocusedIndexChanged;
        SetAutoScrollMinSizeHandler setAutoScrollMinSizeAndInvalidate;
        SetAutoScrollPositionHandler setAutoScrollPositionAndInvalidate;
        SetAutoScrollHandler setAutoScrollAndInvalidate;

        #endregion
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageViewerBase"/> class.
        /// </summary>
        protected ImageViewerBase()
        {
            ControlSetup.Initialize(this);
            // The context of the constructing thread is captured so that InvokeOnUiThread can
            // later marshal calls back to that thread.
            syncInvoke = SynchronizationContext.Current;
            // The own collection is kept in images so that detaching from a master can switch back
            // to it.
            _images = images;
            taskQueue = new ViewerTaskQueue(this);
            this.Size = new Size(100, 50);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.ContainerControl, false);
            // With Opaque set, the system does not erase the background; PaintBackground fills it
            // instead.
            this.SetStyle(ControlStyles.Opaque, true);

            InitEvents();
            // This must follow the assignment of _images, which it subscribes to, and InitEvents,
            // whose delegates marshalled events use.
            AddImageEventHandlers();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the busy counter.
        /// </summary>
        internal int BusyCount
        {
            get { return busyCount; }
            set { busyCount = value; }
        }

        /// <summary>
        /// Gets or sets a position of the auto-scroll.
        /// </summary>
        /// <value>A <see cref="Point"/> which represents a position of the auto-scroll.</value>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Point AutoScrollPosition
        {
            get
            {
                return base.AutoScrollPosition;
            }
            set
            {
                PointF p = value;
                // AdjustAutoScrollPosition is a hook that derived viewers can use to alter the
                // point before it is rounded. The base implementation leaves it unchanged.
                AdjustAutoScrollPosition(ref p);
                base.AutoScrollPosition = Point.Round(p);
            }
        }

        /// <summary>
        /// Gets or sets a postion of the auto-scroll.
        /// </summary>
        /// <value>A <see cref="PointF"/> which represents a position of the auto-scroll.</value>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), ReadOnly(true)]
        public PointF AutoScrollPositionEx
        {
            get
            {
                return _autoScrollPositionEx;
            }
            set
            {
                Size displayRectangleSize = GetScrollableAreaSize();

                int maximumX = Math.Max(0, AutoScrollMinSizeEx.Width - displayRectangleSize.Width);
                int maximumY = Math.Max(0, AutoScrollMinSizeEx.Height - displayRectangleSize.Height);
                // The value is clamped into the scrollable range. Example: min size 1000x800 and
                // viewport 600x500 give a maximum of (400, 300), so (-10, 350) becomes (0, 300).
                // When the content fits in the viewport the maximum is 0 and the position is
                // pinned to the origin.
                value = new PointF(Math.Max(0.0f, Math.Min(maximumX, value.X)), Math.Max(0.0f, Math.Min(maximumY, value.Y)));

                PropertyChangingEventArgs<PointF> e = new PropertyChangingEventArgs<PointF>(_autoScrollPositionEx, value);
                OnAutoScrollPositionExChanging(e);
                // If a handler cancels, the old value is kept; otherwise e.NewValue is stored.
                _autoScrollPositionEx = e.Cancel ? e.OldValue : e.NewValue;

                if (this.AutoScroll)
                {
                    // The base AutoScrollPosition reports negative offsets, hence Math.Abs. The
                    // native scroll bars are re-set only when the rounded position differs, so
                    // sub-pixel moves do not touch them. This runs even when the change was
                    // cancelled, so the scroll bars are brought back in line with the stored
                    // value.
                    if ((Math.Abs(this.AutoScrollPosition.X) != GetScrollOffset().X) || (Math.Abs(this.AutoScrollPosition.Y) != GetScrollOffset().Y))
                    {
                        this.AutoScrollPosition = GetScrollOffset();
                    }
                }

                // The changed event is raised on every accepted set, even when the clamped value
                // equals the previous one.
                if (!e.Cancel)
                    OnAutoScrollPositionExChanged(new PropertyChangedEventArgs<PointF>(e));
            }
        }

        /// <summary>
        /// Gets or sets a value which represents a minimum size of the auto-scroll.
        /// </summary>
        /// <value>A <see cref="Size"/> which represents a minimum size of the auto-scroll.</value>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), ReadOnly(true)]
        public Size AutoScrollMinSizeEx
        {
            get
            {
                return _autoScrollMinSizeEx;
            }
            set
            {
                Size oldValue = _autoScrollMinSizeEx;
                _autoScrollMinSizeEx = value;

                // The base AutoScrollMinSize is kept in step only while AutoScroll is on.
                // Otherwise only the Ex size is tracked, and it still drives the clamping in
                // GetScrollableAreaSize.
                if (this.AutoScroll)
                {
                    if (this.AutoScrollMinSize != _autoScrollMinSizeEx)
                        this.AutoScrollMinSize = _autoScrollMinSizeEx;
                }
                // This is raised on every set, even when the size did not change.
                OnAutoScrollMinSizeExChanged(new PropertyChangedEventArgs<Size>(oldValue, value));
            }
        }

        /// <summary>
        /// Gets or sets the decoding settings, used by codecs.
        /// </summary>
        /// <value><b>DecodingSettings</b> object, decoding settings.</value>
        /// <remarks>
        /// Some images may be coded with special options of codecs.
        /// With this property, user can specify how these images must
        /// be decoded before they will be used in a viewer.
        /// </remarks>
        [Browsable(false)]
        [DefaultValue(null)]
        public DecodingSettings ImageDecodingSettings
        {
            get
            {
                // While a master is set, the local value is ignored. It is still stored by the
                // setter, so it applies again after detaching.
                if (this.MasterViewer != null)
                    return MasterViewer.ImageDecodingSettings;
                else
                    return _imageDecodingSettings;
            }
            set
            {
                _imageDecodingSettings = value;
                if (this.MasterViewer != null)
                {
                    this.MasterViewer.ImageDecodingSettings = value;
                }
                else
                {
                    // A null value is not pushed to the collection, so images keep their current
                    // settings.
                    if (_imageDecodingSettings != null)
                    {
                        _images.SetDecodingSettingsProperties(_imageDecodingSettings);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a collection of images.
        /// </summary>
        /// <value>A <see cref="ImageCollection"/> which represents a collection of images.</value>
        /// <exception cref="System.ArgumentNullException">Sets in null reference.</exception>
        /// <exception cref="System.InvalidOperationException">Sets collection of images in the viewer after setting MasterViewer.</exception>
        [Browsable(false), ReadOnly(true)]
        public ImageCollection Images
        {
            get
            {
                return _images;
            }
            set
            {
                if (value == _images)
                    return;

                if (value == null)
                    throw new ArgumentNullException();

                #region Check if viewer may set a new collwction of images

                // A viewer with a master always shows the master's collection, so its own
                // collection cannot be replaced.
                if (MasterViewer != null)
                    throw new InvalidOperationException(StringTable.ValueCannotBeSetBecauseNotClonedViewer());

                #endregion

                OnImagesChanging(EventArgs.Empty);

                RemoveImageEventHandlers();

                // The collection is swapped only between removing the handlers from the old one
                // and adding them to the new one, so no collection is left subscribed twice or not
                // at all.
                _images = value;

                AddImageEventHandlers();

                OnImagesChanged(EventArgs.Empty);

                // A new collection always resets focus to its first image, or to -1 when it is
                // empty.
                if (_images.Count > 0)
                    SetFocusedIndexAndInvoke(0);
                else
                    SetFocusedIndexAndInvoke(-1);
            }
        }

        /// <summary>
        /// Gets or sets an index of the focused image.
        /// </summary>
        /// <value>A <see cref="Int32"/> which represents an index of the focused image.</value>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), ReadOnly(true)]
        public virtual int FocusedIndex
        {
            get
            {
                return focusedIndex;
            }
            set
            {
                // Setting the same index raises no events.
                if (focusedIndex == value)
                    return;

                SetFocusedIndexAndInvoke(value);
            }
        }

        /// <summary>
        /// Gets or sets main (master) viewer for this viewer.
        /// </summary>
        /// <value>A <see cref="ImageViewerBase"/> that represents main (master) viewer for this viewer.</value>
        /// <remarks>
        /// If main viewer is null, viewer uses its own collection of images.
        /// Otherwise, viewer uses the main viewer's collection of images.
        /// </remarks>
        [Category("IxbevelSoft"), Description("Main (master) viewer for this viewer."), DefaultValue(null)]
        public ImageViewerBase MasterViewer
        {
            get
            {
                return masterViewer;
            }
            set
            {
                // if the new value is the same viewer
                if (value == this)
                    return;

                // if the new value is the same main viewer
                if (masterViewer == value)
                    return;

                // ImagesChanging is raised before any state changes.
                OnImagesChanging(EventArgs.Empty);
                
                // if the new value is a viewer that has this viewer as a main viewer
                if (value != null)
                    if (value.masterViewer == this)
                        // clear this viewer as a main viewer
                        value.MasterViewer = null;

                // Attaching to a master clears the viewer's own images. The collection handlers
                // are still attached at this point, so any change events from Clear reach this
                // viewer.
                if (masterViewer == null)
                {
                    // if this viewr has its own collection of images
                    images.Clear();

                    RemoveImageEventHandlers();
                }
                else
                {
                    RemoveImageEventHandlers();
                    // This reads the MasterViewer property, so it must run before masterViewer is
                    // reassigned below; otherwise the handlers would be removed from the new
                    // master instead of the old one.
                    UnsubscribeFromMasterViewerEvents();
                }

                // The master's collection instance is shared, not copied.
                if (value != null)
                    _images = value.Images;
                else
                    _images = images;

                AddImageEventHandlers();

                // This is assigned only after leaving the old master and before
                // SubscribeToMasterViewerEvents, which reads the MasterViewer property and so
                // needs the new value.
                masterViewer = value;



                OnImagesChanged(EventArgs.Empty);
                if (masterViewer != null)
                {
                    // subscribe to master viewer events of focused index changed
                    SubscribeToMasterViewerEvents();

                    // The cycle is checked again after subscribing, so that no two viewers are
                    // left as each other's master.
                    if (masterViewer.masterViewer == this)
                        masterViewer.MasterViewer = null;
                }


                OnMasterViewerChanged(new MasterViewerChangedEventArgs(value));
                // Focus follows the master. After detaching, it moves to the first own image, or
                // to -1 when there are none.
                if (value != null)
                    SetFocusedIndexAndInvoke(value.FocusedIndex);
                else
                {
                    if (Images.Count > 0)
                        SetFocusedIndexAndInvoke(0);
                    else
                        SetFocusedIndexAndInvoke(-1);
                }
            }
        }

        /// <summary>
        /// Gets or sets shortcut key associated with the delete action.
        /// </summary>
        /// <value>One of the Shortcut values that represents a shortcut key for the item. The default is Shortcut.Del.</value>
        [DefaultValue(Shortcut.Del)]
        [Description("The shortcut key associated with the delete action.")]
        [Category("IxbevelSoft")]
        public Shortcut ShortcutDelete
        {
            get
            {
                return _shortcutDelete;
            }
            set
            {
                _shortcutDelete = value;
            }
        }

        /// <summary>
        /// Gets or sets shortcut key associated with the insert action.
        /// </summary>
        /// <value>One of the Shortcut values that represents a shortcut key for the item. The default is Shortcut.CtrlV.</value>
        [Category("IxbevelSoft"), DefaultValue(Shortcut.CtrlV)]
        [Description("The shortcut key associated with the insert action.")]
        public Shortcut ShortcutInsert
        {
            get
            {
                return _shortcutInsert;
            }
            set
            {
                _shortcutInsert = value;
            }
        }

        /// <summary>
        /// Gets or sets shortcut key associated with the cut action.
        /// </summary>
        /// <value>One of the Shortcut values that represents a shortcut key for the item. The default is Shortcut.CtrlX.</value>
        [Category("IxbevelSoft"), DefaultValue(Shortcut.CtrlX)]
        [Description("The shortcut key associated with the cut action.")]
        public Shortcut ShortcutCut
        {
            get
            {
                return _shortcutCut;
            }
            set
            {
                _shortcutCut = value;
            }
        }

        /// <summary>
        /// Gets or sets shortcut key associated with the copy action.
        /// </summary>
        /// <value>One of the Shortcut values that represents a shortcut key for the item. The default is Shortcut.CtrlC.</value>
        [Category("IxbevelSoft"), DefaultValue(Shortcut.CtrlC)]
        [Description("The shortcut key associated with the copy action.")]
        public Shortcut ShortcutCopy
        {
            get
            {
                return _shortcutCopy;
            }
            set
            {
                _shortcutCopy = value;
            }
        }

        /// <summary>
        /// Gets or sets shortcut key associated with the select all action.
        /// </summary>
        /// <value>One of the Shortcut values that represents a shortcut key for the item. The default is Shortcut.CtrlA.</value>
        [Category("IxbevelSoft"), DefaultValue(Shortcut.CtrlA)]
        [Description("The shortcut key associated with the select all (Ctrl+A) action.")]
        public Shortcut ShortcutSelectAll
        {
            get
            {
                return _shortcutSelectAll;
            }
            set
            {
                _shortcutSelectAll = value;
            }
        }

        /// <summary>
        /// Gets or sets border style of control.
        /// </summary>
        /// <value>
        /// One of the <see cref="BorderStyle"/> values.
        /// The default is <b>BorderStyle.None</b>.
        /// </value>
        [Description("Border style of the control.")]
        [Category("Appearance")]
        [DefaultValue(BorderStyle.None)]
        public BorderStyle BorderStyle
        {
            get
            {
                return this.borderStyle;
            }
            set
            {
                if (this.borderStyle == value)
                {
                    return;
                }
                this.borderStyle = value;

                // update border style
                this.RecreateHandle();

                BeginInvalidate();
            }
        }

        /// <summary>
        /// Gets the required creation parameters when the control handle is created.
        /// </summary>
        /// <value>The create params.</value>
        protected override CreateParams CreateParams
        {
            [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x10000;
                // remove WS_EX_CLIENTEDGE and WS_BORDER
                cp.ExStyle &= (~0x00000200);
                cp.Style &= (~0x00800000);

                // Both border bits were cleared above, so switching styles never leaves the old
                // one set. None keeps both cleared.
                switch (this.borderStyle)
                {
                    case BorderStyle.FixedSingle:
                        cp.Style |= 0x00800000;
                        break;

                    case BorderStyle.Fixed3D:
                        cp.ExStyle |= 0x00000200;
                        break;
                }
                return cp;
            }
        }

        /// <summary>
        /// Gets value indicates, that main rendering panel invalidation is possible.
        /// </summary>
        protected internal virtual bool IsInvalidatePossible
        {
            // This is false until the window handle exists.
            get { return this.IsHandleCreated; }
        }

        #endregion

        #region  Methods

        /// <summary>
        /// Calculates the scroll sizes.
        /// </summary>
        /// <returns>A <see cref="Size"/> of the scrollable area.</returns>
        protected abstract Size CalculateScrolls();

        /// <summary>
        /// Gets the scroll position rounded to integer values.
        /// </summary>
        /// <returns>A <see cref="Point"/> which represents the rounded scroll position.</returns>
        internal Point GetScrollOffset()
        {
            // Point.Round rounds each coordinate with Math.Round, so 2.5 becomes 2 and 3.5 becomes
            // 4.
            return Point.Round(AutoScrollPositionEx);
        }

        /// <summary>
        /// Gets a value indicates if it is need to draw background around an image of zoomed or rotated.
        /// </summary>
        /// <returns><b>True</b>, if viewe ris drawn on background, otherwise <b>false</b>.</returns>
        internal bool IsBackgroundPaintEnabled()
        {
            return this.paintImageBackground;
        }

        /// <summary>
        /// Sets a value indicates if it is need to draw background around an image of zoomed or rotated.
        /// </summary>
        /// <param name="value">If viewer is drawn on background, <b>true</b> must be specified, otherwise <b>false</b>.</param>
        internal void SetBackgroundPaintEnabled(bool value)
        {
            this.paintImageBackground = value;
        }

        /// <summary>
        /// Gets the parent form of the control.
        /// </summary>
        /// <returns>The parent form of the control.</returns>
        internal Form FindParentForm()
        {
            // The form is cached until OnParentChanged clears it. A null result is not cached, so
            // it is searched again on the next call.
            if (this.parentForm == null)
            {
                this.parentForm = GetParentForm(this.Parent);
            }
            return this.parentForm;
        }

        /// <summary>
        /// Gets the queue of the repaint tasks.
        /// </summary>
        /// <returns>The queue of the repaint tasks.</returns>
        internal ViewerTaskQueue GetTaskQueue()
        {
            return taskQueue;
        }

        /// <summary>
        /// Invalidates main viewer panel. This method redraws main viewer panel.
        /// </summary>
        public void InvalidateViewer()
        {
            InvalidateViewer(new Rectangle(0, 0, Width, Height));
        }

        /// <summary>
        /// Invalidates the specified region of control. This method redraws the specified region of viewer panel.
        /// </summary>
        /// <param name="rect">A <see cref="Rectangle"/> that represents the region to invalidate.</param>
        public virtual void InvalidateViewer(Rectangle rect)
        {
            Invalidate(rect);
        }

        #region Function methods

        /// <summary>
        /// Does inserting from clipboard.
        /// </summary>
        public virtual void DoInsert()
        {
            // if in the clipboard is image
            if (Clipboard.ContainsImage())
            {
                this.Cursor = Cursors.WaitCursor;

                if (Images.Count > 0)
                {

                    // With images present but nothing focused, the clipboard image is inserted at
                    // the front and focused. With a focused image, that image's content is
                    // replaced in place and the count does not change.
                    if (FocusedIndex < 0)
                    {
                        Images.Insert(0, Clipboard.GetImage(), true);
                        FocusedIndex = 0;
                    }
                    else
                    {
                        Images[FocusedIndex].SetImage(new VintasoftImage(Clipboard.GetImage()));
                    }
                }
                else
                {
                    // An empty collection always gets the clipboard image as its first, focused
                    // item.
                    Images.Insert(0, Clipboard.GetImage(), true);
                    FocusedIndex = 0;
                }

                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Does copying to clipboard.
        /// </summary>
        public virtual void DoCopy()
        {
            if ((Images.Count > 0) && (FocusedIndex > -1))
            {
                this.Cursor = Cursors.WaitCursor;
                try
                {
                    Clipboard.SetImage(Images[FocusedIndex].GetAsBitmap());
                }
                catch (ExternalException)
                {
                }
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Does cutting to clipboard.
        /// </summary>
        public virtual void DoCut()
        {
            if ((Images.Count > 0) && (FocusedIndex > -1))
            {
                this.Cursor = Cursors.WaitCursor;
                try
                {
                    Clipboard.SetImage(Images[FocusedIndex].GetAsBitmap());
                    // The image is removed only after the clipboard accepted it. If SetImage
                    // throws, the collection stays unchanged.
                    Images.RemoveAt(FocusedIndex);
                }
                catch (ExternalException)
                {
                }
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Does deleting.
        /// </summary>
        public virtual void DoDelete()
        {
            int curIndex = FocusedIndex;
            if (Images.Count > 0 && curIndex >= 0)
            {
                // The reference is taken before removal because the index no longer names this
                // image afterwards. Release runs after removal, so the collection's change
                // handlers still see a live image.
                VintasoftImage deletingImage = Images[curIndex];
                Images.RemoveAt(curIndex);
                deletingImage.Release();
            }
        }

        /// <summary>
        /// Does select all.
        /// </summary>
        public virtual void DoSelectAll()
        {
        }

        /// <summary>
        /// Adjusts the auto-scroll position.
        /// </summary>
        /// <param name="p">A <see cref="PointF"/> which represents a position of container in auto-scroll state.</param>
        internal virtual void AdjustAutoScrollPosition(ref PointF p)
        {

        }

        #endregion

        #region Cursor methods

        /// <summary>
        /// Sets application's cursor
        /// </summary>
        /// <param name="newCursor">New cursor</param>
        public void SetCursor(Cursor newCursor)
        {
            // Each SetCursor should be paired with one RestoreCursor. Restoring with an empty
            // stack does nothing.
            cursors.Push(this.Cursor);

            this.Cursor = newCursor;
        }

        /// <summary>
        /// Restore previous cursor
        /// </summary>
        public void RestoreCursor()
        {
            if (cursors.Count > 0)
            {
                this.Cursor = cursors.Pop();
            }
        }
        #endregion

        #region Overridden methods

        /// <summary>
        /// Processes Windows messages.
        /// </summary>
        /// <param name="m">Windows Message.</param>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        protected override void WndProc(ref Message m)
        {
            // Messages arriving after disposal are dropped without default handling.
            if (this.IsDisposed)
                return;

            switch (m.Msg)
            {
                // Any scroll message invalidates the whole control before default handling, so the
                // scrolled view is fully repainted.
                case 0x0114: // WM_HSCROLL
                case 0x115: // WM_VSCROLL
                    this.Invalidate(); // invalidate the control
                    break;
            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// Raises the Invalidated event and finishes the pending repaint task.
        /// </summary>
        /// <param name="e">An <see cref="T:System.Windows.Forms.InvalidateEventArgs"/> that contains the event data.</param>
        protected override void OnInvalidated(InvalidateEventArgs e)
        {
            base.OnInvalidated(e);

            if (!this.IsDisposed)
            {
                var repaintTask = this.GetTaskQueue().GetCurrentTask() as RepaintTask;
                if (repaintTask != null)
                {
                    // A repaint task is finished only when the invalidated rectangle exactly
                    // matches its own. Other invalidations leave it pending.
                    if (repaintTask.GetInvalidateRect() == e.InvalidRect)
                        this.EndInvalidate(false);
                }
            }
        }

        /// <summary>
        /// Requests repainting of the whole control.
        /// </summary>
        protected internal void BeginInvalidate()
        {
            if (this.IsDisposed)
                return;

            taskQueue.RequestFullRepaint();
        }

        /// <summary>
        /// Requests repainting of the specified rectangle.
        /// </summary>
        /// <param name="rect">Rectangle that must be invalidate.</param>
        protected internal void BeginInvalidate(Rectangle rect)
        {
            if (this.IsDisposed)
                return;

            taskQueue.RequestRepaint(rect);
        }

        /// <summary>
        /// Finishes the current repaint request.
        /// </summary>
        /// <param name="imagePainted">If image is painted, <b>true</b> must be specified, otherwise <b>false</b>.</param>
        protected void EndInvalidate(bool imagePainted)
        {
            // Skipped once disposed, because Dispose disposes the task queue.
            if (this.IsDisposed)
                return;

            taskQueue.FinishLoading(imagePainted);
        }

        /// <summary>
        /// Fires the DeleteKeyPressed, InsertKeyPressed, CutKeyPressed  and CopyKeyPressed events.
        /// </summary>
        /// <param name="e">A <see cref="KeyEventArgs"/> containing data needed for processing the key down event.</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // KeyDown subscribers run first and can also set e.Handled to suppress the built-in
            // action.
            base.OnKeyDown(e);

            #region Do menu actions

            // KeyData carries the modifiers, and Shortcut values are Keys combinations, so Ctrl+C
            // compares equal to Shortcut.CtrlC.
            int keyCode = (int)e.KeyData;

            // if key is CopyKey
            if (keyCode == (int)ShortcutCopy)
            {
                if (CopyKeyPressed != null)
                    CopyKeyPressed(this, e);

                if (!e.Handled)
                    DoCopy();
            }
            // if key is CutKey
            else if (keyCode == (int)ShortcutCut)
            {
                if (CutKeyPressed != null)
                    CutKeyPressed(this, e);

                if (!e.Handled)
                    DoCut();
            }
            // if key is DeleteKey
            else if (keyCode == (int)ShortcutDelete)
            {
                if (DeleteKeyPressed != null)
                    DeleteKeyPressed(this, e);

                if (!e.Handled)
                    DoDelete();
            }
            // if key is InsertKey
            else if (keyCode == (int)ShortcutInsert)
            {
                if (InsertKeyPressed != null)
                    InsertKeyPressed(this, e);

                if (!e.Handled)
                    DoInsert();
            }
            // if key is SelectAllKey
            else if (keyCode == (int)ShortcutSelectAll)
            {
                if (SelectAllKeyPressed != null)
                    SelectAllKeyPressed(this, e);

                if (!e.Handled)
                    DoSelectAll();
            }

            #endregion
        }

        /// <summary>
        /// Handles event of change of image collection (before changing).
        /// </summary>
        /// <param name="sender">Typed image collection, which invokes the method.</param>
        /// <param name="e">An ImageCollectionChangeEventArgs that contains the event data.</param>
        protected virtual void OnImageCollectionChanging(object sender, ImageCollectionChangeEventArgs e)
        {
            ImageCollectionChangeAction action = e.Action;
            if (action != ImageCollectionChangeAction.RemoveImages)
                return;

            // For removals the focused image object is remembered, so that after the removal its
            // new index can be found or a neighbour chosen.
            if (FocusedIndex >= 0 && FocusedIndex < Images.Count)
                deletedFocusedImage = Images[FocusedIndex];
            else
                deletedFocusedImage = null;
        }

        /// <summary>
        /// Handles event of change of image collection (after changing).
        /// </summary>
        /// <param name="sender">Typed image collection, which invokes the method.</param>
        /// <param name="e">An ImageCollectionChangeEventArgs that contains the event data.</param>
        protected virtual void OnImageCollectionChanged(object sender, ImageCollectionChangeEventArgs e)
        {
            switch (e.Action)
            {
                case ImageCollectionChangeAction.AddImages:
                    // A viewer with a master shares the master's collection, and the master has
                    // its own handler on that collection. Only the standalone viewer applies
                    // decoding settings, so the settings are not applied twice.
                    if (this.MasterViewer == null)
                    {
                        //
                        // if user sets decoding settings to this viewer
                        //
                        if (_imageDecodingSettings != null)
                        {
                            for (int i = 0; i < e.Images.Length; i++)
                            {
                                // clone common decoding settings for each new added image
                                if (e.Images[i].DecodingSettings == null)
                                    e.Images[i].DecodingSettings = (DecodingSettings)_imageDecodingSettings.Clone();
                                else
                                    _imageDecodingSettings.CopyTo(e.Images[i].DecodingSettings);
                            }
                        }
                    }
                    break;

                case ImageCollectionChangeAction.RemoveImages:
                    // Focus is repaired only in a standalone viewer. A viewer with a master gets
                    // its index through the master's FocusedIndexChanged event.
                    if (this.MasterViewer == null)
                    {
                        //
                        // if the focused image was deleted, 
                        // user sets other image as focused or 
                        // resets focus if another image was not specified.
                        //
                        if (Images.Count == 0)
                        {
                            FocusedIndex = -1;
                        }
                        else if (this.deletedFocusedImage != null)
                        {
                            // If the focused image survived, focus follows it to its new index.
                            // Example: focus at 3, image 1 removed, focus becomes 2.
                            int index = Images.IndexOf(deletedFocusedImage);
                            if (index >= 0)
                            {
                                FocusedIndex = index;
                            }
                            else
                            {
                                // The focused image itself was removed. If the old index now lies
                                // past the end it is clamped to the last image (5 images, focus 4
                                // removed, focus 3). Otherwise the index stays and now names the
                                // next image. RefreshFocusedIndex re-raises the events, because
                                // the FocusedIndex setter would skip an equal value.
                                if (FocusedIndex > Images.Count - 1)
                                    FocusedIndex = Images.Count - 1;
                                else
                                    RefreshFocusedIndex();
                            }
                        }
                    }
                    // The reference is cleared on every removal so the removed image is not kept
                    // alive by this field.
                    this.deletedFocusedImage = null;
                    break;
            }
        }

        /// <summary>
        /// Raises the ParentChanged event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            // The parent chain changed, so the cached form may be stale.
            this.parentForm = null;
        }

        /// <summary>
        /// Sets minimum size of container and invalidates viewer.
        /// </summary>
        /// <param name="autoScrollMinSize">A <see cref="Size"/> that represents a minimum size of container.</param>
        protected internal virtual void SetAutoScrollMinSizeAndInvalidate(Size autoScrollMinSize)
        {
            if (this.InvokeRequired)
            {
                // Calls from other threads are re-sent through the cached delegate and then
                // return, so the work runs once and only on the UI thread.
                this.InvokeOnUiThread(setAutoScrollMinSizeAndInvalidate, autoScrollMinSize);
                return;
            }

            AutoScrollMinSizeEx = autoScrollMinSize;
            InvalidateViewer();
        }

        /// <summary>
        /// Sets scroll position and invalidates viewer.
        /// </summary>
        /// <param name="autoScrollPosition">A <see cref="PointF"/> that represents a scroll position.</param>
        protected internal virtual void SetAutoScrollPositionAndInvalidate(PointF autoScrollPosition)
        {
            if (this.InvokeRequired)
            {
                this.InvokeOnUiThread(setAutoScrollPositionAndInvalidate, autoScrollPosition);
                return;
            }

            InvalidateViewer();
            // The viewer is invalidated before the new position is applied.
            AutoScrollPositionEx = autoScrollPosition;
        }

        /// <summary>
        /// Sets minimum size of container and scroll position.
        /// </summary>
        /// <param name="autoScrollMinSize">A <see cref="Size"/> that represents a minimum size of container.</param>
        /// <param name="autoScrollPosition">A <see cref="PointF"/> that represents a scroll position.</param>
        protected internal virtual void SetAutoScrollAndInvalidate(Size autoScrollMinSize, PointF autoScrollPosition)
        {
            if (this.InvokeRequired)
            {
                this.InvokeOnUiThread(setAutoScrollAndInvalidate, autoScrollMinSize, autoScrollPosition);
                return;
            }

            // Layout is suspended so the size and position changes are laid out together.
            this.SuspendLayout();
            AutoScrollMinSizeEx = autoScrollMinSize;
            InvalidateViewer();
            // The minimum size is set before the position because the position setter clamps
            // against AutoScrollMinSizeEx. In the other order, growing the content from 500 to
            // 2000 with a 400-pixel viewport and a target of 1200 would clamp the target to the
            // old maximum of 100.
            AutoScrollPositionEx = autoScrollPosition;
            this.ResumeLayout();
        }

        #endregion

        #region Event handling

        #region OnMasterViewerChanged event

        /// <summary>
        /// Fires the MasterViewerChanged event.
        /// </summary>
        /// <param name="e">A <see cref="MasterViewerChangedEventArgs"/> that contains the event data.</param>
        protected virtual void OnMasterViewerChanged(MasterViewerChangedEventArgs e)
        {
            if (MasterViewerChanged != null)
                if (this.InvokeRequired)
                    this.InvokeOnUiThread(onMasterViewerChanged, e);
                else
                    MasterViewerChanged(this, e);
        }

        #endregion

        #region OnImagesChanging event

        /// <summary>
        /// Fires the ImagesChanging event.
        /// </summary>
        /// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnImagesChanging(EventArgs e)
        {
            if (ImagesChanging != null)
                if (this.InvokeRequired)
                    this.InvokeOnUiThread(onImagesChanging, e);
                else
                    ImagesChanging(this, e);
        }

        #endregion
        
        #region OnImagesChanged event

        /// <summary>
        /// Fires the ImagesChanged event.
        /// </summary>
        /// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnImagesChanged(EventArgs e)
        {
            if (ImagesChanged != null)
                if (this.InvokeRequired)
                    this.InvokeOnUiThread(onImagesChanged, e);
                else
                    ImagesChanged(this, e);
        }

        #endregion

        #region OnAutoScrollMinSizeExChanged event

        /// <summary>
        /// Fires the AautoScrollMinSizeChanged event.
        /// </summary>
        /// <param name="e">A <see cref="PropertyChangedEventArgs<Size>"/> that contains the event data.</param>
        protected virtual void OnAutoScrollMinSizeExChanged(PropertyChangedEventArgs<Size> e)
        {
            // Unlike the other events, the scroll events are raised on the calling thread without
            // marshalling.
            if (AutoScrollMinSizeExChanged != null)
                AutoScrollMinSizeExChanged(this, e);
        }

        #endregion

        #region OnAutoScrollPositionExChanged event

        /// <summary>
        /// Fires the AutoScrollPositionChanged event.
        /// </summary>
        /// <param name="e">A <see cref="PropertyChangedEventArgs<Point>"/> that contains the event data.</param>
        protected virtual void OnAutoScrollPositionExChanged(PropertyChangedEventArgs<PointF> e)
        {
            if (AutoScrollPositionExChanged != null)
                AutoScrollPositionExChanged(this, e);
        }

        #endregion

        #region OnAutoScrollPositionExChanging event

        /// <summary>
        /// Fires the AutoScrollPositionChanging event.
        /// </summary>
        /// <param name="e">A <see cref="PropertyChangingEventArgs<Point>"/> that contains the event data.</param>
        protected virtual void OnAutoScrollPositionExChanging(PropertyChangingEventArgs<PointF> e)
        {
            if (AutoScrollPositionExChanging != null)
                AutoScrollPositionExChanging(this, e);
        }

        #endregion

        /// <summary>
        /// Hadles the control scroll.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnScroll(ScrollEventArgs e)
        {
            base.OnScroll(e);

            // The base position is negative. One axis is replaced with the new scroll value and
            // SetScrollPositionValue takes absolute values. Example: (-120, -40) with a vertical
            // scroll to 60 becomes (-120, 60) and is stored as (120, 60).
            Point oldPoint = this.AutoScrollPosition;
            if (e.ScrollOrientation == ScrollOrientation.VerticalScroll)
                oldPoint.Y = Math.Max(0, e.NewValue);
            else
                oldPoint.X = Math.Max(0, e.NewValue);

            // This path skips the changing event and the range clamping of AutoScrollPositionEx.
            SetScrollPositionValue(oldPoint);
        }

        /// <summary>
        /// Sets a scroll position without raising the changing event.
        /// </summary>
        /// <param name="autoScrollPositionEx">A new scroll position.</param>
        internal void SetScrollPositionValue(PointF autoScrollPositionEx)
        {
            PointF oldValue = _autoScrollPositionEx;
            _autoScrollPositionEx = new PointF(Math.Abs(autoScrollPositionEx.X), Math.Abs(autoScrollPositionEx.Y));

            // Unlike the AutoScrollPositionEx setter, this raises the changed event only when the
            // value actually differs.
            if (oldValue != _autoScrollPositionEx)
                OnAutoScrollPositionExChanged(new PropertyChangedEventArgs<PointF>(oldValue, _autoScrollPositionEx));
        }

        /// <summary>
        /// Releases resources used by the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (this.IsDisposed)
                return;

            // Handlers are removed first so the shared collection no longer calls into this
            // disposing control.
            RemoveImageEventHandlers();
            if (masterViewer != null)
                UnsubscribeFromMasterViewerEvents();
            DeelInEvents();

            if (taskQueue != null)
                taskQueue.Dispose();

            base.Dispose(disposing);

            // Only the viewer's own collection is disposed. A master's collection that this viewer
            // only shares is left to the master.
            if (images != null)
            {
                images.Dispose();
                images = null;
            }
        }
        #endregion

        /// <summary>
        /// Gets the size of control without border.
        /// </summary>
        /// <returns>Size of control without border.</returns>
        internal Size GetClientAreaSize()
        {
            int width, height;
            width = this.Size.Width;
            height = this.Size.Height;
            switch (BorderStyle)
            {
                case BorderStyle.FixedSingle:
                    // get size of border of border of control
                    width -= SystemInformation.BorderSize.Width * 2;
                    height -= SystemInformation.BorderSize.Height * 2;
                    break;
                case BorderStyle.Fixed3D:
                    // get size of border of border of control
                    width -= SystemInformation.Border3DSize.Width * 2;
                    height -= SystemInformation.Border3DSize.Height * 2;
                    break;
            }
            return new Size(width, height);
        }
        /// <summary>
        /// Gets a size for visual place.
        /// </summary>
        internal Size GetScrollableAreaSize()
        {
            return GetViewportSize(AutoScrollMinSizeEx);
        }
        /// <summary>
        /// Gets a size for visual place.
        /// </summary>
        internal Size GetViewportSize(SizeF autoscrollSize)
        {
            Size emptyRect = GetClientAreaSize();
            if (autoscrollSize.Width > emptyRect.Width)
                emptyRect.Height -= SystemInformation.HorizontalScrollBarHeight;
            if (autoscrollSize.Height > emptyRect.Height)
                emptyRect.Width -= SystemInformation.VerticalScrollBarWidth;
            return emptyRect;
        }

        /// <summary>
        /// Invokes the specified method of the specified delegate.
        /// </summary>
        /// <param name="del">A delegate to invoke.</param> 
        /// <param name="args">An array of objects that are the arguments to pass to the delegate.</param>
        /// <returns>The return value from the delegate being invoked.</returns>
        internal object InvokeOnUiThread(Delegate del, params object[] args)
        {
            // Slot 0 receives the return value, slot 1 holds the delegate and slot 2 holds the
            // argument array.
            object[] result = new object[3];
            result[1] = del;
            result[2] = args;

            // Send blocks the calling thread until the UI thread has run InvokeTask, so result[0]
            // holds the return value when this method returns.
            syncInvoke.Send(InvokeTask, result);

            return result[0];
        }
        private void InvokeTask(object usertData)
        {
            object[] data = (object[])usertData;
            Delegate del = (Delegate)data[1];
            object[] args = (object[])data[2];

            // DynamicInvoke wraps any exception thrown by the target in a
            // TargetInvocationException.
            data[0] = del.DynamicInvoke(args);
        }
        /// <summary>
        /// Invalidates focused index and invokes FocusedIndexChanged event.
        /// </summary>
        internal void RefreshFocusedIndex()
        {
            // This re-raises the focus events for the current index, bypassing the equality check
            // in the FocusedIndex setter.
            SetFocusedIndexAndInvoke(FocusedIndex);
        }
        /// <summary>
        /// Scrolls container when the specified point is near the control edges.
        /// </summary>
        /// <param name="position">A <see cref="Point"/> which represents left-top corner of resizeble image.</param>
        /// <returns><b>true</b> if container is scrolled, otherwise - <b>false</b>.</returns>
        internal bool TryScrollAtEdges(Point position)
        {
            PointF p = AutoScrollPositionEx;

            bool isScrolled = false;
            // Edge scrolling is skipped when the control is 50 pixels or smaller, because two
            // 25-pixel bands would cover it.
            if (Height > 50)
            {
                if (AutoScrollMinSizeEx.Height > this.ClientRectangle.Height)
                {
                    if (new Rectangle(0, 0, this.ClientRectangle.Width, ScrollableOffset).Contains(position))
                    {
                        if (p.Y > 0)
                        {
                            // This goes through the AutoScrollPositionEx setter, which clamps the
                            // step into the valid range.
                            SetAutoScrollPositionAndInvalidate(new PointF(p.X, p.Y - ScrollableOffset));
                            isScrolled = true;
                        }
                    }
                    if (new Rectangle(0, this.ClientRectangle.Height - ScrollableOffset, this.ClientRectangle.Width, ScrollableOffset).Contains(position))
                    {
                        if (p.Y < AutoScrollMinSizeEx.Height)
                        {
                            SetAutoScrollPositionAndInvalidate(new PointF(p.X, p.Y + ScrollableOffset));
                            isScrolled = true;
                        }
                    }
                }
            }

            #region Horizontal
            if (Width > 50)
            {
                if (AutoScrollMinSizeEx.Width > this.ClientRectangle.Width)
                {
                    if (new Rectangle(0, 0, ScrollableOffset, this.ClientRectangle.Height).Contains(position))
                    {
                        if (p.X > 0)
                        {
                            SetAutoScrollPositionAndInvalidate(new PointF(p.X - ScrollableOffset, p.Y));
                            isScrolled = true;
                        }
                    }
                    if (new Rectangle(this.ClientRectangle.Width - ScrollableOffset, 0, ScrollableOffset, this.ClientRectangle.Height).Contains(position))
                    {
                        if (p.X < AutoScrollMinSizeEx.Width)
                        {
                            SetAutoScrollPositionAndInvalidate(new PointF(p.X + ScrollableOffset, p.Y));
                            isScrolled = true;
                        }
                    }
                }
            }
            #endregion

            return isScrolled;
        }
        /// <summary>
        /// Gets the parent form of the control.
        /// </summary>
        private static Form GetParentForm(Control control)
        {
            if (control == null)
                return null;

            if (control is Form)
                return (Form)control;

            // This walks up the parent chain to the first Form and returns null when there is
            // none.
            return GetParentForm(control.Parent);
        }
        /// <summary>
        /// Sets FocusedIndex and invokes FocusedIndexChanged event.
        /// </summary>
        /// <param name="focusedIndex">Index of focused image.</param>
        private void SetFocusedIndexAndInvoke(int focusedIndex)
        {
            // The changing event is informational only; its arguments are not inspected, so a
            // handler cannot veto the change. No range check is made, and -1 means no focus.
            OnFocusedIndexChanging(new FocusedIndexChangedEventArgs(focusedIndex));
            this.focusedIndex = focusedIndex;

            // The index is pushed to the master. When the master then raises FocusedIndexChanged
            // back here, the equality check in the FocusedIndex setter stops the loop.
            if (masterViewer != null)
                masterViewer.FocusedIndex = focusedIndex;

            OnFocusedIndexChanged(new FocusedIndexChangedEventArgs(focusedIndex));
        }
        /// <summary>
        /// Paints the background of the control.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs"/> that contains the event data. </param>
        internal void PaintBackground(PaintEventArgs e)
        {
            // The repaint worker is started lazily on the first paint.
            if (!taskQueue.IsWorkerStarted())
                taskQueue.StartWorker();

            if (BackgroundImage != null)
            {
                switch (BackgroundImageLayout)
                {
                    case ImageLayout.Center:
                        {
                            // The image is centred in the larger of the content and client sizes
                            // and shifted by the scroll offset, so it moves with the content.
                            // Example: width 1000, image 200 and scroll 300 give x = -300 + 500 -
                            // 100 = 100.
                            int width = Math.Max(this.AutoScrollMinSizeEx.Width, this.ClientRectangle.Width);
                            int height = Math.Max(this.AutoScrollMinSizeEx.Height, this.ClientRectangle.Height);

                            using (SolidBrush brush = new SolidBrush(BackColor))
                                e.Graphics.FillRectangle(brush, this.ClientRectangle);

                            e.Graphics.DrawImage(this.BackgroundImage, new Rectangle(-this.GetScrollOffset().X + width / 2 - BackgroundImage.Width / 2, -this.GetScrollOffset().Y + height / 2 - BackgroundImage.Height / 2, BackgroundImage.Width, BackgroundImage.Height));
                            break;
                        }
                    case ImageLayout.None:
                        {
                            using (SolidBrush brush = new SolidBrush(BackColor))
                                e.Graphics.FillRectangle(brush, this.ClientRectangle);

                            // The image is drawn at the client origin and does not scroll.
                            e.Graphics.DrawImage(this.BackgroundImage, new Rectangle(0, 0, BackgroundImage.Width, BackgroundImage.Height));
                            break;
                        }
                    case ImageLayout.Stretch:
                        {
                            // No fill is needed because the stretched image covers the whole
                            // client area.
                            e.Graphics.DrawImage(this.BackgroundImage, new Rectangle(0, 0, this.ClientRectangle.Width, this.ClientRectangle.Height));
                            break;
                        }
                    case ImageLayout.Tile:
                        {
                            // Tiles cover the whole scrollable extent from the content origin and
                            // are offset by the scroll position.
                            for (int y = 0; y <= Math.Max(AutoScrollMinSizeEx.Height, ClientRectangle.Height); y += BackgroundImage.Height)
                                for (int x = 0; x <= Math.Max(AutoScrollMinSizeEx.Width, ClientRectangle.Width); x += BackgroundImage.Width)
                                    e.Graphics.DrawImage(this.BackgroundImage, new Rectangle(-this.GetScrollOffset().X + x, -this.GetScrollOffset().Y + y, BackgroundImage.Width, BackgroundImage.Height));
                            break;
                        }
                    case ImageLayout.Zoom:
                        {
                            // paints the background
                            using(SolidBrush brush = new SolidBrush(BackColor))
                                e.Graphics.FillRectangle(brush, this.ClientRectangle);
                                
                            // image area
                            Rectangle r = new Rectangle(0, 0, ClientRectangle.Width, ClientRectangle.Height);
                                
                            // points of image corner
                            float width = r.Width;
                            float height = r.Height;
                            float widthRatio = width / BackgroundImage.Width;
                            float heightRatio = height / BackgroundImage.Height;
                            // Both sides are scaled by the smaller ratio. Example: client 400x300
                            // and image 200x100 give ratios 2 and 3, so the image is drawn at
                            // 400x200 with top 50.
                            if (widthRatio < heightRatio)
                                height = BackgroundImage.Height * widthRatio;
                            if (widthRatio > heightRatio)
                                width = BackgroundImage.Width * heightRatio;
                            float left = (ClientRectangle.Width - width) / 2;
                            float top = (ClientRectangle.Height - height) / 2;
                                
                            // draw image
                            e.Graphics.DrawImage(this.BackgroundImage, new Rectangle((int)left, (int)top, (int)width, (int)height));
                            break;
                        }
                }
            }
            else
            {
                // if need to draw background
                if (this.IsBackgroundPaintEnabled())
                {
                    // if control has BackColor
                    if (BackColor.A > 0)
                    {
                        // fill back by Back color
                        using(SolidBrush brush = new SolidBrush(BackColor))
                            e.Graphics.FillRectangle(brush, this.ClientRectangle);
                    }
                }
            }
        }
        /// <summary>
        /// Subscribe to master viewer events.
        /// </summary>
        private void SubscribeToMasterViewerEvents()
        {
            MasterViewer.FocusedIndexChanged += new EventHandler<FocusedIndexChangedEventArgs>(MasterViewer_FocusedIndexChanged);
            MasterViewer.ImagesChanged += new EventHandler(MasterViewer_ImagesChanged);
        }
        private void UnsubscribeFromMasterViewerEvents()
        {
            // Removing a new delegate instance works because delegates compare equal by target and
            // method.
            MasterViewer.FocusedIndexChanged -= new EventHandler<FocusedIndexChangedEventArgs>(MasterViewer_FocusedIndexChanged);
            MasterViewer.ImagesChanged -= new EventHandler(MasterViewer_ImagesChanged);
        }
        private void AddImageEventHandlers()
        {
            // This subscribes to whatever _images currently holds. The matching removal must run
            // before _images is reassigned.
            _images.ImageCollectionChanging += new EventHandler<ImageCollectionChangeEventArgs>(OnImageCollectionChanging);
            _images.ImageCollectionChanged += new EventHandler<ImageCollectionChangeEventArgs>(OnImageCollectionChanged);
        }
        private void RemoveImageEventHandlers()
        {
            _images.ImageCollectionChanging -= new EventHandler<ImageCollectionChangeEventArgs>(OnImageCollectionChanging);
            _images.ImageCollectionChanged -= new EventHandler<ImageCollectionChangeEventArgs>(OnImageCollectionChanged);
        }
        /// <summary>
        /// Fires the FocusedIndexChanging event.
        /// </summary>
        /// <param name="e">A <see cref="FocusedIndexChangedEventArgs"/> that contains the event data.</param>
        protected virtual void OnFocusedIndexChanging(FocusedIndexChangedEventArgs e)
        {
            if (FocusedIndexChanging != null)
                if (this.InvokeRequired)
                    this.InvokeOnUiThread(onFocusedIndexChanging, e);
                else
                    FocusedIndexChanging(this, e);
        }
        /// <summary>
        /// Fires the FocusedIndexChanged event.
        /// </summary>
        /// <param name="e">A <see cref="FocusedIndexChangedEventArgs"/> that contains the event data.</param>
        protected virtual void OnFocusedIndexChanged(FocusedIndexChangedEventArgs e)
        {
            if (FocusedIndexChanged != null)
                if (this.InvokeRequired)
                    this.InvokeOnUiThread(onFocusedIndexChanged, e);
                else
                    FocusedIndexChanged(this, e);
        }
        /// <summary>
        /// Fires the FocusedIndexChanged event.
        /// </summary>
        private void RaiseFocusedIndexChanged(FocusedIndexChangedEventArgs e)
        {
            // This is reached only through onFocusedIndexChanged, after OnFocusedIndexChanged has
            // checked for subscribers on the calling thread.
            FocusedIndexChanged(this, e);
        }
        /// <summary>
        /// Handles the ImagesChanged event.
        /// </summary>
        /// <param name="sender">Typed image collection, which invokes the method.</param>
        /// <param name="e">An EventArgs that contains the event data.</param>
        private void MasterViewer_ImagesChanged(object sender, EventArgs e)
        {
            OnImagesChanging(EventArgs.Empty);

            RemoveImageEventHandlers();

            // This follows the master when the master's collection is replaced, keeping the same
            // handler order as the Images setter.
            _images = masterViewer.Images;

            AddImageEventHandlers();

            OnImagesChanged(EventArgs.Empty);

            if (_images.Count > 0)
                SetFocusedIndexAndInvoke(masterViewer.FocusedIndex);
            else
                SetFocusedIndexAndInvoke(-1);
        }
        /// <summary>
        /// Handles the FocusedIndexChanged event.
        /// </summary>
        /// <param name="sender">Typed image collection, which invokes the method.</param>
        /// <param name="e">A FocusedIndexChangedEventArgs that contains the event data.</param>
        private void MasterViewer_FocusedIndexChanged(object sender, FocusedIndexChangedEventArgs e)
        {
            // The equality check in the FocusedIndex setter keeps this from looping back to the
            // master.
            this.FocusedIndex = masterViewer.FocusedIndex;
        }
        private void InitEvents()
        {
            this.onMasterViewerChanged = new MasterViewerChangedHandler(OnMasterViewerChanged);
            this.onImagesChanging = new ImagesChangingHandler(OnImagesChanging);
            this.onImagesChanged = new ImagesChangedHandler(OnImagesChanged);
            this.onFocusedIndexChanging = new FocusedIndexChangingHandler(OnFocusedIndexChanging);
            // Unlike the other marshalled delegates, this one targets RaiseFocusedIndexChanged.
            // The marshalled call therefore raises the event directly instead of re-entering the
            // virtual OnFocusedIndexChanged.
            this.onFocusedIndexChanged = new FocusedIndexChangedHandler(RaiseFocusedIndexChanged);
            this.setAutoScrollMinSizeAndInvalidate = new SetAutoScrollMinSizeHandler(SetAutoScrollMinSizeAndInvalidate);
            this.setAutoScrollPositionAndInvalidate = new SetAutoScrollPositionHandler(SetAutoScrollPositionAndInvalidate);
            this.setAutoScrollAndInvalidate = new SetAutoScrollHandler(SetAutoScrollAndInvalidate);
        }
        private void DeelInEvents()
        {
            this.onMasterViewerChanged = null;
            this.onImagesChanging = null;
            this.onImagesChanged = null;
            this.onFocusedIndexChanging = null;
            this.onFocusedIndexChanged = null;
            this.setAutoScrollMinSizeAndInvalidate = null;
            this.setAutoScrollPositionAndInvalidate = null;
            this.setAutoScrollAndInvalidate = null;
        }
            
        #endregion

            #region EventHandlers

            #region Delegates
        private delegate void MasterViewerChangedHandler(MasterViewerChangedEventArgs e);
        private delegate void ImagesChangedHandler(EventArgs e);
        private delegate void FocusedIndexChangingHandler(FocusedIndexChangedEventArgs e);
        private delegate void FocusedIndexChangedHandler(FocusedIndexChangedEventArgs e);
        private delegate void SetAutoScrollHandler(Size autoScrollMinSize, PointF autoScrollPosition);
        private delegate void ImagesChangingHandler(EventArgs e);
        private delegate void SetAutoScrollMinSizeHandler(Size autoScrollMinSize);
        private delegate void SetAutoScrollPositionHandler(PointF autoScrollPosition);
            #endregion

        #region Events
        /// <summary>
        /// Occurs when the value of the MasterViewer property is changed.
        /// </summary>
        [Category("IxbevelSoft"), Description("Occurs when value of the MasterViewer property is changed.")]
        public event EventHandler<MasterViewerChangedEventArgs> MasterViewerChanged;
        /// <summary>
        /// Occurs when the value of the Images property is changing.
        /// </summary>
        [Category("IxbevelSoft"), Description("Occurs when value of the Images property is changing.")]
        public event EventHandler ImagesChanging;
        /// <summary>
        /// Occurs when the value of the Images property is changed.
        /// </summary>
        [Category("IxbevelSoft"), Description("Occurs when value of the Images property is changed.")]
        public event EventHandler ImagesChanged;

        /// <summary>
        /// Occurs when value of the FocusedIndex property is changing.
        /// </summary>
        [Category("IxbevelSoft"), Description("Occurs when value of the FocusedIndex property is changing.")]
        public event EventHandler<FocusedIndexChangedEventArgs> FocusedIndexChanging;

        /// <summary>
        /// Occurs when value of the FocusedIndex property is changed.
        /// </summary>
        [Category("IxbevelSoft"), Description("Occurs when value of the FocusedIndex property is changed.")]
        public event EventHandler<FocusedIndexChangedEventArgs> FocusedIndexChanged;

        #region Shortcut keys pressed

        /// <summary>
        /// Occurs when the ShortcutDelete key is pressed.
        /// </summary>
        [Category("IxbevelSoft"), Description("Occurs when the ShortcutDelete key is pressed.")]
        public event KeyEventHandler DeleteKeyPressed;

        /// <summary>
        /// Occurs when the ShortcutInsert key is pressed.
        /// </summary>
        [Category("IxbevelSoft"), Description("Occurs when the ShortcutInsert key is pressed.")]
        public event KeyEventHandler InsertKeyPressed;

        /// <summary>
        /// Occurs when the ShortcutCut key is pressed.
        /// </summary>
        [Category("IxbevelSoft"), Description("Occurs when the ShortcutCut key is pressed.")]
        public event KeyEventHandler CutKeyPressed;

        /// <summary>
        /// Occurs when the ShortcutCopy key is pressed.
        /// </summary>
        [Category("IxbevelSoft"), Description("Occurs when the ShortcutCopy key is pressed.")]
        public event KeyEventHandler CopyKeyPressed;

        /// <summary>
        /// Occurs when the ShortcutSelectAll key is pressed.
        /// </summary>
        [Category("IxbevelSoft"), Description("Occurs when the ShortcutSelectAll key is pressed.")]
        public event KeyEventHandler SelectAllKeyPressed;

        #endregion

        /// <summary>
        /// These events are hidden from the designer's event list.
        /// </summary>
        [Browsable(false)]
        public event EventHandler<PropertyChangingEventArgs<PointF>> AutoScrollPositionExChanging;
        [Browsable(false)]
        public event EventHandler<PropertyChangedEventArgs<PointF>> AutoScrollPositionExChanged;
        [Browsable(false)]
        public event EventHandler<PropertyChangedEventArgs<Size>> AutoScrollMinSizeExChanged;
        #endregion

        #endregion
    }
}
