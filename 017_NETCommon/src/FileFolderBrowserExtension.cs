/*
 * Turns a button and a text box into a path picker. Clicking the button opens a folder browser, an
 * open-file dialog or a save-file dialog, chosen by Type. An accepted choice is written into the
 * text box and announced through FileFolderSelected. The Button setter moves the click handler
 * from the old button to the new one, so the component can be wired in the designer, and TextBox
 * must be set before the button is clicked.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace NETCommon
{
    public class FileFolderBrowserExtension : Component
    {
        public FileFolderBrowserExtension()
        { }

        Button button = null;
        TextBox textBox = null;
        /// <summary>
        /// Passed unchanged to the Filter of the open and save dialogs, e.g. "Text|*.txt".
        /// </summary>
        string filter = "";
        FileFolderBrowserExtensionType type = FileFolderBrowserExtensionType.OpenFile;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Button Button
        {
            get { return button; }
            set { 
                // Unhooking before the swap and hooking after keeps one click handler on the
                // current button; assigning the same button again still leaves one, since the
                // removal runs first.
                SetUpButton(false);
                button = value;
                SetUpButton(true);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public TextBox TextBox
        {
            get { return textBox; }
            set { textBox = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string Filter
        {
            get { return filter; }
            set { filter = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public FileFolderBrowserExtensionType Type
        {
            get { return type; }
            set { type = value; }
        }

        void SetUpButton(bool setUp)
        {
            if (button == null)
                return;

            try
            {
                if (setUp)
                    button.Click += new EventHandler(BrowseButtonCommand);
                else
                    button.Click -= new EventHandler(BrowseButtonCommand);
            }
            catch { 
            }
        }

        void BrowseButtonCommand(object sender, EventArgs e)
        {
            // Both references are checked at click time rather than when set, so a missing TextBox
            // surfaces as an exception from the button's Click event.
            if (textBox == null || button == null)
                throw new System.InvalidOperationException("Not all parameters were specified");

            // The trimmed text only seeds the folder browser's starting folder; the file dialogs
            // open without it.
            string filename = textBox.Text.Trim();
            string fileFolder = "";

            if (Type == FileFolderBrowserExtensionType.BrowseFolder)
            {
                FolderBrowserDialog frm = new FolderBrowserDialog();

                if (!string.IsNullOrEmpty(filename))
                    frm.SelectedPath = filename;
                if (frm.ShowDialog() == DialogResult.OK)
                    fileFolder = frm.SelectedPath;
            }
            else
            {
                FileDialog frm = null;

                if (Type == FileFolderBrowserExtensionType.OpenFile)
                    frm = new OpenFileDialog()
                    {
                        Filter = filter,
                        Multiselect = false,
                    };
                else if (Type == FileFolderBrowserExtensionType.SaveFile)
                    frm = new SaveFileDialog()
                    {
                        Filter = filter,
                    };

                // Cancelling leaves fileFolder empty, so the text box keeps its text and no event
                // is raised.
                if (frm.ShowDialog() == DialogResult.OK)
                    fileFolder = frm.FileNames[0];

            }

            if (!string.IsNullOrEmpty(fileFolder))
            {
                textBox.Text = fileFolder;
                FireFileFolderSelected();
            }
            
        }

        public event EventHandler FileFolderSelected = null;

        protected virtual void OnFileFolderSelected(object sender, EventArgs e)
        {
            try
            {
                if (FileFolderSelected != null)
                    FileFolderSelected(sender, e);
            }
            catch { 
            }
        }

        private void FireFileFolderSelected()
        {
            OnFileFolderSelected(this, new EventArgs());
        }
    }
}
