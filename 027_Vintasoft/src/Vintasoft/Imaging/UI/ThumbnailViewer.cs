using Vintasoft.Twain;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security.Permissions;
using System.Windows.Forms;

using ColorConversion;

namespace Vintasoft.Imaging.UI
{
    /// <summary>
    /// Provides functionality to create, display and manage thumbnails.
    /// </summary>
    [LicenseProvider(typeof(VintasoftLicenseProvider))]
    public partial class ThumbnailViewer : ImageViewerBase
    {
        #region Delegates

        /// <summary>
        /// Represents the method that handles the <see cref="ThumbnailsLoadingProgress"/> event.
        /// </summary>
        /// <param name="e">The event data.</param>
        private delegate void ThumbnailsLoadingProgressHandler(ThumbnailsLoadingProgressEventArgs e);

        /// <summary>
        /// Represents the method that handles the <see cref="ThumbnailAdded"/> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        private delegate void ThumbnailAddedHandler(object sender, ThumbnailEventArgs e);

        /// <summary>
        /// Represents the method that handles the <see cref="ThumbnailChanged"/> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        private delegate void ThumbnailChangedHandler(object sender, ThumbnailEventArgs e);

        /// <summary>
        /// Represents the method that handles the <see cref="ThumbnailRemoved"/> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        private delegate void ThumbnailRemovedHandler(object sender, ThumbnailEventArgs e);

        /// <summary>
        /// Represents the method that handles the <see cref="HoveredThumbnailChanged"/> event.
        /// </summary>
        /// <param name="e">The event data.</param>
        private delegate void HoveredThumbnailChangedHandler(ThumbnailEventArgs e);

        /// <summary>
        /// Represents the method that handles the <see cref="ThumbnailLoadingProgress"/> event.
        /// </summary>
        /// <param name="e">The event data.</param>
        private delegate void ThumbnailLoadingProgressHandler(ProgressEventArgs e);

        /// <summary>
        /// Represents the method that handles the <see cref="ThumbnailLoadingException"/> event.
        /// </summary>
        /// <param name="e">The event data.</param>
        private delegate void ThumbnailLoadingExceptionHandler(ThumbnailLoadingExceptionEventArgs e);

        /// <summary>
        /// Represents the method that handles the <see cref="ThumbnailPainting"/> and <see cref="ThumbnailPainted"/> events.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        private delegate void ThumbnailPaintHandler(object sender, ThumbnailPaintEventArgs e);

        /// <summary>
        /// Represents the method that handles the <see cref="ThumbnailSizeChanged"/> event.
        /// </summary>
        /// <param name="e">The event data.</param>
        private delegate void ThumbnailSizeChangedHandler(ThumbnailSizeChangedEventArgs e);

        /// <summary>
        /// Represents the method that handles <see cref="SelectionRectChanged"/> event.
        /// </summary>
        /// <param name="e">The event data.</param>
        private delegate void SelectionRectChangedHandler(EventArgs e);

        /// <summary>
        /// Represents the method that handles the <see cref="ThumbnailAppearanceSelected"/> event.
        /// </summary>
        /// <param name="e">The event data.</param>
        private delegate void ThumbnailAppearanceSelectedHandler(ThumbnailAppearanceSelectedEventArgs e);

        /// <summary>
        /// Represents the method that recalculates the scrolls of thumbnail viewer.
        /// </summary>
        private delegate void RefreshScrollHandler();

        /// <summary>
        /// Represents the method that scrolls thumbnail viewer to the focused thumbnail.
        /// </summary>
        private delegate void ScrollToFocusedHandler();
        #endregion

        #region Fields

        private Size notScaledThumbnailSize = new Size(100, 100);
        private Size scaledThumbnailSize;
        private Size scaledThumbnailSizeWithMargins;

        /// <summary>
        /// Bitmap that is used for drawing on canvas.
        /// </summary>
        private Bitmap thumbnailPaintingBitmap;

        private int thumbnailColumnCount = 1;
        private int fixedThumbnailColumnCount = 1;
        private int thumbnailRowCount = 1;

        private int focusedColumnIndex = -1;
        private int focusedRowIndex = -1;

        private int hoveredThumbnailIndex = -1;

        private int firstVisibleThumbnailIndex = -1;
        private int lastVisibleThumbnailIndex = -1;

        private ToolTip tooltip = new ToolTip();

        private Padding thumbnailMargin = new Padding(3);

        private ThumbnailRenderingQueue thumbnailGenerator;
        private ThumbnailScale thumbnailScale;

        private ThumbnailFlowStyle thumbnailFlowStyle;

        private ThumbnailAppearance defaultThumbnailAppearance;
        private ThumbnailAppearance focusedThumbnailAppearance;
        private ThumbnailAppearance hoveredThumbnailAppearance;
        private ThumbnailAppearance selectedThumbnailAppearance;
        private ThumbnailAppearance notReadyThumbnailAppearance;

        private bool thumbnailAutoToolTip;

        private string thumbnailAutoToolTipPrefix = StringTable.GetDefaultToolTipPrefix();

        private ContextMenu thumbnailContextMenu;

        private bool thumbnailContextMenuDisabled;

        private bool allowDrag = true;

        private bool focusOnHover = false;

        private bool generateOnlyVisibleThumbnails = false;

        private ThumbnailsLoadingProgressHandler thumbnailsLoadingEventHandler;
        private ThumbnailLoadingProgressHandler thumbnailLoadingProgressEventHandler;
        private ThumbnailAddedHandler thumbnailAddedEventHandlerWrapper;
        private ThumbnailChangedHandler thumbnailChangedEventHandlerWrapper;
        private ThumbnailRemovedHandler thumbnailRemovedEventHandlerWrapper;
        private ThumbnailLoadingExceptionHandler thumbnailLoadingExceptionEventHandlerWrapper;
        private SelectionRectChangedHandler selectionRectChangedEventHandlerWrapper;
        private ThumbnailPaintHandler thumbnailPaintingEventHandlerWrapper;
        private ThumbnailPaintHandler thumbnailPaintedEventHandlerWrapper;
        private HoveredThumbnailChangedHandler hoveredThumbnailChangedEventHandlerWrapper;
        private ThumbnailSizeChangedHandler thumbnailSizeChangedEventHandlerWrapper;
        private RefreshScrollHandler invalidateViewerProxy;
        private ScrollToFocusedHandler invalidateCurrentThumbnailFocusProxy;
        private ThumbnailAppearanceSelectedHandler thumbnailSelectedProxy;

        private ThumbnailSelection thumbnailSelectionManager;
        private ThumbnailDragHandler thumbnailDragHandler;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ThumbnailViewer"/> class.
        /// </summary>
        public ThumbnailViewer()
        {
            // configure viewer as panel for thumbnails
            base.AutoScroll = true;

            // The generator is created first because later setup and the property setters lock it.
            thumbnailGenerator = new ThumbnailRenderingQueue(this);

            thumbnailDragHandler = new ThumbnailDragHandler(this);
            thumbnailSelectionManager = new ThumbnailSelection(this);

            // Any change to the selected indices repaints the viewer.
            thumbnailSelectionManager.SelectedIndices.Changed += new EventHandler(SelectedIndicesChangedProxy);

            InitializeScaledThumbnailSize();

            InitializeThumbnailSize();

            // default value
            AllowDrop = true;

            #region Initializes proxys for the events

            // load progress of thumbnails
            thumbnailsLoadingEventHandler = new ThumbnailsLoadingProgressHandler(OnThumbnailsLoadingProgress);

            // These delegates are used to marshal events raised on rendering threads back to the
            // UI thread.
            thumbnailLoadingProgressEventHandler = OnThumbnailLoadingProgress;
            thumbnailAddedEventHandlerWrapper = RaiseThumbnailAdded;

            thumbnailChangedEventHandlerWrapper = ThumbnailChangedEventProxy;

            thumbnailRemovedEventHandlerWrapper = ThumbnailRemovedEventProxy;

            thumbnailLoadingExceptionEventHandlerWrapper = RaiseThumbnailLoadingException;

            // selection rect changed
            selectionRectChangedEventHandlerWrapper = SelectionRectChangedEventProxy;

            // painting of thumbnails
            thumbnailPaintingEventHandlerWrapper = OnThumbnailPainting;
            thumbnailPaintedEventHandlerWrapper = OnThumbnailPainted;

            hoveredThumbnailChangedEventHandlerWrapper = HoveredThumbnailChangedEventProxy;

            // viewer size of thumbnails changed
            thumbnailSizeChangedEventHandlerWrapper = ThumbnailSizeChangedEventProxy;

            thumbnailSelectedProxy = OnThumbnailAppearanceSelected;
            invalidateViewerProxy = InvalidateViewerProxy;
            invalidateCurrentThumbnailFocusProxy = InvalidateCurrentThumbnailFocus;

            #endregion

            #region Initializes default appearances of thumbnails

            defaultThumbnailAppearance = new ThumbnailAppearance();
            defaultThumbnailAppearance.BackColor = Color.Transparent;
            defaultThumbnailAppearance.BorderColor = Color.Transparent;
            defaultThumbnailAppearance.BorderStyle = ButtonBorderStyle.Solid;
            defaultThumbnailAppearance.BorderWidth = 1;

            focusedThumbnailAppearance = new ThumbnailAppearance();
            focusedThumbnailAppearance.BackColor = Color.Transparent;
            focusedThumbnailAppearance.BorderColor = Color.Gray;
            focusedThumbnailAppearance.BorderStyle = ButtonBorderStyle.Dotted;
            focusedThumbnailAppearance.BorderWidth = 1;

            selectedThumbnailAppearance = new ThumbnailAppearance();
            selectedThumbnailAppearance.BackColor = Color.FromArgb(170, 238, 253);
            selectedThumbnailAppearance.BorderColor = Color.FromArgb(153, 222, 253);
            selectedThumbnailAppearance.BorderStyle = ButtonBorderStyle.Solid;
            selectedThumbnailAppearance.BorderWidth = 1;

            #endregion

            // License validation is skipped in the designer.
            if (!DesignMode && LicenseManager.CurrentContext.UsageMode != LicenseUsageMode.Designtime)
            {
                LicenseManager.Validate(GetType());
            }

            hoveredThumbnailAppearance = new ThumbnailAppearance();
            hoveredThumbnailAppearance.BackColor = Color.FromArgb(210, 186, 210, 235);
            hoveredThumbnailAppearance.BorderColor = Color.FromArgb(210, 186, 210, 235);
            hoveredThumbnailAppearance.BorderStyle = ButtonBorderStyle.Solid;
            hoveredThumbnailAppearance.BorderWidth = 2;

            notReadyThumbnailAppearance = new ThumbnailAppearance();
            notReadyThumbnailAppearance.BackColor = Color.Black;
            notReadyThumbnailAppearance.BorderColor = Color.Black;
            notReadyThumbnailAppearance.BorderStyle = ButtonBorderStyle.Solid;
            notReadyThumbnailAppearance.BorderWidth = 0;
        }

        #endregion

        #region Properties

        #region Public

        /// <summary>
        /// Gets or sets the Size of the thumbnails.
        /// </summary>
        /// <value>The Size of the thumbnails.</value>
        [Category("IxbevelSoft")]
        [Description("Size of the thumbnails.")]
        public Size ThumbnailSize
        {
            get
            {
                return notScaledThumbnailSize;
            }
            set
            {
                // The size is clamped to 32..1024 per axis before the equality check. Repeating an
                // out-of-range value that clamps to the current size therefore changes nothing and
                // raises no event.
                if (value.Width < 32)
                    value.Width = 32;
                if (value.Height < 32)
                    value.Height = 32;
                if (value.Width > 1024)
                    value.Width = 1024;
                if (value.Height > 1024)
                    value.Height = 1024;

                if (notScaledThumbnailSize == value)
                    return;

                notScaledThumbnailSize = value;

                // The painting bitmap is recreated before the event and the relayout, so a redraw
                // triggered by either already uses the new size.
                InitializeThumbnailSize();

                ThumbnailSizeChangedEventProxy(new ThumbnailSizeChangedEventArgs(notScaledThumbnailSize));
                RecalculateViewOnSizeChange();
            }
        }

        /// <summary>
        /// Gets or sets the scale of the thumbnails.
        /// </summary>
        /// <value>The scale of the thumbnails.</value>
        [Category("IxbevelSoft")]
        [DefaultValue(ThumbnailScale.Normal)]
        [Description("Scale of the thumbnails.")]
        public ThumbnailScale ThumbnailScale
        {
            get
            {
                return thumbnailScale;
            }
            set
            {
                if (thumbnailScale == value)
                    return;

                thumbnailScale = value;

                InitializeScaledThumbnailSize();
                RecalculateViewOnSizeChange();
            }
        }

        /// <summary>
        /// Gets or sets margins of a thumbanil.
        /// </summary>
        /// <value>The margins of a thumbanil.</value>
        [Category("IxbevelSoft")]
        [Description("Space between thumbnails.")]
        public Padding ThumbnailMargin
        {
            get
            {
                return thumbnailMargin;
            }
            set
            {
                // Each margin is at least 3 px. The setter does not recompute the cell size. The
                // new margin takes effect the next time the scale, size or flow style setter
                // recalculates the sizes.
                if (value.Left < 3)
                    value.Left = 3;
                if (value.Top < 3)
                    value.Top = 3;
                if (value.Right < 3)
                    value.Right = 3;
                if (value.Bottom < 3)
                    value.Bottom = 3;
                if (thumbnailMargin == value)
                    return;

                thumbnailMargin = value;
            }
        }

        /// <summary>
        /// Gets the column count of the thumbnails.
        /// </summary>
        /// <value>The column count of the thumbnails.</value>
        public int ThumbnailColumnCount
        {
            get
            {
                return thumbnailColumnCount;
            }
        }

        /// <summary>
        /// Gets or sets number of thumbnail columns in <b>ThumbnailViewer</b>,
        /// if <see cref="ThumbnailFlowStyle"/> is equal to
        /// <b>ThumbnailFlowStyle.FixedColumns</b>.
        /// </summary>
        /// <value>The number of thumbnail columns in <b>ThumbnailViewer</b>.</value>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <b>value</b> is less or equal zero</exception>
        [Category("IxbevelSoft")]
        [DefaultValue(1)]
        [Description("Number of columns.")]
        public int ThumbnailFixedColumnCount
        {
            get
            {
                return fixedThumbnailColumnCount;
            }
            set
            {
                if (value <= 0)
                    throw new ArgumentOutOfRangeException();

                // Setting the current count still switches the flow style to FixedColumns when
                // another style is active.
                if (fixedThumbnailColumnCount != value || this.ThumbnailFlowStyle != ThumbnailFlowStyle.FixedColumns)
                {
                    fixedThumbnailColumnCount = value;
                    ThumbnailFlowStyle = ThumbnailFlowStyle.FixedColumns;
                }
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="ThumbnailFlowStyle"/> of the thumbnail viewer.
        /// </summary>
        /// <value>The <see cref="ThumbnailFlowStyle"/> of the thumbnail viewer.</value>
        [Category("IxbevelSoft")]
        [DefaultValue(ThumbnailFlowStyle.SingleColumn)]
        [Description("Style of thumbnails arrangement.")]
        public ThumbnailFlowStyle ThumbnailFlowStyle
        {
            get
            {
                return thumbnailFlowStyle;
            }
            set
            {
                // The flow style setter recalculates everything even when the value is unchanged.
                thumbnailFlowStyle = value;

                // Cell sizes must be current before the column count, because WrappedRows derives
                // its columns from the cell width.
                InitializeScaledThumbnailSize();

                InitializeThumbnailColumnsCount();

                InvalidateViewerProxy();

                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the appearance of the normal thumbnail.
        /// </summary>
        /// <value>The appearance of the normal thumbnail.</value>
        [Category("IxbevelSoft")]
        [Description("Appearance of the normal thumbnail.")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public ThumbnailAppearance ThumbnailAppearance
        {
            get
            {
                return defaultThumbnailAppearance;
            }
            set
            {
                defaultThumbnailAppearance = value;
            }
        }

        /// <summary>
        /// Gets or sets the appearance of the focused thumbnail.
        /// </summary>
        /// <value>The appearance of the focused thumbnail.</value>
        [Category("IxbevelSoft")]
        [Description("Appearance of the focused thumbnail")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public ThumbnailAppearance FocusedThumbnailAppearance
        {
            get
            {
                return focusedThumbnailAppearance;
            }
            set
            {
                focusedThumbnailAppearance = value;
            }
        }

        /// <summary>
        /// Gets or sets the appearance of the hovered thumbnail.
        /// </summary>
        /// <value>The appearance of the hovered thumbnail.</value>
        [Category("IxbevelSoft")]
        [Description("Appearance of the hovered thumbnail.")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public ThumbnailAppearance HoveredThumbnailAppearance
        {
            get
            {
                return hoveredThumbnailAppearance;
            }
            set
            {
                hoveredThumbnailAppearance = value;
            }
        }

        /// <summary>
        /// Gets or sets the appearance of the selected thumbnail.
        /// </summary>
        /// <value>The appearance of the selected thumbnail.</value>
        [Category("IxbevelSoft")]
        [Description("Appearance of the selected thumbnail.")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public ThumbnailAppearance SelectedThumbnailAppearance
        {
            get
            {
                return selectedThumbnailAppearance;
            }
            set
            {
                selectedThumbnailAppearance = value;
            }
        }

        /// <summary>
        /// Gets or sets the appearance of the "not ready" thumbnail.
        /// </summary>
        /// <value>The appearance of the "not ready" thumbnail.</value>
        [Category("IxbevelSoft")]
        [Description("Specifies the appearance of the not ready thumbnail.")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public ThumbnailAppearance NotReadyThumbnailAppearance
        {
            get
            {
                return notReadyThumbnailAppearance;
            }
            set
            {
                notReadyThumbnailAppearance = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether
        /// the the ToolTip's text for thumbnail is created automatically.
        /// </summary>
        /// <value>
        /// <b>true</b> if ToolTip's text for thumbnail is created automatically;
        /// otherwise, <b>false</b>.
        /// </value>
        [Description("Indicates whether the the ToolTip's text for thumbnail is created automatically.")]
        [DefaultValue(false)]
        public bool ThumbnailAutoToolTip
        {
            get
            {
                return thumbnailAutoToolTip;
            }
            set
            {
                thumbnailAutoToolTip = value;
            }
        }

        /// <summary>
        /// Gets or sets the ThumbnailAutoToolTip's prefix.
        /// </summary>
        /// <value>The ThumbnailAutoToolTip's prefix.</value>
        [Description("The prefix of the ThumbnailAutoToolTip.")]
        [DefaultValue("Image")]
        public string ThumbnailAutoToolTipPrefix
        {
            get
            {
                return thumbnailAutoToolTipPrefix;
            }
            set
            {
                thumbnailAutoToolTipPrefix = value;
            }
        }

        /// <summary>
        /// Gets or sets the index of focused image in the ImageViewerBase object.
        /// </summary>
        [Browsable(false), ReadOnly(true)]
        public override int FocusedIndex
        {
            get
            {
                return base.FocusedIndex;
            }
            set
            {
                if (IsDisposed)
                    return;

                // Any value below -1 is treated as -1, meaning no focus.
                if (value < -1)
                    value = -1;

                if (FocusedIndex == value)
                    return;

                if (value > Images.Count && !IsDisposed)
                    throw new ArgumentOutOfRangeException(StringTable.GetFocusedIndexParamName(), StringTable.GetFocusedIndexOutOfRangeMessage());

                // Removing focus also clears the selection.
                if (value == -1 && FocusedIndex != -1)
                    thumbnailSelectionManager.ClearSelectedIndices();

                base.FocusedIndex = value;
                // The focused row and column must follow the new index, because arrow keys and
                // scrolling to focus read them.
                InitializeFocusedThumbnailRowAndStartColumnIndexes();

                // scroll to the focused thumbnail
                if (Images.Count > 0)
                    InvalidateCurrentThumbnailFocus();
            }
        }

        /// <summary>
        /// Gets or sets the context menu strip associated with this
        /// <see cref="ImageViewerBase"/> and all the viewer's child controls.
        /// </summary>
        /// <value>The context menu strip for the <see cref="ImageViewerBase"/>.</value> 
        [Category("IxbevelSoft")]
        [Description("Shortcut menu associated with the thumbnail viewer.")]
        public override ContextMenuStrip ContextMenuStrip
        {
            get
            {
                return base.ContextMenuStrip;
            }
            set
            {
                base.ContextMenuStrip = value;
            }
        }

        /// <summary>
        /// Gets or sets the shortcut menu associated with a thumbnail.
        /// </summary>
        /// <value>The shortcut menu for a thumbnail.</value>
        [Category("IxbevelSoft")]
        [Description("Shortcut menu associated with the single thumbnail of the thumbnail viewer.")]
        public ContextMenu ThumbnailContextMenu
        {
            get
            {
                return thumbnailContextMenu;
            }
            set
            {
                thumbnailContextMenu = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the thumbnail viewer
        /// does not show context menu of a thumbnail.
        /// </summary>
        ///	<value>
        /// <b>true</b> if a thumbnail does not show context menu; otherwise, <b>false</b>.
        /// </value>
        [DefaultValue(false)]
        [Category("IxbevelSoft")]
        [Description("Thumbnail viewer does not show shortcut menu for thumbnail.")]
        public bool DisableThumbnailContextMenu
        {
            get
            {
                return thumbnailContextMenuDisabled;
            }
            set
            {
                thumbnailContextMenuDisabled = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the thumbnail viewer
        /// accepts  the drag operation.
        /// </summary>
        /// <value>
        /// <b>true</b> if thumbnail viewer accepts the dragging; otherwise, <b>false</b>.
        /// </value>
        [Category("IxbevelSoft")]
        [Description("Indicates whether the thumbnail viewer accepts the drag operation.")]
        [DefaultValue(true)]
        public bool AllowDrag
        {
            get
            {
                return allowDrag;
            }
            set
            {
                allowDrag = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the thumbnail viewer
        /// changes focus when mouse hover thumbnail
        /// </summary>
        /// <value>
        /// <b>true</b> if the thumbnail viewer changes focus when mouse hover thumbnail; otherwise, <b>false</b>.
        /// </value>
        [Category("IxbevelSoft")]
        [Description("Thumbnail viewer changes focus when mouse hovers the thumbnail.")]
        [DefaultValue(false)]
        public bool FocusOnHover
        {
            get
            {
                return focusOnHover;
            }
            set
            {
                focusOnHover = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating thumbnail viewer should generate only visible thumbnails.
        /// </summary>
        /// <value>
        /// True if thumbnail viewer should generate only visible thumbnails, otherwise it is false.
        /// </value>
        [Category("IxbevelSoft")]
        [Description("Thumbnail viewer generates only visible thumbnails.")]
        [DefaultValue(false)]
        public bool GenerateOnlyVisibleThumbnails
        {
            get
            {
                return generateOnlyVisibleThumbnails;
            }
            set
            {
                if (generateOnlyVisibleThumbnails != value)
                {
                    // Pending generation is cancelled before the mode flips and restarted
                    // afterwards, under the generator lock, so the queue rebuilds itself for the
                    // new mode.
                    lock (thumbnailGenerator)
                    {
                        thumbnailGenerator.CancelImagesThumbnailGeneration();

                        generateOnlyVisibleThumbnails = value;

                        thumbnailGenerator.GenerateImagesThumbnailsAsync();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the rectangle of the area selection.
        /// </summary>
        /// <value>The rectangle of the area selection.</value>
        [Browsable(false)]
        [ReadOnly(true)]
        public Rectangle SelectionRect
        {
            get
            {
                return thumbnailSelectionManager.SelectionRect;
            }
            set
            {
                thumbnailSelectionManager.SelectionRect = value;
                SelectionRectChangedEventProxy(new EventArgs());
            }
        }

        /// <summary>
        /// Gets the indices of the selected thumbnails.
        /// </summary>
        /// <value>The indices of the selected thumbnails.</value>
        [Browsable(false)]
        [ReadOnly(true)]
        public IndicesCollection SelectedIndices
        {
            get
            {
                return thumbnailSelectionManager.SelectedIndices;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the thumbnail viewer allows
        /// multiple thumbnails to be selected.
        /// </summary>
        /// <value>
        /// <b>true</b> if multiple thumbnails can be selected; otherwise, <b>false</b>.
        /// </value>
        [DefaultValue(true)]
        [Description("Determines whether the thumbnail viewer allows multiple thumbnails to be selected.")]
        [Category("IxbevelSoft")]
        public bool MultiSelect
        {
            get
            {
                return thumbnailSelectionManager.MultiSelect;
            }
            set
            {
                thumbnailSelectionManager.MultiSelect = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the viewer enables the user
        /// to scroll to any content placed outside of its visible boundaries.
        /// </summary>
        [DefaultValue(true)]
        public override bool AutoScroll
        {
            get
            {
                return base.AutoScroll;
            }
            set
            {
                base.AutoScroll = value;
            }
        }

        /// <summary>
        /// Gets or sets the count of threads for thumbnail rendering.
        /// </summary>
        /// <value>The count of threads for thumbnail rendering.</value>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <b>value</b> is less than 1.</exception>
        [Category("IxbevelSoft")]
        [Description("Count of threads for thumbnail rendering.")]
        [DefaultValue(1)]
        public int ThumbnailRenderingThreadCount
        {
            get
            {
                return thumbnailGenerator.ThreadCount;
            }
            set
            {
                if (value < 1)
                    throw new ArgumentOutOfRangeException();

                thumbnailGenerator.ThreadCount = value;
            }
        }
        #endregion

        #region Internal

        /// <summary>
        /// Gets the thumbnail selection of this viewer.
        /// </summary>
        internal ThumbnailSelection Selection
        {
            get
            {
                return thumbnailSelectionManager;
            }
        }

        /// <summary>
        /// Gets the drag handler of this viewer.
        /// </summary>
        internal ThumbnailDragHandler DragHandler
        {
            get
            {
                return thumbnailDragHandler;
            }
        }

        /// <summary>
        /// Gets the count of thumbnail rows.
        /// </summary>
        /// <returns>The count of thumbnail rows.</returns>
        internal int GetRowCount()
        {
            return thumbnailRowCount;
        }

        /// <summary>
        /// Gets the row index of the focused thumbnail.
        /// </summary>
        /// <returns>The row index of the focused thumbnail.</returns>
        internal int GetFocusedRow()
        {
            return focusedRowIndex;
        }

        /// <summary>
        /// Gets the column index of the focused thumbnail.
        /// </summary>
        /// <returns>The column index of the focused thumbnail.</returns>
        internal int GetFocusedColumn()
        {
            return focusedColumnIndex;
        }
        #endregion

        #region Public

        /// <summary>
        /// Gets index of thumbnail from a specified <see cref="System.Drawing.Point"/>
        /// that indicate drag source point.
        /// </summary>
        /// <param name="p">A specified point.</param>
        /// <returns>Index of a thumbnail.</returns>
        public int DropIndexFromPoint(Point p)
        {
            return DropIndexFromPoint(p.X, p.Y);
        }

        /// <summary>
        /// Gets index of thumbnail from a specified <see cref="System.Drawing.Point"/>
        /// that indicate drag source point.
        /// </summary>
        /// <param name="x">A specified x-value.</param>
        /// <param name="y">A specified y-value.</param>
        /// <returns>Index of a thumbnail.</returns>
        public int DropIndexFromPoint(int x, int y)
        {
            int index, column, row;
            GetCellFromPoint(x, y, out index, out column, out row);
            return index;
        }

        /// <summary>
        /// Gets the selected images.
        /// </summary>
        /// <returns>An array of the selected images.</returns>
        public VintasoftImage[] GetSelectedImages()
        {
            int[] selectedIndices = SelectedIndices.ToArray();
            VintasoftImage[] selectedImages = new VintasoftImage[selectedIndices.Length];
            for (int i = 0; i < selectedIndices.Length; i++)
                selectedImages[i] = Images[selectedIndices[i]];
            return selectedImages;
        }

        /// <summary>
        /// Gets index of thumbnail at the specified point.
        /// </summary>
        /// <param name="point">A point in client coordinates.</param>
        /// <returns>Index of a thumbnail or -1 if there is no thumbnail at the point.</returns>
        public int PointToThumbnailIndex(Point point)
        {
            return PointToThumbnailIndex(point.X, point.Y);
        }

        /// <summary>
        /// Gets index of thumbnail at the specified point.
        /// </summary>
        /// <param name="x">A x-coordinate in client coordinates.</param>
        /// <param name="y">A y-coordinate in client coordinates.</param>
        /// <returns>Index of a thumbnail or -1 if there is no thumbnail at the point.</returns>
        public int PointToThumbnailIndex(int x, int y)
        {
            int index = -1;
            if (Images.Count > 0)
            {
                // Converts client coordinates to content coordinates by adding the scroll offset.
                // All layout below is measured from the content origin.
                Point scrollPosition = GetScrollOffset();
                y = scrollPosition.Y + y;
                x = GetScrollOffset().X + x;

                float top = 0f;
                float left = 0f;
                float bottom = 0f;
                float right = 0f;
                float row = 0f;
                float column = 0f;

                switch (thumbnailFlowStyle)
                {
                    case ThumbnailFlowStyle.SingleColumn:
                        // The cell is found by integer division, and the strict bounds test then
                        // rejects the margin strip. For example, with 106 px cells and a 3 px
                        // margin, y = 110 is row 1, inside 109..209.
                        row = y / scaledThumbnailSizeWithMargins.Height;
                        if (row < Images.Count)
                        {
                            top = row * scaledThumbnailSizeWithMargins.Height + thumbnailMargin.Top;
                            bottom = top + scaledThumbnailSize.Height;
                            // Horizontal placement must match OnPaint: centred, or left-aligned
                            // when the client is narrower than one cell.
                            if (ClientRectangle.Width < scaledThumbnailSizeWithMargins.Width)
                                left = thumbnailMargin.Left;
                            else
                                left = (ClientSize.Width - scaledThumbnailSize.Width) / 2;
                            right = left + scaledThumbnailSize.Width;

                            if (x > left && x < right && y > top && y < bottom)
                                index = (int)row;
                        }
                        break;

                    case ThumbnailFlowStyle.SingleRow:
                        column = x / scaledThumbnailSizeWithMargins.Width;
                        if (column < Images.Count)
                        {
                            left = column * scaledThumbnailSizeWithMargins.Width + thumbnailMargin.Left;
                            right = left + scaledThumbnailSize.Width;
                            if (ClientRectangle.Height < scaledThumbnailSizeWithMargins.Height)
                                top = thumbnailMargin.Top;
                            else
                                top = (ClientRectangle.Height - scaledThumbnailSize.Height) / 2;
                            bottom = top + scaledThumbnailSize.Height;

                            if (x > left && x < right && y > top && y < bottom)
                                index = (int)column;
                        }
                        break;

                    case ThumbnailFlowStyle.WrappedRows:
                    case ThumbnailFlowStyle.FixedColumns:
                        index = GetThumbnailIndexInGrid(x, y);
                        break;
                }
            }
            return index;
        }
        #endregion

        #region Protected

        /// <summary>
        /// Draws thumbnail appearance.
        /// </summary>
        /// <param name="thumbnail">Thumbnail.</param>
        /// <param name="g">Graphics object.</param>
        /// <param name="rect">Thumbnail rectangle.</param>
        /// <param name="thumbnailAppearance">Thumbnail appearance.</param>
        protected virtual void DrawThumbnailAppearance(Thumbnail thumbnail, Graphics g, Rectangle rect, ThumbnailAppearance thumbnailAppearance)
        {
            Brush backBrush = thumbnailAppearance.BackgroundBrush;
            if (backBrush != null)
            {
                // A linear gradient brush is treated as defined over a unit square. Scaling the
                // transform to the cell stretches the gradient across each thumbnail, and the
                // saved transform is restored afterwards.
                if (backBrush is LinearGradientBrush)
                {
                    using (Matrix transf = g.Transform)
                    {
                        g.TranslateTransform(rect.X, rect.Y);
                        g.ScaleTransform(rect.Width, rect.Height);
                        g.FillRectangle(backBrush, new RectangleF(0, 0, 1, 1));
                        g.Transform = transf;
                    }
                }
                else
                    g.FillRectangle(backBrush, rect);
            }

            // The border is drawn outside the thumbnail rectangle so it never covers the image.
            // For example, border width 1 gives an offset of 2, so a 100x100 cell at (10,10) gets
            // a border rectangle of (8,8,104,104).
            int borderOffset = thumbnailAppearance.BorderWidth + 1;
            int borderSize = borderOffset << 1;
            Rectangle borderRect = new Rectangle(
                rect.Left - borderOffset,
                rect.Top - borderOffset,
                rect.Width + borderSize,
                rect.Height + borderSize);
            ControlPaint.DrawBorder(
                g, borderRect,
                thumbnailAppearance.BorderColor,
                thumbnailAppearance.BorderWidth,
                thumbnailAppearance.BorderStyle,
                thumbnailAppearance.BorderColor,
                thumbnailAppearance.BorderWidth,
                thumbnailAppearance.BorderStyle,
                thumbnailAppearance.BorderColor,
                thumbnailAppearance.BorderWidth,
                thumbnailAppearance.BorderStyle,
                thumbnailAppearance.BorderColor,
                thumbnailAppearance.BorderWidth,
                thumbnailAppearance.BorderStyle);

        }
        #endregion
        #endregion

        #region Methods

        #region Public

        /// <summary>
        /// Deletes selected thumbnails.
        /// </summary>
        public override void DoDelete()
        {
            if (thumbnailSelectionManager.SelectedIndices.Count <= 0)
                return;

            VintasoftImage[] removedImages;
            int[] removedIndices;
            int i;

            lock (Images)
            {
                // save information about the images that will be deleted
                thumbnailSelectionManager.IgnoreIndicesCache();
                // Indices and images are captured under the collection lock before removal. The
                // images are then disposed outside the lock, after the selection is cleared.
                removedIndices = new int[thumbnailSelectionManager.SelectedIndices.Count];
                thumbnailSelectionManager.SelectedIndices.CopyTo(removedIndices);
                removedImages = new VintasoftImage[removedIndices.Length];
                for (i = 0; i < removedIndices.Length; i++)
                    if (removedIndices[i] < Images.Count)
                        removedImages[i] = Images[removedIndices[i]];

                Images.RemoveRange(removedIndices);
            }

            thumbnailSelectionManager.ClearSelectedIndices();

            // dispose removed images
            for (i = 0; i < removedImages.Length; i++)
                if (removedImages[i] != null)
                    removedImages[i].DisposeInternal();
        }

        /// <summary>
        /// Selects all thumbnails.
        /// </summary>
        public override void DoSelectAll()
        {
            int imagesCount = Images.Count;

            // Select all does nothing in single-select mode or when there are no images.
            if (MultiSelect && imagesCount > 0)
            {
                lock (Images)
                {
                    thumbnailSelectionManager.SelectThumbnails(0, imagesCount - 1);
                }
            }
        }

        #endregion

        #region Protected

        /// <summary>
        /// Calculates scrolls.
        /// </summary>
        /// <returns>Calculated AutoScrollMinSize.</returns>
        protected override Size CalculateScrolls()
        {
            // return empty size if control is in design mode.
            if (DesignMode || Images.Count == 0)
            {
                // With no images, or in the designer, the scroll area is 1x1, so no scrollbars
                // appear.
                SetAutoScrollMinSizeEx(new Size(1, 1));
                return AutoScrollMinSizeEx;
            }

            // get number of images.
            int number = Images.Count;

            // if count of images is zero
            if (number == 0)
            {
                SetAutoScrollMinSizeEx(new Size(1, 1));
                return AutoScrollMinSizeEx;
            }

            int fullWidth = 0;
            int fullHeight = 0;

            switch (thumbnailFlowStyle)
            {
                case ThumbnailFlowStyle.SingleColumn:
                    {
                        fullWidth = scaledThumbnailSizeWithMargins.Width;
                        fullHeight = scaledThumbnailSizeWithMargins.Height * number;
                    }
                    break;

                case ThumbnailFlowStyle.SingleRow:
                    {
                        fullWidth = scaledThumbnailSizeWithMargins.Width * number;
                        fullHeight = scaledThumbnailSizeWithMargins.Height;

                    }
                    break;

                case ThumbnailFlowStyle.WrappedRows:
                    {
                        InitializeThumbnailColumnsCount();

                        // WrappedRows reserves only one cell of width because the columns adapt to
                        // the client width. FixedColumns reserves the full width of all columns.
                        fullWidth = scaledThumbnailSizeWithMargins.Width;
                        fullHeight = scaledThumbnailSizeWithMargins.Height * thumbnailRowCount;
                    }
                    break;

                case ThumbnailFlowStyle.FixedColumns:
                    {
                        InitializeThumbnailColumnsCount();

                        fullWidth = scaledThumbnailSizeWithMargins.Width * fixedThumbnailColumnCount;
                        fullHeight = scaledThumbnailSizeWithMargins.Height * thumbnailRowCount;

                    }
                    break;
            }


            Size oldSize = AutoScrollMinSizeEx;
            // The scroll size is only set, and a repaint only queued, when the extent actually
            // changes.
            if (oldSize.Width != fullWidth || AutoScrollMinSizeEx.Height != fullHeight)
            {
                SetAutoScrollMinSizeEx(new Size(fullWidth, fullHeight));
                BeginInvalidate();
            }

            // return the calculated AutoScrollMinSize.
            return AutoScrollMinSizeEx;
        }

        /// <summary>
        /// Handles the WM_RBUTTONUP messages received in the WndProc.
        /// </summary>
        /// <param name="m">A Message sent by Windows.</param>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        protected override void WndProc(ref Message m)
        {
            const int WM_RBUTTONUP = 0x0205;
            switch (m.Msg)
            {
                case WM_RBUTTONUP:
                    // if context menu is enabled and a thumbnail is hovered
                    if (!thumbnailContextMenuDisabled && hoveredThumbnailIndex > -1)
                    {
                        // set the focus on right clicked thumbnail
                        FocusedIndex = hoveredThumbnailIndex;

                        // if ThumbnailContextMenu is available
                        if (thumbnailContextMenu != null)
                        {
                            // show the ThumbnailContextMenu
                            thumbnailContextMenu.Show(this, PointToClient(Cursor.Position));
                            return;
                        }
                    }
                    else
                    {
                        // proceed as normal
                        base.WndProc(ref m);
                        return;
                    }
                    break;
                default:
                    // proceed as normal
                    base.WndProc(ref m);
                    break;
            }

        }

        /// <summary>
        /// Fires the <see cref="ThumbnailPainting"/> event.
        /// </summary>
        protected virtual void OnThumbnailPainting(object sender, ThumbnailPaintEventArgs e)
        {
            if (ThumbnailPainting != null)
            {
                if (InvokeRequired)
                    InvokeOnUiThread(thumbnailPaintingEventHandlerWrapper, new object[] { sender, e });
                else
                    ThumbnailPainting(sender, e);
            }
        }

        /// <summary>
        /// Fires the <see cref="ThumbnailPainted"/> event.
        /// </summary>
        protected virtual void OnThumbnailPainted(object sender, ThumbnailPaintEventArgs e)
        {
            if (ThumbnailPainted != null)
            {
                if (InvokeRequired)
                    InvokeOnUiThread(thumbnailPaintedEventHandlerWrapper, new object[] { sender, e });
                else
                    ThumbnailPainted(sender, e);
            }
        }

        /// <summary>
        /// Overrides control's OnPaint method.
        /// </summary>
        /// <param name="e">The PaintEventArgs.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // The scroll position is synchronised before any layout is computed for this paint.
            SetScrollPositionValue((PointF)AutoScrollPosition);

            PaintBackground(e);

            Point p = GetScrollOffset();

            int y = -p.Y;
            int x = -GetScrollOffset().X;

            // Y position of the current thumbnail
            int yPosition = 0;

            // bottom of the current thumbnail
            int bottom = 0;

            // X position of the current thumbnail
            int xPosition = 0;

            // right of the current thumbnail
            int right = 0;

            // height of the thumbnail
            int height = scaledThumbnailSize.Height;
            // width of the thumbnail
            int width = scaledThumbnailSize.Width;

            // column index of the current thumbnail
            int columnIndex = 0;
            // row index of the current thumbnail
            int rowIndex = 0;
            // additional X offset
            int offset = 0;

            int firstVisibleIndex = -1;
            int lastVisibleIndex = -1;

            // Each branch walks the images in order. It records the first thumbnail whose far edge
            // is on screen and stops at the first one that starts beyond the client area. That
            // index is stored as last visible, one past what is shown.
            switch (thumbnailFlowStyle)
            {
                case ThumbnailFlowStyle.SingleColumn:
                    for (int i = 0; i < Images.Count; i++)
                    {
                        height = scaledThumbnailSize.Height;

                        if (i == 0)
                            yPosition = y + thumbnailMargin.Top;
                        else
                            yPosition = y + i * scaledThumbnailSizeWithMargins.Height + thumbnailMargin.Top;

                        bottom = yPosition + height;
                        // In a single column the thumbnail is centred, unless the client is
                        // narrower than one cell. In that case it sits at the left margin and
                        // scrolls horizontally.
                        offset = ClientRectangle.Width / 2 - width / 2;
                        xPosition = offset;
                        if (ClientRectangle.Width < scaledThumbnailSizeWithMargins.Width)
                            xPosition = thumbnailMargin.Left + x;

                        if (bottom > 0)
                        {
                            if (firstVisibleIndex == -1)
                                firstVisibleIndex = i;

                            if (yPosition >= ClientRectangle.Height)
                            {
                                lastVisibleIndex = i;

                                break;
                            }
                            DrawIfVisible(e, yPosition, xPosition, height, width, i);
                        }
                    }
                    break;

                case ThumbnailFlowStyle.SingleRow:
                    for (int i = 0; i < Images.Count; i++)
                    {
                        width = scaledThumbnailSize.Width;

                        if (i == 0)
                            xPosition = x + thumbnailMargin.Left;
                        else
                            xPosition = x + i * scaledThumbnailSizeWithMargins.Width + thumbnailMargin.Left;

                        right = xPosition + width;
                        yPosition = ClientRectangle.Height / 2 - height / 2;

                        if (ClientRectangle.Height < scaledThumbnailSizeWithMargins.Height)
                            yPosition = thumbnailMargin.Top + y;

                        if (right > 0)
                        {
                            if (firstVisibleIndex == -1)
                                firstVisibleIndex = i;

                            if (xPosition > ClientRectangle.Right)
                            {
                                lastVisibleIndex = i;

                                break;
                            }
                            DrawIfVisible(e, yPosition, xPosition, height, width, i);
                        }
                    }
                    break;

                case ThumbnailFlowStyle.WrappedRows:
                    for (int i = 0; i < Images.Count; i++)
                    {
                        height = scaledThumbnailSize.Height;

                        if (rowIndex == 0)
                            yPosition = y + thumbnailMargin.Top;
                        else
                            yPosition = y + rowIndex * scaledThumbnailSizeWithMargins.Height + thumbnailMargin.Top;
                        bottom = yPosition + height;

                        // Centres the whole grid. For example, a 500 px client with four 106 px
                        // columns gives 250 - 212 = 38 px. A negative value becomes 0,
                        // left-aligning the grid.
                        offset = ClientRectangle.Width / 2 - scaledThumbnailSizeWithMargins.Width * thumbnailColumnCount / 2;

                        if (offset < 0)
                            offset = 0;

                        xPosition = offset + columnIndex * scaledThumbnailSizeWithMargins.Width;

                        // Margins are never below 3, so this branch always applies. It adds the
                        // left margin and the horizontal scroll offset.
                        if (xPosition < offset + thumbnailMargin.Left + columnIndex * scaledThumbnailSizeWithMargins.Width)
                            xPosition = offset + thumbnailMargin.Left + columnIndex * scaledThumbnailSizeWithMargins.Width + x;

                        // The column and row advance before the visibility test, so the counters
                        // stay correct for thumbnails skipped above the view.
                        columnIndex++;
                        if (columnIndex > thumbnailColumnCount - 1)
                        {
                            rowIndex++;
                            columnIndex = 0;
                        }

                        if (bottom > 0)
                        {
                            if (firstVisibleIndex == -1)
                                firstVisibleIndex = i;

                            if (yPosition >= ClientRectangle.Height)
                            {
                                lastVisibleIndex = i;

                                break;
                            }
                            DrawIfVisible(e, yPosition, xPosition, height, width, i);
                        }

                    }
                    break;
                case ThumbnailFlowStyle.FixedColumns:
                    for (int i = 0; i < Images.Count; i++)
                    {
                        height = scaledThumbnailSize.Height;

                        if (rowIndex == 0)
                            yPosition = y + thumbnailMargin.Top;
                        else
                            yPosition = y + rowIndex * scaledThumbnailSizeWithMargins.Height + thumbnailMargin.Top;
                        bottom = yPosition + height;

                        offset = ClientRectangle.Width / 2 - scaledThumbnailSizeWithMargins.Width * thumbnailColumnCount / 2;

                        if (offset < 0)
                            offset = 0;

                        xPosition = offset + columnIndex * scaledThumbnailSizeWithMargins.Width;

                        if (xPosition < offset + thumbnailMargin.Left + columnIndex * scaledThumbnailSizeWithMargins.Width)
                            xPosition = offset + thumbnailMargin.Left + columnIndex * scaledThumbnailSizeWithMargins.Width + x;

                        columnIndex++;
                        if (columnIndex > thumbnailColumnCount - 1)
                        {
                            rowIndex++;
                            columnIndex = 0;
                        }

                        if (bottom > 0)
                        {
                            if (firstVisibleIndex == -1)
                                firstVisibleIndex = i;

                            if (yPosition >= ClientRectangle.Height)
                            {
                                lastVisibleIndex = i;

                                break;
                            }
                            DrawIfVisible(e, yPosition, xPosition, height, width, i);
                        }

                    }
                    break;
            }

            if (Images.Count > 0)
            {
                // When the loop ran to the end without breaking, every remaining image counts as
                // visible.
                if (lastVisibleIndex == -1)
                    lastVisibleIndex = Images.Count - 1;

                thumbnailGenerator.SetVisibleRange(firstVisibleIndex, lastVisibleIndex);
            }

            if (Images.Count > 0)
            {
                // Generation is restarted only when the visible range moved or a visible thumbnail
                // is not yet cached at ThumbnailSize. This prevents every repaint from requeueing
                // work.
                bool calculate = firstVisibleThumbnailIndex != firstVisibleIndex || lastVisibleThumbnailIndex != lastVisibleIndex;

                if (!calculate)
                {
                    for (int index = firstVisibleIndex; index <= lastVisibleIndex; index++)
                    {
                        VintasoftImage image = Images[index];
                        if (!image.IsDisposed)
                        {
                            if (!image.Thumbnail.IsThumbnailImageCached(ThumbnailSize.Width, ThumbnailSize.Height))
                            {
                                calculate = true;
                                break;
                            }
                        }
                    }
                }

                if (calculate)
                {
                    // save the visible thumbnails' indexes
                    firstVisibleThumbnailIndex = firstVisibleIndex;
                    lastVisibleThumbnailIndex = lastVisibleIndex;

                    UpdateThumbnailGeneratorThumbnailsRange();
                }
            }

            // The drag target and the area selection are drawn after the thumbnails so they appear
            // on top.
            thumbnailDragHandler.DrawDragTarget(e, scaledThumbnailSizeWithMargins, thumbnailColumnCount);

            // if user selects multiple images with rectangle selection
            if (thumbnailSelectionManager.IsAreaSelectionPerformed)
                DrawSelectionRect(e);

            base.OnPaint(e);

            EndInvalidate(false);
        }

        /// <summary>
        /// Overrides viewer's OnResize event handler.
        /// </summary>
        /// <param name="e">
        /// An <see cref="System.EventArgs"></see> that contains 
        /// the event data.
        /// </param>
        protected override void OnResize(EventArgs e)
        {
            // The columns must be recomputed before the scrolls, because the scroll height depends
            // on the row count. WrappedRows also depends on the new width.
            InitializeThumbnailColumnsCount();

            CalculateScrolls();
            base.OnResize(e);
        }

        /// <summary>
        /// Overrides OnMouseDown.
        /// </summary>
        /// <param name="e">The MouseEventArgs.</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Takes keyboard focus so arrow keys work after a click.
            this.Focus();

            UpdateHoveredThumbnailIndex(e);

            // if left button is pressed
            if (e.Button == MouseButtons.Left)
            {
                // Each press starts with the drag-and-copy/move flag off.
                thumbnailDragHandler.IsDoDragAndCopyOrMove = false;

                if (!thumbnailDragHandler.IgnoreMouseDown)
                {
                    // if any thumbnail is hovered
                    if (hoveredThumbnailIndex >= 0)
                    {
                        // set the focus on the hovered thumbnail
                        if (thumbnailSelectionManager.IsSingleSelection && hoveredThumbnailIndex != FocusedIndex)
                        {
                            // Keeps the hovered index within the collection before it becomes the
                            // focus.
                            if (hoveredThumbnailIndex >= Images.Count)
                                hoveredThumbnailIndex = Images.Count - 1;

                            FocusedIndex = hoveredThumbnailIndex;
                        }

                        if (allowDrag)
                        {
                            // store the thumbnail, which may be drag
                            thumbnailDragHandler.SetThumbnailToBeginSelection(e.Location, FocusedIndex);
                        }
                    }
                    // The selection manager runs even when the press misses every thumbnail, so it
                    // can handle clicks on empty space.
                    thumbnailSelectionManager.ProcessMouseDown(FocusedIndex, hoveredThumbnailIndex);
                }

                // In multi-select mode, every left press starts an area selection at the pressed
                // point. Pressing on a thumbnail cancels it just below.
                if (MultiSelect)
                {
                    // state: user is drawing now
                    thumbnailSelectionManager.IsAreaSelectionPerformed = true;

                    // store the first point
                    thumbnailSelectionManager.SelectionRectEntrancePoint = PointToAbsolute(e.Location);
                    // and store the exit point too
                    thumbnailSelectionManager.SelectionRectExitPoint = thumbnailSelectionManager.SelectionRectEntrancePoint;
                    UpdateSelectionRect();
                }

                // if any thumbnail is hovered
                if (hoveredThumbnailIndex >= 0)
                {
                    // draw as usual
                    thumbnailSelectionManager.IsAreaSelectionPerformed = false;
                }

                // invalidate thumbnail
                BeginInvalidate();
            }

            base.OnMouseDown(e);
        }

        /// <summary>
        /// Overrides OnMouseWheel.
        /// </summary>
        /// <param name="e">The MouseEventArgs.</param>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // invalidate the viewer
            InvalidateViewer();

            // call the base method
            base.OnMouseWheel(e);

            // saves the current thumbnail index to the index of thumbnail
            UpdateHoveredThumbnailIndex(e);

            // if FocusOnHover is true
            if (FocusOnHover && hoveredThumbnailIndex > -1 && hoveredThumbnailIndex != FocusedIndex)
                FocusedIndex = hoveredThumbnailIndex;

            // update the area selection
            UpdateSelectionAreaDuringMouseMove(e.Location);

            // update the tooltip of hovered thumbnail
            UpdateThumbnailToolTip();
        }

        /// <summary>
        /// Overrides OnMouseLeave.
        /// </summary>
        /// <param name="e">The EventArgs.</param>
        protected override void OnMouseLeave(EventArgs e)
        {
            // call the base method
            base.OnMouseLeave(e);

            // if there are no images in the viewer
            if (Images.Count == 0)
                // break the execution
                return;

            ResetHoveredIndex();

            // invalidate the viewer
            BeginInvalidate();
        }

        /// <summary>
        /// Overrides OnMouseMove.
        /// </summary>
        /// <param name="e">The MouseEventArgs.</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // call the base method
            base.OnMouseMove(e);

            // if thumbnail renderer is busy
            if (!IsRendererIdle())
                // set to false
                thumbnailDragHandler.IsDoDragAndCopyOrMove = false;

            // Thumbnails are not dragged while the renderer is busy, because the flag was cleared
            // above in that case.
            bool selectionChanged;

            // if we need and can do drag and copy/move
            if (thumbnailDragHandler.IsDoDragAndCopyOrMove)
            {
                // if we actually do drag and copy/move
                if (thumbnailDragHandler.ShouldBeginDrag(e.Location))
                {
                    thumbnailDragHandler.PrepareThumbnailToDrag();

                    thumbnailSelectionManager.UpdateDragSelection(true, thumbnailDragHandler.DragThumbnailIndex, out selectionChanged);
                    if (selectionChanged)
                        BeginInvalidate();

                    // if there is no focused image
                    if (FocusedIndex == -1)
                        return;

                    // starts the drag and drop object
                    DoDragDrop(this, DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link | DragDropEffects.Scroll);

                    // get the focus on viewer
                    Focus();
                }
            }
            else
            {
                thumbnailSelectionManager.UpdateDragSelection(false, 0, out selectionChanged);
            }

            // clear the flag
            thumbnailDragHandler.ClearThumbnailToBeginSelection();

            // saves the previous thumbnail index
            int previouslyHoveredThumbnailIndex = hoveredThumbnailIndex;

            // saves the current thumbnail index to the index of thumbnail
            UpdateHoveredThumbnailIndex(e);

            // if index of thumbnail is changed
            if (previouslyHoveredThumbnailIndex != hoveredThumbnailIndex)
            {
                // Redraw
                BeginInvalidate();

                // When nothing is hovered, the event carries a null thumbnail.
                Thumbnail thumbnail = null;
                if (hoveredThumbnailIndex >= 0)
                    thumbnail = Images[hoveredThumbnailIndex].Thumbnail;
                HoveredThumbnailChangedEventProxy(new ThumbnailEventArgs(thumbnail));

                // update the tooltip of hovered thumbnail
                UpdateThumbnailToolTip();
            }

            // if FocusOnHover is true
            if (FocusOnHover && hoveredThumbnailIndex > -1 && hoveredThumbnailIndex != FocusedIndex)
                FocusedIndex = hoveredThumbnailIndex;

            // if left button is pressed
            if (e.Button == MouseButtons.Left)
                // draw the selection area selection rect
                UpdateSelectionAreaDuringMouseMove(e.Location);
        }

        /// <summary>
        /// Overrides OnMouseUp.
        /// </summary>
        /// <param name="e">The MouseEventArgs.</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (e.Button == MouseButtons.Left)
            {
                // The selection manager sees the release before the area selection is finalised
                // from the exit point.
                thumbnailSelectionManager.ProcessMouseUp(FocusedIndex, hoveredThumbnailIndex);

                // if selection is performed
                if (thumbnailSelectionManager.IsAreaSelectionPerformed)
                {
                    // set the exit point
                    thumbnailSelectionManager.SelectionRectExitPoint = PointToAbsolute(e.Location);

                    UpdateSelectionRect();

                    thumbnailSelectionManager.IsAreaSelectionPerformed = false;
                }

                // invalidate the viewer
                BeginInvalidate();
            }

            if (thumbnailDragHandler.IsDoDragAndCopyOrMove)
                thumbnailDragHandler.IsDoDragAndCopyOrMove = false;
        }

        /// <summary>
        /// Overrides OnKeyDown.
        /// </summary>
        /// <param name="e">The KeyEventArgs.</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            thumbnailSelectionManager.ProcessKeyDown(e);
        }

        /// <summary>
        /// Overrides OnKeyUp.
        /// </summary>
        /// <param name="e">The KeyEventArgs.</param>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);

            thumbnailSelectionManager.ProcessKeyUp(e);
        }

        /// <summary>
        /// Processes a command key.
        /// </summary>
        /// <param name="msg">
        /// A <see cref="Message"/>, passed by reference, 
        /// that represents the window message to process.
        /// </param>
        /// <param name="keyData">
        /// One of the <see cref="Keys"/> values that represents the
        /// key to process.
        /// </param>
        /// <returns>
        /// True if the character was processed by the control;
        /// otherwise, <b>false</b>.
        /// </returns>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // The focus before the move is kept so Shift navigation can select the range between
            // the old and new focus.
            int prevFocusedIndex = FocusedIndex;

            // if Images.Count is greater than 0
            if (Images.Count > 0)
            {
                // if Keys.Right'll be pressed
                if (keyData == (Keys.Right) ||
                    keyData == (Keys.Right | Keys.Space) ||
                    keyData == (Keys.Right | Keys.Shift) ||
                    keyData == (Keys.Right | Keys.Shift | Keys.Space) ||
                    keyData == (Keys.Right | Keys.Control) ||
                    keyData == (Keys.Right | Keys.Control | Keys.Space) ||
                    keyData == (Keys.Right | Keys.Shift | Keys.Control) ||
                    keyData == (Keys.Right | Keys.Shift | Keys.Control | Keys.Space))
                {
                    // if it is not a last column
                    if (focusedColumnIndex < thumbnailColumnCount - 1)
                    {
                        // increment the column
                        focusedColumnIndex++;
                    }

                    // if it is last column, and it is not last row
                    else if (focusedRowIndex < thumbnailRowCount - 1)
                    {
                        // increment the row
                        focusedRowIndex++;

                        // column is 0
                        focusedColumnIndex = 0;
                    }

                    // recalculate the focused index
                    recalculateFocusedIndex();

                    // update the selection
                    OnPressNavigationKey(keyData, Keys.Right, prevFocusedIndex);
                    InvalidateCurrentThumbnailFocus();
                    return true;
                }

                // if Keys.Left will be pressed
                if (keyData == (Keys.Left) ||
                    keyData == (Keys.Left | Keys.Space) ||
                    keyData == (Keys.Left | Keys.Shift) ||
                    keyData == (Keys.Left | Keys.Shift | Keys.Space) ||
                    keyData == (Keys.Left | Keys.Control) ||
                    keyData == (Keys.Left | Keys.Control | Keys.Space) ||
                    keyData == (Keys.Left | Keys.Shift | Keys.Control) ||
                    keyData == (Keys.Left | Keys.Shift | Keys.Control | Keys.Space))
                {
                    // if it is not a first column
                    if (focusedColumnIndex > 0)
                    {
                        // decrement the column
                        focusedColumnIndex--;
                    }

                    // if it is first column, and it is not first row
                    else if (focusedRowIndex > 0)
                    {
                        // decrement the row
                        focusedRowIndex--;

                        // column is last
                        focusedColumnIndex = thumbnailColumnCount - 1;
                    }

                    // recalculate the focused index
                    recalculateFocusedIndex();

                    // update the selection
                    OnPressNavigationKey(keyData, Keys.Left, prevFocusedIndex);
                    InvalidateCurrentThumbnailFocus();
                    return true;
                }

                // if Keys.Down'll be pressed
                if (keyData == (Keys.Down) ||
                    keyData == (Keys.Down | Keys.Space) ||
                    keyData == (Keys.Down | Keys.Shift) ||
                    keyData == (Keys.Down | Keys.Shift | Keys.Space) ||
                    keyData == (Keys.Down | Keys.Control) ||
                    keyData == (Keys.Down | Keys.Control | Keys.Space) ||
                    keyData == (Keys.Down | Keys.Shift | Keys.Control) ||
                    keyData == (Keys.Down | Keys.Shift | Keys.Control | Keys.Space))
                {
                    // if it is not a last row
                    if (focusedRowIndex < thumbnailRowCount - 1)
                    {
                        // increment the row
                        focusedRowIndex++;
                    }

                    // recalculate the focused index
                    recalculateFocusedIndex();

                    // update the selection
                    OnPressNavigationKey(keyData, Keys.Down, prevFocusedIndex);
                    InvalidateCurrentThumbnailFocus();
                    return true;
                }

                // if Keys.Up'll be pressed
                if (keyData == (Keys.Up) ||
                    keyData == (Keys.Up | Keys.Space) ||
                    keyData == (Keys.Up | Keys.Shift) ||
                    keyData == (Keys.Up | Keys.Shift | Keys.Space) ||
                    keyData == (Keys.Up | Keys.Control) ||
                    keyData == (Keys.Up | Keys.Control | Keys.Space) ||
                    keyData == (Keys.Up | Keys.Shift | Keys.Control) ||
                    keyData == (Keys.Up | Keys.Shift | Keys.Control | Keys.Space))
                {
                    // if it is not a first row
                    if (focusedRowIndex > 0)
                    {
                        // decrement the row
                        focusedRowIndex--;
                    }

                    // recalculate the focused index
                    recalculateFocusedIndex();

                    // update the selection
                    OnPressNavigationKey(keyData, Keys.Up, prevFocusedIndex);
                    InvalidateCurrentThumbnailFocus();
                    return true;
                }

                // if Home'll be pressed
                if (keyData == (Keys.Home) ||
                    keyData == (Keys.Home | Keys.Space) ||
                    keyData == (Keys.Home | Keys.Shift) ||
                    keyData == (Keys.Home | Keys.Shift | Keys.Space) ||
                    keyData == (Keys.Home | Keys.Control) ||
                    keyData == (Keys.Home | Keys.Control | Keys.Space) ||
                    keyData == (Keys.Home | Keys.Shift | Keys.Control) ||
                    keyData == (Keys.Home | Keys.Shift | Keys.Control | Keys.Space))
                {
                    // set the first thumbnail as focused
                    FocusedIndex = 0;

                    OnPressNavigationKey(keyData, Keys.Home, prevFocusedIndex);
                    return true;
                }

                // if End will be pressed
                if (keyData == (Keys.End) ||
                    keyData == (Keys.End | Keys.Space) ||
                    keyData == (Keys.End | Keys.Shift) ||
                    keyData == (Keys.End | Keys.Shift | Keys.Space) ||
                    keyData == (Keys.End | Keys.Control) ||
                    keyData == (Keys.End | Keys.Control | Keys.Space) ||
                    keyData == (Keys.End | Keys.Shift | Keys.Control) ||
                    keyData == (Keys.End | Keys.Shift | Keys.Control | Keys.Space))
                {
                    // set the last thumbnail as focused
                    FocusedIndex = Images.Count - 1;

                    OnPressNavigationKey(keyData, Keys.End, prevFocusedIndex);
                    return true;
                }

                // if Keys.Prior'll be pressed
                if (keyData == (Keys.Prior) ||
                keyData == (Keys.Prior | Keys.Space) ||
                keyData == (Keys.Prior | Keys.Shift) ||
                keyData == (Keys.Prior | Keys.Shift | Keys.Space) ||
                keyData == (Keys.Prior | Keys.Control) ||
                keyData == (Keys.Prior | Keys.Control | Keys.Space) ||
                keyData == (Keys.Prior | Keys.Shift | Keys.Control) ||
                keyData == (Keys.Prior | Keys.Shift | Keys.Control | Keys.Space))
                {
                    // move the focused row up by one page
                    focusedRowIndex -= GetCountOfAppropriateRows();

                    // recalculate the focused index
                    recalculateFocusedIndex();

                    // update the selection
                    OnPressNavigationKey(keyData, Keys.Prior, prevFocusedIndex);
                    return true;
                }

                // if Keys.Next'll be pressed
                if (keyData == (Keys.Next) ||
                keyData == (Keys.Next | Keys.Space) ||
                keyData == (Keys.Next | Keys.Shift) ||
                keyData == (Keys.Next | Keys.Shift | Keys.Space) ||
                keyData == (Keys.Next | Keys.Control) ||
                keyData == (Keys.Next | Keys.Control | Keys.Space) ||
                keyData == (Keys.Next | Keys.Shift | Keys.Control) ||
                keyData == (Keys.Next | Keys.Shift | Keys.Control | Keys.Space))
                {
                    // move the focused row down by one page
                    focusedRowIndex += GetCountOfAppropriateRows();

                    // recalculate the focused index
                    recalculateFocusedIndex();

                    // update the selection
                    OnPressNavigationKey(keyData, Keys.Next, prevFocusedIndex);
                    return true;
                }
            }

            // Keys not handled above, or any key when the viewer is empty, go to the base.
            return base.ProcessCmdKey(ref msg, keyData);
        }

        #endregion

        /// <summary>
        /// Gets the count of rows that fit into the viewer.
        /// </summary>
        /// <returns>The count of rows.</returns>
        private int GetCountOfAppropriateRows()
        {
            // Rows per page is the client height divided by the cell height, rounded, and never
            // less than 1. For example, a 500 px tall client with 106 px cells gives 4.7, which
            // rounds to 5 rows per PageUp/PageDown.
            return Math.Max(1, (int)Math.Round(ClientSize.Height / (float)scaledThumbnailSizeWithMargins.Height));
        }

        /// <summary>
        /// Recalculates the focused index.
        /// </summary>
        private void recalculateFocusedIndex()
        {
            // calculate the current index
            int newFocusedIndex = focusedRowIndex * thumbnailColumnCount + focusedColumnIndex;

            // if newIndex is out of the images count
            if (newFocusedIndex < 0 || newFocusedIndex >= Images.Count)
            {
                // clamp the newFocusedIndex
                FocusedIndex = Math.Max(0, Math.Min(Images.Count - 1, newFocusedIndex));
                // After clamping, the row and column are recomputed from the clamped index, so
                // later arrow keys start from a real cell. Otherwise a Page move past either end
                // would leave a row outside the grid.
                InitializeFocusedThumbnailRowAndStartColumnIndexes();
            }
            else
            {
                FocusedIndex = newFocusedIndex;
            }
        }

        /// <summary>
        /// Process the Keys event.
        /// </summary>
        /// <param name="keyData">Pressed keys with modifiers.</param>
        /// <param name="key">Value of keyboard key.</param>
        /// <param name="prevFocusedIndex">Previous focused index.</param>
        private void OnPressNavigationKey(Keys keyData, Keys key, int prevFocusedIndex)
        {
            int newFocusedIndex = FocusedIndex;

            // With no images or no focus, navigation leaves nothing selected.
            if (Images.Count == 0 || newFocusedIndex < 0)
            {
                thumbnailSelectionManager.ClearSelectedIndices();
                return;
            }

            // Shift, with or without Control, extends the selection range from the previous focus.
            // Any other combination, including Control alone, selects only the new focus.
            if (MultiSelect &&
                (keyData == (key | Keys.Shift) ||
                keyData == (key | Keys.Shift | Keys.Control)))
            {
                thumbnailSelectionManager.PrepareSelectedIndices(newFocusedIndex, prevFocusedIndex);
                return;
            }

            thumbnailSelectionManager.ClearSelectedIndices();
            thumbnailSelectionManager.AddSelectedIndex(newFocusedIndex);
        }

        #region Event implementaions

        #region Protected

        /// <summary>
        /// Overrides OnLostFocus.
        /// </summary>
        /// <param name="e">The EventArgs.</param>
        protected override void OnLostFocus(EventArgs e)
        {
            // if viewer is disposed.
            if (this.IsDisposed)
                return;

            // call the base method
            base.OnLostFocus(e);

            if (thumbnailSelectionManager != null)
                thumbnailSelectionManager.HandleLostFocus();
        }

        /// <summary>
        /// Overrides OnDragDrop.
        /// </summary>
        /// <param name="drgevent">The DragEventArgs.</param>
        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            // call the base method
            base.OnDragDrop(drgevent);

            // read the source viewer from the DragEventArgs
            ThumbnailViewer viewer = ThumbnailDragHandler.GetDragSourceViewer(drgevent);

            // if source viewer is found
            if (viewer != null)
            {
                // if drop effect is set
                if (drgevent.Effect != DragDropEffects.None)
                {
                    // move the dragged images
                    viewer.DragHandler.MoveSelectedImagesToThisViewer(drgevent);
                }

                // hide info about source thumbnail
                viewer.DragHandler.HideDragSourceInfo();

                // hide drag info of this viewer
                DragHandler.HideDragSourceInfo();

                // if drop effect is set
                if (drgevent.Effect != DragDropEffects.None)
                {
                    // invalidate the viewer
                    BeginInvalidate();
                }

            }
        }

        /// <summary>
        /// Overrides OnDragEnter.
        /// </summary>
        /// <param name="drgevent">The DragEventArgs.</param>
        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            // call the base method
            base.OnDragEnter(drgevent);

            // read the source viewer from the DragEventArgs
            ThumbnailViewer viewer = ThumbnailDragHandler.GetDragSourceViewer(drgevent);

            // if source viewer is found
            if (viewer != null)
            {

                // set the DragSourceInfo to this viewer
                viewer.DragHandler.SetDragSourceInfo(this);

                // if it still None
                if (drgevent.Effect == DragDropEffects.None)
                    // set the Move as effect
                    drgevent.Effect = DragDropEffects.Move;

                // show the position of new thumbnail
                DragHandler.SetDragTargetInfoHidden(false);

                // invalidate the viewer
                BeginInvalidate();
            }
        }

        /// <summary>
        /// Overrides OnDragOver.
        /// </summary>
        /// <param name="drgevent">The DragEventArgs.</param>
        protected override void OnDragOver(DragEventArgs drgevent)
        {
            // call the base method
            base.OnDragOver(drgevent);

            // if thumbnail renderer is not busy
            if (IsRendererIdle())
            {
                // read the source viewer from the DragEventArgs
                ThumbnailViewer viewer = ThumbnailDragHandler.GetDragSourceViewer(drgevent);

                // if source viewer is found
                if (viewer != null)
                {
                    // set the position for new thumbnail
                    viewer.DragHandler.SetDragTargetInfoFromDragEventArgs(drgevent, scaledThumbnailSizeWithMargins);
                }
            }
        }

        /// <summary>
        /// Overrides OnDragLeave.
        /// </summary>
        /// <param name="e">The EventArgs.</param>
        protected override void OnDragLeave(EventArgs e)
        {
            // call the base method
            base.OnDragLeave(e);

            // hide the position of new thumbnail
            DragHandler.SetDragTargetInfoHidden(true);

            // invalidate the viewer
            BeginInvalidate();
        }

        /// <summary>
        /// Overrides OnQueryContinueDrag.
        /// </summary>
        /// <param name="qcdevent">The QueryContinueDragEventArgs.</param>
        protected override void OnQueryContinueDrag(QueryContinueDragEventArgs qcdevent)
        {
            // call the base method
            base.OnQueryContinueDrag(qcdevent);

            // if drag and drop was canceled
            if (qcdevent.Action == DragAction.Cancel)
                // hide info about source thumbnail
                DragHandler.HideDragSourceInfo();
        }
        #endregion

        /// <summary>
        /// Fires the ImageCollectionChanging event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ImageCollectionChangeEventArgs"/> instance containing the event data.</param>
        protected override void OnImageCollectionChanging(object sender, ImageCollectionChangeEventArgs e)
        {
            // While the images are still in the collection, the viewer unsubscribes from their
            // thumbnails and tells the selection manager about the removal.
            base.OnImageCollectionChanging(sender, e);

            switch (e.Action)
            {
                case ImageCollectionChangeAction.AddImages:
                    // notify about thumbnails of the images
                    for (int i = 0; i < e.Images.Length; i++)
                        GetThumbnailEventRaiser().OnThumbnailAdding(new ThumbnailEventArgs(e.Images[i].Thumbnail));
                    break;

                case ImageCollectionChangeAction.RemoveImages:
                    // unsubscribe from thumbnails that will be removed
                    UnsubscribeThumbnailChangedEvents(e.Images);
                    // notify selection manager about upcoming collection change
                    if (thumbnailSelectionManager != null)
                        thumbnailSelectionManager.RemoveThumbnails(e.Images);
                    break;

                // Clear unsubscribes from every current image, under the collection lock.
                case ImageCollectionChangeAction.Clear:
                    if (Images != null)
                    {  
                        // unsubscribe from thumbnails that will be removed
                        lock (Images)
                            UnsubscribeThumbnailChangedEvents(Images.ToArray());
                    }
                    // notify selection manager about upcoming collection change
                    if (thumbnailSelectionManager != null)
                        thumbnailSelectionManager.ClearSelectedIndices();
                    break;
            }
        }

        /// <summary>
        /// Fires the ImageCollectionChanged event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ImageCollectionChangeEventArgs"/> instance containing the event data.</param>
        protected override void OnImageCollectionChanged(object sender, ImageCollectionChangeEventArgs e)
        {
            base.OnImageCollectionChanged(sender, e);

            bool updateCalcScroll = false;
            bool updateGeneratorImages = false;
            bool invalidate = false;

            switch (e.Action)
            {
                case ImageCollectionChangeAction.AddImages:
                    if (e.Images != null)
                    {
                        // Each added thumbnail is watched for changes and disposal so it can be
                        // repainted.
                        foreach (VintasoftImage image in e.Images)
                            SubscribeToThumbnailChangedEvent(image.Thumbnail);

                        // the image was added
                        updateCalcScroll = true;

                        // generate thumbnails
                        updateGeneratorImages = true;

                        // if it's a master viewer
                        if (MasterViewer == null)
                        {
                            // if focused index is -1
                            if (FocusedIndex == -1)
                                // set the focused index to the first added image
                                FocusedIndex = 0;
                            else
                                // if the focused image is not at the end of collection
                                if (FocusedIndex < Images.Count - e.Images.Length)
                                {
                                    // if an index of the first loaded image less than
                                    // the index of focused image in the collection
                                    if (Images.IndexOf(e.Images[0]) <= FocusedIndex)
                                        // increment the focused index
                                        FocusedIndex += e.Images.Length;
                                }
                        }

                        // if the images are added right after the last visible thumbnail
                        if (Images.IndexOf(e.Images[0]) == lastVisibleThumbnailIndex + 1)
                        {
                            invalidate = true;
                        }
                    }
                    break;

                case ImageCollectionChangeAction.RemoveImages:
                    if (Images.Count > 0)
                    {
                        updateGeneratorImages = true;
                    }
                    else
                    {
                        ResetHoveredIndex();
                    }


                    updateCalcScroll = true;
                    invalidate = true;

                    for (int i = 0; i < e.Images.Length; i++)
                        ThumbnailRemovedEventProxy(this, new ThumbnailEventArgs(e.Images[i].Thumbnail));
                    break;
                case ImageCollectionChangeAction.SwapImages:
                    invalidate = true;
                    break;

                case ImageCollectionChangeAction.Clear:
                    if (thumbnailGenerator != null)
                    {
                        // Both the single-image and the collection generation are cancelled under
                        // the generator lock before the cleared images can be rendered.
                        lock (thumbnailGenerator)
                        {
                            thumbnailGenerator.CancelImageThumbnailGeneration();
                            thumbnailGenerator.CancelImagesThumbnailGeneration();
                        }
                    }

                    ResetHoveredIndex();
                    updateCalcScroll = true;
                    invalidate = true;

                    // Setting the focus to -1 also clears the selection through the focus setter.
                    FocusedIndex = -1;

                    for (int i = 0; i < e.Images.Length; i++)
                        ThumbnailRemovedEventProxy(this, new ThumbnailEventArgs(e.Images[i].Thumbnail));
                    break;
            }

            // Removal events are raised even when the viewer is already disposed, but layout and
            // generation are not.
            if (IsDisposed)
                return;

            // The columns are recomputed before the scrolls because the scroll height uses the row
            // count.
            if (updateCalcScroll)
            {
                // recalculate the columns
                InitializeThumbnailColumnsCount();

                // recalculate the scrolls
                InvalidateViewerProxy();
            }

            if (Visible)
            {
                if (updateGeneratorImages)
                {
                    lock (thumbnailGenerator)
                    {
                        thumbnailGenerator.GenerateImagesThumbnailsAsync();
                    }
                }

                // A repaint happens only when the event reports that the images are assigned.
                if (invalidate && e.AreImagesAssigned)
                    BeginInvalidate();
            }
        }

        /// <summary>
        /// Gets the bounds of a specified thumbnail.
        /// </summary>
        /// <param name="index">The zero-based index of the thumbnail in viewer.</param>
        protected RectangleF GetThumbnailRectangle(int index)
        {
            // get the position
            Point p = GetScrollOffset();

            // x and y are offset: if we have a scroll, it will be a negative values.
            int y = -p.Y;
            int x = -GetScrollOffset().X;

            // the start position
            int startYPosition = y;
            int startXPosition = x;

            // height of one thumbnail
            int height = scaledThumbnailSize.Height;
            // width of one thumbnail
            int width = scaledThumbnailSize.Width;

            // Y position of the current thumbnail
            int yPosition = 0;

            // X position of the current thumbnail
            int xPosition = 0;

            switch (thumbnailFlowStyle)
            {
                case ThumbnailFlowStyle.SingleColumn:
                    // let's take the top position.
                    yPosition = startYPosition + thumbnailMargin.Top;

                    // if Index > 0 
                    if (index > 0)
                        // add the height of the previous thumbnails.
                        yPosition += index * scaledThumbnailSizeWithMargins.Height;

                    // center the thumbnail horizontally.
                    xPosition = (ClientRectangle.Width - width) / 2;

                    // if the viewer is narrower than a thumbnail, align the thumbnail to the left.
                    if (ClientRectangle.Width < scaledThumbnailSizeWithMargins.Width)
                        xPosition = thumbnailMargin.Left + x;

                    break;

                case ThumbnailFlowStyle.SingleRow:
                    // let's take the left position.
                    xPosition = startXPosition + thumbnailMargin.Left;

                    // if Index > 0 
                    if (index > 0)
                        // add the width of the previous thumbnails.
                        xPosition += index * scaledThumbnailSizeWithMargins.Width;

                    // center the thumbnail vertically.
                    yPosition = (ClientRectangle.Height - height) / 2;

                    // if the viewer is lower than a thumbnail, align the thumbnail to the top.
                    if (ClientRectangle.Height < scaledThumbnailSizeWithMargins.Height)
                        yPosition = thumbnailMargin.Top + y;

                    break;

                case ThumbnailFlowStyle.WrappedRows:
                case ThumbnailFlowStyle.FixedColumns:
                    {
                        // The grid position comes from the index. For example, index 7 with 3
                        // columns is row 2, column 1.
                        int currentRowIndex = index / thumbnailColumnCount;

                        int currentColumnIndex = index % thumbnailColumnCount;

                        // Uses the same centring offset as OnPaint, so hit testing and area
                        // selection match what is drawn.
                        int d2 = (ClientRectangle.Width - scaledThumbnailSizeWithMargins.Width * thumbnailColumnCount) / 2;

                        if (d2 < 0)
                            d2 = 0;

                        yPosition = startYPosition + currentRowIndex * scaledThumbnailSizeWithMargins.Height + thumbnailMargin.Top;

                        xPosition = startXPosition + d2 + scaledThumbnailSizeWithMargins.Width * currentColumnIndex + thumbnailMargin.Left;
                    }
                    break;

            }
            return new RectangleF(xPosition, yPosition, scaledThumbnailSize.Width, scaledThumbnailSize.Height);
        }

        /// <summary>
        /// Fires when images are changed.
        /// </summary>
        protected override void OnImagesChanged(EventArgs e)
        {
            if (!IsDisposed && Visible)
            {
                if (Images.Count > 0)
                {
                    // generate images thumbnails
                    lock (thumbnailGenerator)
                    {
                        thumbnailGenerator.GenerateImagesThumbnailsAsync();
                    }
                }
                else
                {
                    InvalidateViewerProxy();
                    Invalidate();
                }
            }
            base.OnImagesChanged(e);
        }

        /// <summary>
        /// Occurs when the appearance of the thumbnail is selected.
        /// </summary>
        protected virtual void OnThumbnailAppearanceSelected(ThumbnailAppearanceSelectedEventArgs e)
        {
            if (ThumbnailAppearanceSelected != null)
            {
                if (InvokeRequired)
                    InvokeOnUiThread(thumbnailSelectedProxy, new object[] { e });
                else
                    ThumbnailAppearanceSelected(this, e);
            }
        }

        /// <summary>
        /// Disposes the resources owned by thumbnail viewer
        /// and optionally releases the managed resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Generation is cancelled before the generator reference is dropped. After this, any
            // code that locks the generator would fail.
            if (IsDisposed)
                return;

            if (thumbnailSelectionManager != null)
                thumbnailSelectionManager = null;

            lock (thumbnailGenerator)
            {
                thumbnailGenerator.CancelImagesThumbnailGeneration();
            }

            thumbnailGenerator = null;

            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Recreates the bitmap that is used for drawing of thumbnails.
        /// </summary>
        private void InitializeThumbnailSize()
        {
            if (thumbnailPaintingBitmap != null)
            {
                lock (thumbnailPaintingBitmap)
                {
                    thumbnailPaintingBitmap.Dispose();
                }
                thumbnailPaintingBitmap = null;
            }
            // The painting bitmap always matches the unscaled ThumbnailSize, so it must be
            // recreated whenever that size changes.
            thumbnailPaintingBitmap = new Bitmap(ThumbnailSize.Width, ThumbnailSize.Height);
        }

        /// <summary>
        /// Calculates the size of thumbnail according to the thumbnail scale.
        /// </summary>
        private void CalculateScaledThumbnailSize()
        {
            if (thumbnailScale == ThumbnailScale.Normal)
            {
                scaledThumbnailSize = ThumbnailSize;
                return;
            }

            float scale = 1f;
            switch (thumbnailScale)
            {
                case ThumbnailScale.Smallest:
                    scale = 0.5f;
                    break;
                case ThumbnailScale.Small:
                    scale = 0.75f;
                    break;
                case ThumbnailScale.Large:
                    scale = 1.5f;
                    break;
            }
            // For example, ThumbnailSize 100x100 becomes 50x50 at Smallest, 75x75 at Small and
            // 150x150 at Large.
            scaledThumbnailSize = new Size((int)(ThumbnailSize.Width * scale), (int)(ThumbnailSize.Height * scale));
        }

        /// <summary>
        /// Calculates the size of thumbnail with and without margins.
        /// </summary>
        private void InitializeScaledThumbnailSize()
        {
            CalculateScaledThumbnailSize();
            // A cell is the scaled thumbnail plus its margins. With the defaults this is 100 + 3 +
            // 3 = 106 px in each direction.
            scaledThumbnailSizeWithMargins = new Size(
                scaledThumbnailSize.Width + thumbnailMargin.Left + thumbnailMargin.Right,
                scaledThumbnailSize.Height + thumbnailMargin.Top + thumbnailMargin.Bottom);
        }

        /// <summary>
        /// Recalculates the layout and regenerates thumbnails after the thumbnail size is changed.
        /// </summary>
        private void RecalculateViewOnSizeChange()
        {
            if (DesignMode)
                return;

            InitializeScaledThumbnailSize();

            lock (thumbnailGenerator)
            {
                thumbnailGenerator.CancelImagesThumbnailGeneration();
            }

            if (Images == null || Images.Count == 0)
                return;

            InitializeThumbnailColumnsCount();
            InvalidateViewerProxy();
            BeginInvalidate();

            lock (thumbnailGenerator)
            {
                thumbnailGenerator.GenerateImagesThumbnailsAsync();
            }
        }

        /// <summary>
        /// Gets the insertion cell at the specified point.
        /// </summary>
        /// <param name="x">A x-coordinate in client coordinates.</param>
        /// <param name="y">A y-coordinate in client coordinates.</param>
        /// <param name="index">The insertion index.</param>
        /// <param name="column">The column index of the cell.</param>
        /// <param name="row">The row index of the cell.</param>
        internal void GetCellFromPoint(int x, int y, out int index, out int column, out int row)
        {
            index = -1;
            column = 0;
            row = 0;

            int cellWidth = scaledThumbnailSizeWithMargins.Width;
            int cellHeight = scaledThumbnailSizeWithMargins.Height;
            int remainder = 0;
            int offset = 0;

            // Converts to content coordinates before computing the insertion cell.
            x += GetScrollOffset().X;
            y += GetScrollOffset().Y;

            switch (this.ThumbnailFlowStyle)
            {
                case ThumbnailFlowStyle.SingleColumn:
                    // Rounds to the nearest gap between cells for a drop position. With 106 px
                    // cells, y = 160 gives index 1 with remainder 54, which is over half a cell,
                    // so the drop index is 2. The index is capped at Count to allow inserting at
                    // the end.
                    index = y / cellHeight;
                    remainder = y % cellHeight;
                    if (remainder > cellHeight / 2)
                        index = index + 1;
                    if (index > Images.Count)
                        index = Images.Count;
                    break;

                case ThumbnailFlowStyle.SingleRow:
                    index = x / cellWidth;
                    remainder = x % cellWidth;
                    if (remainder > cellWidth / 2)
                        index = index + 1;
                    if (index > Images.Count)
                        index = Images.Count;
                    break;

                case ThumbnailFlowStyle.WrappedRows:
                case ThumbnailFlowStyle.FixedColumns:
                    offset = ClientRectangle.Width / 2 - cellWidth * ThumbnailColumnCount / 2;
                    if (offset < 0)
                        offset = 0;

                    row = y / cellHeight;
                    // The column may reach ColumnCount, meaning after the last column of the row.
                    column = (x - offset) / cellWidth;
                    remainder = (x - offset) % cellWidth;
                    if (remainder > cellWidth / 2)
                        column = column + 1;
                    if (column > ThumbnailColumnCount)
                        column = ThumbnailColumnCount;

                    index = row * ThumbnailColumnCount + column;
                    // Past the last image, the index becomes Count and the column is re-derived
                    // for that row.
                    if (index > Images.Count)
                    {
                        index = Images.Count;
                        column = index - row * ThumbnailColumnCount;
                    }
                    break;
            }

            if (index < 0)
                index = 0;
        }

        /// <summary>
        /// Draws the thumbnail if it is visible.
        /// </summary>
        /// <param name="e">The PaintEventArgs.</param>
        /// <param name="y">Y position of the thumbnail.</param>
        /// <param name="x">X position of the thumbnail.</param>
        /// <param name="height">Height of the thumbnail.</param>
        /// <param name="width">Width of the thumbnail.</param>
        /// <param name="index">Index of the thumbnail.</param>
        private void DrawIfVisible(PaintEventArgs e, int y, int x, int height, int width, int index)
        {
            Rectangle rect = new Rectangle(x, y, width, height);
            // Cells outside the current clip region are skipped before any locking or rendering.
            if (!e.Graphics.IsVisible(rect))
                return;

            if (index >= Images.Count)
                return;

            VintasoftImage image = Images[index];
            Thumbnail thumbnail = image.Thumbnail;
            // Images without a thumbnail get a text placeholder and no appearance or events.
            if (thumbnail == null)
            {
                DrawPlaceholder(e.Graphics, StringTable.GetNoThumbnailText(), rect);
                return;
            }

            // select the appearance of thumbnail
            ThumbnailAppearance appearance = defaultThumbnailAppearance;
            // Appearance precedence is selected, then hovered, then focused, then not ready, then
            // default. A selected thumbnail that is still rendering therefore shows the selected
            // look, not the not-ready look.
            if (thumbnailSelectionManager.SelectedIndices.Contains(index))
                appearance = selectedThumbnailAppearance;
            else if (index == hoveredThumbnailIndex)
                appearance = hoveredThumbnailAppearance;
            else if (index == FocusedIndex)
                appearance = focusedThumbnailAppearance;
            else if (!thumbnail.IsThumbnailImageCached(ThumbnailSize.Width, ThumbnailSize.Height))
                appearance = notReadyThumbnailAppearance;

            ThumbnailAppearanceSelectedEventArgs appearanceArgs = new ThumbnailAppearanceSelectedEventArgs(thumbnail, appearance);
            OnThumbnailAppearanceSelected(appearanceArgs);
            // A ThumbnailAppearanceSelected handler may replace the appearance for this cell only.
            if (appearanceArgs.ThumbnailAppearance != appearance)
                appearance = appearanceArgs.ThumbnailAppearance;

            DrawThumbnailAppearance(thumbnail, e.Graphics, rect, appearance);

            // Locks the thumbnail first and then the shared painting bitmap. Any other path that
            // takes both locks must use the same order. The bitmap is shared by every cell, so it
            // must stay locked from Clear until it is copied to the screen.
            lock (thumbnail)
            {
                lock (thumbnailPaintingBitmap)
                {
                    using (Graphics g = Graphics.FromImage(thumbnailPaintingBitmap))
                    {
                        // Clears the bitmap to transparent because it still holds the previous
                        // thumbnail's pixels.
                        g.Clear(Color.Transparent);

                        if (thumbnail.IsDisposed)
                        {
                            DrawPlaceholder(e.Graphics, StringTable.GetNoThumbnailText(), rect);
                            return;
                        }

                        VintasoftImage thumbnailImage;
                        try
                        {
                            thumbnailImage = thumbnail.GetCachedThumbnailImage(ThumbnailSize.Width, ThumbnailSize.Height);
                        }
                        catch (Exception ex)
                        {
                            DrawPlaceholder(e.Graphics, ex.Message, rect);
                            return;
                        }

                        if (thumbnailImage == null)
                            return;

                        // convert palette images to 32-bit images
                        if (thumbnailImage.BitsPerPixel <= 8)
                        {
                            Bgra32Command command = new Bgra32Command();
                            command.ExecuteInPlace(thumbnailImage);
                        }

                        // take into account the resolution of image
                        Resolution resolution = thumbnailImage.Resolution;
                        float imageWidth = thumbnailImage.Width;
                        float imageHeight = thumbnailImage.Height;
                        // Corrects the aspect ratio for non-square pixels by shrinking the axis
                        // with the higher resolution. For example, 600 px wide at 300 dpi
                        // horizontal and 150 dpi vertical becomes 300 logical px wide.
                        if (resolution.Vertical > resolution.Horizontal)
                            imageHeight *= resolution.Horizontal / resolution.Vertical;
                        else
                            imageWidth *= resolution.Vertical / resolution.Horizontal;

                        // fit the image into the thumbnail
                        float scale = Math.Min(
                            Math.Min(ThumbnailSize.Width, Math.Max(thumbnailImage.Width, thumbnailImage.Height)) / imageWidth,
                            Math.Min(ThumbnailSize.Height, Math.Max(thumbnailImage.Width, thumbnailImage.Height)) / imageHeight);
                        imageHeight *= scale;
                        imageWidth *= scale;

                        // Centres the fitted image in the painting bitmap. In the 100x50 example
                        // the image starts at y = 25.
                        RectangleF destRect = new RectangleF(
                            (ThumbnailSize.Width - imageWidth) / 2f,
                            (ThumbnailSize.Height - imageHeight) / 2f,
                            imageWidth,
                            imageHeight);

                        ThumbnailPaintEventArgs paintArgs = new ThumbnailPaintEventArgs(
                            thumbnail,
                            rect,
                            new RectangleF(0f, 0f, thumbnailPaintingBitmap.Width, thumbnailPaintingBitmap.Height),
                            destRect,
                            index,
                            thumbnailImage,
                            g);
                        // A ThumbnailPainting handler can set Handled to draw the image itself on
                        // the bitmap graphics, using the destination rectangle in the event args.
                        OnThumbnailPainting(this, paintArgs);
                        if (!paintArgs.Handled)
                            thumbnailImage.Draw(g, destRect, new RectangleF(0f, 0f, thumbnailImage.Width, thumbnailImage.Height));
                        // The cached image is disposed before ThumbnailPainted is raised, so
                        // Painted handlers must not use the image held in the args.
                        thumbnailImage.Dispose();
                        OnThumbnailPainted(this, paintArgs);

                        // The thumbnail can be disposed while it is being drawn. In that case a
                        // placeholder replaces the partially drawn bitmap.
                        if (thumbnail.IsDisposed)
                        {
                            DrawPlaceholder(e.Graphics, StringTable.GetNoThumbnailText(), rect);
                            return;
                        }
                    }

                    // The bitmap has the unscaled ThumbnailSize and is stretched here into the
                    // scaled cell rectangle. This is how ThumbnailScale takes effect.
                    e.Graphics.DrawImage(thumbnailPaintingBitmap, rect);
                }
            }
        }

        /// <summary>
        /// Draws a placeholder image with the specified text.
        /// </summary>
        /// <param name="graphics">Graphics object.</param>
        /// <param name="text">Text of the placeholder.</param>
        /// <param name="rect">Thumbnail rectangle.</param>
        private void DrawPlaceholder(Graphics graphics, string text, Rectangle rect)
        {
            using (VintasoftBitmap placeholder = PlaceholderImageFactory.CreatePlaceholderBitmap(text))
            {
                using (ImageWrapper wrapper = ImageWrapper.FromBitmap(placeholder))
                {
                    graphics.DrawImage(wrapper.GetImage(), rect);
                }
            }
        }

        /// <summary>
        /// Calculates the count of columns and rows of thumbnails.
        /// </summary>
        private void InitializeThumbnailColumnsCount()
        {
            if (Images == null || Images.Count == 0)
            {
                thumbnailColumnCount = 1;
                thumbnailRowCount = 1;
                return;
            }

            int imageCount = 0;
            switch (thumbnailFlowStyle)
            {
                case ThumbnailFlowStyle.SingleColumn:
                    thumbnailColumnCount = 1;
                    thumbnailRowCount = Images.Count;
                    break;

                case ThumbnailFlowStyle.SingleRow:
                    thumbnailColumnCount = Images.Count;
                    if (thumbnailColumnCount == 0)
                        thumbnailColumnCount = 1;
                    thumbnailRowCount = 1;
                    break;

                case ThumbnailFlowStyle.FixedColumns:
                    thumbnailColumnCount = fixedThumbnailColumnCount;
                    imageCount = Images.Count;
                    // The row count rounds up. For example, 10 images in 4 columns give 3 rows.
                    thumbnailRowCount = imageCount / thumbnailColumnCount;
                    if (imageCount % thumbnailColumnCount != 0)
                        thumbnailRowCount++;
                    break;

                case ThumbnailFlowStyle.WrappedRows:
                    // Columns are the number of whole cells that fit across the client, such as
                    // 500 / 106 = 4. The count is capped at the image count and is at least 1.
                    thumbnailColumnCount = ClientRectangle.Width / scaledThumbnailSizeWithMargins.Width;
                    imageCount = Images.Count;
                    if (thumbnailColumnCount > imageCount)
                        thumbnailColumnCount = imageCount;
                    if (thumbnailColumnCount == 0)
                        thumbnailColumnCount = 1;
                    thumbnailRowCount = imageCount / thumbnailColumnCount;
                    if (imageCount % thumbnailColumnCount != 0)
                        thumbnailRowCount++;
                    break;
            }

            // The focused row and column depend on the column count, so they are refreshed here.
            InitializeFocusedThumbnailRowAndStartColumnIndexes();
        }

        /// <summary>
        /// Calculates the row and column of the focused thumbnail.
        /// </summary>
        private void InitializeFocusedThumbnailRowAndStartColumnIndexes()
        {
            if (FocusedIndex == -1)
                return;

            // For example, index 11 with 4 columns is row 2, column 3.
            focusedRowIndex = FocusedIndex / thumbnailColumnCount;
            focusedColumnIndex = FocusedIndex - focusedRowIndex * thumbnailColumnCount;
        }

        /// <summary>
        /// Draws the rectangle of area selection.
        /// </summary>
        /// <param name="e">The PaintEventArgs.</param>
        private void DrawSelectionRect(PaintEventArgs e)
        {
            e.Graphics.FillRectangle(
                new SolidBrush(Color.FromArgb(50, 0, 200, 255)),
                thumbnailSelectionManager.SelectionRect.X,
                thumbnailSelectionManager.SelectionRect.Y,
                thumbnailSelectionManager.SelectionRect.Width,
                thumbnailSelectionManager.SelectionRect.Height);
            e.Graphics.DrawRectangle(
                new Pen(Color.FromArgb(100, 0, 200, 255)),
                thumbnailSelectionManager.SelectionRect.X,
                thumbnailSelectionManager.SelectionRect.Y,
                thumbnailSelectionManager.SelectionRect.Width,
                thumbnailSelectionManager.SelectionRect.Height);
        }

        /// <summary>
        /// Updates the selection rectangle from the entrance and exit points of selection.
        /// </summary>
        private void UpdateSelectionRect()
        {
            int left = 0;
            int top = 0;
            int right = 0;
            int bottom = 0;

            Point entrancePoint = thumbnailSelectionManager.SelectionRectEntrancePoint;
            if (entrancePoint.X < thumbnailSelectionManager.SelectionRectExitPoint.X)
            {
                left = thumbnailSelectionManager.SelectionRectEntrancePoint.X;
                right = thumbnailSelectionManager.SelectionRectExitPoint.X;
            }
            else
            {
                left = thumbnailSelectionManager.SelectionRectExitPoint.X;
                right = thumbnailSelectionManager.SelectionRectEntrancePoint.X;
            }

            if (thumbnailSelectionManager.SelectionRectEntrancePoint.Y < thumbnailSelectionManager.SelectionRectExitPoint.Y)
            {
                top = thumbnailSelectionManager.SelectionRectEntrancePoint.Y;
                bottom = thumbnailSelectionManager.SelectionRectExitPoint.Y;
            }
            else
            {
                top = thumbnailSelectionManager.SelectionRectExitPoint.Y;
                bottom = thumbnailSelectionManager.SelectionRectEntrancePoint.Y;
            }

            // The selection rectangle is at least 1x1 px, so a click without movement still
            // intersects a thumbnail under it.
            float width = right - left;
            float height = bottom - top;
            width = width < 1f ? 1f : width;
            height = height < 1f ? 1f : height;

            // The points are kept in content coordinates. The rectangle is stored in client
            // coordinates by subtracting the scroll offset again.
            SelectionRect = new Rectangle(left - GetScrollOffset().X, top - GetScrollOffset().Y, (int)width, (int)height);
        }

        /// <summary>
        /// Updates the area selection when mouse is moved.
        /// </summary>
        /// <param name="location">Mouse location in client coordinates.</param>
        private void UpdateSelectionAreaDuringMouseMove(Point location)
        {
            if (!thumbnailSelectionManager.IsAreaSelectionPerformed)
                return;

            thumbnailSelectionManager.SelectionRectExitPoint = PointToAbsolute(location);
            // Dragging near an edge scrolls the view, so the exit point is clamped afterwards to
            // the visible origin and the content extent.
            TryScrollAtEdges(location);

            int maxX = Math.Max(AutoScrollMinSizeEx.Width - 1, ClientSize.Width - 1);
            int maxY = Math.Max(AutoScrollMinSizeEx.Height - 1, ClientSize.Height - 1);

            Point exitPoint = thumbnailSelectionManager.SelectionRectExitPoint;
            if (exitPoint.X < GetScrollOffset().X)
                exitPoint.X = GetScrollOffset().X;
            if (exitPoint.Y < GetScrollOffset().Y)
                exitPoint.Y = GetScrollOffset().Y;
            if (exitPoint.X > maxX)
                exitPoint.X = maxX;
            if (exitPoint.Y > maxY)
                exitPoint.Y = maxY;
            thumbnailSelectionManager.SelectionRectExitPoint = exitPoint;

            UpdateSelectionRect();
            BeginInvalidate();
        }

        /// <summary>
        /// Updates the index of hovered thumbnail.
        /// </summary>
        /// <param name="e">The MouseEventArgs.</param>
        private void UpdateHoveredThumbnailIndex(MouseEventArgs e)
        {
            hoveredThumbnailIndex = PointToThumbnailIndex(e.Location);
        }

        /// <summary>
        /// Gets index of thumbnail at the specified point in grid layout.
        /// </summary>
        /// <param name="x">A x-coordinate in absolute coordinates.</param>
        /// <param name="y">A y-coordinate in absolute coordinates.</param>
        /// <returns>Index of a thumbnail or -1 if there is no thumbnail at the point.</returns>
        private int GetThumbnailIndexInGrid(int x, int y)
        {
            // Hit testing in the grid uses the same centring offset and margins as drawing. The
            // strict bounds test excludes the margins, and indices past the last image give -1.
            int offset = (ClientRectangle.Width - scaledThumbnailSizeWithMargins.Width * thumbnailColumnCount) / 2;
            if (offset < 0)
                offset = 0;

            float row = y / scaledThumbnailSizeWithMargins.Height;
            float column = (x - offset) / scaledThumbnailSizeWithMargins.Width;
            float top = row * scaledThumbnailSizeWithMargins.Height + thumbnailMargin.Top;
            float left = column * scaledThumbnailSizeWithMargins.Width + offset + thumbnailMargin.Left;
            float right = left + scaledThumbnailSize.Width;
            float bottom = top + scaledThumbnailSize.Height;

            int index = -1;
            if (x > left && x < right && y > top && y < bottom)
            {
                int columnIndex = (int)column;
                if (columnIndex <= thumbnailColumnCount - 1)
                {
                    index = (int)row * thumbnailColumnCount + columnIndex;
                    if (index > Images.Count - 1)
                        index = -1;
                }
            }
            return index;
        }

        /// <summary>
        /// Resets the index of hovered thumbnail.
        /// </summary>
        private void ResetHoveredIndex()
        {
            hoveredThumbnailIndex = -1;
        }

        /// <summary>
        /// Converts a point from client coordinates to absolute coordinates.
        /// </summary>
        /// <param name="point">A point in client coordinates.</param>
        /// <returns>A point in absolute coordinates.</returns>
        private Point PointToAbsolute(Point point)
        {
            return new Point(point.X + GetScrollOffset().X, point.Y + GetScrollOffset().Y);
        }

        /// <summary>
        /// Determines whether the thumbnail renderer is not busy.
        /// </summary>
        /// <returns><b>true</b> if the thumbnail renderer is not busy; otherwise, <b>false</b>.</returns>
        private bool IsRendererIdle()
        {
            bool result;
            lock (thumbnailGenerator)
            {
                result = !thumbnailGenerator.IsBusy;
            }
            return result;
        }

        /// <summary>
        /// Recalculates the scrolls of thumbnail viewer.
        /// </summary>
        private void InvalidateViewerProxy()
        {
            if (InvokeRequired)
            {
                InvokeOnUiThread(invalidateViewerProxy, new object[0]);
                return;
            }

            CalculateScrolls();
        }

        /// <summary>
        /// Scrolls thumbnail viewer to the focused thumbnail.
        /// </summary>
        private void InvalidateThumbnailViewer()
        {
            // Scrolls just enough to bring the focused thumbnail fully into view. In the grid
            // layouts it relies on the focused row and column being current.
            Point autoScrollPosition = GetScrollOffset();
            int x = autoScrollPosition.X;
            int y = GetScrollOffset().Y;

            // creates a rectangle for the currently visible thumbnails
            Rectangle visibleControlRegion = new Rectangle(x, y, this.ClientRectangle.Width, this.ClientRectangle.Height);

            // the starting position
            Rectangle startRect = new Rectangle();
            // calculate the xOffset from the center
            int offset = ClientRectangle.Width / 2 - scaledThumbnailSizeWithMargins.Width * thumbnailColumnCount / 2;
            // if xOffset is negative
            if (offset < 0)
                // it is 0 
                offset = 0;

            switch (thumbnailFlowStyle)
            {
                case ThumbnailFlowStyle.SingleColumn:

                    // calculate the x position
                    offset = ClientRectangle.Width / 2 - scaledThumbnailSize.Width / 2;
                    if (offset < 0)
                        offset = 0;

                    // calucate the starting rectangle
                    startRect = new Rectangle(offset, FocusedIndex * scaledThumbnailSizeWithMargins.Height + thumbnailMargin.Top, scaledThumbnailSize.Width, scaledThumbnailSize.Height);

                    break;

                case ThumbnailFlowStyle.SingleRow:

                    // calculate the y position
                    offset = ClientRectangle.Height / 2 - scaledThumbnailSize.Height / 2;
                    if (offset < 0)
                        offset = 0;

                    startRect = new Rectangle(FocusedIndex * scaledThumbnailSizeWithMargins.Width + thumbnailMargin.Left, offset, scaledThumbnailSize.Width, scaledThumbnailSize.Height);

                    break;

                case ThumbnailFlowStyle.WrappedRows:
                case ThumbnailFlowStyle.FixedColumns:

                    // calucate the starting rectangle
                    startRect = new Rectangle(offset + focusedColumnIndex * scaledThumbnailSizeWithMargins.Width + thumbnailMargin.Left, focusedRowIndex * scaledThumbnailSizeWithMargins.Height + thumbnailMargin.Top, scaledThumbnailSize.Width, scaledThumbnailSize.Height);
                    break;
            }

            int nx = x;
            int ny = y;

            // if the thumbnail is to the left of the visible region
            if (startRect.Left < visibleControlRegion.Left)
                nx = startRect.Left - thumbnailMargin.Left;

            // if the width of the current thumbnail is less than the width of the visible part
            if (startRect.Width <= visibleControlRegion.Width)
            {
                // if the current thumbnail is out of visible region
                if (startRect.Right > visibleControlRegion.Right)
                    nx = startRect.Left - (visibleControlRegion.Width - (scaledThumbnailSize.Width + thumbnailMargin.Right));
            }
            else
                nx = startRect.Left - thumbnailMargin.Left;

            // the same for Y position
            if (startRect.Top < visibleControlRegion.Top)
                ny = startRect.Top - thumbnailMargin.Top;

            if (startRect.Height <= visibleControlRegion.Height)
            {
                if (startRect.Bottom > visibleControlRegion.Bottom)
                    ny = startRect.Top - (visibleControlRegion.Height - (scaledThumbnailSize.Height + thumbnailMargin.Bottom));
            }
            else
                ny = startRect.Top - thumbnailMargin.Top;

            if (nx != x || ny != y)
            {
                // The new scroll position is kept within 0..AutoScrollMinSizeEx on both axes.
                if (nx < 0)
                    nx = 0;
                else if (nx > AutoScrollMinSizeEx.Width)
                    nx = AutoScrollMinSizeEx.Width;

                if (ny < 0)
                    ny = 0;
                else if (ny > AutoScrollMinSizeEx.Height)
                    ny = AutoScrollMinSizeEx.Height;

                SetAutoScrollPositionAndInvalidate(new Point(nx, ny));
            }
            else
            {
                // When no scroll is needed, the viewer is still repainted so the focus appearance
                // updates.
                InvalidateViewer();
            }
        }

        /// <summary>
        /// Scrolls thumbnail viewer to the focused thumbnail in the UI thread.
        /// </summary>
        private void InvalidateCurrentThumbnailFocus()
        {
            if (InvokeRequired)
            {
                InvokeOnUiThread(invalidateCurrentThumbnailFocusProxy, new object[0]);
                return;
            }

            InvalidateThumbnailViewer();
        }

        /// <summary>
        /// Sets the minimum size of the auto-scroll.
        /// </summary>
        /// <param name="size">The minimum size of the auto-scroll.</param>
        private void SetAutoScrollMinSizeEx(Size size)
        {
            AutoScrollMinSizeEx = size;
        }

        /// <summary>
        /// Updates the tooltip of the hovered thumbnail.
        /// </summary>
        private void UpdateThumbnailToolTip()
        {
            string text = "";
            if (hoveredThumbnailIndex >= 0 && Images.Count > 0)
            {
                Thumbnail thumbnail = Images[hoveredThumbnailIndex].Thumbnail;
                // The automatic tooltip uses a one-based index, so the first image is number 1.
                // Otherwise the thumbnail's own ToolTip is used.
                if (ThumbnailAutoToolTip)
                    text = string.Format(StringTable.GetToolTipFormat(), ThumbnailAutoToolTipPrefix, hoveredThumbnailIndex + 1);
                else if (thumbnail != null)
                    text = thumbnail.ToolTip;
            }
            // An empty text is set when nothing is hovered, which clears the previous tooltip.
            tooltip.SetToolTip(this, text);
        }

        /// <summary>
        /// Subscribes handlers to the thumbnails' events.
        /// </summary>
        /// <param name="thumb">Thumbnail.</param>
        private void SubscribeToThumbnailChangedEvent(Thumbnail thumb)
        {
            if (thumb == null)
                return;

            // add an appropriate event handler to the image's thumbnail Changed,
            // and add an appropriate event handler to the image's thumbnail Disposing
            lock (thumb)
            {
                // Subscribing under the thumbnail lock matches the lock used while the thumbnail
                // is drawn.
                thumb.Changed += new EventHandler(ThumbnailChangedProxy);
                thumb.Disposing += new EventHandler(ThumbnailDisposingProxy);
            }
        }

        /// <summary>
        /// Unsubscribes handlers from the viewer's thumbnails' <see cref="Thumbnail.Changed"/> and
        /// <see cref="Thumbnail.Disposing"/> events.
        /// </summary>
        /// <param name="thumb">A thumbnail.</param>
        private void UnsubscribeThumbnailChangedEvent(Thumbnail thumb)
        {
            if (thumb == null)
                return;

            // remove an appropriate event handler from the image's thumbnail Changed,
            // and remove an appropriate event handler from the image's thumbnail Disposing
            lock (thumb)
            {
                thumb.Changed -= new EventHandler(ThumbnailChangedProxy);
                thumb.Disposing -= new EventHandler(ThumbnailDisposingProxy);
            }
        }

        /// <summary>
        /// Unsubscribes handlers from the thumbnails' <see cref="Thumbnail.Changed"/> and
        /// <see cref="Thumbnail.Disposing"/> events.
        /// </summary>
        /// <param name="images">Images.</param>
        private void UnsubscribeThumbnailChangedEvents(VintasoftImage[] images)
        {
            // unsubscribe from the removed images thumbnail
            for (int i = 0; i < images.Length; i++)
                UnsubscribeThumbnailChangedEvent(images[i].Thumbnail);
        }

        /// <summary>
        /// Handles the loading of thumbnail.
        /// </summary>
        /// <param name="thumbnail">The loaded thumbnail.</param>
        internal void HandleThumbnailLoaded(Thumbnail thumbnail)
        {
            if (IsDisposed)
                return;

            BeginInvalidate();
            RaiseThumbnailLoaded(new ThumbnailLoadedEventArgs(thumbnail, ThumbnailSize.Width, ThumbnailSize.Height));
        }

        /// <summary>
        /// Recalculates the layout and starts generation of thumbnails
        /// if thumbnail renderer is not busy.
        /// </summary>
        private void UpdateThumbnailGeneratorThumbnailsRange()
        {
            if (Visible)
            {
                lock (thumbnailGenerator)
                {
                    // The layout and a new generation are requested only while the generator is
                    // idle. Requests made while it is busy are skipped.
                    if (!thumbnailGenerator.IsBusy)
                    {
                        CalculateScrolls();
                        InitializeThumbnailColumnsCount();
                        thumbnailGenerator.GenerateImagesThumbnailsAsync();
                    }
                }
            }
        }

        /// <summary>
        /// Occurs when the Thumbnail is changed.
        /// </summary>
        private void ThumbnailChangedProxy(object sender, EventArgs e)
        {
            if (IsDisposed)
                return;

            Thumbnail thumb = (Thumbnail)sender;
            ThumbnailChangedEventProxy(this, new ThumbnailEventArgs(thumb));

            UpdateThumbnailGeneratorThumbnailsRange();
        }


        /// <summary>
        /// Occurs when the Thumbnail is disposing.
        /// </summary>
        private void ThumbnailDisposingProxy(object sender, EventArgs e)
        {
            if (IsDisposed)
                return;

            if (Images == null)
                return;

            Thumbnail thumb = (Thumbnail)sender;
            if (thumb == null)
                return;

            // Disposal of a thumbnail whose image is no longer in this viewer does not trigger a
            // repaint.
            if (Images.IndexOf(thumb.Source) < 0)
                return;

            BeginInvalidate();
        }

        /// <summary>
        /// Occurs when the selected indices are changed.
        /// </summary>
        private void SelectedIndicesChangedProxy(object sender, EventArgs e)
        {
            if (IsDisposed)
                return;

            BeginInvalidate();
        }

        /// <summary>
        /// Fires the <see cref="ThumbnailsLoadingProgress"/> event.
        /// </summary>
        /// <param name="e">The <see cref="ThumbnailsLoadingProgressEventArgs"/> instance containing the event data.</param>
        protected internal virtual void OnThumbnailsLoadingProgress(ThumbnailsLoadingProgressEventArgs e)
        {
            if (IsDisposed)
                return;

            if (ThumbnailsLoadingProgress != null)
            {
                if (InvokeRequired)
                    InvokeOnUiThread(thumbnailsLoadingEventHandler, new object[] { e });
                else
                    ThumbnailsLoadingProgress(this, e);
            }
        }

        /// <summary>
        /// Fires the <see cref="ThumbnailLoadingProgress"/> event.
        /// </summary>
        /// <param name="e">The <see cref="ProgressEventArgs"/> instance containing the event data.</param>
        protected internal virtual void OnThumbnailLoadingProgress(ProgressEventArgs e)
        {
            if (ThumbnailLoadingProgress != null)
            {
                if (IsDisposed)
                    return;

                // This event is posted asynchronously with BeginInvoke, unlike the other events,
                // so the rendering thread does not wait for the UI.
                if (InvokeRequired)
                    BeginInvoke(thumbnailLoadingProgressEventHandler, new object[] { e });
                else
                    ThumbnailLoadingProgress(this, e);
            }
        }

        /// <summary>
        /// Fires the <see cref="ThumbnailLoading"/> event.
        /// </summary>
        internal void RaiseThumbnailLoading(ThumbnailEventArgs e)
        {
            if (ThumbnailLoading != null)
                ThumbnailLoading(this, e);
        }

        /// <summary>
        /// Fires the <see cref="ThumbnailLoaded"/> event.
        /// </summary>
        internal void RaiseThumbnailLoaded(ThumbnailLoadedEventArgs e)
        {
            if (ThumbnailLoaded != null)
                ThumbnailLoaded(this, e);
        }

        /// <summary>
        /// Fires the <see cref="ThumbnailLoadingException"/> event.
        /// </summary>
        /// <param name="e">The <see cref="ThumbnailLoadingExceptionEventArgs"/> instance containing the event data.</param>
        internal void RaiseThumbnailLoadingException(ThumbnailLoadingExceptionEventArgs e)
        {
            InvalidateViewer();

            if (ThumbnailLoadingException != null)
            {
                if (InvokeRequired)
                    InvokeOnUiThread(thumbnailLoadingExceptionEventHandlerWrapper, new object[] { e });
                else
                    ThumbnailLoadingException(this, e);
            }
        }

        /// <summary>
        /// Fires the <see cref="ThumbnailAdded"/> event.
        /// </summary>
        internal void RaiseThumbnailAdded(object sender, ThumbnailEventArgs e)
        {
            if (IsDisposed)
                return;

            if (ThumbnailAdded != null)
            {
                if (InvokeRequired)
                    InvokeOnUiThread(thumbnailAddedEventHandlerWrapper, new object[] { sender, e });
                else
                    ThumbnailAdded(this, e);
            }

        }

        /// <summary>
        /// Fires the <see cref="ThumbnailChanged"/> event.
        /// </summary>
        private void ThumbnailChangedEventProxy(object sender, ThumbnailEventArgs e)
        {
            if (ThumbnailChanged != null)
            {
                if (InvokeRequired)
                    InvokeOnUiThread(thumbnailChangedEventHandlerWrapper, new object[] { sender, e });
                else
                    ThumbnailChanged(this, e);
            }
        }

        /// <summary>
        /// Fires the <see cref="ThumbnailRemoved"/> event.
        /// </summary>
        private void ThumbnailRemovedEventProxy(object sender, ThumbnailEventArgs e)
        {
            if (ThumbnailRemoved != null)
            {
                if (InvokeRequired)
                    InvokeOnUiThread(thumbnailRemovedEventHandlerWrapper, new object[] { sender, e });
                else
                    ThumbnailRemoved(this, e);
            }
        }

        /// <summary>
        /// Occurs when SelectionRect is changed.
        /// </summary>
        private void SelectionRectChangedEventProxy(EventArgs e)
        {
            if (thumbnailSelectionManager.IsAreaSelectionPerformed)
            {
                // During an area selection, every thumbnail's selection is recomputed from its
                // intersection with the rectangle on every change.
                CalculateScaledThumbnailSize();

                // select the thumbnails, which intersect with the selection rectangle
                for (int i = 0; i < Images.Count; i++)
                {
                    RectangleF thumbnailRect = GetThumbnailRectangle(i);
                    bool isSelected = thumbnailRect.IntersectsWith(thumbnailSelectionManager.SelectionRect);
                    thumbnailSelectionManager.SetIndexSelected(isSelected, i);
                }
                // Called after the per-index updates.
                thumbnailSelectionManager.IgnoreIndicesCache();
            }

            if (SelectionRectChanged != null)
            {
                if (InvokeRequired)
                    InvokeOnUiThread(selectionRectChangedEventHandlerWrapper, new object[] { e });
                else
                    SelectionRectChanged(this, e);
            }
        }

        /// <summary>
        /// Fires the <see cref="HoveredThumbnailChanged"/> event.
        /// </summary>
        private void HoveredThumbnailChangedEventProxy(ThumbnailEventArgs e)
        {
            if (HoveredThumbnailChanged != null)
            {
                if (InvokeRequired)
                    InvokeOnUiThread(hoveredThumbnailChangedEventHandlerWrapper, new object[] { e });
                else
                    HoveredThumbnailChanged(this, e);
            }
        }

        /// <summary>
        /// Fires the <see cref="ThumbnailSizeChanged"/> event.
        /// </summary>
        private void ThumbnailSizeChangedEventProxy(ThumbnailSizeChangedEventArgs e)
        {
            if (ThumbnailSizeChanged != null)
            {
                if (InvokeRequired)
                    InvokeOnUiThread(thumbnailSizeChangedEventHandlerWrapper, new object[] { e });
                else
                    ThumbnailSizeChanged(this, e);
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Occurs when new thumbnail is added.
        /// </summary>
        [Category("IxbevelSoft")]
        [Description("Occurs when new thumbnail is added.")]
        public event EventHandler<ThumbnailEventArgs> ThumbnailAdded;

        /// <summary>
        /// Occurs when the loading progress of thumbnails is changed.
        /// </summary>
        [Category("IxbevelSoft")]
        [Description("Occurs when the loading progress of thumbnails is changed.")]
        public event EventHandler<ThumbnailsLoadingProgressEventArgs> ThumbnailsLoadingProgress;

        /// <summary>
        /// Occurs when thumbnail is loading.
        /// </summary>
        [Category("IxbevelSoft")]
        [Description("Occurs when thumbnail is loading.")]
        public event EventHandler<ThumbnailEventArgs> ThumbnailLoading;

        /// <summary>
        /// Occurs when the loading progress of thumbnail is changed.
        /// </summary>
        [Description("Occurs when the loading progress of thumbnail is changed.")]
        public event EventHandler<ProgressEventArgs> ThumbnailLoadingProgress;

        /// <summary>
        /// Occurs when thumbnail is loaded.
        /// </summary>
        [Category("IxbevelSoft")]
        [Description("Occurs when thumbnail is loaded.")]
        public event EventHandler<ThumbnailLoadedEventArgs> ThumbnailLoaded;

        /// <summary>
        /// Occurs when thumbnail is not loaded because of error.
        /// </summary>
        [Category("IxbevelSoft")]
        [Description("Occurs when thumbnail is not loaded because of error.")]
        public event EventHandler<ThumbnailLoadingExceptionEventArgs> ThumbnailLoadingException;

        /// <summary>
        /// Occurs when thumbnail is changed.
        /// </summary>
        [Category("IxbevelSoft")]
        [Description("Occurs when thumbnail is changed.")]
        public event EventHandler<ThumbnailEventArgs> ThumbnailChanged;

        /// <summary>
        /// Occurs when thumbnail is removed.
        /// </summary>
        [Category("IxbevelSoft")]
        [Description("Occurs when thumbnail is removed.")]
        public event EventHandler<ThumbnailEventArgs> ThumbnailRemoved;

        /// <summary>
        /// Occurs when a thumbnail needs to be drawn.
        /// </summary>
        [Category("IxbevelSoft")]
        [Description("Occurs when a thumbnail needs to be drawn.")]
        public event EventHandler<ThumbnailPaintEventArgs> ThumbnailPainting;

        /// <summary>
        /// Occurs when a thumbnail is drawn.
        /// </summary>
        [Category("IxbevelSoft")]
        [Description("Occurs when a thumbnail needs to be drawn.")]
        public event EventHandler<ThumbnailPaintEventArgs> ThumbnailPainted;

        /// <summary>
        /// Occurs when hovered thumbnail is changed.
        /// </summary>
        [Category("IxbevelSoft")]
        [Description("Occurs when hovered thumbnail is changed.")]
        public event EventHandler<ThumbnailEventArgs> HoveredThumbnailChanged;

        /// <summary>
        /// Occurs when thumbnail size is changed.
        /// </summary>
        [Category("IxbevelSoft")]
        [Description("Occurs when thumbnail size is changed.")]
        public event EventHandler<ThumbnailSizeChangedEventArgs> ThumbnailSizeChanged;

        /// <summary>
        /// Occurs when the <see cref="SelectionRect"/> property is changed.
        /// </summary>
        [Category("IxbevelSoft")]
        [Description("Occurs when the SelectionRect property is changed.")]
        public event EventHandler SelectionRectChanged;

        /// <summary>
        /// Occurs when the appearance of the thumbnail is selected.
        /// </summary>
        [Category("IxbevelSoft")]
        [Description("Occurs when the appearance of the thumbnail is selected.")]
        public event EventHandler<ThumbnailAppearanceSelectedEventArgs> ThumbnailAppearanceSelected;

        #endregion
    }
}
