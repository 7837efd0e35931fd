/*
 * A user control that edits two print destinations kept under a per-caller registry subkey: a
 * server hot folder with its own printer list, and a set of local printers. LoadSettings copies
 * the registry values into the check boxes, folder box and two checked lists, and SaveSettings
 * writes them back. Printer choices are stored as semicolon-joined names: SetPrinters checks the
 * matching items and GetPrinters builds the string. Local names come from the installed printers
 * at Load, and server names come from a printers.pnames file in the chosen folder. User edits
 * raise ConfigChanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Windows.Forms;
using Microsoft.Win32;
using PrintServer.Core;
using Test;

namespace qPrint
{
	public class Config : UserControl
	{
		public delegate void ConfigChangedDelegate();
		public event ConfigChangedDelegate ConfigChanged;

		/// <summary>
		/// True only while LoadSettings runs. The CheckedChanged and ItemCheck events raised by its
		/// programmatic changes still run their handlers, but ConfigChanged is not raised.
		/// </summary>
		private bool maskEvents = false;
		private void FireChanged()
		{
			if(!maskEvents && ConfigChanged != null) ConfigChanged();
		}

		public Config()
		{
			InitializeComponent();
		}


		/// <summary>
		/// Each line of printers.pnames is split on tabs, and its first field becomes a list item;
		/// for example, "Laser1\tfloor 2" adds "Laser1". Blank lines are skipped. If the folder or
		/// file is missing, the list stays empty and SetPrinters has nothing to check.
		/// </summary>
		private void FillServerPrinters(string printers)
		{
			checkedListBoxServer.Items.Clear();
			if (txtFolderPath.Text.Length > 0 && Directory.Exists(txtFolderPath.Text))
			{
				string pnames = txtFolderPath.Text + @"\printers.pnames";
				if (File.Exists(pnames))
				{
					string[] lines = File.ReadAllLines(pnames);
					foreach(string s in lines)
					{
						string[] p = s.Split('\t');
						string name = p.Length > 0 ? p[0] : "";
						if (!String.IsNullOrEmpty(name))
						{
							checkedListBoxServer.Items.Add(name);
						}
					}
				}
			}

			SetPrinters(printers, checkedListBoxServer);
		}

		/// <summary>
		/// The local list is filled here, so a LoadSettings call made before Load finds no local
		/// items and restores no local selection.
		/// </summary>
		private void Config_Load(object sender, EventArgs e)
		{
			PrinterSettings.StringCollection ps = PrinterSettings.InstalledPrinters;
			foreach(string s in ps)
			{
				checkedListBoxLocal.Items.Add(s);
			}

		}

		/// <summary>
		/// Replaces invalid file-name characters in the last path segment with '_' and rejoins that
		/// segment to its directory with one backslash. For example, C:\out\a?b becomes C:\out\a_b.
		/// A blank path, or one whose directory part is null (such as a root), is returned
		/// unchanged.
		/// </summary>
		public static string GetCorrectPath(string path)
		{
			if (path.Trim().Length == 0) return path;

			string file = System.IO.Path.GetFileName(path);
			char[] invalidChars = System.IO.Path.GetInvalidFileNameChars();
			if (file.LastIndexOfAny(invalidChars) >= 0)
				foreach (char c in invalidChars) file = file.Replace(c, '_');
			invalidChars = System.IO.Path.GetInvalidPathChars();
			string dir = System.IO.Path.GetDirectoryName(path);
			if (dir == null) return path;
			if (file.LastIndexOfAny(invalidChars) >= 0)
				foreach (char c in invalidChars) dir = dir.Replace(c, '_');
			path = dir.TrimEnd(new char[] { '\\' }) + @"\" + file;
			return path;
		}
		public void LoadSettings(string subkey)
		{
			maskEvents = true;

			// CreateSubKey creates the key if it is absent, so a first run reads the defaults:
			// both flags unchecked and empty folder and printer lists.
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Sample Computer\" + subkey))
			{
				string server = key.GetValue("server", "no").ToString();
				checkBoxSrv.Checked = (server == "yes");
				string local = key.GetValue("local", "no").ToString();
				checkBoxLoc.Checked = (local == "yes");
				txtFolderPath.Text = key.GetValue("folder", "").ToString();
				// The folder text must be set before this call because FillServerPrinters reads
				// printers.pnames from txtFolderPath.
				FillServerPrinters(key.GetValue("server-printers", "").ToString());

				SetPrinters(key.GetValue("local-printers", "").ToString(), checkedListBoxLocal);
			}

			maskEvents = false;
		}

		public void SaveSettings(string subkey)
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Sample Computer\" + subkey))
			{
				bool server = checkBoxSrv.Checked;
				string folder = Config.GetCorrectPath(txtFolderPath.Text);
				// The saved server flag is forced to "no" when the folder is blank or does not
				// exist, even though the check box stays checked.
				if (txtFolderPath.Text.Trim().Length == 0)
				{
					server = false;
				}
				else 
					if (!Directory.Exists(folder))
					{
						server = false;
					}

				key.SetValue("server", server ? "yes" : "no");
				key.SetValue("local", checkBoxLoc.Checked ? "yes" : "no");
				key.SetValue("folder",  folder);
				// The normalized path is shown back in the box so that it matches what was stored.
				txtFolderPath.Text = folder;
				key.SetValue("server-printers", GetPrinters(checkedListBoxServer));

				GetPrinters(checkedListBoxLocal);

				key.SetValue("local-printers", GetPrinters(checkedListBoxLocal));
			}
		}

		private void btnFolder_Click(object sender, EventArgs e)
		{
			using (FolderBrowserDialog f = new FolderBrowserDialog())
			{
				f.SelectedPath = txtFolderPath.Text;
				if (f.ShowDialog() == DialogResult.OK)
				{
					txtFolderPath.Text = f.SelectedPath;

					// A newly chosen folder reloads the server list with no selection, which drops
					// any earlier checks.
					FillServerPrinters("");
					FireChanged();
				}
			}
		}

		private void checkBoxSrv_CheckedChanged(object sender, EventArgs e)
		{
			FireChanged();
			// The panel's enabled state follows the check box. This also happens during
			// LoadSettings, where only ConfigChanged is masked.
			panelServerPrinting.Enabled = checkBoxSrv.Checked;
		}

		private void checkBoxLoc_CheckedChanged(object sender, EventArgs e)
		{
			FireChanged();
			panelLocalPrinting.Enabled = checkBoxLoc.Checked;
		}

		/// <summary>
		/// Unchecks every item, then checks items whose text matches a name case-insensitively. For
		/// example, "a;B" checks items "A" and "b". Names with no matching item are ignored.
		/// </summary>
		private void SetPrinters(string printers, CheckedListBox clb)
		{
			int cnt = clb.Items.Count;
			for(int i=0; i<cnt; i++)
			{
				clb.SetItemChecked(i, false);
			}

			string[] ps = printers.Split(new char[] { ';' });
			foreach(string p in ps)
			{
				for(int i=0; i<cnt; i++)
				{
					if (clb.Items[i].ToString().ToLower() == p.ToLower())
					{
						clb.SetItemChecked(i, true);
						break;
					}
				}
			}
		}
		/// <summary>
		/// Joins checked item texts in list order with ';' and trims the trailing separator. If
		/// nothing is checked, the result is an empty string.
		/// </summary>
		private string GetPrinters(CheckedListBox clb)
		{
			string printers="";
			int cnt = clb.Items.Count;
			for (int i = 0; i < cnt; i++)
			{
				if (clb.GetItemChecked(i))
				{
					printers += clb.Items[i].ToString() + ";";
				}
			}
			return printers.TrimEnd(new char[] { ';' } );
		}

		private void checkedListBoxLocal_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			// ItemCheck fires before the item's check state changes, so a ConfigChanged listener
			// that reads the lists right away sees the old state.
			FireChanged();
		}

		private void checkedListBoxServer_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			FireChanged();
		}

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Config));
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.txtFolderPath = new System.Windows.Forms.TextBox();
			this.btnFolder = new System.Windows.Forms.Button();
			this.panelLocalPrinting = new System.Windows.Forms.Panel();
			this.checkedListBoxLocal = new System.Windows.Forms.CheckedListBox();
			this.label3 = new System.Windows.Forms.Label();
			this.panelServerPrinting = new System.Windows.Forms.Panel();
			this.checkedListBoxServer = new System.Windows.Forms.CheckedListBox();
			this.checkBoxSrv = new System.Windows.Forms.CheckBox();
			this.checkBoxLoc = new System.Windows.Forms.CheckBox();
			this.panelLocalPrinting.SuspendLayout();
			this.panelServerPrinting.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// txtFolderPath
			// 
			resources.ApplyResources(this.txtFolderPath, "txtFolderPath");
			this.txtFolderPath.Name = "txtFolderPath";
			this.txtFolderPath.ReadOnly = true;
			// 
			// btnFolder
			// 
			resources.ApplyResources(this.btnFolder, "btnFolder");
			this.btnFolder.Name = "btnFolder";
			this.btnFolder.UseVisualStyleBackColor = true;
			this.btnFolder.Click += new System.EventHandler(this.btnFolder_Click);
			// 
			// panelLocalPrinting
			// 
			resources.ApplyResources(this.panelLocalPrinting, "panelLocalPrinting");
			this.panelLocalPrinting.Controls.Add(this.checkedListBoxLocal);
			this.panelLocalPrinting.Controls.Add(this.label3);
			this.panelLocalPrinting.Name = "panelLocalPrinting";
			// 
			// checkedListBoxLocal
			// 
			resources.ApplyResources(this.checkedListBoxLocal, "checkedListBoxLocal");
			this.checkedListBoxLocal.CheckOnClick = true;
			this.checkedListBoxLocal.FormattingEnabled = true;
			this.checkedListBoxLocal.Name = "checkedListBoxLocal";
			this.checkedListBoxLocal.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBoxLocal_ItemCheck);
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// panelServerPrinting
			// 
			resources.ApplyResources(this.panelServerPrinting, "panelServerPrinting");
			this.panelServerPrinting.Controls.Add(this.checkedListBoxServer);
			this.panelServerPrinting.Controls.Add(this.label1);
			this.panelServerPrinting.Controls.Add(this.label2);
			this.panelServerPrinting.Controls.Add(this.txtFolderPath);
			this.panelServerPrinting.Controls.Add(this.btnFolder);
			this.panelServerPrinting.Name = "panelServerPrinting";
			// 
			// checkedListBoxServer
			// 
			resources.ApplyResources(this.checkedListBoxServer, "checkedListBoxServer");
			this.checkedListBoxServer.CheckOnClick = true;
			this.checkedListBoxServer.FormattingEnabled = true;
			this.checkedListBoxServer.Name = "checkedListBoxServer";
			this.checkedListBoxServer.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBoxServer_ItemCheck);
			// 
			// checkBoxSrv
			// 
			resources.ApplyResources(this.checkBoxSrv, "checkBoxSrv");
			this.checkBoxSrv.Name = "checkBoxSrv";
			this.checkBoxSrv.UseVisualStyleBackColor = true;
			this.checkBoxSrv.CheckedChanged += new System.EventHandler(this.checkBoxSrv_CheckedChanged);
			// 
			// checkBoxLoc
			// 
			resources.ApplyResources(this.checkBoxLoc, "checkBoxLoc");
			this.checkBoxLoc.Name = "checkBoxLoc";
			this.checkBoxLoc.UseVisualStyleBackColor = true;
			this.checkBoxLoc.CheckedChanged += new System.EventHandler(this.checkBoxLoc_CheckedChanged);
			// 
			// Config
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.checkBoxLoc);
			this.Controls.Add(this.checkBoxSrv);
			this.Controls.Add(this.panelLocalPrinting);
			this.Controls.Add(this.panelServerPrinting);
			this.Name = "Config";
			this.Load += new System.EventHandler(this.Config_Load);
			this.panelLocalPrinting.ResumeLayout(false);
			this.panelLocalPrinting.PerformLayout();
			this.panelServerPrinting.ResumeLayout(false);
			this.panelServerPrinting.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtFolderPath;
		private System.Windows.Forms.Button btnFolder;
		private System.Windows.Forms.Panel panelLocalPrinting;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Panel panelServerPrinting;
		private System.Windows.Forms.CheckBox checkBoxSrv;
		private System.Windows.Forms.CheckBox checkBoxLoc;
		private System.Windows.Forms.CheckedListBox checkedListBoxLocal;
		private System.Windows.Forms.CheckedListBox checkedListBoxServer;
	}

}
