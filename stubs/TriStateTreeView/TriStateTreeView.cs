// Stand-in for RikTheVeggie.TriStateTreeView, an outside open-source WinForms control: a tree view whose
// nodes carry a check box with three states. Written from what its callers rely on: a node's
// StateImageIndex is 0 when unchecked, 1 when checked and 2 when only some of its children are checked;
// checking or unchecking a node (by code, a click on its box or the space key) does the same to all
// nodes below it, and the nodes above it show whether all, some or none of their children are checked.
using System.Drawing;
using System.Windows.Forms;

namespace RikTheVeggie
{
	public class TriStateTreeView : TreeView
	{
		public enum TriStateStyles
		{
			Standard
		}

		private bool updating;

		public TriStateTreeView()
		{
			StateImageList = new ImageList();
			for (int state = 0; state < 3; state++)
			{
				Bitmap box = new Bitmap(16, 16);
				using (Graphics g = Graphics.FromImage(box))
				{
					g.FillRectangle(Brushes.White, 2, 2, 12, 12);
					g.DrawRectangle(Pens.Black, 2, 2, 12, 12);
					if (state == 1)
						g.DrawLines(new Pen(Color.Black, 2), new Point[] { new Point(4, 8), new Point(7, 11), new Point(12, 4) });
					if (state == 2)
						g.FillRectangle(Brushes.Black, 5, 5, 7, 7);
				}
				StateImageList.Images.Add(box);
			}
		}

		public TriStateStyles TriStateStyleProperty { get; set; }

		/// <summary>
		/// Nodes added before the control is shown get their box from their Checked value here.
		/// </summary>
		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			foreach (TreeNode node in Nodes)
				ShowChecked(node);
		}

		private int ShowChecked(TreeNode node)
		{
			if (node.Nodes.Count == 0)
				return node.StateImageIndex = node.Checked ? 1 : 0;
			int all = 0;
			foreach (TreeNode child in node.Nodes)
				all |= 1 << ShowChecked(child);
			return node.StateImageIndex = all == 1 ? 0 : all == 2 ? 1 : 2;
		}

		protected override void OnAfterCheck(TreeViewEventArgs e)
		{
			base.OnAfterCheck(e);
			if (updating)
				return;
			updating = true;
			SetSubtree(e.Node, e.Node.Checked);
			for (TreeNode parent = e.Node.Parent; parent != null; parent = parent.Parent)
			{
				int all = 0;
				foreach (TreeNode child in parent.Nodes)
					all |= 1 << child.StateImageIndex;
				parent.StateImageIndex = all == 1 ? 0 : all == 2 ? 1 : 2;
				parent.Checked = parent.StateImageIndex != 0;
			}
			updating = false;
		}

		private void SetSubtree(TreeNode node, bool check)
		{
			node.Checked = check;
			node.StateImageIndex = check ? 1 : 0;
			foreach (TreeNode child in node.Nodes)
				SetSubtree(child, check);
		}

		/// <summary>
		/// A click on a box checks an unchecked or mixed node and unchecks a checked one.
		/// </summary>
		protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
		{
			base.OnNodeMouseClick(e);
			if (HitTest(e.Location).Location == TreeViewHitTestLocations.StateImage)
				Toggle(e.Node);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.KeyCode == Keys.Space && SelectedNode != null)
				Toggle(SelectedNode);
		}

		private void Toggle(TreeNode node)
		{
			node.Checked = node.StateImageIndex != 1;
			if (node.StateImageIndex != (node.Checked ? 1 : 0))
				OnAfterCheck(new TreeViewEventArgs(node, TreeViewAction.Unknown));
		}
	}
}
