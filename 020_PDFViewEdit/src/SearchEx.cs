/*
 * Search dialog that keeps a most-recent-first history of search strings, shared with the owning
 * PDFViewer through its SearchMru array, and hands each search to that viewer. UpdateMru copies
 * the viewer's history into the local list and the combo box. Each Up or Down click first moves
 * the typed text to the front of the history with AddMru, then calls the viewer's Search
 * synchronously while the Stop button is enabled. A close by the user only hides the form, so the
 * same instance and its history can be shown again.
 */
using System;
using System.Resources;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;

namespace PDFViewEdit
{
    /// <summary>
    /// Диалоговое окно поиска.
    /// </summary>
    public class SearchEx : System.Windows.Forms.Form
    {
        private PDFViewer parent;
        private bool stop;
        /// <summary>
        /// Local history, most recent first, capped at 16 entries by AddMru; it is copied back to
        /// the viewer after every change.
        /// </summary>
        private List<string> mru = new List<string>();

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ComboBox comboBoxText;
        private System.Windows.Forms.Button buttonUp;
        private System.Windows.Forms.Button buttonDown;
        private System.Windows.Forms.Button buttonStop;
        private System.Windows.Forms.Label labelProgress;

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="parent">PDF-просмотрщик.</param>
        public SearchEx(PDFViewer parent)
        {
            InitializeComponent();
            this.parent = parent;
            UpdateMru();
        }
        /// <summary>
        /// Загружает историю поиска.
        /// </summary>
        public void UpdateMru()
        {
            // A null history on the viewer leaves the list, the items and the text as they were.
            if (parent.SearchMru != null)
            {
                mru.Clear();
                comboBoxText.Items.Clear();
                comboBoxText.Text = "";
                string text = "";
                foreach (string mruItem in parent.SearchMru)
                {
                    mru.Add(mruItem);
                    comboBoxText.Items.Add(mruItem);
                    // The combo box is sorted, so its item order differs from the history; the
                    // first history entry, the most recent, is picked explicitly as the default
                    // text.
                    if (text.Length == 0)
                    {
                        text = mruItem;
                    }
                }
                if (text.Length > 0)
                {
                    comboBoxText.Text = text;
                }
            }
        }
        /// <summary>
        /// При закрытии диалога.
        /// </summary>
        /// <param name="e">Параметры.</param>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Only a close started by the user is turned into hiding; closes for other reasons,
            // such as application exit, go through normally.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                Visible = false;
                e.Cancel = true;
                return;
            }
            base.OnFormClosing(e);
        }
        /// <summary>
        /// При нажатии кнопки поиска вверх.
        /// </summary>
        /// <param name="sender">Срабатывающий элемент.</param>
        /// <param name="e">Параметры события.</param>
        private void buttonUp_Click(object sender, System.EventArgs e)
        {
            AddMru(comboBoxText.Text);
            stop = false;
            buttonStop.Enabled = true;
            buttonStop.Focus();
            // Lets pending messages run so the enabled, focused Stop button is drawn before Search
            // takes over the UI thread; the button is disabled again once Search returns.
            Application.DoEvents();

            parent.Search(true, comboBoxText.Text, false);

            buttonStop.Enabled = false;
            labelProgress.Text = "";
        }
        /// <summary>
        /// При нажатии кнопки поиска вниз.
        /// </summary>
        /// <param name="sender">Срабатывающий элемент.</param>
        /// <param name="e">Параметры события.</param>
        private void buttonDown_Click(object sender, System.EventArgs e)
        {
            AddMru(comboBoxText.Text);
            stop = false;
            buttonStop.Enabled = true;
            buttonStop.Focus();
            Application.DoEvents();

            parent.Search(false, comboBoxText.Text, false);

            buttonStop.Enabled = false;
            labelProgress.Text = "";
        }
        private void AddMru(string text)
        {
            int pos = -1;
            for (int i = 0; i < mru.Count; i++)
            {
                // Matching ignores case and surrounding spaces, so a repeat moves to the front
                // instead of being duplicated; the new spelling replaces the stored one, e.g.
                // history ["abc", "x"] and text " ABC" give [" ABC", "x"].
                if (text.ToLower().Trim() == mru[i].ToLower().Trim())
                {
                    pos = i;
                    break;
                }
            }
            if (pos == -1)
            {
                mru.Insert(0, text);
            }
            else
            {
                mru.RemoveAt(pos);
                mru.Insert(0, text);
            }
            // Drops the oldest entries beyond the first 16.
            while (mru.Count>16)
            {
                mru.RemoveAt(16);
            }
            parent.SearchMru = mru.ToArray();
        }

        /// <summary>
        /// При нажатии кнопки прерывания операции.
        /// </summary>
        /// <param name="sender">Срабатывающий элемент.</param>
        /// <param name="e">Параметры события.</param>
        private void buttonStop_Click(object sender, System.EventArgs e)
        {
            stop = true;
        }
        /// <summary>
        /// Освободить ресурсы.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // InitializeComponent never assigns components, so it can still be null here.
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Инициализации элементов.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SearchEx));
            this.comboBoxText = new System.Windows.Forms.ComboBox();
            this.buttonUp = new System.Windows.Forms.Button();
            this.buttonDown = new System.Windows.Forms.Button();
            this.buttonStop = new System.Windows.Forms.Button();
            this.labelProgress = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // comboBoxText
            // 
            resources.ApplyResources(this.comboBoxText, "comboBoxText");
            this.comboBoxText.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.comboBoxText.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboBoxText.FormattingEnabled = true;
            this.comboBoxText.Name = "comboBoxText";
            this.comboBoxText.Sorted = true;
            // 
            // buttonUp
            // 
            resources.ApplyResources(this.buttonUp, "buttonUp");
            this.buttonUp.Name = "buttonUp";
            this.buttonUp.UseVisualStyleBackColor = true;
            this.buttonUp.Click += new System.EventHandler(this.buttonUp_Click);
            // 
            // buttonDown
            // 
            resources.ApplyResources(this.buttonDown, "buttonDown");
            this.buttonDown.Name = "buttonDown";
            this.buttonDown.UseVisualStyleBackColor = true;
            this.buttonDown.Click += new System.EventHandler(this.buttonDown_Click);
            // 
            // buttonStop
            // 
            resources.ApplyResources(this.buttonStop, "buttonStop");
            this.buttonStop.Name = "buttonStop";
            this.buttonStop.UseVisualStyleBackColor = true;
            this.buttonStop.Click += new System.EventHandler(this.buttonStop_Click);
            // 
            // labelProgress
            // 
            resources.ApplyResources(this.labelProgress, "labelProgress");
            this.labelProgress.Name = "labelProgress";
            // 
            // SearchEx
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.labelProgress);
            this.Controls.Add(this.buttonStop);
            this.Controls.Add(this.buttonDown);
            this.Controls.Add(this.buttonUp);
            this.Controls.Add(this.comboBoxText);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SearchEx";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }
    }
}
