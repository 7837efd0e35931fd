namespace PDFViewEdit
{
    partial class PDFViewer
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PDFViewer));
            Vintasoft.Imaging.Utils.WinFormsSystemClipboard winFormsSystemClipboard1 = new Vintasoft.Imaging.Utils.WinFormsSystemClipboard();
            Vintasoft.Imaging.Codecs.Decoders.RenderingSettings renderingSettings1 = new Vintasoft.Imaging.Codecs.Decoders.RenderingSettings();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.contextMenuStripViewer = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.firstPageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.previousPageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.nextPageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lastPageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.zoomInToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zoomOutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.bestFitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fitWidthToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fitHeightToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.actualViewToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.panelPrint = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.labelSize2 = new System.Windows.Forms.Label();
            this.trackBarPage = new System.Windows.Forms.TrackBar();
            this.buttonNext = new System.Windows.Forms.Button();
            this.buttonPrev = new System.Windows.Forms.Button();
            this.labelSize1 = new System.Windows.Forms.Label();
            this.labelPage = new System.Windows.Forms.Label();
            this.panelSplitThumbs = new System.Windows.Forms.Panel();
            this.panelView = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.labelVPage1 = new System.Windows.Forms.Label();
            this.textBoxPage = new System.Windows.Forms.TextBox();
            this.buttonLast = new System.Windows.Forms.Button();
            this.buttonFirst = new System.Windows.Forms.Button();
            this.trackBarView = new System.Windows.Forms.TrackBar();
            this.buttonViewNext = new System.Windows.Forms.Button();
            this.buttonViewPrev = new System.Windows.Forms.Button();
            this.labelSize = new System.Windows.Forms.Label();
            this.labelVPage = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panelThumbs = new System.Windows.Forms.Panel();
            this.thumbnails1 = new PDFViewEdit.Thumbnails();
            this.imageListUpDown = new System.Windows.Forms.ImageList(this.components);
            this.panel4 = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.imageViewer1 = new Vintasoft.Imaging.UI.ImageViewer();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panelBookmarks = new System.Windows.Forms.Panel();
            this.bookmarkTree1 = new PDFViewEdit.BookmarkTree();
            this.panelSplitBookmarks = new System.Windows.Forms.Panel();
            this.panelAtts = new System.Windows.Forms.Panel();
            this.dataGridViewAtts = new System.Windows.Forms.DataGridView();
            this.ColumnName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnDesc = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panelSplitAtts = new System.Windows.Forms.Panel();
            this.contextMenuStripAtts = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemOpenAtt = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemSaveAtt = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripViewer = new PDFViewEdit.MyToolStrip();
            this.toolStripButtonThumbs = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonBookmarks = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonAtts = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparatorLeft = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonOpen = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonSave = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonSaveAs = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonPrint = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabelZoom = new System.Windows.Forms.ToolStripLabel();
            this.toolStripButtonZoomIn = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonZoomOut = new System.Windows.Forms.ToolStripButton();
            this.toolStripTextBoxZoom = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripSplitButtonZoom = new System.Windows.Forms.ToolStripSplitButton();
            this.toolStripMenuItemBestFit = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemFitWidth = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemFitHeight = new System.Windows.Forms.ToolStripMenuItem();
            this.actualViewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem25 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem33 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem50 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem75 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem100 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem125 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem150 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem200 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem300 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem400 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripButtonBestFit = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonFitWidth = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonFitHeight = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonActual = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonText = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonMagnifier = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonInfo = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonSearchEx = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparatorAtts = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonOpenAtt = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonSaveAtt = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparatorNew = new System.Windows.Forms.ToolStripSeparator();
            this.contextMenuStripViewer.SuspendLayout();
            this.panelPrint.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarPage)).BeginInit();
            this.panelView.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarView)).BeginInit();
            this.panelThumbs.SuspendLayout();
            this.panel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panelAtts.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewAtts)).BeginInit();
            this.contextMenuStripAtts.SuspendLayout();
            this.toolStripViewer.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStripViewer
            // 
            this.contextMenuStripViewer.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyToolStripMenuItem,
            this.toolStripMenuItem1,
            this.firstPageToolStripMenuItem,
            this.previousPageToolStripMenuItem,
            this.nextPageToolStripMenuItem,
            this.lastPageToolStripMenuItem,
            this.toolStripMenuItem2,
            this.zoomInToolStripMenuItem,
            this.zoomOutToolStripMenuItem,
            this.bestFitToolStripMenuItem,
            this.fitWidthToolStripMenuItem,
            this.fitHeightToolStripMenuItem,
            this.actualViewToolStripMenuItem1});
            this.contextMenuStripViewer.Name = "contextMenuStripViewer";
            resources.ApplyResources(this.contextMenuStripViewer, "contextMenuStripViewer");
            this.contextMenuStripViewer.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripViewer_Opening);
            // 
            // copyToolStripMenuItem
            // 
            resources.ApplyResources(this.copyToolStripMenuItem, "copyToolStripMenuItem");
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
            // 
            // firstPageToolStripMenuItem
            // 
            resources.ApplyResources(this.firstPageToolStripMenuItem, "firstPageToolStripMenuItem");
            this.firstPageToolStripMenuItem.Name = "firstPageToolStripMenuItem";
            this.firstPageToolStripMenuItem.Click += new System.EventHandler(this.firstPageToolStripMenuItem_Click);
            // 
            // previousPageToolStripMenuItem
            // 
            resources.ApplyResources(this.previousPageToolStripMenuItem, "previousPageToolStripMenuItem");
            this.previousPageToolStripMenuItem.Name = "previousPageToolStripMenuItem";
            this.previousPageToolStripMenuItem.Click += new System.EventHandler(this.previousPageToolStripMenuItem_Click);
            // 
            // nextPageToolStripMenuItem
            // 
            resources.ApplyResources(this.nextPageToolStripMenuItem, "nextPageToolStripMenuItem");
            this.nextPageToolStripMenuItem.Name = "nextPageToolStripMenuItem";
            this.nextPageToolStripMenuItem.Click += new System.EventHandler(this.nextPageToolStripMenuItem_Click);
            // 
            // lastPageToolStripMenuItem
            // 
            resources.ApplyResources(this.lastPageToolStripMenuItem, "lastPageToolStripMenuItem");
            this.lastPageToolStripMenuItem.Name = "lastPageToolStripMenuItem";
            this.lastPageToolStripMenuItem.Click += new System.EventHandler(this.lastPageToolStripMenuItem_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            resources.ApplyResources(this.toolStripMenuItem2, "toolStripMenuItem2");
            // 
            // zoomInToolStripMenuItem
            // 
            resources.ApplyResources(this.zoomInToolStripMenuItem, "zoomInToolStripMenuItem");
            this.zoomInToolStripMenuItem.Name = "zoomInToolStripMenuItem";
            this.zoomInToolStripMenuItem.Click += new System.EventHandler(this.zoomInToolStripMenuItem_Click);
            // 
            // zoomOutToolStripMenuItem
            // 
            resources.ApplyResources(this.zoomOutToolStripMenuItem, "zoomOutToolStripMenuItem");
            this.zoomOutToolStripMenuItem.Name = "zoomOutToolStripMenuItem";
            this.zoomOutToolStripMenuItem.Click += new System.EventHandler(this.zoomOutToolStripMenuItem_Click);
            // 
            // bestFitToolStripMenuItem
            // 
            resources.ApplyResources(this.bestFitToolStripMenuItem, "bestFitToolStripMenuItem");
            this.bestFitToolStripMenuItem.Name = "bestFitToolStripMenuItem";
            this.bestFitToolStripMenuItem.Click += new System.EventHandler(this.bestFitToolStripMenuItem_Click);
            // 
            // fitWidthToolStripMenuItem
            // 
            resources.ApplyResources(this.fitWidthToolStripMenuItem, "fitWidthToolStripMenuItem");
            this.fitWidthToolStripMenuItem.Name = "fitWidthToolStripMenuItem";
            this.fitWidthToolStripMenuItem.Click += new System.EventHandler(this.fitWidthToolStripMenuItem_Click);
            // 
            // fitHeightToolStripMenuItem
            // 
            resources.ApplyResources(this.fitHeightToolStripMenuItem, "fitHeightToolStripMenuItem");
            this.fitHeightToolStripMenuItem.Name = "fitHeightToolStripMenuItem";
            this.fitHeightToolStripMenuItem.Click += new System.EventHandler(this.fitHeightToolStripMenuItem_Click);
            // 
            // actualViewToolStripMenuItem1
            // 
            resources.ApplyResources(this.actualViewToolStripMenuItem1, "actualViewToolStripMenuItem1");
            this.actualViewToolStripMenuItem1.Name = "actualViewToolStripMenuItem1";
            this.actualViewToolStripMenuItem1.Click += new System.EventHandler(this.actualViewToolStripMenuItem1_Click);
            // 
            // panelPrint
            // 
            this.panelPrint.Controls.Add(this.panel1);
            this.panelPrint.Controls.Add(this.labelSize2);
            this.panelPrint.Controls.Add(this.trackBarPage);
            this.panelPrint.Controls.Add(this.buttonNext);
            this.panelPrint.Controls.Add(this.buttonPrev);
            this.panelPrint.Controls.Add(this.labelSize1);
            this.panelPrint.Controls.Add(this.labelPage);
            resources.ApplyResources(this.panelPrint, "panelPrint");
            this.panelPrint.Name = "panelPrint";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.WindowFrame;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            this.panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
            // 
            // labelSize2
            // 
            resources.ApplyResources(this.labelSize2, "labelSize2");
            this.labelSize2.Name = "labelSize2";
            // 
            // trackBarPage
            // 
            resources.ApplyResources(this.trackBarPage, "trackBarPage");
            this.trackBarPage.Name = "trackBarPage";
            this.trackBarPage.Scroll += new System.EventHandler(this.trackBarPage_Scroll);
            this.trackBarPage.ValueChanged += new System.EventHandler(this.trackBarPage_ValueChanged);
            this.trackBarPage.MouseUp += new System.Windows.Forms.MouseEventHandler(this.trackBarPage_MouseUp);
            // 
            // buttonNext
            // 
            resources.ApplyResources(this.buttonNext, "buttonNext");
            this.buttonNext.FlatAppearance.BorderSize = 0;
            this.buttonNext.Name = "buttonNext";
            this.toolTip1.SetToolTip(this.buttonNext, resources.GetString("buttonNext.ToolTip"));
            this.buttonNext.UseVisualStyleBackColor = true;
            this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
            // 
            // buttonPrev
            // 
            resources.ApplyResources(this.buttonPrev, "buttonPrev");
            this.buttonPrev.FlatAppearance.BorderSize = 0;
            this.buttonPrev.Name = "buttonPrev";
            this.toolTip1.SetToolTip(this.buttonPrev, resources.GetString("buttonPrev.ToolTip"));
            this.buttonPrev.UseVisualStyleBackColor = true;
            this.buttonPrev.Click += new System.EventHandler(this.buttonPrev_Click);
            // 
            // labelSize1
            // 
            resources.ApplyResources(this.labelSize1, "labelSize1");
            this.labelSize1.Name = "labelSize1";
            // 
            // labelPage
            // 
            resources.ApplyResources(this.labelPage, "labelPage");
            this.labelPage.Name = "labelPage";
            // 
            // panelSplitThumbs
            // 
            this.panelSplitThumbs.Cursor = System.Windows.Forms.Cursors.SizeWE;
            resources.ApplyResources(this.panelSplitThumbs, "panelSplitThumbs");
            this.panelSplitThumbs.Name = "panelSplitThumbs";
            this.panelSplitThumbs.Paint += new System.Windows.Forms.PaintEventHandler(this.panelSplit_Paint);
            this.panelSplitThumbs.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panelSplit_MouseDown);
            this.panelSplitThumbs.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panelSplit_MouseMove);
            // 
            // panelView
            // 
            this.panelView.Controls.Add(this.panel2);
            this.panelView.Controls.Add(this.labelVPage1);
            this.panelView.Controls.Add(this.textBoxPage);
            this.panelView.Controls.Add(this.buttonLast);
            this.panelView.Controls.Add(this.buttonFirst);
            this.panelView.Controls.Add(this.trackBarView);
            this.panelView.Controls.Add(this.buttonViewNext);
            this.panelView.Controls.Add(this.buttonViewPrev);
            this.panelView.Controls.Add(this.labelSize);
            this.panelView.Controls.Add(this.labelVPage);
            resources.ApplyResources(this.panelView, "panelView");
            this.panelView.Name = "panelView";
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.SystemColors.WindowFrame;
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // labelVPage1
            // 
            resources.ApplyResources(this.labelVPage1, "labelVPage1");
            this.labelVPage1.Name = "labelVPage1";
            // 
            // textBoxPage
            // 
            resources.ApplyResources(this.textBoxPage, "textBoxPage");
            this.textBoxPage.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxPage.Name = "textBoxPage";
            this.toolTip1.SetToolTip(this.textBoxPage, resources.GetString("textBoxPage.ToolTip"));
            this.textBoxPage.Enter += new System.EventHandler(this.textBoxPage_Enter);
            this.textBoxPage.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxPage_KeyPress);
            this.textBoxPage.Leave += new System.EventHandler(this.textBoxPage_Leave);
            // 
            // buttonLast
            // 
            resources.ApplyResources(this.buttonLast, "buttonLast");
            this.buttonLast.FlatAppearance.BorderSize = 0;
            this.buttonLast.Name = "buttonLast";
            this.toolTip1.SetToolTip(this.buttonLast, resources.GetString("buttonLast.ToolTip"));
            this.buttonLast.UseVisualStyleBackColor = true;
            this.buttonLast.Click += new System.EventHandler(this.buttonLast_Click);
            // 
            // buttonFirst
            // 
            resources.ApplyResources(this.buttonFirst, "buttonFirst");
            this.buttonFirst.FlatAppearance.BorderSize = 0;
            this.buttonFirst.Name = "buttonFirst";
            this.toolTip1.SetToolTip(this.buttonFirst, resources.GetString("buttonFirst.ToolTip"));
            this.buttonFirst.UseVisualStyleBackColor = true;
            this.buttonFirst.Click += new System.EventHandler(this.buttonFirst_Click);
            // 
            // trackBarView
            // 
            resources.ApplyResources(this.trackBarView, "trackBarView");
            this.trackBarView.LargeChange = 1;
            this.trackBarView.Name = "trackBarView";
            this.trackBarView.Scroll += new System.EventHandler(this.trackBarView_Scroll);
            this.trackBarView.ValueChanged += new System.EventHandler(this.trackBarView_ValueChanged);
            this.trackBarView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.trackBarView_MouseUp);
            // 
            // buttonViewNext
            // 
            resources.ApplyResources(this.buttonViewNext, "buttonViewNext");
            this.buttonViewNext.FlatAppearance.BorderSize = 0;
            this.buttonViewNext.Name = "buttonViewNext";
            this.toolTip1.SetToolTip(this.buttonViewNext, resources.GetString("buttonViewNext.ToolTip"));
            this.buttonViewNext.UseVisualStyleBackColor = true;
            this.buttonViewNext.Click += new System.EventHandler(this.buttonViewNext_Click);
            // 
            // buttonViewPrev
            // 
            resources.ApplyResources(this.buttonViewPrev, "buttonViewPrev");
            this.buttonViewPrev.FlatAppearance.BorderSize = 0;
            this.buttonViewPrev.Name = "buttonViewPrev";
            this.toolTip1.SetToolTip(this.buttonViewPrev, resources.GetString("buttonViewPrev.ToolTip"));
            this.buttonViewPrev.UseVisualStyleBackColor = true;
            this.buttonViewPrev.Click += new System.EventHandler(this.buttonViewPrev_Click);
            // 
            // labelSize
            // 
            resources.ApplyResources(this.labelSize, "labelSize");
            this.labelSize.Name = "labelSize";
            // 
            // labelVPage
            // 
            resources.ApplyResources(this.labelVPage, "labelVPage");
            this.labelVPage.Name = "labelVPage";
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.SystemColors.WindowFrame;
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // panelThumbs
            // 
            this.panelThumbs.Controls.Add(this.thumbnails1);
            resources.ApplyResources(this.panelThumbs, "panelThumbs");
            this.panelThumbs.Name = "panelThumbs";
            // 
            // thumbnails1
            // 
            resources.ApplyResources(this.thumbnails1, "thumbnails1");
            this.thumbnails1.BackColor = System.Drawing.SystemColors.Window;
            this.thumbnails1.Name = "thumbnails1";
            this.thumbnails1.ThumbnailDistance = 16;
            this.thumbnails1.ThumbnailSize = 96;
            this.thumbnails1.GetImage += new PDFViewEdit.Thumbnails.GetImageDelegate(this.thumbnails1_GetImage);
            this.thumbnails1.IndexChanged += new PDFViewEdit.Thumbnails.IndexChangedDelegate(this.thumbnails1_IndexChanged);
            // 
            // imageListUpDown
            // 
            this.imageListUpDown.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListUpDown.ImageStream")));
            this.imageListUpDown.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListUpDown.Images.SetKeyName(0, "navigate_down.png");
            this.imageListUpDown.Images.SetKeyName(1, "navigate_up.png");
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.pictureBox1);
            this.panel4.Controls.Add(this.imageViewer1);
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.SystemColors.Window;
            this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // imageViewer1
            // 
            this.imageViewer1.Clipboard = winFormsSystemClipboard1;
            resources.ApplyResources(this.imageViewer1, "imageViewer1");
            this.imageViewer1.ImageRenderingSettings = renderingSettings1;
            this.imageViewer1.ImageRotationAngle = 0;
            this.imageViewer1.Name = "imageViewer1";
            this.imageViewer1.ShortcutCopy = System.Windows.Forms.Shortcut.None;
            this.imageViewer1.ShortcutCut = System.Windows.Forms.Shortcut.None;
            this.imageViewer1.ShortcutDelete = System.Windows.Forms.Shortcut.None;
            this.imageViewer1.ShortcutInsert = System.Windows.Forms.Shortcut.None;
            this.imageViewer1.FocusedIndexChanged += new System.EventHandler<Vintasoft.Imaging.UI.FocusedIndexChangedEventArgs>(this.imageViewer1_FocusedIndexChanged);
            this.imageViewer1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.imageViewer1_MouseClick);
            this.imageViewer1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.imageViewer1_MouseDoubleClick);
            // 
            // panelBookmarks
            // 
            this.panelBookmarks.Controls.Add(this.bookmarkTree1);
            resources.ApplyResources(this.panelBookmarks, "panelBookmarks");
            this.panelBookmarks.Name = "panelBookmarks";
            // 
            // bookmarkTree1
            // 
            this.bookmarkTree1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bookmarkTree1.Name = "bookmarkTree1";
            // 
            // panelSplitBookmarks
            // 
            this.panelSplitBookmarks.Cursor = System.Windows.Forms.Cursors.SizeWE;
            resources.ApplyResources(this.panelSplitBookmarks, "panelSplitBookmarks");
            this.panelSplitBookmarks.Name = "panelSplitBookmarks";
            this.panelSplitBookmarks.Paint += new System.Windows.Forms.PaintEventHandler(this.panelSplitBookmarks_Paint);
            this.panelSplitBookmarks.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panelSplitBookmarks_MouseDown);
            this.panelSplitBookmarks.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panelSplitBookmarks_MouseMove);
            // 
            // panelAtts
            // 
            this.panelAtts.Controls.Add(this.dataGridViewAtts);
            resources.ApplyResources(this.panelAtts, "panelAtts");
            this.panelAtts.Name = "panelAtts";
            this.panelAtts.VisibleChanged += new System.EventHandler(this.panelAtts_VisibleChanged);
            // 
            // dataGridViewAtts
            // 
            this.dataGridViewAtts.AllowUserToAddRows = false;
            this.dataGridViewAtts.AllowUserToDeleteRows = false;
            this.dataGridViewAtts.AllowUserToOrderColumns = true;
            this.dataGridViewAtts.AllowUserToResizeRows = false;
            this.dataGridViewAtts.BackgroundColor = System.Drawing.SystemColors.Control;
            this.dataGridViewAtts.BorderStyle = System.Windows.Forms.BorderStyle.None;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewAtts.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridViewAtts.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewAtts.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnName,
            this.ColumnDesc});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewAtts.DefaultCellStyle = dataGridViewCellStyle2;
            resources.ApplyResources(this.dataGridViewAtts, "dataGridViewAtts");
            this.dataGridViewAtts.MultiSelect = false;
            this.dataGridViewAtts.Name = "dataGridViewAtts";
            this.dataGridViewAtts.RowHeadersVisible = false;
            this.dataGridViewAtts.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewAtts.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridViewAtts_CellMouseDown);
            this.dataGridViewAtts.SelectionChanged += new System.EventHandler(this.dataGridViewAtts_SelectionChanged);
            // 
            // ColumnName
            // 
            resources.ApplyResources(this.ColumnName, "ColumnName");
            this.ColumnName.Name = "ColumnName";
            // 
            // ColumnDesc
            // 
            this.ColumnDesc.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.ColumnDesc, "ColumnDesc");
            this.ColumnDesc.Name = "ColumnDesc";
            // 
            // panelSplitAtts
            // 
            this.panelSplitAtts.Cursor = System.Windows.Forms.Cursors.SizeWE;
            resources.ApplyResources(this.panelSplitAtts, "panelSplitAtts");
            this.panelSplitAtts.Name = "panelSplitAtts";
            this.panelSplitAtts.Paint += new System.Windows.Forms.PaintEventHandler(this.panelSplitAtts_Paint);
            this.panelSplitAtts.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panelSplitAtts_MouseDown);
            this.panelSplitAtts.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panelSplitAtts_MouseMove);
            // 
            // contextMenuStripAtts
            // 
            this.contextMenuStripAtts.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemOpenAtt,
            this.toolStripMenuItemSaveAtt});
            this.contextMenuStripAtts.Name = "contextMenuStripAtts";
            resources.ApplyResources(this.contextMenuStripAtts, "contextMenuStripAtts");
            // 
            // toolStripMenuItemOpenAtt
            // 
            resources.ApplyResources(this.toolStripMenuItemOpenAtt, "toolStripMenuItemOpenAtt");
            this.toolStripMenuItemOpenAtt.Name = "toolStripMenuItemOpenAtt";
            this.toolStripMenuItemOpenAtt.Click += new System.EventHandler(this.toolStripMenuItemOpenAtt_Click);
            // 
            // toolStripMenuItemSaveAtt
            // 
            resources.ApplyResources(this.toolStripMenuItemSaveAtt, "toolStripMenuItemSaveAtt");
            this.toolStripMenuItemSaveAtt.Name = "toolStripMenuItemSaveAtt";
            this.toolStripMenuItemSaveAtt.Click += new System.EventHandler(this.toolStripMenuItemSaveAtt_Click);
            // 
            // toolStripViewer
            // 
            this.toolStripViewer.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripViewer.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonThumbs,
            this.toolStripButtonBookmarks,
            this.toolStripButtonAtts,
            this.toolStripSeparatorLeft,
            this.toolStripButtonOpen,
            this.toolStripButtonSave,
            this.toolStripButtonSaveAs,
            this.toolStripButtonPrint,
            this.toolStripSeparator4,
            this.toolStripLabelZoom,
            this.toolStripButtonZoomIn,
            this.toolStripButtonZoomOut,
            this.toolStripTextBoxZoom,
            this.toolStripSplitButtonZoom,
            this.toolStripButtonBestFit,
            this.toolStripButtonFitWidth,
            this.toolStripButtonFitHeight,
            this.toolStripButtonActual,
            this.toolStripSeparator1,
            this.toolStripButtonText,
            this.toolStripButtonMagnifier,
            this.toolStripSeparator2,
            this.toolStripButtonInfo,
            this.toolStripButtonSearchEx,
            this.toolStripSeparatorAtts,
            this.toolStripButtonOpenAtt,
            this.toolStripButtonSaveAtt,
            this.toolStripSeparatorNew});
            resources.ApplyResources(this.toolStripViewer, "toolStripViewer");
            this.toolStripViewer.Name = "toolStripViewer";
            this.toolStripViewer.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // toolStripButtonThumbs
            // 
            this.toolStripButtonThumbs.Checked = true;
            this.toolStripButtonThumbs.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripButtonThumbs.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonThumbs, "toolStripButtonThumbs");
            this.toolStripButtonThumbs.Name = "toolStripButtonThumbs";
            this.toolStripButtonThumbs.Click += new System.EventHandler(this.toolStripButtonThumbs_Click);
            // 
            // toolStripButtonBookmarks
            // 
            this.toolStripButtonBookmarks.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonBookmarks, "toolStripButtonBookmarks");
            this.toolStripButtonBookmarks.Name = "toolStripButtonBookmarks";
            this.toolStripButtonBookmarks.Click += new System.EventHandler(this.toolStripButtonBookmarks_Click);
            // 
            // toolStripButtonAtts
            // 
            this.toolStripButtonAtts.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonAtts, "toolStripButtonAtts");
            this.toolStripButtonAtts.Name = "toolStripButtonAtts";
            this.toolStripButtonAtts.Click += new System.EventHandler(this.toolStripButtonAtts_Click);
            // 
            // toolStripSeparatorLeft
            // 
            this.toolStripSeparatorLeft.Name = "toolStripSeparatorLeft";
            resources.ApplyResources(this.toolStripSeparatorLeft, "toolStripSeparatorLeft");
            // 
            // toolStripButtonOpen
            // 
            this.toolStripButtonOpen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonOpen, "toolStripButtonOpen");
            this.toolStripButtonOpen.Name = "toolStripButtonOpen";
            this.toolStripButtonOpen.Click += new System.EventHandler(this.toolStripButtonOpen_Click);
            // 
            // toolStripButtonSave
            // 
            this.toolStripButtonSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonSave, "toolStripButtonSave");
            this.toolStripButtonSave.Name = "toolStripButtonSave";
            // 
            // toolStripButtonSaveAs
            // 
            this.toolStripButtonSaveAs.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonSaveAs, "toolStripButtonSaveAs");
            this.toolStripButtonSaveAs.Name = "toolStripButtonSaveAs";
            // 
            // toolStripButtonPrint
            // 
            this.toolStripButtonPrint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonPrint, "toolStripButtonPrint");
            this.toolStripButtonPrint.Name = "toolStripButtonPrint";
            this.toolStripButtonPrint.Click += new System.EventHandler(this.toolStripButtonPrint_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // toolStripLabelZoom
            // 
            resources.ApplyResources(this.toolStripLabelZoom, "toolStripLabelZoom");
            this.toolStripLabelZoom.Name = "toolStripLabelZoom";
            // 
            // toolStripButtonZoomIn
            // 
            this.toolStripButtonZoomIn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonZoomIn, "toolStripButtonZoomIn");
            this.toolStripButtonZoomIn.Name = "toolStripButtonZoomIn";
            this.toolStripButtonZoomIn.Click += new System.EventHandler(this.toolStripButtonZoomIn_Click);
            // 
            // toolStripButtonZoomOut
            // 
            this.toolStripButtonZoomOut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonZoomOut, "toolStripButtonZoomOut");
            this.toolStripButtonZoomOut.Name = "toolStripButtonZoomOut";
            this.toolStripButtonZoomOut.Click += new System.EventHandler(this.toolStripButtonZoomOut_Click);
            // 
            // toolStripTextBoxZoom
            // 
            resources.ApplyResources(this.toolStripTextBoxZoom, "toolStripTextBoxZoom");
            this.toolStripTextBoxZoom.Name = "toolStripTextBoxZoom";
            this.toolStripTextBoxZoom.Enter += new System.EventHandler(this.toolStripTextBoxZoom_Enter);
            this.toolStripTextBoxZoom.Leave += new System.EventHandler(this.toolStripTextBoxZoom_Leave);
            this.toolStripTextBoxZoom.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.toolStripTextBoxZoom_KeyPress);
            // 
            // toolStripSplitButtonZoom
            // 
            this.toolStripSplitButtonZoom.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripSplitButtonZoom.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemBestFit,
            this.toolStripMenuItemFitWidth,
            this.toolStripMenuItemFitHeight,
            this.actualViewToolStripMenuItem,
            this.toolStripMenuItem3,
            this.toolStripMenuItem25,
            this.toolStripMenuItem33,
            this.toolStripMenuItem50,
            this.toolStripMenuItem75,
            this.toolStripMenuItem100,
            this.toolStripMenuItem125,
            this.toolStripMenuItem150,
            this.toolStripMenuItem200,
            this.toolStripMenuItem300,
            this.toolStripMenuItem400});
            resources.ApplyResources(this.toolStripSplitButtonZoom, "toolStripSplitButtonZoom");
            this.toolStripSplitButtonZoom.Name = "toolStripSplitButtonZoom";
            this.toolStripSplitButtonZoom.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.toolStripSplitButtonZoom_DropDownItemClicked);
            // 
            // toolStripMenuItemBestFit
            // 
            resources.ApplyResources(this.toolStripMenuItemBestFit, "toolStripMenuItemBestFit");
            this.toolStripMenuItemBestFit.Name = "toolStripMenuItemBestFit";
            // 
            // toolStripMenuItemFitWidth
            // 
            resources.ApplyResources(this.toolStripMenuItemFitWidth, "toolStripMenuItemFitWidth");
            this.toolStripMenuItemFitWidth.Name = "toolStripMenuItemFitWidth";
            // 
            // toolStripMenuItemFitHeight
            // 
            resources.ApplyResources(this.toolStripMenuItemFitHeight, "toolStripMenuItemFitHeight");
            this.toolStripMenuItemFitHeight.Name = "toolStripMenuItemFitHeight";
            // 
            // actualViewToolStripMenuItem
            // 
            resources.ApplyResources(this.actualViewToolStripMenuItem, "actualViewToolStripMenuItem");
            this.actualViewToolStripMenuItem.Name = "actualViewToolStripMenuItem";
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            resources.ApplyResources(this.toolStripMenuItem3, "toolStripMenuItem3");
            // 
            // toolStripMenuItem25
            // 
            this.toolStripMenuItem25.Name = "toolStripMenuItem25";
            resources.ApplyResources(this.toolStripMenuItem25, "toolStripMenuItem25");
            // 
            // toolStripMenuItem33
            // 
            this.toolStripMenuItem33.Name = "toolStripMenuItem33";
            resources.ApplyResources(this.toolStripMenuItem33, "toolStripMenuItem33");
            // 
            // toolStripMenuItem50
            // 
            this.toolStripMenuItem50.Name = "toolStripMenuItem50";
            resources.ApplyResources(this.toolStripMenuItem50, "toolStripMenuItem50");
            // 
            // toolStripMenuItem75
            // 
            this.toolStripMenuItem75.Name = "toolStripMenuItem75";
            resources.ApplyResources(this.toolStripMenuItem75, "toolStripMenuItem75");
            // 
            // toolStripMenuItem100
            // 
            this.toolStripMenuItem100.Name = "toolStripMenuItem100";
            resources.ApplyResources(this.toolStripMenuItem100, "toolStripMenuItem100");
            // 
            // toolStripMenuItem125
            // 
            this.toolStripMenuItem125.Name = "toolStripMenuItem125";
            resources.ApplyResources(this.toolStripMenuItem125, "toolStripMenuItem125");
            // 
            // toolStripMenuItem150
            // 
            this.toolStripMenuItem150.Name = "toolStripMenuItem150";
            resources.ApplyResources(this.toolStripMenuItem150, "toolStripMenuItem150");
            // 
            // toolStripMenuItem200
            // 
            this.toolStripMenuItem200.Name = "toolStripMenuItem200";
            resources.ApplyResources(this.toolStripMenuItem200, "toolStripMenuItem200");
            // 
            // toolStripMenuItem300
            // 
            this.toolStripMenuItem300.Name = "toolStripMenuItem300";
            resources.ApplyResources(this.toolStripMenuItem300, "toolStripMenuItem300");
            // 
            // toolStripMenuItem400
            // 
            this.toolStripMenuItem400.Name = "toolStripMenuItem400";
            resources.ApplyResources(this.toolStripMenuItem400, "toolStripMenuItem400");
            // 
            // toolStripButtonBestFit
            // 
            this.toolStripButtonBestFit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonBestFit, "toolStripButtonBestFit");
            this.toolStripButtonBestFit.Name = "toolStripButtonBestFit";
            this.toolStripButtonBestFit.Click += new System.EventHandler(this.toolStripButtonBestFit_Click);
            // 
            // toolStripButtonFitWidth
            // 
            this.toolStripButtonFitWidth.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonFitWidth, "toolStripButtonFitWidth");
            this.toolStripButtonFitWidth.Name = "toolStripButtonFitWidth";
            this.toolStripButtonFitWidth.Click += new System.EventHandler(this.toolStripButtonFitWidth_Click);
            // 
            // toolStripButtonFitHeight
            // 
            this.toolStripButtonFitHeight.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonFitHeight, "toolStripButtonFitHeight");
            this.toolStripButtonFitHeight.Name = "toolStripButtonFitHeight";
            this.toolStripButtonFitHeight.Click += new System.EventHandler(this.toolStripButtonFitHeight_Click);
            // 
            // toolStripButtonActual
            // 
            this.toolStripButtonActual.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonActual, "toolStripButtonActual");
            this.toolStripButtonActual.Name = "toolStripButtonActual";
            this.toolStripButtonActual.Click += new System.EventHandler(this.toolStripButtonActual_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // toolStripButtonText
            // 
            this.toolStripButtonText.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonText, "toolStripButtonText");
            this.toolStripButtonText.Name = "toolStripButtonText";
            this.toolStripButtonText.Click += new System.EventHandler(this.toolStripButtonText_Click);
            // 
            // toolStripButtonMagnifier
            // 
            this.toolStripButtonMagnifier.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonMagnifier, "toolStripButtonMagnifier");
            this.toolStripButtonMagnifier.Name = "toolStripButtonMagnifier";
            this.toolStripButtonMagnifier.Click += new System.EventHandler(this.toolStripButtonMagnifier_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // toolStripButtonInfo
            // 
            this.toolStripButtonInfo.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripButtonInfo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonInfo, "toolStripButtonInfo");
            this.toolStripButtonInfo.Name = "toolStripButtonInfo";
            this.toolStripButtonInfo.Click += new System.EventHandler(this.toolStripButtonInfo_Click);
            // 
            // toolStripButtonSearchEx
            // 
            this.toolStripButtonSearchEx.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonSearchEx, "toolStripButtonSearchEx");
            this.toolStripButtonSearchEx.Name = "toolStripButtonSearchEx";
            this.toolStripButtonSearchEx.Click += new System.EventHandler(this.toolStripButtonSearchEx_Click);
            // 
            // toolStripSeparatorAtts
            // 
            this.toolStripSeparatorAtts.Name = "toolStripSeparatorAtts";
            resources.ApplyResources(this.toolStripSeparatorAtts, "toolStripSeparatorAtts");
            // 
            // toolStripButtonOpenAtt
            // 
            this.toolStripButtonOpenAtt.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonOpenAtt, "toolStripButtonOpenAtt");
            this.toolStripButtonOpenAtt.Name = "toolStripButtonOpenAtt";
            this.toolStripButtonOpenAtt.Click += new System.EventHandler(this.toolStripButtonOpenAtt_Click);
            // 
            // toolStripButtonSaveAtt
            // 
            this.toolStripButtonSaveAtt.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonSaveAtt, "toolStripButtonSaveAtt");
            this.toolStripButtonSaveAtt.Name = "toolStripButtonSaveAtt";
            this.toolStripButtonSaveAtt.Click += new System.EventHandler(this.toolStripButtonSaveAtt_Click);
            // 
            // toolStripSeparatorNew
            // 
            this.toolStripSeparatorNew.Name = "toolStripSeparatorNew";
            resources.ApplyResources(this.toolStripSeparatorNew, "toolStripSeparatorNew");
            // 
            // PDFViewer
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.panelSplitBookmarks);
            this.Controls.Add(this.panelBookmarks);
            this.Controls.Add(this.panelSplitAtts);
            this.Controls.Add(this.panelAtts);
            this.Controls.Add(this.panelSplitThumbs);
            this.Controls.Add(this.panelThumbs);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.toolStripViewer);
            this.Controls.Add(this.panelView);
            this.Controls.Add(this.panelPrint);
            this.Name = "PDFViewer";
            this.SizeChanged += new System.EventHandler(this.PDFViewer_SizeChanged);
            this.contextMenuStripViewer.ResumeLayout(false);
            this.panelPrint.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.trackBarPage)).EndInit();
            this.panelView.ResumeLayout(false);
            this.panelView.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarView)).EndInit();
            this.panelThumbs.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panelAtts.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewAtts)).EndInit();
            this.contextMenuStripAtts.ResumeLayout(false);
            this.toolStripViewer.ResumeLayout(false);
            this.toolStripViewer.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Panel panelPrint;
        private System.Windows.Forms.Panel panelSplitThumbs;
        private MyToolStrip toolStripViewer;
        private System.Windows.Forms.TrackBar trackBarPage;
        private System.Windows.Forms.Button buttonNext;
        private System.Windows.Forms.Button buttonPrev;
        private System.Windows.Forms.Label labelSize1;
        private System.Windows.Forms.Label labelPage;
        private System.Windows.Forms.Label labelSize2;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panelView;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.TrackBar trackBarView;
        private System.Windows.Forms.Button buttonViewNext;
        private System.Windows.Forms.Button buttonViewPrev;
        private System.Windows.Forms.Label labelSize;
        private System.Windows.Forms.Label labelVPage;
        private System.Windows.Forms.Button buttonLast;
        private System.Windows.Forms.Button buttonFirst;
        private System.Windows.Forms.Label labelVPage1;
        private System.Windows.Forms.TextBox textBoxPage;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.ToolStripLabel toolStripLabelZoom;
        private System.Windows.Forms.ToolStripButton toolStripButtonZoomIn;
        private System.Windows.Forms.ToolStripButton toolStripButtonZoomOut;
        private System.Windows.Forms.ToolStripTextBox toolStripTextBoxZoom;
        private System.Windows.Forms.ToolStripSplitButton toolStripSplitButtonZoom;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem25;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem33;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem50;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem75;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem100;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem125;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem150;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem200;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem300;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem400;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemBestFit;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemFitWidth;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemFitHeight;
        private System.Windows.Forms.ToolStripButton toolStripButtonBestFit;
        private System.Windows.Forms.ToolStripButton toolStripButtonFitWidth;
        private System.Windows.Forms.ToolStripButton toolStripButtonFitHeight;
        private System.Windows.Forms.ToolStripButton toolStripButtonActual;
        private System.Windows.Forms.ToolStripMenuItem actualViewToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton toolStripButtonMagnifier;
        private System.Windows.Forms.Panel panelThumbs;
        private System.Windows.Forms.ImageList imageListUpDown;
        private System.Windows.Forms.ToolStripButton toolStripButtonThumbs;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorLeft;
        private System.Windows.Forms.ToolStripButton toolStripButtonInfo;
        private System.Windows.Forms.ToolStripButton toolStripButtonOpen;
        private System.Windows.Forms.ToolStripButton toolStripButtonSave;
        private System.Windows.Forms.ToolStripButton toolStripButtonSaveAs;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripButton toolStripButtonPrint;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorNew;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripViewer;
        private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem firstPageToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem previousPageToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem nextPageToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem lastPageToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem zoomInToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem zoomOutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem bestFitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fitWidthToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fitHeightToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem actualViewToolStripMenuItem1;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Panel panelBookmarks;
        private PDFViewEdit.BookmarkTree bookmarkTree1;
        private System.Windows.Forms.Panel panelSplitBookmarks;
        private System.Windows.Forms.ToolStripButton toolStripButtonBookmarks;
        private System.Windows.Forms.ToolStripButton toolStripButtonAtts;
        private System.Windows.Forms.Panel panelAtts;
        private System.Windows.Forms.DataGridView dataGridViewAtts;
        private System.Windows.Forms.Panel panelSplitAtts;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripAtts;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemOpenAtt;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemSaveAtt;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorAtts;
        private System.Windows.Forms.ToolStripButton toolStripButtonOpenAtt;
        private System.Windows.Forms.ToolStripButton toolStripButtonSaveAtt;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnName;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnDesc;
        private System.Windows.Forms.ToolStripButton toolStripButtonSearchEx;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private Vintasoft.Imaging.UI.ImageViewer imageViewer1;
        private System.Windows.Forms.ToolStripButton toolStripButtonText;
        private Thumbnails thumbnails1;
    }
}
