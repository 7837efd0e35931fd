namespace eDocPrintProCloneSettings
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	public class SettingsTree : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.Button buttonCanvel;
		private RikTheVeggie.TriStateTreeView triStateTreeViewSelection;
		private System.Windows.Forms.Button buttonSelect;
		private System.Windows.Forms.Button buttonDeselect;
		private System.ComponentModel.IContainer components = null;

		public SettingsTree(eDocPage[] pages)
		{
			InitializeComponent();

			foreach (eDocPage page in pages)
			{
				System.Windows.Forms.TreeNode mTn = new System.Windows.Forms.TreeNode(page.ToString());
				mTn.Tag = page;
				foreach (eDocProp prp in page.GetProps())
				{
					System.Windows.Forms.TreeNode nTn = new System.Windows.Forms.TreeNode(prp.ToString());
					nTn.Tag = prp;
					mTn.Nodes.Add(nTn);
				}
				this.triStateTreeViewSelection.Nodes.Add(mTn);
			}
		}

		private void buttonSelect_Click(object sender, EventArgs e)
		{
			foreach (TreeNode mTn in this.triStateTreeViewSelection.Nodes)
			{
				mTn.Checked = true;
			}
		}

		private void buttonDeselect_Click(object sender, EventArgs e)
		{
			foreach (TreeNode mTn in this.triStateTreeViewSelection.Nodes)
			{
				mTn.Checked = false;
			}
		}

		private void buttonOk_Click(object sender, EventArgs e)
		{
			foreach (TreeNode mTn in this.triStateTreeViewSelection.Nodes)
			{
				if (mTn.StateImageIndex == 0)
				{
					((eDocPage)mTn.Tag).Selected = false;
				}
				else
				{
					((eDocPage)mTn.Tag).Selected = true;
					foreach (TreeNode nTn in mTn.Nodes)
					{
						if (nTn.StateImageIndex == 0)
						{
							((eDocProp)nTn.Tag).Selected = false;
						}
						else
						{
							((eDocProp)nTn.Tag).Selected = true;
						}
					}
				}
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

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsTree));
			this.buttonOk = new System.Windows.Forms.Button();
			this.buttonCanvel = new System.Windows.Forms.Button();
			this.buttonSelect = new System.Windows.Forms.Button();
			this.buttonDeselect = new System.Windows.Forms.Button();
			this.triStateTreeViewSelection = new RikTheVeggie.TriStateTreeView();
			this.SuspendLayout();
			// 
			// buttonOk
			// 
			resources.ApplyResources(this.buttonOk, "buttonOk");
			this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.UseVisualStyleBackColor = true;
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// buttonCanvel
			// 
			resources.ApplyResources(this.buttonCanvel, "buttonCanvel");
			this.buttonCanvel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCanvel.Name = "buttonCanvel";
			this.buttonCanvel.UseVisualStyleBackColor = true;
			// 
			// buttonSelect
			// 
			resources.ApplyResources(this.buttonSelect, "buttonSelect");
			this.buttonSelect.Name = "buttonSelect";
			this.buttonSelect.UseVisualStyleBackColor = true;
			this.buttonSelect.Click += new System.EventHandler(this.buttonSelect_Click);
			// 
			// buttonDeselect
			// 
			resources.ApplyResources(this.buttonDeselect, "buttonDeselect");
			this.buttonDeselect.Name = "buttonDeselect";
			this.buttonDeselect.UseVisualStyleBackColor = true;
			this.buttonDeselect.Click += new System.EventHandler(this.buttonDeselect_Click);
			// 
			// triStateTreeViewSelection
			// 
			resources.ApplyResources(this.triStateTreeViewSelection, "triStateTreeViewSelection");
			this.triStateTreeViewSelection.Name = "triStateTreeViewSelection";
			this.triStateTreeViewSelection.TriStateStyleProperty = RikTheVeggie.TriStateTreeView.TriStateStyles.Standard;
			// 
			// SettingsTree
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.buttonDeselect);
			this.Controls.Add(this.buttonSelect);
			this.Controls.Add(this.triStateTreeViewSelection);
			this.Controls.Add(this.buttonCanvel);
			this.Controls.Add(this.buttonOk);
			this.MinimizeBox = false;
			this.Name = "SettingsTree";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
		}
	}
}
