/*
 * A dialog that proposes and checks a name for a new profile. Callers add the existing names with
 * AddProfile before showing it, and Load then fills in "new profile" or the first free "new
 * profile (n)". OK is enabled only while the trimmed text is non-empty and differs from every
 * added name, ignoring case and surrounding spaces. Typed characters that are invalid in file
 * names are discarded.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace eDocAutoPrint
{
	public partial class SaveProfile : Form
	{
        List<string> profiles = new List<string>();

		public SaveProfile()
		{
			InitializeComponent();
		}

        public void AddProfile(string profile)
        {
            profiles.Add(profile);
        }

		bool CheckProfile(string name)
		{
			foreach(string p in profiles)
			{
				if(MyUtils.StringsAreEquals(p.Trim().ToLower(), name.Trim().ToLower()))
					return false;
			}
			
			return true;
		}

		private void EnableOK()
		{
			bool b = textBoxName.Text.Trim().Length > 0;
            if (b)
                b = CheckProfile(textBoxName.Text);

			buttonOK.Enabled = b;
		}

		private void SaveProfile_Paint(object sender, PaintEventArgs e)
		{
			LinearGradientBrush brush = new LinearGradientBrush(this.ClientRectangle, Color.White, this.BackColor, LinearGradientMode.ForwardDiagonal);
			e.Graphics.FillRectangle(brush, this.ClientRectangle);
		}

		/// <summary>
		/// Returns the raw text, untrimmed.
		/// </summary>
		public string ProfileName
		{
			get { return textBoxName.Text; }
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
		}

		private void textBoxName_KeyPress(object sender, KeyPressEventArgs e)
		{
			if("\\/:*?\"<>|".IndexOf(e.KeyChar) >= 0)
				e.Handled = true;
		}

		private void textBoxName_TextChanged(object sender, EventArgs e)
		{
			EnableOK();
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		private void SaveProfile_Load(object sender, EventArgs e)
		{
			// With "new profile" and "new profile (1)" already taken, the loop stops at "new
			// profile (2)".
			string profile = "new profile";
			if(!CheckProfile(profile))
			{
				int l = 1;
				while(true)
				{
                    profile = "new profile (" + l.ToString() + ")";

					if(CheckProfile(profile))
						break;
					l++;
				}
			}

			textBoxName.Text = profile;
			EnableOK();
		}
	}
}
