/*
 * Hosts a PDF viewer user control that wraps the imaging library's ImageViewer and keeps toolbar
 * buttons, navigation panels, track bars, thumbnails, bookmarks and an attachments grid in step
 * with it. Documents enter through LoadPdf, LoadFromFile or LoadFromImage; each first calls Close,
 * then fills the viewer, builds thumbnails and calls EnableControls to refresh page labels, track
 * bars and buttons. Page moves and zoom changes from buttons, menus, text boxes, track bars and
 * the application-wide key filter in PreFilterMessage all go through GoToPage-style methods and
 * the zoom methods, which end in EnableControls or UpdateZoom. Zoom, fit and scroll changes raise
 * PreviewSettingsChanged, and UpdatePreviewSettings applies such settings back while suspendFire
 * stops them from echoing. The fields showThumbnails, showBookmarks, showAtts, showOpenSave and
 * layout are shared by the public properties and the ViewerLayout setter, which reapplies them
 * when the layout changes.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Reflection;
using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.UI;
using Vintasoft.Imaging.UI.VisualTools;
using Vintasoft.Imaging.Utils;
using Vintasoft.Imaging.Text;
using Vintasoft.Imaging.UI.VisualTools.GraphicObjects;
using PDFViewEdit.Properties;

namespace PDFViewEdit
{
   /// <summary>
   /// Represents a PDF viewer control.
   /// </summary>
   public partial class PDFViewer : UserControl, IMessageFilter
   {
       /// <summary>
       /// P/Invoke declaration of the Win32 SendMessage function from user32.dll; CharSet.Auto lets
       /// the runtime pick the ANSI or Unicode entry point.
       /// </summary>
       [DllImport("user32.dll", CharSet = CharSet.Auto)]
       static extern IntPtr SendMessage(IntPtr hWnd, UInt32 Msg, IntPtr wParam, IntPtr lParam);

       

           /// <summary>
           /// Gets the path of the open file.  
           /// </summary>
           public string GetOpenedPath()
           {
               // Holds the path passed to LoadPdf or LoadFromFile; it is an empty string after
               // Close, after a failed load and after LoadFromImage.
               return filePath;
           }

           #region Search

           /// <summary>
           /// Search window, created on the first press of the search button in
           /// toolStripButtonSearchEx_Click and reused after that; it stays null until then.
           /// </summary>
           SearchEx searchEx;
           /// <summary>
           /// Backing array for SearchMru; the search window reads it when its UpdateMru is called.
           /// </summary>
           string[] searchMru;
           /// <summary>
           /// Gets or sets the most recent search words.
           /// </summary>
           /// <value>The most recent search words.</value>
           public string[] SearchMru
           {
               get { return searchMru; }
               // Stores the array even when it is null, but only asks an existing search window to
               // refresh its list for a non-null value; a window created later gets the stored
               // array when it reads it.
               set
               {
                   searchMru = value;
                   if (value != null)
                       if (searchEx != null)
                           searchEx.UpdateMru();
               }
           }

           #endregion

           #region thumbnails

           /// <summary>
           /// Remembered wish for the thumbnails panel; the ViewerLayout setter uses it to decide
           /// whether the panel is shown in view and edit layouts.
           /// </summary>
           bool showThumbnails = true;
           /// <summary>
           /// Gets or sets a value indicating whether to show thumbnails panel or not.
           /// </summary>
           public bool ShowThumbnails
           {
               get { return showThumbnails; }
               // The flag is always stored, but the panels are only touched outside the single
               // layout, because that layout hides all side panels.
               set
               {
                   showThumbnails = value;
                   // In the single layout only the flag changes; switching later to view or edit
                   // makes ViewerLayout apply it.
                   if (layout != Layouts.single)
                   {
                       toolStripButtonThumbs.Checked = value;
                       panelThumbs.Visible = toolStripButtonThumbs.Checked;
                       panelSplitThumbs.Visible = toolStripButtonThumbs.Checked;
                       // Thumbnails, bookmarks and attachments share the left side, so showing one
                       // unchecks the other two buttons and hides their panels and splitters.
                       if (value)
                       {
                           toolStripButtonAtts.Checked = false;
                           toolStripButtonBookmarks.Checked = false;
                           panelBookmarks.Visible = false;
                           panelSplitBookmarks.Visible = false;
                           panelSplitAtts.Visible = false;
                           panelAtts.Visible = false;
                       }
                   }
               }
           }
           #endregion

           #region atts

           /// <summary>
           /// Remembered wish for the attachments panel; the ShowAttachments setter is the only
           /// shown code that writes it.
           /// </summary>
           bool showAtts;
           /// <summary>
           /// Gets or sets a value indicating whether to show the attachments panel or not.
           /// </summary>
           public bool ShowAttachments
           {
               get { return showAtts; }
               // Same pattern as ShowThumbnails: store the flag, skip the panels in the single
               // layout, and when showing, hide the thumbnails and bookmarks panels so only one
               // side panel is visible.
               set
               {
                   showAtts = value;

                   if (layout != Layouts.single)
                   {
                       toolStripButtonAtts.Checked = value;
                       panelAtts.Visible = toolStripButtonAtts.Checked;
                       panelSplitAtts.Visible = toolStripButtonAtts.Checked;
                       if (value)
                       {
                           toolStripButtonThumbs.Checked = false;
                           toolStripButtonBookmarks.Checked = false;
                           panelBookmarks.Visible = false;
                           panelSplitBookmarks.Visible = false;
                           panelSplitThumbs.Visible = false;
                           panelThumbs.Visible = false;
                       }
                   }
               }
           }     
                   #endregion      

           #region Filename

           string filePath = "";
           #endregion

       #region Bookmarks

       /// <summary>
       /// Remembered wish for the bookmarks panel, read by the view branch of the ViewerLayout
       /// setter.
       /// </summary>
       bool showBookmarks;
       /// <summary>
       /// Gets or sets a value indicating whether to show the bookmarks panel or not.
       /// </summary>
       public bool ShowBookmarks
       {
           get { return showBookmarks; }
           // Stores the flag and, outside the single layout, shows or hides the bookmarks panel
           // and splitter; showing it hides the thumbnails and attachments panels.
           set
           {
               showBookmarks = value;

               if (layout != Layouts.single)
               {
                   toolStripButtonBookmarks.Checked = value;
                   panelBookmarks.Visible = toolStripButtonBookmarks.Checked;
                   panelSplitBookmarks.Visible = toolStripButtonBookmarks.Checked;
                   if (value)
                   {
                       toolStripButtonThumbs.Checked = false;
                       toolStripButtonAtts.Checked = false;
                       panelThumbs.Visible = false;
                       panelSplitThumbs.Visible = false;
                       panelSplitAtts.Visible = false;
                       panelAtts.Visible = false;
                   }
               }
           }
       }      

           #endregion

           #region Fit type & zoom

           /// <summary>
           /// Gets or sets the type of the fit.
           /// </summary>
           /// <value>The type of the fit.</value>
           public FitType FitType
           {
               // Derives the fit type from the toolbar check states that UpdateZoom keeps in sync
               // with the viewer; the first checked button wins in the order best fit, width,
               // height, actual, and none checked means a free zoom value.
               get
               {
                   if (toolStripButtonBestFit.Checked)
                       return FitType.all;
                   else if (toolStripButtonFitWidth.Checked)
                       return FitType.width;
                   else if (toolStripButtonFitHeight.Checked)
                       return FitType.height;
                   else if (toolStripButtonActual.Checked)
                       return FitType.actualView;
                   else
                       return FitType.zoomValue;
               }
               // Each fit value is routed to the matching public method so the viewer, the buttons
               // and the PreviewSettingsChanged event stay consistent.
               set
               {
                   if (value == FitType.all)
                       BestFit();
                   else if (value == FitType.width)
                       FitWidth();
                   else if (value == FitType.height)
                       FitHeight();
                   else if (value == FitType.actualView)
                       ActualView();
                   else if (value == FitType.zoomValue)
                   {
                       // Choosing zoomValue only unchecks the fit buttons; the viewer's size mode
                       // and zoom are left as they are, so the caller sets ZoomFactor separately.
                       toolStripButtonFitHeight.Checked = false;
                       toolStripButtonFitWidth.Checked = false;
                       toolStripButtonActual.Checked = false;
                       toolStripButtonBestFit.Checked = false;
                   }
               }
           }

           /// <summary>
           /// Gets or sets the zoom factor, in %.
           /// </summary>
           /// <value>The zoom factor, in %.</value>
           public int ZoomFactor
           {
               get
               {
                   // Reads the viewer's zoom percentage directly, so the value reflects whatever
                   // fit mode last computed it.
                   return imageViewer1.Zoom;
               }
               set
               {
                   // Sets the zoom without changing the viewer's SizeMode and writes the value
                   // with a percent sign into the zoom box, e.g. 150 shows as "150%".
                   this.imageViewer1.Zoom = value;
                   toolStripTextBoxZoom.Text = value.ToString() + "%";
               }
           }

           #endregion

           #region Info

           /// <summary>
           /// Gets or sets a value indicating whether to show the about button or not.
           /// </summary>
           public bool ShowAboutButton
           {
               get { return toolStripButtonInfo.Visible; }
               set { toolStripButtonInfo.Visible = value; }
           }
           #endregion

           #region thumbnails width
           /// <summary>
           /// Gets or sets the width of the thumbnails.
           /// </summary>
           public int ThumbnailsWidth
           {
               // Width in pixels of the thumbnails panel; the setter keeps the current height.
               get { return panelThumbs.Size.Width; }
               set { panelThumbs.Size = new Size(value, panelThumbs.Size.Height); }
           }
           #endregion

           #region Atts width

           /// <summary>
           /// Gets or sets the width of the attachments.
           /// </summary>
           public int AttachmentsWidth
           {
               get { return panelAtts.Size.Width; }
               set { panelAtts.Size = new Size(value, panelAtts.Size.Height); }
           }

           #endregion
           #region Bookmarks width

           /// <summary>
           /// Gets or sets the width of the bookmarks panel.
           /// </summary>
           public int BookmarksWidth
           {
               get { return panelBookmarks.Size.Width; }
               set { panelBookmarks.Size = new Size(value, panelBookmarks.Size.Height); }
           }

           #endregion

           #region Open & Save

           /// <summary>
           /// Remembered wish for the open, save and save-as buttons, applied by this property and
           /// again by the ViewerLayout setter.
           /// </summary>
           bool showOpenSave = false;
           /// <summary>
           /// Gets or sets a value indicating whether to show or not the open and save buttons.
           /// </summary>
           public bool ShowOpenSaveButtons
           {
               get
               {
                   return showOpenSave;
               }
               // The flag is always stored; buttons change only in the view and edit layouts, and
               // save and save-as only in edit, so view never shows save buttons.
               set
               {
                   showOpenSave = value;
                   // In the single layout the whole toolbar is hidden, so nothing is changed here;
                   // ViewerLayout applies the flag on the next switch.
                   if (layout == Layouts.edit || layout == Layouts.view)
                   {
                       toolStripButtonOpen.Visible = value;
                       toolStripSeparator4.Visible = value;

                       if (layout == Layouts.edit)
                       {
                           toolStripButtonSave.Visible = value;
                           toolStripButtonSaveAs.Visible = value;
                       }

                   }
               }
           }

           #endregion

           #region Get information
           /// <summary>
           /// Gets the pages count.
           /// </summary>
           public int PageCount
           {
               get
               {
                   // Counts the images in the viewer, which for a PDF is one per page and for
                   // LoadFromImage is the image's frame count.
                   return imageViewer1.Images.Count;
               }

           }
           /// <summary>
           /// Gets the current page.
           /// </summary>
           public int CurrentPage
           {
               get
               {
                   // Zero-based index of the focused page; GoToPage and the page text box use
                   // one-based numbers.
                   return imageViewer1.FocusedIndex;

               }

           }

           #endregion
           #region Search visible?

           /// <summary>
           /// Backing flag for ShowSearchControls; the setter also shows or hides the search button
           /// and its separator.
           /// </summary>
           bool showSearch = true;
           /// <summary>
           /// Gets or sets a value indicating whether to show the search panel.
           /// </summary>
           public bool ShowSearchControls
           {
               get
               {
                   return showSearch;
               }
               set
               {
                   showSearch = value;
                   // The separator before the search button goes with the button so the toolbar
                   // does not show a stray divider.
                   toolStripSeparator2.Visible = value;
                   toolStripButtonSearchEx.Visible = value;
               }
           }

           #endregion Search

           #region Print

           /// <summary>
           /// Gets or sets a value indicating whether [show print button].
           /// </summary>
           /// <value><c>true</c> if [show print button]; otherwise, <c>false</c>.</value>
           public bool ShowPrintButton
           {
               get
               {
                   return toolStripButtonPrint.Visible;
               }
               set
               {
                   toolStripButtonPrint.Visible = value;
               }
           }
           #endregion

           #region thumbs
           bool showThumbnailsButton = true;

           /// <summary>
           /// Gets or sets a value indicating whether to show the button responsible with 
           /// hiding or not the thumbnails.
           /// </summary>
           public bool ShowThumbnailsButton
           {
               get
               {
                   return showThumbnailsButton;
               }
               set
               {
                   showThumbnailsButton = value;
                   // After changing the button's visibility, ShowSeparator re-derives the left
                   // separator from all three panel buttons.
                   toolStripButtonThumbs.Visible = value;
                   ShowSeparator();
               }
           }

           #endregion

           #region atts

           bool showAttsButton = true;
           /// <summary>
           /// Gets or sets a value indicating whether to show the button responsible with
           /// hiding the attachments panel.
           /// </summary>
           public bool ShowAttachmentsButton
           {
               get
               {
                   return showAttsButton;
               }
               set
               {
                   showAttsButton = value;
                   toolStripButtonAtts.Visible = value;
                   ShowSeparator();
               }
           }

           /// <summary>
           /// Keeps the separator after the thumbnails, bookmarks and attachments buttons visible
           /// only while at least one of them is visible; the non-short-circuit OR reads all three
           /// flags.
           /// </summary>
           void ShowSeparator()
           {
               toolStripSeparatorLeft.Visible = toolStripButtonThumbs.Visible |
                   toolStripButtonBookmarks.Visible | toolStripButtonAtts.Visible;
           }
           #endregion

           #region bookmarks

           bool showBookmarksButton = true;
           /// <summary>
           /// Gets or sets a value indicating whether to show or not the button responsible with
           /// hiding the bookmarks  panel.
           /// </summary>
           public bool ShowBookmarksButton
           {
               get
               {
                   return showBookmarksButton;
               }
               set
               {
                   showBookmarksButton = value;
                   toolStripButtonBookmarks.Visible = value;
                   ShowSeparator();
               }
           }

           #endregion

           #region Hide text tools
           /// <summary>
           /// Hides the text tools.
           /// </summary>
           public void HideTextTools()
           {
               // Hides the text selection and magnifier buttons, their separator, and the copy
               // item with the separator after it in the viewer's context menu; nothing shown here
               // makes them visible again.
               toolStripSeparator1.Visible = false;
               toolStripButtonText.Visible = false;
               toolStripButtonMagnifier.Visible = false;
               copyToolStripMenuItem.Visible = false;
               toolStripMenuItem1.Visible = false;
           }

           #endregion

           #region Hide navigationtools
           /// <summary>
           /// Hides the navigation tools.
           /// </summary>
           public void HideNavigationTools()
           {
               // Hides both page navigation strips, the print-layout strip and the view-layout
               // strip.
               panelPrint.Visible = false;
               panelView.Visible = false;
           }

           #endregion

           #region Viewer type

           /// <summary>
           /// Current layout; view is the default until ViewerLayout is set.
           /// </summary>
           Layouts layout = Layouts.view;
           /// <summary>
           /// Gets or sets the viewer mode.
           /// </summary>
           [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
           [Browsable(false)]
           public Layouts ViewerLayout
           {
               get
               {
                   return layout;
               }
               set
               {

                   // The new value is stored first so the property setters called later see it;
                   // each branch then sets every panel it manages.
                   layout = value;
                   // Single layout: only the print-style navigation strip and its top border panel
                   // stay, the toolbar and all side panels are hidden, and the viewer fits the
                   // whole page.
                   if (layout == Layouts.single)
                   {
                       panel1.Visible = true;
                       panel2.Visible = false;
                       panel3.Visible = false;
                       panelThumbs.Visible = false;
                       panelSplitThumbs.Visible = false;
                       panelBookmarks.Visible = false;
                       panelSplitBookmarks.Visible = false;
                       panelPrint.Visible = true;
                       panelAtts.Visible = false;
                       panelSplitAtts.Visible = false;
                       panelView.Visible = false;
                       toolStripViewer.Visible = false;
                       // BestFit is forced because without a toolbar the user cannot change the
                       // fit.
                       imageViewer1.SizeMode = ImageSizeMode.BestFit;
                   }

                   // View layout: shows the toolbar and the view navigation strip, restores the
                   // thumbnails and bookmarks panels from their flags and shows only the open
                   // button, not save or save-as.
                   if (layout == Layouts.view)
                   {

                       panel1.Visible = false;
                       panel2.Visible = true;
                       panel3.Visible = true;
                       panelThumbs.Visible = showThumbnails;
                       panelSplitThumbs.Visible = showThumbnails;
                       panelBookmarks.Visible = showBookmarks;
                       panelSplitBookmarks.Visible = showBookmarks;
                       panelPrint.Visible = false;
                       panelView.Visible = true;
                       toolStripViewer.Visible = true;
                       toolStripButtonOpen.Visible = showOpenSave;
                       toolStripSeparator4.Visible = showOpenSave;
                   }

                   // Edit layout: like view, but also shows save and save-as when showOpenSave is
                   // set; the bookmarks panels keep whatever visibility they had.
                   if (layout == Layouts.edit)
                   {
                       panel1.Visible = false;
                       panel2.Visible = true;
                       panel3.Visible = true;
                       panelThumbs.Visible = showThumbnails;
                       panelSplitThumbs.Visible = showThumbnails;
                       panelPrint.Visible = false;
                       panelView.Visible = true;
                       toolStripViewer.Visible = true;
                       toolStripButtonOpen.Visible = showOpenSave;
                       toolStripSeparator4.Visible = showOpenSave;
                       toolStripButtonSave.Visible = showOpenSave;
                       toolStripButtonSaveAs.Visible = showOpenSave;
                   }
               }
           }
           #endregion

           #region Global variables
           /// <summary>
           /// Screen position of the cursor when a drag on a splitter started; the attachments
           /// splitter subtracts it from the current cursor position to get the drag distance.
           /// </summary>
           Point crt = Point.Empty;
           /// <summary>
           /// Width of the thumbnails panel at the start of a splitter drag.
           /// </summary>
           int origWidth;
           /// <summary>
           /// Width of the bookmarks panel at the start of a splitter drag.
           /// </summary>
           int origWidthB;
           /// <summary>
           /// Width of the attachments panel at the start of a splitter drag, set in
           /// panelSplitAtts_MouseDown.
           /// </summary>
           int origWidthA;
           /// <summary>
           /// Preset zoom steps in ascending order; ZoomIn and ZoomOut search this array, so it
           /// must stay sorted.
           /// </summary>
           int[] zooms = new int[] { 10, 25, 50, 75, 100, 125, 150, 200, 300, 400 };
           /// <summary>
           /// One-shot timer that selects all text in a box shortly after it gets focus; its Tag
           /// carries the TextBox to select.
           /// </summary>
           Timer selectTimer = new Timer();
           /// <summary>
           /// Timer started in the constructor and checked by TimerSize_Tick once per second; it
           /// stops and disposes itself after its eleventh tick.
           /// </summary>
           Timer timerSize = new Timer();
           /// <summary>
           /// Assembly full name stored by Unlock and read by TimerSize_Tick; it stays empty until
           /// Unlock is called.
           /// </summary>
           string mruIndex = "";
           /// <summary>
           /// Default visual tool for dragging the page; the search, text and magnifier handlers
           /// switch back to this instance.
           /// </summary>
           PanTool panTool = new PanTool();

           MagnifierTool magTool = new MagnifierTool();//magnifier tool - from toolbar
           /// <summary>
           /// Text selection tool used for search and copy; selected text is drawn with a blue
           /// brush at alpha 56 out of 255 so the text stays readable beneath it.
           /// </summary>
           TextSelectionTool selTool = new TextSelectionTool(new SolidBrush(Color.FromArgb(56, Color.Blue))); // text selection tool - from toolbar


           //the list of custom buttons:
           List<ToolStripButton> customButtons = new List<ToolStripButton>();

           #endregion


           #region Constructor
           /// <summary>
           /// Initializes a new instance of the <see cref="PDFViewer"/> class.
           /// </summary>
           public PDFViewer()
           {

               // Logging setup failures are swallowed so the control can still be created without
               // a log.
               try
               {
                   Log2.Common.LogFileEx.Init("debug_log2");
               }
               catch
               {

               }
               // Controls must exist before the timers, tools and events below reference them.
               InitializeComponent();

               // The new search window is not stored, so the searchEx field stays null until the
               // search button creates one.
               new SearchEx(this);

               // Reading Handle creates the window handle of each direct child control if it does
               // not exist yet; the empty if body does nothing else.
               foreach (Control x in this.Controls)
               {
                   if (x.Handle == IntPtr.Zero)
                   { }
               }
               // A 200 ms delay lets focus change and the click that caused it finish before
               // SelectTimer_Tick selects the text.
               selectTimer.Interval = 200;
               selectTimer.Tick += new EventHandler(SelectTimer_Tick);



               
               
               // Ticks once per second; TimerSize_Tick counts the ticks and acts on the eleventh.
               timerSize.Interval = 1000;
               timerSize.Tick += new EventHandler(TimerSize_Tick);
                countSize = 0;
                timerSize.Start();   
               
           

               // Dragging is the default interaction until the text, magnifier or search tools are
               // chosen.
               imageViewer1.VisualTool = panTool;

               #region tool events
               // Search results arrive asynchronously through this event, which focuses the page
               // and scrolls to the match.
               selTool.TextSearched += new EventHandler<TextSearchedEventArgs>(SelTool_TextSearched);           

               // Both scroll notifications fire PreviewSettingsChanged so listeners can store the
               // scroll position.
               imageViewer1.ScrollChanged += ImageViewer1_ScrollChanged;
               imageViewer1.AutoScrollPositionExChanged += ImageViewer1_AutoScrollPositionExChanged;

               #endregion

           }
           #region Fire Event
           /// <summary>
           /// Reports scroll changes through the shared preview-settings event; suspendFire blocks
           /// it while UpdatePreviewSettings runs.
           /// </summary>
           private void ImageViewer1_AutoScrollPositionExChanged(object sender, Vintasoft.Imaging.PropertyChangedEventArgs<PointF> e)
           {
               FirePreviewSettingsChanged();
           }

           private void ImageViewer1_ScrollChanged(object sender, Vintasoft.Imaging.PropertyChangedEventArgs<Point> e)
           {
               FirePreviewSettingsChanged();
           }

           #endregion

           /// <summary>
           /// Registers the control as an application-wide message filter for keyboard shortcuts
           /// and removes it when the control is disposed.
           /// </summary>
           protected override void OnLoad(EventArgs e)
           {
               base.OnLoad(e);
               // The filter sees messages for every window in the application; PreFilterMessage
               // narrows them to this control's children.
               Application.AddMessageFilter(this);
               // The removal is tied to Disposed so the application does not keep calling a
               // disposed control.
               this.Disposed += delegate (object ob, EventArgs ex)
               {
                   Application.RemoveMessageFilter(this);
               };

               // Toolbar zoom, tool and print buttons start disabled at run time until a document
               // is loaded; the designer keeps them enabled.
               if (!DesignMode)
                   EnableControls(false);

           }

           /// <summary>
           /// Returns true only when both corners of the text region lie inside the viewer's
           /// visible image rectangle, so a partly visible match counts as hidden.
           /// </summary>
           private bool IsTextRegionVisibleInViewer(VintasoftImage image, TextRegion region)
           {
               // Images not backed by a PDF page cannot convert units, so the method treats them
               // as not visible.
               PdfPage page = PdfDocumentController.GetPageAssociatedWithImage(image);

               // if the image does not have PdfPage
               if (page == null)
                   return false;

               // get the region bounds
               PointF leftTop = region.Rectangle.Location;
               // Bottom-right corner computed from the rectangle, e.g. X 100, Width 50 gives 150.
               PointF rightBottom = new PointF(region.Rectangle.X + region.Rectangle.Width, region.Rectangle.Y + region.Rectangle.Height);

               // convert region bounds to screen resolution
               page.UnitsToPixels(ref leftTop, imageViewer1.Image.Resolution);
               page.UnitsToPixels(ref rightBottom, imageViewer1.Image.Resolution);

               // get image viewer visible bounds
               RectangleF viewerBounds = imageViewer1.ViewerState.ImageVisibleRect;

               // Both corners are in image pixels at the focused image's resolution, the same
               // space as ImageVisibleRect.
               return viewerBounds.Contains(leftTop) && viewerBounds.Contains(rightBottom);
           }
           /// <summary>
           /// Scrolls so the middle of a text region sits in the viewer, after converting its
           /// corners from page units to pixels.
           /// </summary>
           private void ScrollToRegion(VintasoftImage image, TextRegion region)
           {
               PdfPage page = PdfDocumentController.GetPageAssociatedWithImage(image);

               // if the image does not have PdfPage
               if (page == null)
                   return;

               // get the region bounds
               PointF leftTop = region.Rectangle.Location;
               PointF rightBottom = new PointF(region.Rectangle.X + region.Rectangle.Width, region.Rectangle.Y + region.Rectangle.Height);

               // convert region bounds to screen resolution
               page.UnitsToPixels(ref leftTop, imageViewer1.Image.Resolution);
               page.UnitsToPixels(ref rightBottom, imageViewer1.Image.Resolution);

               // scroll viewer to the center of the region
               imageViewer1.ScrollToPoint(new PointF((leftTop.X + rightBottom.X) / 2, (leftTop.Y + rightBottom.Y) / 2));
           }
           /// <summary>
           /// Handles the result of selTool.FindText started by Search: no match shows a message
           /// and clears the selection, a match focuses its page, selects it and scrolls only if it
           /// is not fully visible.
           /// </summary>
           private void SelTool_TextSearched(object sender, TextSearchedEventArgs e)
           {
               Cursor = Cursors.Default;
               // The cursor is reset first because Search shows a wait cursor that must end
               // whether or not text was found.
               if (e.FoundTextRegion == null)
               {
                   MessageBox.Show(PDFViewEdit.Properties.Resources.up);
                   // Selecting all and then clearing the selection leaves no highlighted text
                   // behind after a failed search.
                   selTool.SelectAll();
                   selTool.ClearSelection();
                   return;
               }

               // show page with found region
               imageViewer1.FocusedIndex = e.ImageIndex;
               // select found region
               selTool.SelectedRegion = e.FoundTextRegion;

               // if the found region is not visible in the viewer
               if (!IsTextRegionVisibleInViewer(e.Image, e.FoundTextRegion))
                   ScrollToRegion(e.Image, e.FoundTextRegion);
           }

           /// <summary>
           /// Only forwards to the base class.
           /// </summary>
           protected override void DestroyHandle()
           {
               base.DestroyHandle();
           }

           /// <summary>
           /// Number of TimerSize_Tick calls so far; the constructor starts it at zero.
           /// </summary>
           int countSize;
           /// <summary>
           /// On the eleventh tick, about eleven seconds after construction, stops and disposes the
           /// timer, then compares the text after "PublicKeyToken=" in mruIndex with a fixed list
           /// and shows pictureBox1 when it finds no match.
           /// </summary>
           private void TimerSize_Tick(object sender, EventArgs e)
           {
               countSize++;
               // Ticks one to ten only count, so Unlock has that long to set mruIndex before the
               // check.
               if (countSize > 10)
               {
                   Timer t = sender as Timer;
               t.Stop();
                   t.Dispose();
                   List<string> list = new List<string>();
                   list.Add("ce1ff7ea0c45d882");
                   list.Add("d8cf836f61e8ee0b");
                   list.Add("aa536ec02590d2ad");

                   bool found = false;
                   if (mruIndex.Length > 0)
                   {
                       // With no key token in the stored name, found stays false.
                       int keyIndex = mruIndex.IndexOf("PublicKeyToken=");
                       if (keyIndex >= 0)
                       {
                           // 15 is the length of "PublicKeyToken=", so the substring starts right
                           // after the equals sign and runs to the end of the name.
                           string new1 = mruIndex.Substring(keyIndex + 15);
                           foreach (string s in list)
                           {
                               if (s == new1)
                               {
                                   found = true;
                                   break;
                               }
                           }
                       }
                   }
                   // pictureBox1 is shown when mruIndex is empty, lacks the token or matches none
                   // of the list entries.
                   if (found == false)
                   {
                       pictureBox1.Visible = true;
                   }
                  

               }
               

           }
           /// <summary>
           /// Packs two 16-bit values into one int, low part in bits 0–15 and high part in bits
           /// 16–31.
           /// </summary>
           public int MakeLong(short lowPart, short highPart)
           {
               // The low part is cast to ushort so a negative value does not sign-extend:
               // MakeLong(1, 2) gives 0x00020001 = 131073, and MakeLong(-1, 0) gives 65535.
               return (int)(((ushort)lowPart) | (uint)(highPart << 16));
           }


           /// <summary>
           /// One-shot: stops itself, then selects all text in the box placed in Tag by the Enter
           /// handlers.
           /// </summary>
           private void SelectTimer_Tick(object sender, EventArgs e)
           {
               selectTimer.Stop();
               // Tag is cleared after use, so a later tick without a new Enter does nothing.
               if (selectTimer.Tag != null)
               {
                   ((TextBox)selectTimer.Tag).SelectAll();
                   selectTimer.Tag = null;
               }
           }
           #endregion

           #region EnableControls

           /// <summary>
           /// Enables or disables the size labels and the toolbar items that need a document: zoom,
           /// fit, magnifier, text, search and print; the parameterless overload handles the page
           /// navigation controls.
           /// </summary>
           private void EnableControls(bool enable)
           {
               labelSize.Enabled = enable;
               labelSize1.Enabled = enable;
               labelSize2.Enabled = enable;

               toolStripLabelZoom.Enabled = enable;
               toolStripButtonZoomIn.Enabled = enable;
               toolStripButtonZoomOut.Enabled = enable;
               toolStripTextBoxZoom.Enabled = enable;
               toolStripSplitButtonZoom.Enabled = enable;
               toolStripButtonBestFit.Enabled = enable;
               toolStripButtonFitWidth.Enabled = enable;
               toolStripButtonFitHeight.Enabled = enable;
               toolStripButtonActual.Enabled = enable;
               toolStripButtonMagnifier.Enabled = enable;
               toolStripButtonText.Enabled = enable;
               toolStripButtonSearchEx.Enabled = enable;
               toolStripButtonPrint.Enabled = enable;
           }
           #endregion

           #region Close

           /// <summary>
           /// Closes the document.
           /// </summary>
           public void Close()
           {
               // Empties the attachments grid, disposes the PDF document and all viewer images,
               // resets thumbnails and navigation, clears the path and raises DocumentClosed.
               dataGridViewAtts.Rows.Clear();
               // pdf is only set by LoadPdf; after LoadFromFile or LoadFromImage it stays null and
               // this step is skipped.
               if (pdf != null)
               {
                   try
                   {
                       pdf.Dispose();
                   }
                   catch
                   {
                       pdf.Dispose();
                   }
                   pdf = null;
               }
               // Disposes the viewer images as well as removing them, so nothing keeps the stream
               // data alive.
               imageViewer1.Images.ClearAndDisposeItems();

               thumbnails1.ClearThumbnails();
               // Processes pending messages so the emptied thumbnail list is handled before
               // Refresh repaints it.
               Application.DoEvents();
               thumbnails1.Refresh();
               
               // Every child of both navigation strips is disabled; EnableControls re-enables them
               // per page when a document loads.
               foreach (Control x in panelPrint.Controls)
                   x.Enabled = false;

               foreach (Control x in panelView.Controls)
                   x.Enabled = false;

               labelSize.Text = "";
               labelSize1.Text = "";
               labelSize2.Text = "";
               // Track bars go back to the first position while no pages are shown.
               trackBarPage.Value = 1;
               trackBarView.Value = 1;
               labelPage.Text = "";
               labelVPage.Text = "";
               labelVPage1.Text = "";
               textBoxPage.Visible = false;
               EnableControls(false);
               // GetOpenedPath returns an empty string from here on.
               filePath = "";

               // Raised on every Close, including the one at the start of each load method, so
               // listeners also see a close before each open.
               if (DocumentClosed != null)
                   DocumentClosed();
           }
           #endregion

           #region Delegates
           /// <summary>
           /// The document opened delegate.
           /// </summary>
           /// <param name="path"></param>
           public delegate void DocumentOpenedDelegate(string path);

           /// <summary>
           /// Occurs when the document is opened.
           /// </summary>
           public event DocumentOpenedDelegate DocumentOpened;

           /// <summary>
           /// The document closed delegate.
           /// </summary>
           public delegate void DocumentClosedDelegate();

           /// <summary>
           /// Occurs when the document is closed.
           /// </summary>
           public event DocumentClosedDelegate DocumentClosed;

           /// <summary>
           /// Delegate type with no parameters and no return value for a thumbnail text update.
           /// </summary>
           private delegate void ChangeThumbnailsTextDelegate();
           #endregion

           #region ExtractAtts

           private void ExtractAtts()
           {
           }
           #endregion

           #region ExtractBookmarks

           /// <summary>
           /// The bookmark tree needs the viewer first so that it has a target when it loads the
           /// document's outline.
           /// </summary>
           private void ExtractBookmarks()
           {
               bookmarkTree1.SetViewer(imageViewer1);
               bookmarkTree1.LoadFromDocument(pdf);
           }
           #endregion

           #region Open PDF

           /// <summary>
           /// Loads the document.
           /// </summary>
           /// <param name="filePath">The file path.</param>
           public void LoadFromFile(string filePath)
           {
               // Loads any image file the viewer can decode; on any exception it closes again and
               // returns without a message.
               Close();
               try
               {
                   // The whole file is read into memory, so the file on disk is not held open
                   // while the document is shown.
                   MemoryStream stream = new MemoryStream(File.ReadAllBytes(filePath));
                   imageViewer1.Images.Add(stream,true);


                   // The parameterless overload updates page labels and track bars for the new
                   // images; the bool overload then enables the toolbar items.
                   EnableControls();
                   EnableControls(true);
                   this.filePath = filePath;


                   if (DocumentOpened != null)
                       DocumentOpened(filePath);
                   // One thumbnail slot per viewer image; since pdf is null here,
                   // thumbnails1_GetImage returns null for each of them.
                   thumbnails1.CreateThumbnails(imageViewer1.Images.Count);
                   imageViewer1.Focus();

                   // Adds the blank-page overlay when BlankPages lists the focused page, otherwise
                   // installs a fresh pan tool.
                   InitGraphicsObject();
               }
               catch
               {

                   // Close resets the control after a partial load, such as images added before a
                   // later step threw.
                   Close();
               }
           }
           /// <summary>
           /// Shows an in-memory image instead of a file; filePath is set to empty, so
           /// DocumentOpened receives an empty string.
           /// </summary>
           public void LoadFromImage(Image image)
           {
               Close();
               try
               {
                   imageViewer1.Images.Add(image, true);


                   EnableControls();
                   EnableControls(true);
                   // No file backs this document, so GetOpenedPath returns an empty string.
                   this.filePath = "";


                   if (DocumentOpened != null)
                       DocumentOpened(filePath);
                   thumbnails1.CreateThumbnails(imageViewer1.Images.Count);
                   imageViewer1.Focus();
               }
               catch
               {

                   Close();
               }
           }
           /// <summary>
           /// PDF document opened by LoadPdf; it supplies page sizes for the size labels and
           /// renders thumbnails, and stays null for non-PDF loads.
           /// </summary>
           PdfDocument pdf;
           /// <summary>
           /// In-memory copy of the PDF file, opened as the PdfDocument and also added to the
           /// viewer's image collection.
           /// </summary>
           Stream pdfStream;

           /// <summary>
           /// Loads the PDF.
           /// </summary>
           /// <param name="filePath">The file path.</param>
           /// <returns></returns>
           public bool LoadPdf(string filePath)
           {
               // Opens a PDF file, fills the viewer, bookmarks and thumbnails, and returns true;
               // on failure it shows the exception message, closes and returns false.
               Close();

               try
               {
                   // Reading the whole file into memory leaves the file itself unlocked while
                   // viewing.
                   pdfStream = new MemoryStream(File.ReadAllBytes(filePath));
                   // The document object and the viewer use the same stream, so it must stay open
                   // until Close disposes the document and images.
                   pdf = new PdfDocument(pdfStream);
                   imageViewer1.Images.Add(pdfStream);                   
                   
                   // Bookmarks are loaded after the viewer has its pages, since the tree is given
                   // this viewer as its target.
                   ExtractBookmarks();
                   ExtractAtts();
                   EnableControls();
                   EnableControls(true);
                   this.filePath = filePath;

                  
                   if (DocumentOpened != null)
                       DocumentOpened(filePath);

                   // Thumbnail count comes from the PDF page count, matching the indexes
                   // thumbnails1_GetImage will ask for.
                   thumbnails1.CreateThumbnails(pdf.Pages.Count);
                   imageViewer1.Focus();

                   return true;
               }
               catch (Exception e)
               {

                   // Unlike LoadFromFile, a failure here is reported to the user before the
                   // control is reset.
                   MessageBox.Show(e.Message);
                   Close();
               }

               return false;
           }

           #endregion

           #region Split
           private void panelSplit_MouseMove(object sender, MouseEventArgs e)
           {

           }

           private void panelSplit_MouseDown(object sender, MouseEventArgs e)
           {

           }

           private void PDFViewer_SizeChanged(object sender, EventArgs e)
           {
               
           }

           /// <summary>
           /// Asks the user for a password through the Password dialog; the ref value is only
           /// replaced when the dialog returns OK, so on cancel the caller keeps what it passed in.
           /// </summary>
           private void gdViewer1_PdfPasswordRequest(ref string PassWord)
           {
               using (Password p = new Password())
               {
                   if (p.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                   {

                       PassWord = p.Pw;
                   }
               }
           }
           #endregion

           #region interface
           /// <summary>
           /// Refreshes navigation labels and buttons when the page changes.
           /// </summary>
           private void gdViewer1_PageChanged()
           {
               EnableControls();
           }



           /// <summary>
           /// Converts PDF points (1/72 inch) to millimetres: 595 points / 72 × 25.4 ≈ 209.9 mm.
           /// </summary>
           private float ConvertToMM(float points)
           {
               return points / 72 * 25.4f;
           }
           /// <summary>
           /// Tidies a number string for the size labels: removes thousands commas, strips trailing
           /// zeros and a trailing point, and rounds off small fractional noise near a whole
           /// number.
           /// </summary>
           private string Normalize(string value)
           {
               // Commas are removed before any other step, so "1,234.5" becomes "1234.5".
               value = value.Replace(",","");
               if (value.Contains(".") == false)
                   return value;
               // Trailing zeros and then a bare point are removed: "210.500" becomes "210.5" and
               // "210.000" becomes "210".
               value = value.TrimEnd(new char[] { '0' });
               value = value.TrimEnd(new char[] { '0' });
               value = value.TrimEnd(new char[] { '.' });

               // Two-digit fractions .01 to .05 are dropped: "210.02" becomes "210".
               if (value.EndsWith(".01") || value.EndsWith(".02") || value.EndsWith(".03") || value.EndsWith(".04") || value.EndsWith(".05"))
                   value = value.Substring(0, value.Length - 3);

               // Two-digit fractions .95 to .99 round up to the next whole number: "296.98"
               // becomes "296" and then "297"; int.Parse requires the remaining part to be an
               // integer.
               if (value.EndsWith(".99") || value.EndsWith(".98") || value.EndsWith(".97") || value.EndsWith(".96") || value.EndsWith(".95"))
               {
                   value = value.Substring(0, value.Length - 3);
                   value = (int.Parse(value) + 1).ToString();
               }


               return value;
           }

           /// <summary>
           /// Recomputes everything that depends on the focused page: page labels, the page box,
           /// both track bars, the page size labels, the enabled state of the step buttons and the
           /// zoom display.
           /// </summary>
           private void EnableControls()
           {
               
               // FocusedIndex is zero-based; labels and track bars use one-based page numbers.
               int currentPage = imageViewer1.FocusedIndex + 1;
               int maxPages = imageViewer1.Images.Count;
               labelPage.Text = PDFViewEdit.Properties.Resources.page + " " + currentPage.ToString() + '\n' + PDFViewEdit.Properties.Resources.from + " " + maxPages.ToString();
               labelVPage.Text = PDFViewEdit.Properties.Resources.page;
               textBoxPage.Text = currentPage.ToString();
               labelVPage1.Text = PDFViewEdit.Properties.Resources.strOf + maxPages.ToString();
               labelPage.Enabled = true;
               labelVPage.Enabled = true;
               labelVPage1.Enabled = true;
               textBoxPage.Visible = true;
               textBoxPage.Enabled = true;
               // Track bar range updates are wrapped so an out-of-range assignment, such as with
               // no pages, does not stop the label and button updates that follow.
               try
               {
                   trackBarPage.Maximum = maxPages;
                   trackBarPage.Minimum = 1;
                   trackBarPage.Value = currentPage > 0 ? currentPage : 1;
                   trackBarPage.Enabled = true;

                   trackBarView.Maximum = maxPages;
                   trackBarView.Minimum = 1;
                   trackBarView.Value = currentPage > 0 ? currentPage : 1;
                   trackBarView.Enabled = true;
               }
               catch
               {

               }


               // Page size is only known for PDFs; for other images the labels keep their current
               // text.
               if (pdf != null)
                   if (pdf.Pages.Count >= imageViewer1.FocusedIndex)
                   {
                       SizeF size = pdf.Pages[imageViewer1.FocusedIndex].Size;

                       // Points become millimetres and are formatted as whole numbers with at
                       // least two digits: an A4 width of 595.2 points is 209.97 mm and shows as
                       // "210".
                       string sizeW = Normalize((size.Width / 72 * 25.4).ToString("00", CultureInfo.InvariantCulture));
                       string sizeH = Normalize((size.Height / 72 * 25.4).ToString("00", CultureInfo.InvariantCulture));
                       labelSize.Text = sizeW + " x " + sizeH + " mm";
                       labelSize1.Text = sizeW + " mm";
                       labelSize2.Text = sizeH + " mm";

                   }
                   else
                       labelSize.Text = labelSize1.Text = labelSize2.Text = "";


               // Previous and first are enabled from page 2 on; next and last until the final
               // page, e.g. page 3 of 3 disables next and last.
               buttonPrev.Enabled = currentPage > 1;
               buttonNext.Enabled = currentPage < maxPages;
               buttonViewPrev.Enabled = currentPage > 1;
               buttonViewNext.Enabled = currentPage < maxPages;
               buttonFirst.Enabled = currentPage > 1;
               buttonLast.Enabled = currentPage < maxPages;

               // Zoom text and fit buttons are refreshed too, because fit modes can change the
               // zoom when the page changes.
               UpdateZoom();


           }
           private void buttonPrev_Click(object sender, EventArgs e)
           {
               GoToPreviousPage();
           }

           private void buttonNext_Click(object sender, EventArgs e)
           {
               GoToNextPage();
           }

           /// <summary>
           /// Moves the viewer to the track bar's one-based page, skipping the move when it is
           /// already there or past the last image.
           /// </summary>
           private void trackBarPage_ValueChanged(object sender, EventArgs e)
           {
               // EnableControls sets the track bar value too; since that value then equals
               // FocusedIndex + 1, the check stops the change from looping back here.
               if (trackBarPage.Value != imageViewer1.FocusedIndex + 1 && imageViewer1.Images.Count >= trackBarPage.Value)
               {
                   imageViewer1.FocusedIndex = trackBarPage.Value - 1;
                   EnableControls();

               }
           }

           /// <summary>
           /// Draws a shadow line down the left and right edges of the thumbnails splitter.
           /// </summary>
           private void panelSplit_Paint(object sender, PaintEventArgs e)
           {
               e.Graphics.DrawLine(SystemPens.ButtonShadow, 0, 0, 0, panelSplitThumbs.Height);
               e.Graphics.DrawLine(SystemPens.ButtonShadow, panelSplitThumbs.Width - 1, 0, panelSplitThumbs.Width - 1, panelSplitThumbs.Height);
           }

           /// <summary>
           /// Draws a shadow line along the top edge of the border panel above the print navigation
           /// strip.
           /// </summary>
           private void panel1_Paint(object sender, PaintEventArgs e)
           {
               e.Graphics.DrawLine(SystemPens.ButtonShadow, 0, 0, panel1.Width, 0);
           }

           /// <summary>
           /// Same as trackBarPage_ValueChanged for the view-layout track bar, and returns focus to
           /// the track bar afterwards.
           /// </summary>
           private void trackBarView_ValueChanged(object sender, EventArgs e)
           {
               if (trackBarView.Value != imageViewer1.FocusedIndex + 1 && imageViewer1.Images.Count >= trackBarView.Value)
               {
                   imageViewer1.FocusedIndex = trackBarView.Value - 1;
                   EnableControls();
                   // Focus goes back to the track bar so the arrow keys keep stepping pages.
                   trackBarView.Focus();
               }
           }
           #region Navigate
           /// <summary>
           /// Goes to first page.
           /// </summary>
           public void GoToFirstPage()
           {


               // Does nothing when already on the first page, so no EnableControls refresh occurs
               // then.
               if (imageViewer1.FocusedIndex > 0)
               {
                   imageViewer1.FocusedIndex = 0;
                   EnableControls();


               }
           }

           /// <summary>
           /// Goes to next page.
           /// </summary>
           public void GoToNextPage()
           {

               // Steps forward only while a later image exists; on the last page the call does
               // nothing.
               if (imageViewer1.FocusedIndex < imageViewer1.Images.Count - 1)
               {


                   imageViewer1.FocusedIndex++;
                   EnableControls();


               }
           }

           /// <summary>
           /// Goes to previous page.
           /// </summary>
           public void GoToPreviousPage()
           {
               // Steps back only from page 2 onward; on the first page the call does nothing.
               if (imageViewer1.FocusedIndex > 0)
               {

                   imageViewer1.FocusedIndex--;
                   EnableControls();

               }

           }

           /// <summary>
           /// Goes to last page.
           /// </summary>
           public void GoToLastPage()
           {
               // Jumps to the last image unless already there.
               if (imageViewer1.FocusedIndex < imageViewer1.Images.Count - 1)
               {
                   imageViewer1.FocusedIndex = imageViewer1.Images.Count - 1;

                   EnableControls();
               }
           }

           /// <summary>
           /// Goes to page.
           /// </summary>
           /// <param name="page">The page.</param>
           public void GoToPage(int page)
           {
               // Takes a one-based page and clamps it to the range: GoToPage(0) shows page 1 and
               // GoToPage(99) on a 10-page document shows page 10; EnableControls runs even when
               // the page does not change.
               if (page < 1)
                   page = 1;
               if (page > imageViewer1.Images.Count)
                   page = imageViewer1.Images.Count;
               if (page != imageViewer1.FocusedIndex + 1)
                   imageViewer1.FocusedIndex = page - 1;
               EnableControls();
           }
           #endregion

           private void buttonViewPrev_Click(object sender, EventArgs e)
           {
               GoToPreviousPage();
           }

           private void buttonViewNext_Click(object sender, EventArgs e)
           {
               GoToNextPage();
           }

           private void buttonFirst_Click(object sender, EventArgs e)
           {
               GoToFirstPage();
           }

           private void buttonLast_Click(object sender, EventArgs e)
           {
               GoToLastPage();
           }



           /// <summary>
           /// Applies the number typed in the page box with the same clamping as GoToPage, then
           /// returns focus to the viewer.
           /// </summary>
           private void ChangePage()
           {


               int page = imageViewer1.FocusedIndex + 1;
               // When parsing fails, TryParse sets page to 0, which the clamp below turns into
               // page 1; so empty or non-numeric text goes to the first page.
               int.TryParse(textBoxPage.Text, out page);
               if (page < 1)
                   page = 1;

               if (page > imageViewer1.Images.Count)
                   page = imageViewer1.Images.Count;


               if (page != imageViewer1.FocusedIndex + 1)
                   imageViewer1.FocusedIndex = page - 1;

               EnableControls();
               imageViewer1.Focus();

           }

           /// <summary>
           /// Lets Enter apply the page number, passes control characters such as Backspace
           /// through, and blocks any other non-digit key.
           /// </summary>
           private void textBoxPage_KeyPress(object sender, KeyPressEventArgs e)
           {
               // Character 13 is Enter; marking it handled stops the text box from processing it
               // after ChangePage.
               if (e.KeyChar == 13)
               {
                   ChangePage();

                   e.Handled = true;
               }
               // Characters below 32, including Enter and Backspace, are not checked against the
               // digit range.
               if (e.KeyChar < 32)
                   return;
               if ((e.KeyChar < '0') || (e.KeyChar > '9'))
               {

                   e.Handled = true;
               }
           }

           /// <summary>
           /// Leaving the box also applies its value, so tabbing away has the same effect as Enter.
           /// </summary>
           private void textBoxPage_Leave(object sender, EventArgs e)
           {
               ChangePage();
           }

           /// <summary>
           /// Selection is deferred through selectTimer so it runs after the focus change has been
           /// processed.
           /// </summary>
           private void textBoxPage_Enter(object sender, EventArgs e)
           {
               selectTimer.Tag = textBoxPage;
               selectTimer.Start();
           }

           #endregion

           #region Zoom

           /// <summary>
           /// Zooms the in.
           /// </summary>
           public void ZoomIn()
           {

               // Moves to the first preset in zooms above the current zoom: 90 becomes 100, 100
               // becomes 125; at 400 or above no preset is larger and the zoom stays.
               int zoom = imageViewer1.Zoom;

               // Zoom values above 1000 skip the search; ChangeZoom caps typed values at 1000.
               if (zoom <= 1000)
               {

                   // The array is ascending, so the first match is the nearest higher step.
                   foreach (int x in zooms)
                   {
                       if (x > zoom)
                       {
                           imageViewer1.SizeMode = ImageSizeMode.Zoom;
                           imageViewer1.Zoom = x;

                           break;
                       }
                   }
               }
               UpdateZoom();
               FirePreviewSettingsChanged();

           }

           private void toolStripButtonZoomIn_Click(object sender, EventArgs e)
           {
               ZoomIn();

           }

           /// <summary>
           /// Writes the viewer zoom into the zoom box and checks the fit button that matches the
           /// viewer's SizeMode; the FitType getter reads these check states back.
           /// </summary>
           private void UpdateZoom()
           {
               toolStripTextBoxZoom.Text = imageViewer1.Zoom.ToString() + "%";
               toolStripButtonFitHeight.Checked = imageViewer1.SizeMode == ImageSizeMode.FitToHeight;
               toolStripButtonFitWidth.Checked = imageViewer1.SizeMode == ImageSizeMode.FitToWidth;
               // && binds tighter than ||, so actual size is checked for Normal mode or for Zoom
               // mode at exactly 100%.
               toolStripButtonActual.Checked = imageViewer1.SizeMode == ImageSizeMode.Normal || imageViewer1.SizeMode == ImageSizeMode.Zoom && imageViewer1.Zoom == 100;
               toolStripButtonBestFit.Checked = imageViewer1.SizeMode == ImageSizeMode.BestFit;
           }
           /// <summary>
           /// Zooms the out.
           /// </summary>
           public void ZoomOut()
           {
               // Moves to the nearest preset below the current zoom: 90 becomes 75, 25 becomes 10;
               // at 10 or below nothing changes.
               int zoom = imageViewer1.Zoom;
               if (zoom >= 1)
               {
                   // Searching from the end of the ascending array finds the largest step that is
                   // still smaller.
                   for (int i = zooms.Length - 1; i >= 0; i--)
                   {
                       int z = zooms[i];
                       if (z < zoom)
                       {
                           imageViewer1.SizeMode = ImageSizeMode.Zoom;
                           imageViewer1.Zoom = z;

                           break;
                       }
                   }
               }
               UpdateZoom();
               FirePreviewSettingsChanged();
           }

           private void toolStripButtonZoomOut_Click(object sender, EventArgs e)
           {
               ZoomOut();
           }

           private void toolStripButtonBestFit_Click(object sender, EventArgs e)
           {
               BestFit();


           }

           /// <summary>
           /// Sets the best fit.
           /// </summary>
           public void BestFit()
           {
               imageViewer1.SizeMode = ImageSizeMode.BestFit;

               UpdateZoom();

               FirePreviewSettingsChanged();
           }

           /// <summary>
           /// Sets the fit width.
           /// </summary>
           public void FitWidth()
           {
               imageViewer1.SizeMode = ImageSizeMode.FitToWidth;
               UpdateZoom();

               FirePreviewSettingsChanged();
           }

           /// <summary>
           /// Sets the fit height.
           /// </summary>
           public void FitHeight()
           {
               imageViewer1.SizeMode = ImageSizeMode.FitToHeight;
               UpdateZoom();

               FirePreviewSettingsChanged();
           }

           /// <summary>
           /// Sets the actual view.
           /// </summary>
           public void ActualView()
           {
               imageViewer1.SizeMode = ImageSizeMode.Normal;

               UpdateZoom();

               FirePreviewSettingsChanged();
           }

           private void toolStripButtonFitWidth_Click(object sender, EventArgs e)
           {
               FitWidth();
           }

           private void toolStripButtonFitHeight_Click(object sender, EventArgs e)
           {
               FitHeight();
           }

           private void toolStripButtonActual_Click(object sender, EventArgs e)
           {
               ActualView();
           }

           /// <summary>
           /// The first four drop-down items are the fit choices, matched by their text; any other
           /// clicked item is read as a zoom percentage.
           /// </summary>
           private void toolStripSplitButtonZoom_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
           {
               if (toolStripSplitButtonZoom.DropDownItems[0].Text == e.ClickedItem.Text)
               { BestFit(); return; }

               if (toolStripSplitButtonZoom.DropDownItems[1].Text == e.ClickedItem.Text)
               { FitWidth(); return; }
               if (toolStripSplitButtonZoom.DropDownItems[2].Text == e.ClickedItem.Text)
               { FitHeight(); return; }

               if (toolStripSplitButtonZoom.DropDownItems[3].Text == e.ClickedItem.Text)
               { ActualView(); return; }

               // Item text such as "150%" or "150 %" is trimmed of spaces and percent signs and
               // parsed with the current culture; the cast drops any fraction, so "33.3" sets 33.
               float value = float.Parse(e.ClickedItem.Text.TrimEnd(new char[] { ' ', '%' }));

               this.imageViewer1.SizeMode = ImageSizeMode.Zoom;
               this.imageViewer1.Zoom = (int)value;
               UpdateZoom();
           }

           private void toolStripButtonContinuous_Click(object sender, EventArgs e)
           {

           }

           /// <summary>
           /// Same rules as the page box: Enter applies the zoom, control characters pass, other
           /// non-digits are blocked.
           /// </summary>
           private void toolStripTextBoxZoom_KeyPress(object sender, KeyPressEventArgs e)
           {
               if (e.KeyChar == 13)
               {
                   ChangeZoom();

                   e.Handled = true;
               }
               if (e.KeyChar < 32)
                   return;

               if ((e.KeyChar < '0') || (e.KeyChar > '9'))
               {

                   e.Handled = true;
               }

           }

           /// <summary>
           /// Applies the zoom typed in the toolbar box, clamped to 1–1000, and fires
           /// PreviewSettingsChanged only when the value differs from the viewer's.
           /// </summary>
           private void ChangeZoom()
           {



               int oldValue = imageViewer1.Zoom;
               int zoom = oldValue;

               // Surrounding spaces and the percent sign are trimmed before parsing; a failed
               // parse yields 0, which the clamp turns into 1.
               int.TryParse(toolStripTextBoxZoom.Text.TrimEnd(new char[] { ' ', '%' }), out zoom);
               if (zoom < 1)
                   zoom = 1;
               if (zoom > 1000)
                   zoom = 1000;

               // An unchanged value leaves SizeMode as it is, so re-entering the same number does
               // not leave a fit mode.
               if (oldValue != zoom)
               {
                   imageViewer1.SizeMode = ImageSizeMode.Zoom;
                   imageViewer1.Zoom = zoom;

                   UpdateZoom();

                   FirePreviewSettingsChanged();
               }

               // Focus returns to the viewer even when nothing changed, so the keyboard shortcuts
               // act on the page again.
               imageViewer1.Focus();
           }

           /// <summary>
           /// Selects the zoom text after focus, using the inner TextBox because selectTimer's
           /// handler casts Tag to TextBox.
           /// </summary>
           private void toolStripTextBoxZoom_Enter(object sender, EventArgs e)
           {
               selectTimer.Tag = toolStripTextBoxZoom.TextBox;

               selectTimer.Start();
           }

           private void toolStripTextBoxZoom_Leave(object sender, EventArgs e)
           {
               ChangeZoom();
           }
           #endregion

           #region search

           /// <summary>
           /// Runs a text search on the focused page onward through selTool; the result arrives in
           /// SelTool_TextSearched, which resets the wait cursor.
           /// </summary>
           internal void Search(bool up, string key, bool rec = false)
           {
               Cursor = Cursors.WaitCursor;
               // Search needs the text selection tool active; the text and magnifier buttons are
               // disabled meanwhile, and SearchEx_VisibleChanged re-enables them when the search
               // window hides.
               if (imageViewer1.VisualTool != selTool)
               {
                   imageViewer1.VisualTool = selTool;
                   toolStripButtonText.Enabled = false;
                   toolStripButtonMagnifier.Enabled = false;
               }

               int prevIndex = imageViewer1.FocusedIndex;

               // The key is searched as normal text, with the direction taken from up.
               selTool.FindText(key, true, TextSelectionTool.TextSearchMode.NormalText, up, false);
               // Navigation controls are refreshed only if the search moved to another page.
               if (prevIndex != imageViewer1.FocusedIndex)
                   EnableControls();

               Cursor = Cursors.Default;
           }
           #endregion
           #region Custom buttons


           /// <summary>
           /// The custom button pressed delegate.
           /// </summary>
           /// <param name="button">The pressed button.</param>
           public delegate void CustomButtonPressedDelegate(ToolStripButton button);

           /// <summary>
           /// Occurs when a custom button is presssed.
           /// </summary>
           public event CustomButtonPressedDelegate CustomButtonPressed;


           /// <summary>
           /// Adds the custom toolstrip button.
           /// </summary>
           /// <param name="button">The button.</param>
           public void AddCustomToolstripButton(ToolStripButton button)
           {
               // Appends the button to the end of the toolbar after the separator that marks
               // custom buttons, and tracks it so RemoveCustomButtons can find it.
               customButtons.Add(button);
               toolStripSeparatorNew.Visible = true;
               toolStripViewer.Items.Add(button);
               // Every custom button shares Button_Click, which raises CustomButtonPressed with
               // the button as argument.
               button.Click += new EventHandler(Button_Click);

           }

           /// <summary>
           /// Removes the custom toolstrip button.
           /// </summary>
           /// <param name="button">The button.</param>
           public void RemoveCustomToolstripButton(ToolStripButton button)
           {
               // Removes the button from the list and the toolbar and detaches the shared handler.
               customButtons.Remove(button);
               toolStripSeparatorNew.Visible = true;
               toolStripViewer.Items.Remove(button);
               // The custom-button separator stays only while at least one custom button remains.
               toolStripSeparatorNew.Visible = customButtons.Count > 0;
               button.Click -= new EventHandler(Button_Click);


           }
           /// <summary>
           /// Removes the custom buttons.
           /// </summary>
           public void RemoveCustomButtons()
           {
               // Removes every tracked custom button from the toolbar, then hides the separator
               // and empties the list.
               foreach (ToolStripButton button in customButtons)
               {
                   toolStripViewer.Items.Remove(button);
               }
               toolStripSeparatorNew.Visible = false;
               customButtons.Clear();
           }






           /// <summary>
           /// Passes the clicked custom button to subscribers; sender is cast with as, so a
           /// non-button sender arrives as null.
           /// </summary>
           void Button_Click(object sender, EventArgs e)
           {
               if (CustomButtonPressed != null)
                   CustomButtonPressed(sender as ToolStripButton);

           }
           #endregion

           #region left toolstrip buttons

           /// <summary>
           /// Toggles the thumbnails panel and records the new state in showThumbnails; turning it
           /// on hides the bookmarks and attachments panels.
           /// </summary>
           private void toolStripButtonThumbs_Click(object sender, EventArgs e)
           {
               toolStripButtonThumbs.Checked = !toolStripButtonThumbs.Checked;
               showThumbnails = toolStripButtonThumbs.Checked;
               panelThumbs.Visible = toolStripButtonThumbs.Checked;
               panelSplitThumbs.Visible = toolStripButtonThumbs.Checked;
               if (toolStripButtonThumbs.Checked)
               {
                   toolStripButtonBookmarks.Checked = false;
                   toolStripButtonAtts.Checked = false;
                   panelBookmarks.Visible = false;
                   panelSplitBookmarks.Visible = false;
                   panelSplitAtts.Visible = false;
                   panelAtts.Visible = false;
               }

           }

           /// <summary>
           /// Occurs when the about button is pressed.
           /// </summary>
           public event AboutPressedDelegate AboutPressed;

           /// <summary>
           /// The about pressed delegate.
           /// </summary>
           public delegate void AboutPressedDelegate();

           /// <summary>
           /// Raises AboutPressed when the info button is clicked and a handler is attached.
           /// </summary>
           private void toolStripButtonInfo_Click(object sender, EventArgs e)
           {
               if (AboutPressed != null)
                   AboutPressed();
           }
           #endregion

           #region open save buttons

           /// <summary>
           /// Lets the user pick a file and opens it through LoadPdf, so failures show LoadPdf's
           /// error message.
           /// </summary>
           private void toolStripButtonOpen_Click(object sender, EventArgs e)
           {
               using (OpenFileDialog od = new OpenFileDialog())
               {
                   // The file type filter string comes from the resources.
                   od.Filter = PDFViewEdit.Properties.Resources.filter;

                   if (od.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                   {
                       LoadPdf(od.FileName);
                   }
               }
           }

           private void toolStripButtonPrint_Click(object sender, EventArgs e)
           {
               
           }

           #endregion

           #region context menu strip viewer
           /// <summary>
           /// Occurs when a mouse double click is made on the viewer
           /// </summary>
           public event DoubleClickEventDelagate DoubleClickEvent;

           /// <summary>
           /// The double click event delagate.
           /// </summary>
           /// <param name="sender"></param>
           /// <param name="e"></param>
           public delegate void DoubleClickEventDelagate(object sender, MouseEventArgs e);

           /// <summary>
           /// Before the viewer menu opens, enables Copy only when the text tool has a non-empty
           /// selection and mirrors the navigation buttons' enabled states onto the menu items.
           /// </summary>
           private void contextMenuStripViewer_Opening(object sender, CancelEventArgs e)
           {

               string selectedText = "";

               // The selection only counts while the text tool is active; with another tool the
               // text stays empty and Copy is disabled.
               if (imageViewer1.VisualTool == selTool && selTool.SelectedRegion != null)
                   selectedText = selTool.SelectedRegion.TextContent;

               copyToolStripMenuItem.Enabled = selectedText.Length > 0;
               firstPageToolStripMenuItem.Enabled = buttonFirst.Enabled;
               previousPageToolStripMenuItem.Enabled = buttonViewPrev.Enabled;
               nextPageToolStripMenuItem.Enabled = buttonViewNext.Enabled;
               lastPageToolStripMenuItem.Enabled = buttonLast.Enabled;

           }

           /// <summary>
           /// Copies the selected region's text to the clipboard under the same conditions that
           /// enable the menu item.
           /// </summary>
           private void copyToolStripMenuItem_Click(object sender, EventArgs e)
           {
               if (imageViewer1.VisualTool == selTool && selTool.SelectedRegion != null)
                   Clipboard.SetText(selTool.SelectedRegion.TextContent);
           }

           private void firstPageToolStripMenuItem_Click(object sender, EventArgs e)
           {
               GoToFirstPage();
           }

           private void previousPageToolStripMenuItem_Click(object sender, EventArgs e)
           {
               GoToPreviousPage();

           }

           private void nextPageToolStripMenuItem_Click(object sender, EventArgs e)
           {
               GoToNextPage();
           }

           private void lastPageToolStripMenuItem_Click(object sender, EventArgs e)
           {
               GoToLastPage();
           }
           #endregion
           #region unlock
           /// <summary>
           /// Unlocks this instance.
           /// </summary>
           public void Unlock()
           {
               // Stores the full name of the assembly that called this method; TimerSize_Tick
               // later reads its PublicKeyToken part.
               mruIndex = Assembly.GetCallingAssembly().GetName().FullName;

           }
           #endregion

           #region  insert key code - this is something important...


           /// <summary>
           /// Finds the CTRL.
           /// </summary>
           /// <param name="parent">The parent.</param>
           /// <param name="toFind">To find.</param>
           /// <param name="x">The x.</param>
           public void FindCtrl(Control parent, Control toFind, List<Control> x)
           {
               // Depth-first search for a control with the same window handle as toFind under
               // parent, adding it to x; the list doubles as the result and as a stop flag.
               try
               {

                   // Once a match is in the list, every remaining branch returns at once.
                   if (x.Count > 0)
                       return;
                   // Comparing Handle creates window handles that do not exist yet; any exception
                   // during the walk is swallowed and just ends that branch.
                   if (parent.Handle == toFind.Handle)
                   {
                       x.Add(parent);
                       return;
                   }
                   foreach (Control child in parent.Controls)
                   {
                       FindCtrl(child, toFind, x);
                   }
               }
               catch
               {
               }
           }

           // Is a is child of this?


           /// <summary>
           /// Determines whether [is child of this] [the specified c].
           /// </summary>
           /// <param name="c">The c.</param>
           /// <returns>
           ///   <c>true</c> if [is child of this] [the specified c]; otherwise, <c>false</c>.
           /// </returns>
           public bool IsChildOfThis(Control c)
           {


               // True when c is this control or any descendant of it.
               List<Control> y = new List<Control>();
               FindCtrl(this, c, y);
               return y.Count > 0;
           }
           /// <summary>
           /// Filters out a message before it is dispatched.
           /// </summary>
           /// <param name="m">The message to be dispatched. You cannot modify this message.</param>
           /// <returns>
           /// true to filter the message and stop it from being dispatched; false to allow the message to continue to the next filter or control.
           /// </returns>
           public bool PreFilterMessage(ref Message m)
           {
               // Called for every message in the application; it returns true to swallow shortcut
               // keys for this viewer and false to let everything else through.
               Control c = Control.FromHandle(m.HWnd);
               if (c != null)
               {
                   // Messages for windows outside this control are left alone, so several viewers
                   // or other forms do not react to each other's keys.
                   if (!IsChildOfThis(c))
                       return false;

                   // Controls whose type name contains "box", "but", "list", "tree" or "numeric"
                   // keep their own keys, so typing in the page box or moving in the bookmark tree
                   // is not taken over.
                   string x = c.GetType().ToString().ToLower();
                   if (x.IndexOf("box") >= 0 || x.IndexOf("but") >= 0 || x.IndexOf("list") >= 0 || x.IndexOf("tree") >= 0 || x.IndexOf("numeric") >= 0)
                       return false;

               }
               else
               {
                   return false;
               }


               try
               {
                   PDFViewer pdfViewer = this;


                   // 0x100 is WM_KEYDOWN; wParam holds the virtual-key code: 33 Page Up, 34 Page
                   // Down, 35 End, 36 Home.
                   if (m.Msg == 0x100) //WM_KEYDOWN 
                   {
                       if ((int)m.WParam == 34) // = PginDown 
                       {
                           pdfViewer.GoToNextPage();
                           return true;
                       }
                       else if ((int)m.WParam == 33) // = PageUp 
                       {
                           pdfViewer.GoToPreviousPage();
                           return true;
                       }
                       else if ((int)m.WParam == 36) // = Home 
                       {
                           pdfViewer.GoToFirstPage();
                           return true;
                       }
                       else if ((int)m.WParam == 35) // = End 
                       {
                           pdfViewer.GoToLastPage();
                           return true;
                       }

                   }
                   // 0x102 is WM_CHAR, where wParam is the character: '+' (43) zooms in, '-' (45)
                   // zooms out, and A, B, W and H in either case select actual size, best fit, fit
                   // width and fit height.
                   if (m.Msg == 0x102 && c != null && !c.GetType().ToString().ToLower().Contains("textbox")) //WM_CHAR
                       if ((int)m.WParam == 43) // = + 
                       {
                           pdfViewer.ZoomIn();
                           return true;
                       }
                       else if ((int)m.WParam == 45) // = - 
                       {
                           pdfViewer.ZoomOut();
                           return true;
                       }
                       else if ((int)m.WParam == 'A' || (int)m.WParam == 'a')
                       {
                           pdfViewer.ActualView();
                           return true;
                       }
                       else if ((int)m.WParam == 'B' || (int)m.WParam == 'b')
                       {
                           pdfViewer.BestFit();
                           return true;
                       }
                       else if ((int)m.WParam == 'W' || (int)m.WParam == 'w')
                       {
                           pdfViewer.FitWidth();
                           return true;
                       }
                       else if ((int)m.WParam == 'H' || (int)m.WParam == 'h')
                       {
                           pdfViewer.FitHeight();
                           return true;
                       }
               }
               catch
               {
               }



               // Every other message, and any message whose handler threw, passes on unchanged.
               return false;

           }


           #endregion

           #region panel split bookmarks

           /// <summary>
           /// On a left press, records the screen cursor position in crt.
           /// </summary>
           private void panelSplitBookmarks_MouseDown(object sender, MouseEventArgs e)
           {
               if (e.Button == MouseButtons.Left)
               {

                   crt.X = System.Windows.Forms.Cursor.Position.X;
                   crt.Y = System.Windows.Forms.Cursor.Position.Y;
               }
           }

           private void panelSplitBookmarks_MouseMove(object sender, MouseEventArgs e)
           {

           }

           /// <summary>
           /// Draws the bookmarks splitter's edge lines using panelSplitThumbs' width and height.
           /// </summary>
           private void panelSplitBookmarks_Paint(object sender, PaintEventArgs e)
           {
               e.Graphics.DrawLine(SystemPens.ButtonShadow, 0, 0, 0, panelSplitThumbs.Height);
               e.Graphics.DrawLine(SystemPens.ButtonShadow, panelSplitThumbs.Width - 1, 0, panelSplitThumbs.Width - 1, panelSplitThumbs.Height);
           }

           /// <summary>
           /// Toggles the bookmarks panel and records the state in showBookmarks; turning it on
           /// hides the thumbnails and attachments panels.
           /// </summary>
           private void toolStripButtonBookmarks_Click(object sender, EventArgs e)
           {
               toolStripButtonBookmarks.Checked = !toolStripButtonBookmarks.Checked;
               panelBookmarks.Visible = toolStripButtonBookmarks.Checked;
               panelSplitBookmarks.Visible = toolStripButtonBookmarks.Checked;
               showBookmarks = toolStripButtonBookmarks.Checked;

               if (toolStripButtonBookmarks.Checked)
               {
                   toolStripButtonThumbs.Checked = false;
                   toolStripButtonAtts.Checked = false;
                   panelThumbs.Visible = false;
                   panelSplitThumbs.Visible = false;
                   panelSplitAtts.Visible = false;
                   panelAtts.Visible = false;
               }
           }

           private void bestFitToolStripMenuItem_Click(object sender, EventArgs e)
           {
               BestFit();
           }

           private void zoomInToolStripMenuItem_Click(object sender, EventArgs e)
           {
               ZoomIn();
           }

           private void zoomOutToolStripMenuItem_Click(object sender, EventArgs e)
           {
               ZoomOut();
           }

           private void fitWidthToolStripMenuItem_Click(object sender, EventArgs e)
           {
               FitWidth();
           }

           private void fitHeightToolStripMenuItem_Click(object sender, EventArgs e)
           {
               FitHeight();
           }

           private void actualViewToolStripMenuItem1_Click(object sender, EventArgs e)
           {
               ActualView();
           }

           #endregion

           #region panel split atts

           /// <summary>
           /// Draws the attachments splitter's edge lines using panelSplitThumbs' width and height.
           /// </summary>
           private void panelSplitAtts_Paint(object sender, PaintEventArgs e)
           {
               e.Graphics.DrawLine(SystemPens.ButtonShadow, 0, 0, 0, panelSplitThumbs.Height);
               e.Graphics.DrawLine(SystemPens.ButtonShadow, panelSplitThumbs.Width - 1, 0, panelSplitThumbs.Width - 1, panelSplitThumbs.Height);
           }

           private void panelSplitAtts_MouseDown(object sender, MouseEventArgs e)
           {
               if (e.Button == MouseButtons.Left)
               {

                   crt.X = System.Windows.Forms.Cursor.Position.X;
                   crt.Y = System.Windows.Forms.Cursor.Position.Y;
                   // The panel width at press time is the base for the width computed in
                   // panelSplitAtts_MouseMove.
                   origWidthA = this.panelAtts.Size.Width;

               }
           }

           /// <summary>
           /// While the left button is held, resizes the attachments panel by the horizontal
           /// distance the cursor moved since the press.
           /// </summary>
           private void panelSplitAtts_MouseMove(object sender, MouseEventArgs e)
           {
               if (e.Button == MouseButtons.Left)
               {
                   // New width = start width + cursor movement: starting at 200 and dragging 50
                   // pixels right gives 250.
                   Size newSize = new Size((origWidthA + System.Windows.Forms.Cursor.Position.X - crt.X), this.panelAtts.Size.Height);
                   if (newSize.Width < 80)
                       newSize.Width = 80;
                   // Width is clamped to at least 80 and to at most the control width minus 80:
                   // with a 300-pixel control a request of 250 becomes 220.
                   if (this.Width - newSize.Width < 80)
                       newSize.Width = this.Width - 80;
                   this.panelAtts.Size = newSize;
               }
           }

           /// <summary>
           /// Toggles the attachments panel; turning it on hides thumbnails and bookmarks. Unlike
           /// the other two toggles it does not update showAtts.
           /// </summary>
           private void toolStripButtonAtts_Click(object sender, EventArgs e)
           {
               toolStripButtonAtts.Checked = !toolStripButtonAtts.Checked;
               panelAtts.Visible = toolStripButtonAtts.Checked;
               panelSplitAtts.Visible = toolStripButtonAtts.Checked;

               if (toolStripButtonAtts.Checked)
               {
                   toolStripButtonBookmarks.Checked = false;
                   toolStripButtonThumbs.Checked = false;
                   panelBookmarks.Visible = false;
                   panelSplitBookmarks.Visible = false;
                   panelSplitThumbs.Visible = false;
                   panelThumbs.Visible = false;
               }
           }

           /// <summary>
           /// The attachment buttons on the toolbar follow the attachments panel's visibility,
           /// whichever code changed it.
           /// </summary>
           private void panelAtts_VisibleChanged(object sender, EventArgs e)
           {
               toolStripSeparatorAtts.Visible = panelAtts.Visible;
               toolStripButtonOpenAtt.Visible = panelAtts.Visible;
               toolStripButtonSaveAtt.Visible = panelAtts.Visible;
           }
           #endregion

           #region Atts

           /// <summary>
           /// Open and save for attachments are enabled only while a grid row is selected.
           /// </summary>
           private void dataGridViewAtts_SelectionChanged(object sender, EventArgs e)
           {
               toolStripButtonOpenAtt.Enabled = dataGridViewAtts.SelectedRows.Count > 0;
               toolStripButtonSaveAtt.Enabled = dataGridViewAtts.SelectedRows.Count > 0;
           }

           /// <summary>
           /// Opens an attachment.
           /// </summary>
           public void OpenAtt()
           {
           }

           /// <summary>
           /// Saves an attachment.
           /// </summary>
           public void SaveAtt()
           {
           }

           private void toolStripButtonOpenAtt_Click(object sender, EventArgs e)
           {
               OpenAtt();
           }

           /// <summary>
           /// A right click on a data row selects it and shows the attachments menu at the cursor;
           /// header cells have a row index of -1 and are ignored.
           /// </summary>
           private void dataGridViewAtts_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
           {
               if (e.Button == MouseButtons.Right)
                   if (e.RowIndex >= 0)
                   {
                       dataGridViewAtts.Rows[e.RowIndex].Selected = true;
                       contextMenuStripAtts.Show(System.Windows.Forms.Cursor.Position);
                   }
           }

           private void toolStripMenuItemOpenAtt_Click(object sender, EventArgs e)
           {
               OpenAtt();
           }

           private void toolStripMenuItemSaveAtt_Click(object sender, EventArgs e)
           {
               SaveAtt();
           }

           private void toolStripButtonSaveAtt_Click(object sender, EventArgs e)
           {
               SaveAtt();
           }
           #endregion

           #region Track bar tooltips

           /// <summary>
           /// Shows the track bar's current page number as a tooltip while it is dragged; the
           /// mouse-up handler clears it.
           /// </summary>
           private void trackBarPage_Scroll(object sender, EventArgs e)
           {
               toolTip1.SetToolTip(trackBarPage, trackBarPage.Value.ToString());
           }

           /// <summary>
           /// An empty tooltip text removes the tooltip once the drag ends.
           /// </summary>
           private void trackBarPage_MouseUp(object sender, MouseEventArgs e)
           {
               toolTip1.SetToolTip(trackBarPage, "");
           }

           private void trackBarView_Scroll(object sender, EventArgs e)
           {
               toolTip1.SetToolTip(trackBarView, trackBarView.Value.ToString());
           }

           private void trackBarView_MouseUp(object sender, MouseEventArgs e)
           {
               toolTip1.SetToolTip(trackBarView, "");
           }

           #endregion

           #region search
           /// <summary>
           /// Toggles the search window under the search button, creating it and subscribing its
           /// events on first use; unchecking hides it and restores the pan tool.
           /// </summary>
           private void toolStripButtonSearchEx_Click(object sender, EventArgs e)
           {
               // Set while SearchEx_VisibleChanged unchecks the button, so a click raised in that
               // window does not toggle the search again.
               if (suspendEvent)
                   return;

               toolStripButtonSearchEx.Checked = !toolStripButtonSearchEx.Checked;

               if (toolStripButtonSearchEx.Checked)
               {
                   toolStripButtonMagnifier.Checked = false;
                   // The window is created once with the parent form as owner and reused on later
                   // toggles.
                   if (searchEx == null)
                   {
                       searchEx = new SearchEx(this);
                       searchEx.Owner = this.ParentForm;
                   }
                   // Position is set before showing, so the window appears right below the button.
                   SetSearchPos();
                   searchEx.Visible = true;
                   // searchEvent makes sure the location and visibility handlers are attached only
                   // once, however often the window is toggled.
                   if (searchEvent == false)
                   {
                       this.ParentForm.LocationChanged += ParentForm_LocationChanged;
                       searchEx.VisibleChanged += SearchEx_VisibleChanged;
                       searchEvent = true;
                   }

               }
               else
               {

                   // Hiding the search also drops the selection tool that Search installed.
                   searchEx.Visible = false;
                   imageViewer1.VisualTool = panTool;

               }
           }

           /// <summary>
           /// When the search window hides by any means, unchecks the search button and restores
           /// the text and magnifier buttons to the search button's enabled state.
           /// </summary>
           private void SearchEx_VisibleChanged(object sender, EventArgs e)
           {
               if (searchEx.Visible == false)
               {
                   // suspendEvent brackets the uncheck so toolStripButtonSearchEx_Click returns
                   // early if it runs in between.
                   suspendEvent = true;

                   toolStripButtonSearchEx.Checked = false;
                   suspendEvent = false;
                   toolStripButtonText.Enabled = toolStripButtonSearchEx.Enabled;
                   toolStripButtonMagnifier.Enabled = toolStripButtonSearchEx.Enabled;
               }
           }


           #endregion
           #region magnifier - key buttons
           /// <summary>
           /// Keeps the search window attached below the button when the parent form moves.
           /// </summary>
           private void ParentForm_LocationChanged(object sender, EventArgs e)
           {
               SetSearchPos();
           }

           private void SetSearchPos()
           {
               // Button bounds are relative to this control, so PointToScreen turns them into
               // screen coordinates; the window sits 2 pixels below the button's bottom edge.
               searchEx.Location = this.PointToScreen(new Point(toolStripButtonSearchEx.Bounds.Left, toolStripButtonSearchEx.Bounds.Bottom + 2));
           }

           /// <summary>
           /// Toggles the magnifier; turning it on unchecks the text tool, turning it off returns
           /// to the pan tool.
           /// </summary>
           private void toolStripButtonMagnifier_Click(object sender, EventArgs e)
           {
               toolStripButtonMagnifier.Checked = !toolStripButtonMagnifier.Checked;
               if (toolStripButtonMagnifier.Checked)//magnifier button
               {
                   imageViewer1.VisualTool = magTool;
                   toolStripButtonText.Checked = false;
               }
               else
                   imageViewer1.VisualTool = panTool;
           }

           /// <summary>
           /// Right clicks open the viewer menu at the cursor when the context menu is enabled;
           /// when it is disabled the menu still opens while the zoom label is enabled, meaning a
           /// document is loaded.
           /// </summary>
           private void imageViewer1_MouseClick(object sender, MouseEventArgs e)
           {
               if (enableContextMenu)
               {
                   if (e.Button == MouseButtons.Right)
                       contextMenuStripViewer.Show(System.Windows.Forms.Cursor.Position);
               }
               else
               {
                   if (toolStripLabelZoom.Enabled)
                       if (e.Button == MouseButtons.Right)
                           contextMenuStripViewer.Show(System.Windows.Forms.Cursor.Position);
               }
           }

           /// <summary>
           /// Toggles text selection; turning it on unchecks the magnifier, turning it off returns
           /// to the pan tool.
           /// </summary>
           private void toolStripButtonText_Click(object sender, EventArgs e)
           {
               toolStripButtonText.Checked = !toolStripButtonText.Checked;
               if (toolStripButtonText.Checked)
               {
                   imageViewer1.VisualTool = selTool;
                   toolStripButtonMagnifier.Checked = false;
               }
               else
                   imageViewer1.VisualTool = panTool;

           }

           #endregion

           /// <summary>
           /// Forwards double clicks on the viewer to DoubleClickEvent subscribers with the
           /// original arguments.
           /// </summary>
           private void imageViewer1_MouseDoubleClick(object sender, MouseEventArgs e)
           {
               if (DoubleClickEvent != null)
                   DoubleClickEvent(sender, e);
           }

           /// <summary>
           /// Renders a PDF page for the thumbnail list at the requested size; without a PDF
           /// document it returns null.
           /// </summary>
           private VintasoftImage thumbnails1_GetImage(int index, Size size)
           {
               if (pdf == null)
                   return null;
               SizeF size1 = pdf.Pages[index].Size;

               // Landscape pages keep their aspect ratio by shrinking the height: an 842 × 595
               // page in a 96 × 96 box becomes 96 × 67; portrait pages render at the full
               // requested size.
               if( size1.Width >  size1.Height)
                size.Height= (int)(size1.Height * size.Width / size1.Width);
               return pdf.Pages[index].Render(size.Width, size.Height);
           }

           /// <summary>
           /// Keeps thumbnails, listeners and the blank-page overlay in step whenever the viewer's
           /// page changes.
           /// </summary>
           private void imageViewer1_FocusedIndexChanged(object sender,FocusedIndexChangedEventArgs e)
           {
               thumbnails1.Select(e.FocusedIndex);
               

               FirePreviewSettingsChanged();
               // The overlay is rebuilt only while neither the text nor the magnifier tool is
               // active, since InitGraphicsObject replaces the viewer's visual tool.
               if (imageViewer1.VisualTool != selTool && imageViewer1.VisualTool != magTool)
                   InitGraphicsObject();
           }

           /// <summary>
           /// Thumbnail indexes are zero-based; GoToPage expects one-based page numbers.
           /// </summary>
           private void thumbnails1_IndexChanged(int index)
           {
               GoToPage(index + 1);
           }

           /// <summary>
           /// Gets or sets the size of the thumbnails.
           /// </summary>
           /// <value>The size of the thumbnails.</value>
           public int ThumbnailsSize
           {
               // Size of each thumbnail, forwarded to the thumbnail control.
               get { return thumbnails1.ThumbnailSize; }
               set { thumbnails1.ThumbnailSize = value; }
           }

           /// <summary>
           /// Gets or sets the thumbnails distance.
           /// </summary>
           /// <value>The thumbnails distance.</value>
           public int ThumbnailsDistance
           {
               get { return thumbnails1.ThumbnailDistance; }
               set { thumbnails1.ThumbnailDistance = value; }
           }

           /// <summary>
           /// Backing field for EnableContextMenu, read by imageViewer1_MouseClick.
           /// </summary>
           bool enableContextMenu = true;
           /// <summary>
           /// Gets or sets a value indicating whether [enable context menu].
           /// </summary>
           /// <value><c>true</c> if [enable context menu]; otherwise, <c>false</c>.</value>
           public bool EnableContextMenu
           {
               get { return enableContextMenu; }
               set { enableContextMenu = value; }
           }

           /// <summary>
           /// Adds the context menu item.
           /// </summary>
           /// <param name="item">The item.</param>
           public void AddContextMenuItem(ToolStripItem item)
           {
               // Items are compared by reference, so the same item object is never added twice.
               foreach (object x in contextMenuStripViewer.Items)
                   if (x == item)
                       return;

               contextMenuStripViewer.Items.Add(item);
           }

           #region preview settings events

           /// <summary>
           /// Occurs when settings of PdfPreviewer are changed by the user.
           /// </summary>
           public event EventHandler PreviewSettingsChanged;

           /// <summary>
           /// Raises the PreviewSettingsChanged event.
           /// </summary>
           /// <param name="eventArgs">An System.EventArgs object that contains the event data.</param>
           protected virtual void OnPreviewSettingsChanges(EventArgs eventArgs)
           {
               // While suspendFire is set, for example during UpdatePreviewSettings, no
               // PreviewSettingsChanged event is raised.
               if (suspendFire)
                   return;

               // Exceptions from subscribers are swallowed, so a failing listener cannot break
               // zooming or scrolling.
               try
               {
                   if (PreviewSettingsChanged != null)
                       PreviewSettingsChanged(this, eventArgs);
               }
               catch
               {
               }
           }

           /// <summary>
           /// Fires event PreviewSettingsChanged.
           /// </summary>
           private void FirePreviewSettingsChanged()
           {
               // Central call used by the zoom, fit, scroll and page-change code to report preview
               // changes.
               OnPreviewSettingsChanges(EventArgs.Empty);
           }

           /// <summary>
           /// Gets or sets the blank pages, keyed by page number, with their blank ratio.
           /// </summary>
           [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
           [Browsable(false)]            
           public Dictionary<int,float> BlankPages {
               // Keys are one-based page numbers and values are blank ratios; InitGraphicsObject
               // multiplies the ratio by 100 to show a percentage.
               get;
               set;
            }     

            /// <summary>
            /// Installs the viewer's visual tool for the focused page: a pan tool plus a graphic
            /// object tool holding a blank-page text overlay when BlankPages lists that page,
            /// otherwise a new plain pan tool.
            /// </summary>
            void InitGraphicsObject()
           {
               int index = imageViewer1.FocusedIndex;

               // FocusedIndex is zero-based and BlankPages keys are one-based, hence index + 1.
               if( index >= 0 && BlankPages!= null && BlankPages.ContainsKey(index+1))
               {
                   TextGraphicObject txtGraph = new TextGraphicObject();
                   txtGraph.Pen = Pens.White;
                   txtGraph.FontBrush = Brushes.White;
                   txtGraph.Font = new Font("Arial", 32);
                   txtGraph.Brush = Brushes.Red;
                   txtGraph.Rectangle = new RectangleF(20, 20, 300, 150);
                   // The transform maps the overlay rectangle from viewer pixels, so it stays at
                   // 20, 20 in the viewer rather than moving with the image.
                   txtGraph.PointTransform = new PixelsToImageViewerPointFTransform();
                   txtGraph.TextAnchor = AnchorType.Top | AnchorType.Bottom | AnchorType.Left | AnchorType.Right;
                   txtGraph.Text = PDFViewEdit.Properties.Resources.strBlankPage;
                   // The ratio becomes a percentage with two decimals in invariant format and
                   // commas removed: 0.98765 shows as "98.77%!", 12.3456 as "1234.56%!".
                   txtGraph.Text += ": "+ (BlankPages[index + 1]*100).ToString("N2", System.Globalization.CultureInfo.InvariantCulture).Replace(",","")+"%!";

                   var graph = new RectangularGraphicObject(new RectangleF(20, 20, 250, 100), Pens.Red, Brushes.Crimson);
                   graph.PointTransform = new PixelsToImageViewerPointFTransform();
                   // create the graphic object tool

                   GraphicObjectTool g = new GraphicObjectTool();

                   // add a graphic object to the graphic object collection
                   g.GraphicObjectCollection.Add(txtGraph);
                   // set the visual tool as active tool for the image viewer
                  imageViewer1.VisualTool = new CompositeVisualTool(new VisualTool[] { new PanTool(), g });
               }
               else
                   imageViewer1.VisualTool =  new PanTool();






           }



           /// <summary>
           /// Gets or sets a value indicating whether fires or not the updates of preview settings.
           /// </summary>
           /// <value><b>true</b> if event PreviewSettingsChanged is not raised; otherwise, <b>false</b>.</value>
           [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
           [Browsable(false)]
           public bool SuspendFireUpdatePreviewSettings
           {
               get { return suspendFire; }
               set { suspendFire = value; }
           }

           /// <summary>
           /// suspendEvent guards the search button toggle; searchEvent records that the search
           /// window handlers are already attached.
           /// </summary>
           private bool suspendEvent, searchEvent;
           /// <summary>
           /// Set during UpdatePreviewSettings and by SuspendFireUpdatePreviewSettings to stop
           /// PreviewSettingsChanged from being raised.
           /// </summary>
           private bool suspendFire;


           /// <summary>
           /// Applies a stored page, fit type, zoom and scroll position without raising
           /// PreviewSettingsChanged; zoom is only used for FitType.zoomValue.
           /// </summary>
           public void UpdatePreviewSettings(FitType fitType, int zoom, PointF scrollPosition, int pageIndex)
           {
               // A call made while another is running, or while the caller has suspended firing,
               // is ignored.
               if (suspendFire)
                   return;
               suspendFire = true;
               try
               {
                   try
                   {
                       // The page is set before the fit because fit modes depend on the focused
                       // image's size; out-of-range indexes are skipped.
                       if (pageIndex >= 0 && pageIndex < imageViewer1.Images.Count)
                           if (imageViewer1.Images.Count > 0)
                               imageViewer1.FocusedIndex = pageIndex;
                   }
                   catch
                   {

                   }
                   try
                   {
                       EnableControls();
                   }
                   catch
                   {
                   }
                   // Each fit is applied before the scroll position, because changing the fit
                   // resets the scrolled area.
                   switch (fitType)
                   {
                       case FitType.width:

                           FitWidth();

                           imageViewer1.AutoScrollPositionEx = scrollPosition;
                           UpdateZoom();

                           break;
                       case FitType.height:

                           FitHeight();

                           imageViewer1.AutoScrollPositionEx = scrollPosition;
                           UpdateZoom();
                           break;
                       case FitType.all:

                           BestFit();

                           imageViewer1.AutoScrollPositionEx = scrollPosition;
                           UpdateZoom();
                           break;
                       case FitType.zoomValue:
                           imageViewer1.SizeMode = ImageSizeMode.Zoom;
                           imageViewer1.Zoom = zoom;

                           imageViewer1.AutoScrollPositionEx = scrollPosition;
                           UpdateZoom();
                           break;
                       case FitType.actualView:

                           ActualView();

                           imageViewer1.AutoScrollPositionEx = scrollPosition;
                           UpdateZoom();
                           break;

                   }
                   // Page and controls are set again after the fit and scroll in case applying the
                   // fit changed the focused page.
                   try
                   {
                       if (pageIndex >= 0 && pageIndex < imageViewer1.Images.Count)
                           if (imageViewer1.Images.Count > 0) imageViewer1.FocusedIndex = pageIndex;
                   }
                   catch
                   {

                   }
                   try
                   {
                       EnableControls();
                   }
                   catch
                   {
                   }
                   imageViewer1.Refresh();
               }
               finally
               {
                   // suspendFire is cleared in finally, so an exception cannot leave events
                   // suspended for good.
                   suspendFire = false;
               }

           }

           /// <summary>
           /// Current scroll position, in the form UpdatePreviewSettings accepts back.
           /// </summary>
           public PointF GetScrollPosition()
           {
               return imageViewer1.AutoScrollPositionEx;
           }

           /// <summary>
           /// True only when the viewer has a focused image and at least one image; any exception
           /// while reading them counts as false.
           /// </summary>
           public bool HasImage()
           {
               try
               {
                   return imageViewer1.Image != null && imageViewer1.Images.Count > 0;
               }
               catch
               {
                   return false;
               }
           }

  

           #endregion

     
     
    }
}
