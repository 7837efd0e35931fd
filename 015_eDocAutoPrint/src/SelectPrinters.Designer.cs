namespace eDocAutoPrint
{
	partial class SelectPrinters
	{
		private System.ComponentModel.IContainer components = null;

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectPrinters));
			this.label1 = new System.Windows.Forms.Label();
			this.bOK = new System.Windows.Forms.Button();
			this.listPrinterso = new System.Windows.Forms.ListBox();
			this.listPrinters = new System.Windows.Forms.CheckedListBox();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AccessibleDescription = null;
			this.label1.AccessibleName = null;
			resources.ApplyResources(this.label1, "label1");
			this.label1.Font = null;
			this.label1.Name = "label1";
			// 
			// bOK
			// 
			this.bOK.AccessibleDescription = null;
			this.bOK.AccessibleName = null;
			resources.ApplyResources(this.bOK, "bOK");
			this.bOK.BackgroundImage = null;
			this.bOK.Font = null;
			this.bOK.Name = "bOK";
			this.bOK.UseVisualStyleBackColor = true;
			this.bOK.Click += new System.EventHandler(this.bOK_Click);
			// 
			// listPrinterso
			// 
			this.listPrinterso.AccessibleDescription = null;
			this.listPrinterso.AccessibleName = null;
			resources.ApplyResources(this.listPrinterso, "listPrinterso");
			this.listPrinterso.BackgroundImage = null;
			this.listPrinterso.Font = null;
			this.listPrinterso.FormattingEnabled = true;
			this.listPrinterso.Name = "listPrinterso";
			this.listPrinterso.DoubleClick += new System.EventHandler(this.listPrinters_DoubleClick);
			// 
			// listPrinters
			// 
			this.listPrinters.AccessibleDescription = null;
			this.listPrinters.AccessibleName = null;
			resources.ApplyResources(this.listPrinters, "listPrinters");
			this.listPrinters.BackgroundImage = null;
			this.listPrinters.Font = null;
			this.listPrinters.FormattingEnabled = true;
			this.listPrinters.Name = "listPrinters";
			// 
			// SelectPrinters
			// 
			this.AcceptButton = this.bOK;
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.ControlBox = false;
			this.Controls.Add(this.listPrinters);
			this.Controls.Add(this.listPrinterso);
			this.Controls.Add(this.bOK);
			this.Controls.Add(this.label1);
			this.Font = null;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SelectPrinters";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.TopMost = true;
			this.Load += new System.EventHandler(this.SelectPrinters_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button bOK;
		private System.Windows.Forms.ListBox listPrinterso;
		private System.Windows.Forms.CheckedListBox listPrinters;
	}
}
