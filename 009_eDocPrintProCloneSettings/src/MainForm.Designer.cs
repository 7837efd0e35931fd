namespace eDocPrintProCloneSettings
{
	partial class MainForm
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.label1 = new System.Windows.Forms.Label();
			this.comboBoxPrinters = new System.Windows.Forms.ComboBox();
			this.buttonPerform = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.radioButtonClearUser = new System.Windows.Forms.RadioButton();
			this.radioButtonClearDefault = new System.Windows.Forms.RadioButton();
			this.radioButtonClearMandatory = new System.Windows.Forms.RadioButton();
			this.radioButtonCopyDefault = new System.Windows.Forms.RadioButton();
			this.radioButtonCopyMandatory = new System.Windows.Forms.RadioButton();
			this.radioButtonCopyDefaultToMandatory = new System.Windows.Forms.RadioButton();
			this.radioButtonCopyMandatoryToDefault = new System.Windows.Forms.RadioButton();
			this.radioButtonEnableUI = new System.Windows.Forms.RadioButton();
			this.radioButtonDisableUI = new System.Windows.Forms.RadioButton();
			this.checkBoxRaw = new System.Windows.Forms.CheckBox();
			this.checkBoxSkip = new System.Windows.Forms.CheckBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.radioButtonCopyDefaultToUser = new System.Windows.Forms.RadioButton();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// comboBoxPrinters
			// 
			resources.ApplyResources(this.comboBoxPrinters, "comboBoxPrinters");
			this.comboBoxPrinters.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPrinters.FormattingEnabled = true;
			this.comboBoxPrinters.Items.AddRange(new object[] {
			resources.GetString("comboBoxPrinters.Items")});
			this.comboBoxPrinters.Name = "comboBoxPrinters";
			this.comboBoxPrinters.SelectedIndexChanged += new System.EventHandler(this.comboBoxPrinters_SelectedIndexChanged);
			// 
			// buttonPerform
			// 
			resources.ApplyResources(this.buttonPerform, "buttonPerform");
			this.buttonPerform.Name = "buttonPerform";
			this.buttonPerform.UseVisualStyleBackColor = true;
			this.buttonPerform.Click += new System.EventHandler(this.buttonPerorm_Click);
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// radioButtonClearUser
			// 
			resources.ApplyResources(this.radioButtonClearUser, "radioButtonClearUser");
			this.radioButtonClearUser.Name = "radioButtonClearUser";
			this.radioButtonClearUser.TabStop = true;
			this.radioButtonClearUser.UseVisualStyleBackColor = true;
			this.radioButtonClearUser.CheckedChanged += new System.EventHandler(this.radioButtonClearUser_CheckedChanged);
			// 
			// radioButtonClearDefault
			// 
			resources.ApplyResources(this.radioButtonClearDefault, "radioButtonClearDefault");
			this.radioButtonClearDefault.Name = "radioButtonClearDefault";
			this.radioButtonClearDefault.TabStop = true;
			this.radioButtonClearDefault.UseVisualStyleBackColor = true;
			this.radioButtonClearDefault.CheckedChanged += new System.EventHandler(this.radioButtonClearDefault_CheckedChanged);
			// 
			// radioButtonClearMandatory
			// 
			resources.ApplyResources(this.radioButtonClearMandatory, "radioButtonClearMandatory");
			this.radioButtonClearMandatory.Name = "radioButtonClearMandatory";
			this.radioButtonClearMandatory.TabStop = true;
			this.radioButtonClearMandatory.UseVisualStyleBackColor = true;
			this.radioButtonClearMandatory.CheckedChanged += new System.EventHandler(this.radioButtonClearMandatory_CheckedChanged);
			// 
			// radioButtonCopyDefault
			// 
			resources.ApplyResources(this.radioButtonCopyDefault, "radioButtonCopyDefault");
			this.radioButtonCopyDefault.Name = "radioButtonCopyDefault";
			this.radioButtonCopyDefault.TabStop = true;
			this.radioButtonCopyDefault.UseVisualStyleBackColor = true;
			this.radioButtonCopyDefault.CheckedChanged += new System.EventHandler(this.radioButtonCopyDefault_CheckedChanged);
			// 
			// radioButtonCopyMandatory
			// 
			resources.ApplyResources(this.radioButtonCopyMandatory, "radioButtonCopyMandatory");
			this.radioButtonCopyMandatory.Name = "radioButtonCopyMandatory";
			this.radioButtonCopyMandatory.TabStop = true;
			this.radioButtonCopyMandatory.UseVisualStyleBackColor = true;
			this.radioButtonCopyMandatory.CheckedChanged += new System.EventHandler(this.radioButtonCopyMandatory_CheckedChanged);
			// 
			// radioButtonCopyDefaultToMandatory
			// 
			resources.ApplyResources(this.radioButtonCopyDefaultToMandatory, "radioButtonCopyDefaultToMandatory");
			this.radioButtonCopyDefaultToMandatory.Name = "radioButtonCopyDefaultToMandatory";
			this.radioButtonCopyDefaultToMandatory.TabStop = true;
			this.radioButtonCopyDefaultToMandatory.UseVisualStyleBackColor = true;
			this.radioButtonCopyDefaultToMandatory.CheckedChanged += new System.EventHandler(this.radioButtonCopyUserToMandatory_CheckedChanged);
			// 
			// radioButtonCopyMandatoryToDefault
			// 
			resources.ApplyResources(this.radioButtonCopyMandatoryToDefault, "radioButtonCopyMandatoryToDefault");
			this.radioButtonCopyMandatoryToDefault.Name = "radioButtonCopyMandatoryToDefault";
			this.radioButtonCopyMandatoryToDefault.TabStop = true;
			this.radioButtonCopyMandatoryToDefault.UseVisualStyleBackColor = true;
			this.radioButtonCopyMandatoryToDefault.CheckedChanged += new System.EventHandler(this.radioButtonCopyMandatoryToDefault_CheckedChanged);
			// 
			// radioButtonEnableUI
			// 
			resources.ApplyResources(this.radioButtonEnableUI, "radioButtonEnableUI");
			this.radioButtonEnableUI.Name = "radioButtonEnableUI";
			this.radioButtonEnableUI.TabStop = true;
			this.radioButtonEnableUI.UseVisualStyleBackColor = true;
			this.radioButtonEnableUI.CheckedChanged += new System.EventHandler(this.radioButtonEnableUI_CheckedChanged);
			// 
			// radioButtonDisableUI
			// 
			resources.ApplyResources(this.radioButtonDisableUI, "radioButtonDisableUI");
			this.radioButtonDisableUI.Name = "radioButtonDisableUI";
			this.radioButtonDisableUI.TabStop = true;
			this.radioButtonDisableUI.UseVisualStyleBackColor = true;
			this.radioButtonDisableUI.CheckedChanged += new System.EventHandler(this.radioButtonDisableUi_CheckedChanged);
			// 
			// checkBoxRaw
			// 
			resources.ApplyResources(this.checkBoxRaw, "checkBoxRaw");
			this.checkBoxRaw.Checked = true;
			this.checkBoxRaw.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxRaw.Name = "checkBoxRaw";
			this.checkBoxRaw.UseVisualStyleBackColor = true;
			// 
			// checkBoxSkip
			// 
			resources.ApplyResources(this.checkBoxSkip, "checkBoxSkip");
			this.checkBoxSkip.Name = "checkBoxSkip";
			this.checkBoxSkip.UseVisualStyleBackColor = true;
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.label4.Name = "label4";
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.label5.Name = "label5";
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			// 
			// label7
			// 
			resources.ApplyResources(this.label7, "label7");
			this.label7.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.label7.Name = "label7";
			// 
			// label8
			// 
			resources.ApplyResources(this.label8, "label8");
			this.label8.Name = "label8";
			// 
			// radioButtonCopyDefaultToUser
			// 
			resources.ApplyResources(this.radioButtonCopyDefaultToUser, "radioButtonCopyDefaultToUser");
			this.radioButtonCopyDefaultToUser.Name = "radioButtonCopyDefaultToUser";
			this.radioButtonCopyDefaultToUser.TabStop = true;
			this.radioButtonCopyDefaultToUser.UseVisualStyleBackColor = true;
			this.radioButtonCopyDefaultToUser.CheckedChanged += new System.EventHandler(this.radioButtonCopyDefaultToUser_CheckedChanged);
			// 
			// MainForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.radioButtonCopyDefaultToUser);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.checkBoxSkip);
			this.Controls.Add(this.checkBoxRaw);
			this.Controls.Add(this.radioButtonDisableUI);
			this.Controls.Add(this.radioButtonEnableUI);
			this.Controls.Add(this.radioButtonCopyMandatoryToDefault);
			this.Controls.Add(this.radioButtonCopyDefaultToMandatory);
			this.Controls.Add(this.radioButtonCopyMandatory);
			this.Controls.Add(this.radioButtonCopyDefault);
			this.Controls.Add(this.radioButtonClearMandatory);
			this.Controls.Add(this.radioButtonClearDefault);
			this.Controls.Add(this.radioButtonClearUser);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.buttonPerform);
			this.Controls.Add(this.comboBoxPrinters);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MainForm";
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox comboBoxPrinters;
		private System.Windows.Forms.Button buttonPerform;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.RadioButton radioButtonClearUser;
		private System.Windows.Forms.RadioButton radioButtonClearDefault;
		private System.Windows.Forms.RadioButton radioButtonClearMandatory;
		private System.Windows.Forms.RadioButton radioButtonCopyDefault;
		private System.Windows.Forms.RadioButton radioButtonCopyMandatory;
		private System.Windows.Forms.RadioButton radioButtonCopyDefaultToMandatory;
		private System.Windows.Forms.RadioButton radioButtonCopyMandatoryToDefault;
		private System.Windows.Forms.RadioButton radioButtonEnableUI;
		private System.Windows.Forms.RadioButton radioButtonDisableUI;
		private System.Windows.Forms.CheckBox checkBoxRaw;
		private System.Windows.Forms.CheckBox checkBoxSkip;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.RadioButton radioButtonCopyDefaultToUser;
	}
}
