/*
 * Shows a PDF document's bookmark outline as a tree and, when a node is clicked, moves the
 * attached viewer to that bookmark's page. LoadFromDocument rebuilds the nodes and stores each
 * bookmark in its node's Tag, which the click handler reads back.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.UI;

namespace PDFViewEdit
{
	public class BookmarkTree : UserControl
	{
		/// <summary>
		/// Null until SetViewer is called, and clicks are ignored while it is null.
		/// </summary>
		ImageViewer viewer;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TreeView treeView1;

		public BookmarkTree()
		{
			InitializeComponent();
		}

		public void SetViewer(Vintasoft.Imaging.UI.ImageViewer iv)
		{
			viewer = iv;
		}

		public void LoadFromDocument(Vintasoft.Imaging.Pdf.PdfDocument pdf)
		{
			// Clearing first keeps nodes from an earlier load out of the tree.
			treeView1.Nodes.Clear();
			// Only top-level bookmarks are added here; ExpandBookmark adds their descendants
			// depth-first.
			foreach (Vintasoft.Imaging.Pdf.Tree.PdfBookmark bmk in pdf.Bookmarks)
			{
				TreeNode n = treeView1.Nodes.Add(bmk.Title);
				n.Tag = bmk;
				ExpandBookmark(n);
			}
		}
		void ExpandBookmark( TreeNode n)
		{
			// Relies on the caller having already set Tag to a bookmark.
			Vintasoft.Imaging.Pdf.Tree.PdfBookmark bmk = n.Tag as Vintasoft.Imaging.Pdf.Tree.PdfBookmark;
			foreach (Vintasoft.Imaging.Pdf.Tree.PdfBookmark as2 in bmk.ChildBookmarks)
			{
				TreeNode n2 = n.Nodes.Add(as2.Title);
				n2.Tag = as2;
				ExpandBookmark(n2);
			}
		}

		/// <summary>
		/// Shows the page of the clicked node's bookmark in the viewer.
		/// </summary>
		private void treeView1_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			if (e.Node != null)
			{
				Vintasoft.Imaging.Pdf.Tree.PdfBookmark bmk = e.Node.Tag as Vintasoft.Imaging.Pdf.Tree.PdfBookmark;
				// A bookmark without a destination gives a null page, so clicking it does nothing.
				Vintasoft.Imaging.Pdf.Tree.PdfPage page = bmk == null || bmk.Destination == null ? null : bmk.Destination.Page;
				// The page's position in its document's page list becomes the viewer's focused
				// index.
				if (page != null && viewer != null)
					viewer.FocusedIndex = page.Document.Pages.IndexOf(page);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Docks the tree to fill the control and wires up the click handler.
		/// </summary>
		private void InitializeComponent()
		{
			treeView1 = new System.Windows.Forms.TreeView();
			this.SuspendLayout();
			// 
			// treeView1
			// 
			treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
			treeView1.Location = new System.Drawing.Point(0, 0);
			treeView1.Name = "treeView1";
			treeView1.Size = new System.Drawing.Size(347, 501);
			treeView1.TabIndex = 0;
			treeView1.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(treeView1_NodeMouseClick);
			// 
			// BookmarkTree
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(treeView1);
			this.Name = "BookmarkTree";
			this.Size = new System.Drawing.Size(347, 501);
			this.ResumeLayout(false);
		}
	}
}
