/*
 * Puts a notification-area icon on screen and ties it to an optional form. The constructor shows
 * the icon at once and gives it a context menu with an "Open" item. That item and a double-click
 * both call ProcessClick, which brings the form up. Once a form is assigned, minimizing it hides
 * it, so it then lives only in the tray until reopened. Text, Icon and ContextMenuStrip pass
 * straight through to the NotifyIcon, and Dispose hides and releases it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace NETCommon.UI
{
    public class TrayIcon: Component
    {
        NotifyIcon nif;

        public event EventHandler<EventArgs> BeforeDisplayed;

        /// <summary>
        /// Reads the event into a local before testing it, so a handler removed between the test
        /// and the call cannot cause a null call. Any exception a handler throws is swallowed.
        /// </summary>
        protected virtual void OnBeforeDisplayed(EventArgs e)
        {
            try
            {
                EventHandler<EventArgs> handler = BeforeDisplayed;
                if (handler != null)
                    handler(this, e);
            }
            catch
            {
            }
        }

        Form frm;

        private void FormSizeChangedHandler(object sender, EventArgs e)
        {
            if (frm == null) return;
            // Only the minimized state hides the form; a normal or maximized form stays visible.
            if (frm.WindowState == FormWindowState.Minimized)
            {
                frm.Visible = false;
            }
        }

        public event EventHandler DoubleClick;
        /// <summary>
        /// A visible form is only brought to the front. A hidden one is first shown and then set
        /// back to Normal, so a form hidden while minimized comes back at its normal size.
        /// </summary>
        public void ProcessClick()
        {
            if (frm == null) return;

            if (frm.Visible)
            {
                frm.Activate();
                frm.Refresh();

            }
            else
            {
                frm.Visible = true;
                frm.WindowState = FormWindowState.Normal;
                frm.Activate();
                frm.Refresh();

            }
        }

        /// <summary>
        /// Same pattern as OnBeforeDisplayed: a local copy of the delegate, and handler exceptions
        /// are ignored.
        /// </summary>
        protected virtual void OnDoubleClick(EventArgs e)
        {
            try
            {
                EventHandler handler = DoubleClick;
                if (handler != null)
                {
                    handler(this, e);
                }

            }
            catch
            {
            }
        }

        public TrayIcon(): base()
        {
            nif = new NotifyIcon();
            // The form is shown first, and DoubleClick subscribers run after it, so they see the
            // restored window.
            nif.MouseDoubleClick += (a, c) => { ProcessClick(); OnDoubleClick(new EventArgs()); };
            nif.Visible = true;
            // Assigning ContextMenuStrip later replaces this menu, and its "Open" item goes with
            // it.
            nif.ContextMenuStrip = new ContextMenuStrip();
            nif.ContextMenuStrip.Items.Add("Open", null, (a, c) => { ProcessClick(); });
        }


        public NotifyIcon Nif { get { return nif; } }

        protected override void Dispose(bool disposing)
        {
            
            try
            {
                if (nif != null)
                {
                    // Hiding before disposing takes the icon out of the notification area. Errors
                    // are ignored, and nif is cleared in every case.
                    nif.Visible = false;
                    nif.Dispose();
                }
            }
            catch
            {
            }

            finally
            {
                nif = null;
            }

            base.Dispose(disposing);
            
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public System.Windows.Forms.Form Form
        {
            get { return frm; }
            set
            {
                // Assigning null unlinks the form, and ProcessClick and the size handler then do
                // nothing.
                frm = value;
                if (frm != null)
                {
                    frm.SizeChanged += new EventHandler(FormSizeChangedHandler);
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public String Text
        {
            get { return nif.Text; }
            set
            {
                // Text longer than 60 characters is cut to its first 60; a 75-character string
                // keeps 60. Null and empty both become "".
                if (!String.IsNullOrEmpty(value))
                    nif.Text = value.Substring(0, Math.Min(60, value.Length));
                else
                    nif.Text = "";
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Icon Icon
        {
            get { return nif.Icon; }
            set { nif.Icon = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public ContextMenuStrip ContextMenuStrip
        {
            get { return nif.ContextMenuStrip; }
            set { nif.ContextMenuStrip = value; }
        }
    }
}
