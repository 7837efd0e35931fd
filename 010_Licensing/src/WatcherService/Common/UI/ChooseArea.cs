/*
 * A user control that shows a rendered PDF page as its background and lays a grid over it, in
 * which clicked cells become dark panels whose Tag holds a cell code. SetBackgroundImageFromPdf
 * passes "path:page" to a BackgroundWorker. DoWork renders and shrinks the page, ProgressChanged
 * carries the page total and squareness back, and RunWorkerCompleted resizes the control, rebuilds
 * the grid, sets the image and raises UiDataChanged. Rebuilding the grid removes every marked
 * cell, so GetMatrixData and SetMatrixData are used to save and restore marks as lists of codes.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

using Licensing;
using WatcherService.Common.UI;
using Color = System.Drawing.Color;
using Graphics = System.Drawing.Graphics;
using Image = System.Drawing.Image;

#endregion

namespace WatcherService.Common.UI
{
	public sealed class ChooseArea : UserControl
	{
		#region Fields

		#region Private

		private int _PageNumber;
		/// <summary>
		/// Filled from ProgressPercentage, which carries the document's page total rather than a
		/// percentage.
		/// </summary>
		private int _PageCount;
		/// <summary>
		/// Value 1 gives a three-column grid, either 3x3 or 3x4, and value 2 gives a 2x2 grid;
		/// ChangeLayout leaves the grid untouched for any other value.
		/// </summary>
		private int _LayoutNumber;
		private string _FilePath;
		/// <summary>
		/// Chooses between the 3x3 and 3x4 grids, the control height and which cell codes
		/// SetMatrixData places.
		/// </summary>
		private bool _IsSquare;
		private BackgroundWorker InitialImageLoader;
		private IContainer components;

		#endregion

		#endregion

		#region Constructors

		public ChooseArea()
		{
			InitializeComponent();
			// Overrides the true that InitializeComponent sets.
			DoubleBuffered = false;
			// Defaults to the square three-column layout until a page is loaded.
			LayoutNumber = 1;
			IsSquare = true;
			InitialImageLoader = new BackgroundWorker();
			InitialImageLoader.WorkerReportsProgress = true;
			InitialImageLoader.DoWork += InitialImageLoader_DoWork;
			InitialImageLoader.RunWorkerCompleted +=
				InitialImageLoader_RunWorkerCompleted;
			InitialImageLoader.ProgressChanged +=
				InitialImageLoader_ProgressChanged;
		}

		#endregion

		#region Delegates

		public delegate void ChangedEventHandler(object sender,
			ChangedEventHandlerEventArgs e);

		#endregion

		#region Events

		public event ChangedEventHandler UiDataChanged;

		private void OnChangedArea(ChangedEventHandlerEventArgs e)
		{
			if (UiDataChanged != null)
				UiDataChanged(this, e);
		}

		#endregion

		#region Properties

		#region Public

		public int PageNumber
		{
			get { return _PageNumber; }
			set { _PageNumber = value; }
		}

		public int PageCount
		{
			get { return _PageCount; }
			set { _PageCount = value; }
		}

		public int LayoutNumber
		{
			get { return _LayoutNumber; }
			set { _LayoutNumber = value; }
		}

		public string FilePath
		{
			get { return _FilePath; }
			set { _FilePath = value; }
		}

		public bool IsSquare
		{
			get { return _IsSquare; }
			set { _IsSquare = value; }
		}

		#endregion

		#endregion

		#region Methods

		#region Event Handlers

		private void InitialImageLoader_ProgressChanged(object sender,
			ProgressChangedEventArgs e)
		{
			// RunWorkerCompleted reads the PageCount and IsSquare values that this handler stores.
			PageCount = e.ProgressPercentage;
			IsSquare = Convert.ToBoolean(e.UserState);
		}

		private void InitialImageLoader_RunWorkerCompleted(object sender,
			RunWorkerCompletedEventArgs e)
		{
			// On a failed load the old image, size and grid stay in place and no event is raised.
			if (e.Error != null)
				return;
			// A square page makes the control as tall as it is wide; otherwise it uses 338, the
			// designer height.
			if (IsSquare)
				Height = Width;
			else
				Height = 338;
			devPanel1.Height = Height;
			// The rebuild clears all marked cells, so callers must reapply marks with
			// SetMatrixData after a load.
			ChangeLayout();
			BackgroundImage = (Image) e.Result;

			var args = new ChangedEventHandlerEventArgs
			{
				CurrentPage = PageNumber,
				TotalPages = PageCount
			};
			OnChangedArea(args);
		}

		private void InitialImageLoader_DoWork(object sender, DoWorkEventArgs e)
		{
			// The argument is "path:page", split at the last ':'. A path that contains ':', for
			// example a drive letter such as C:\a.pdf:3, stays whole in items[0], and items[1] is
			// the page.
			var str = e.Argument.ToString();
			// Both SetBackgroundImageFromPdf overloads append ":" and the page, so the separator
			// is always present for their calls.
			var sep = str.LastIndexOf(':');
			var items = new[] { str.Substring(0, sep), str.Substring(sep + 1) };
			// pageCount holds the requested page number parsed from after the separator.
			var pageCount = Convert.ToInt32(items[1]);
			int pageTotal;
			bool isSquare;
			var bitm = Pdfhelpers.GetPageImage(items[0], pageCount,
				out pageTotal, out isSquare);
			Image resizedBitmap;
			// A square page becomes a Width x Width thumbnail; otherwise it uses the control's
			// current Width x Height.
			if (isSquare)
			{
				resizedBitmap = bitm.GetThumbnailImage(Width,
					Width, ThumbnailCallback,
					new IntPtr());
			}
			else
			{
				resizedBitmap = bitm.GetThumbnailImage(Width,
					Height, ThumbnailCallback,
					new IntPtr());
			}
			

			// Sends the page total in the percentage slot and squareness as user state before the
			// result is set.
			InitialImageLoader.ReportProgress(pageTotal, isSquare);
			e.Result = resizedBitmap;
		}

		/// <summary>
		///     Gets the info about chosen areas
		/// </summary>
		public List<int> GetMatrixData()
		{
			var data = new List<int>();
			// An empty grid yields the single entry 0 rather than an empty list, e.g. [0].
			if (devPanel1.Controls.Count == 0)
			{
				data.Add(0);
				return data;
			}

			// Codes come back in child-control order, one per marked cell.
			foreach (Control control in devPanel1.Controls)
				data.Add(Convert.ToInt32(control.Tag));
			return data;
		}

		/// <summary>
		///     Sets the info about chosen areas on widget so it will draw it
		/// </summary>
		public void SetMatrixData(List<int> content)
		{
			// Existing marks are removed even when content is null.
			devPanel1.Controls.Clear();
			if (content == null)
				return;
			// Zero codes are skipped. Call this after ChangeLayout so LayoutNumber and IsSquare
			// match the grid.
			foreach (var i in content)
				if (i != 0)
				{
					var pnlForClick = new Panel
					{
						BackColor =
							Color.FromArgb(51, 58, 76),
						Dock = DockStyle.Fill,
						Margin = new Padding(1),
						Tag = i
					};
					pnlForClick.Click += pnlForClick_Click;
					// Code c usually maps to column (c-1)%3, row (c-1)/3. Codes 3 and 4 instead go
					// to (0,1) and (1,1) when LayoutNumber is not 1. Codes above 12 get no cell.
					switch (i)
					{
						case 1:
							devPanel1.Controls.Add(pnlForClick, 0, 0);
							break;
						case 2:
							devPanel1.Controls.Add(pnlForClick, 1, 0);
							break;
						case 3:
							if (LayoutNumber == 1)
								devPanel1.Controls.Add(pnlForClick, 2, 0);
							else
								devPanel1.Controls.Add(pnlForClick, 0, 1);
							break;
						case 4:
							if (LayoutNumber == 1)
								devPanel1.Controls.Add(pnlForClick, 0, 1);
							else
								devPanel1.Controls.Add(pnlForClick, 1, 1);
							break;
						case 5:
							devPanel1.Controls.Add(pnlForClick, 1, 1);
							break;
						case 6:
							devPanel1.Controls.Add(pnlForClick, 2, 1);
							break;
						case 7:
							devPanel1.Controls.Add(pnlForClick, 0, 2);
							break;
						case 8:
							devPanel1.Controls.Add(pnlForClick, 1, 2);
							break;
						case 9:
							devPanel1.Controls.Add(pnlForClick, 2, 2);
							break;
						// Codes 10 to 12 fill the fourth row and are placed only in the non-square
						// 3x4 grid.
						case 10:
							if (IsSquare)
								break;
							devPanel1.Controls.Add(pnlForClick, 0, 3);
							break;
						case 11:
							if (IsSquare)
								break;
							devPanel1.Controls.Add(pnlForClick, 1, 3);
							break;
						case 12:
							if (!IsSquare)
								devPanel1.Controls.Add(pnlForClick, 2, 3);
							break;
					}
				}
		}

		public void SavePreviewImage(string path)
		{
			// Requires BackgroundImage to be set; the image is copied into a new Bitmap and
			// written as PNG.
			using (var b = new Bitmap(BackgroundImage))
			{
				b.Save(path, ImageFormat.Png);
			}
		}

		public void ClearBackground()
		{
			BackgroundImage = null;
		}

		public void SetPreviewImageFromExistingConfig(string path)
		{
			// Reading all bytes first closes the file before the image is built from an in-memory
			// stream.
			var image = Image.FromStream(new MemoryStream(File.ReadAllBytes(path)));
			BackgroundImage = image;
			// Near-equal sides count as square, within 1.2% of their sum. For example, 600x610
			// gives epsilon 14.52, and the difference of 10 is below it, so the image is square.
			var epsilon = (BackgroundImage.Height + BackgroundImage.Width) * 0.012;
			IsSquare = Math.Abs(BackgroundImage.Height - BackgroundImage.Width)<epsilon;
		}

		private void mySetTableSize(TableLayoutPanel panel, int colDim,
			int rowDime)
		{
			// Clears every marked cell and sets the counts inside one suspended layout pass.
			panel.SuspendLayout();
			panel.Controls.Clear();
			panel.ColumnCount = colDim;
			panel.RowCount = rowDime;
			panel.ResumeLayout(true);
			panel.PerformLayout();
		}

		/// <summary>
		/// Equal 100 percent styles split the space evenly among the columns and rows.
		/// </summary>
		public void ChangeLayout()
		{
			switch (LayoutNumber)
			{
				case 1:
					if (IsSquare)
					{
						mySetTableSize(devPanel1, 3, 3);
						devPanel1.ColumnCount = 3;
						devPanel1.ColumnStyles.Add(new ColumnStyle()
						{
							SizeType = SizeType.Percent,
							Width = 100.0F
						});
						devPanel1.ColumnStyles.Add(new ColumnStyle()
						{
							SizeType = SizeType.Percent,
							Width = 100.0F
						});
						devPanel1.ColumnStyles.Add(new ColumnStyle()
						{
							SizeType = SizeType.Percent,
							Width = 100.0F
						});

						devPanel1.RowCount = 3;
						devPanel1.RowStyles.Add(new RowStyle()
						{
							SizeType = SizeType.Percent,
							Height = 100.0F
						});
						devPanel1.RowStyles.Add(new RowStyle()
						{
							SizeType = SizeType.Percent,
							Height = 100.0F
						});
						devPanel1.RowStyles.Add(new RowStyle()
						{
							SizeType = SizeType.Percent,
							Height = 100.0F
						});
					}
					else
					{
						mySetTableSize(devPanel1, 3, 4);
                        devPanel1.ColumnCount = 3;
						devPanel1.ColumnStyles.Add(new ColumnStyle()
						{
							SizeType = SizeType.Percent,
							Width = 100.0F
						});
						devPanel1.ColumnStyles.Add(new ColumnStyle()
						{
							SizeType = SizeType.Percent,
							Width = 100.0F
						});
						devPanel1.ColumnStyles.Add(new ColumnStyle()
						{
							SizeType = SizeType.Percent,
							Width = 100.0F
						});

						devPanel1.RowCount = 4;
						devPanel1.RowStyles.Add(new RowStyle()
						{
							SizeType = SizeType.Percent,
							Height = 100.0F
						});
						devPanel1.RowStyles.Add(new RowStyle()
						{
							SizeType = SizeType.Percent,
							Height = 100.0F
						});
						devPanel1.RowStyles.Add(new RowStyle()
						{
							SizeType = SizeType.Percent,
							Height = 100.0F
						});
						devPanel1.RowStyles.Add(new RowStyle()
						{
							SizeType = SizeType.Percent,
							Height = 100.0F
						});
					}

					break;
				case 2:
					mySetTableSize(devPanel1, 2, 2);
					devPanel1.ColumnCount = 2;
					devPanel1.ColumnStyles.Add(new ColumnStyle()
					{
						SizeType = SizeType.Percent,
						Width = 100.0F
					});
					devPanel1.ColumnStyles.Add(new ColumnStyle()
					{
						SizeType = SizeType.Percent,
						Width = 100.0F
					});

					devPanel1.RowCount = 2;
					devPanel1.RowStyles.Add(new RowStyle()
					{
						SizeType = SizeType.Percent,
						Height = 100.0F
					});
					devPanel1.RowStyles.Add(new RowStyle()
					{
						SizeType = SizeType.Percent,
						Height = 100.0F
					});
					break;
			}
		}

		public void SetBackgroundImageFromPdf(string path, int page)
		{
			// A request made while a load is running is dropped, and PageNumber and FilePath keep
			// their old values.
			if (!InitialImageLoader.IsBusy)
			{
				PageNumber = page;
				FilePath = path;
				InitialImageLoader.RunWorkerAsync(path + ":" + page);
			}
		}

		/// <summary>
		/// Reuses the FilePath stored by the two-argument overload.
		/// </summary>
		public void SetBackgroundImageFromPdf(int page)
		{
			if (!InitialImageLoader.IsBusy)
			{
				PageNumber = page;
				InitialImageLoader.RunWorkerAsync(FilePath + ":" + page);
			}
		}

		private bool ThumbnailCallback()
		{
			// Returning false tells GetThumbnailImage not to abort.
			return false;
		}

		private void ChooseArea_Load(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Returns the (column, row) cell under a client point, or null when the point lies past
		/// the right or bottom edge.
		/// </summary>
		private Point? GetColumnAndRowIndexesByMousePosition(
			TableLayoutPanel tableLayoutPanel, Point mousePosition)
		{
			if (mousePosition.X > tableLayoutPanel.Width ||
			    mousePosition.Y > tableLayoutPanel.Height)
				return null;


			var boundsX = tableLayoutPanel.Width;
			var boundsY = tableLayoutPanel.Height;

			var columnWidths = tableLayoutPanel.GetColumnWidths();
			var columnIndex = columnWidths.Length - 1;

			// Walks left from the right edge, subtracting widths until X reaches a cell's left
			// bound. For example, widths 87,87,87 and X=100 give bounds 174, then 87, then a stop
			// at index 0, so column 1.
			for (; columnIndex >= 0; columnIndex--)
			{
				if (mousePosition.X >= boundsX)
					break;
				boundsX -= columnWidths[columnIndex];
			}

			var column = columnIndex + 1;

			var rowHeights = tableLayoutPanel.GetRowHeights();
			var rowIndex = rowHeights.Length - 1;

			for (; rowIndex >= 0; rowIndex--)
			{
				if (mousePosition.Y >= boundsY)
					break;
				boundsY -= rowHeights[rowIndex];
			}

			var row = rowIndex + 1;

			var resultPoint = new Point(column, row);

			return resultPoint;
		}

		private void panel_ClickForDelete(object sender, EventArgs e)
		{
			var pnl = (Panel) sender;
			devPanel1.Controls.Remove(pnl);
		}

		private void devPanel1_Click(object sender, EventArgs e)
		{
			var cP = GetColumnAndRowIndexesByMousePosition(devPanel1,
				devPanel1.PointToClient(Cursor.Position));
			// Cell code = column + 1 + row * ColumnCount; column 1, row 2 in three columns gives
			// 8, the same code SetMatrixData places there.
			var code = cP.Value.X +
			           1 + cP.Value.Y*devPanel1.ColumnCount;
			var pnlForClick = new Panel
			{
				BackColor =
					Color.FromArgb(51, 58, 76),
				Dock = DockStyle.Fill,
				Margin = new Padding(1),
				Tag = code
			};
			// A panel added here removes itself from the grid when clicked.
			pnlForClick.Click += panel_ClickForDelete;
			devPanel1.Controls.Add(pnlForClick, cP.Value.X, cP.Value.Y);
		}

		private void devPanel1_Paint(object sender, PaintEventArgs e)
		{
		}

		/// <summary>
		/// Panels added by SetMatrixData remove themselves from the grid when clicked.
		/// </summary>
		private void pnlForClick_Click(object sender, EventArgs e)
		{
			var pnl = (Panel) sender;
			devPanel1.Controls.Remove(pnl);
		}

		#endregion
        #endregion

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Starts with a 3x4 grid at 261x338, before a page load replaces it.
        /// </summary>
        private void InitializeComponent()
        {
            devPanel1 = new AsposeTest.DBLayoutPanel();
            SuspendLayout();
            // 
            // devPanel1
            // 
            devPanel1.BackColor = Color.Transparent;
            devPanel1.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
            devPanel1.ColumnCount = 3;
            devPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333F));
            devPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333F));
            devPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333F));
            devPanel1.Dock = DockStyle.Fill;
            devPanel1.Location = new Point(0, 0);
            devPanel1.Margin = new Padding(0);
            devPanel1.Name = "devPanel1";
            devPanel1.RowCount = 4;
            devPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
            devPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
            devPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
            devPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
            devPanel1.Size = new Size(261, 338);
            devPanel1.TabIndex = 0;
            devPanel1.Click += devPanel1_Click;
            devPanel1.Paint += devPanel1_Paint;
            // 
            // ChooseArea
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackgroundImageLayout = ImageLayout.Stretch;
            Controls.Add(devPanel1);
            DoubleBuffered = true;
            Name = "ChooseArea";
            Size = new Size(261, 338);
            Load += ChooseArea_Load;
            ResumeLayout(false);
        }

        #endregion

        private AsposeTest.DBLayoutPanel devPanel1;
    }
}
