/*
 * A page-setup dialog built on the DevExpress PDF page-setup dialog that opens centered and waits
 * for the user to stop typing in the custom scale box. On load it finds the nested control named
 * "teCustomScale", records the time of each user edit and starts a 100 ms timer. Once more than
 * 1.3 seconds pass without a further edit, a tick clamps the value to 10..400 and validates the
 * control. The timer is stopped before closing and disposed after close.
 */
using System;

using System.Windows.Forms;
using DevExpress.XtraPdfViewer;
using System.ComponentModel;
using DevExpress.XtraPdfViewer.Forms;
using DevExpress.XtraEditors.Controls;

namespace PrintServer.Core
{
    class MyPageSetup : PdfPageSetupDialog
    {
        /// <summary>
        /// Polled every 100 ms from OnLoad onward; each edit only updates a timestamp, so the timer
        /// is never restarted per keystroke.
        /// </summary>
        private Timer timer = new Timer();
        /// <summary>
        /// Time of the most recent user edit; null means nothing is pending. Cleared after each
        /// validation attempt, whether or not it succeeded.
        /// </summary>
        private DateTime? lastChange = null;
        /// <summary>
        /// Stays null if the named control is missing or of another type, and Timer_Tick then does
        /// nothing.
        /// </summary>
        private DevExpress.XtraPdfViewer.Native.PdfPrintScaleEdit scaleControl = null;

        public MyPageSetup() : base()
        {
            this.StartPosition = FormStartPosition.CenterScreen;
        }
        protected void UpdateScale()
        {
        }
        protected override void OnClosing(CancelEventArgs e)
        {
            try
            {
                // Stopping before the base closing logic means no tick touches the scale control
                // while the dialog shuts down.
                this.timer.Stop();
            }
            catch { }
            base.OnClosing(e);
        }
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            try
            {
                this.timer.Dispose();
            }
            catch { }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.timer.Tick += Timer_Tick;
            this.timer.Interval = 100;
            this.timer.Start();
            // Set after the base load has laid out the dialog, so the user cannot shrink it below
            // its initial size.
            this.MinimumSize = this.Size;

            // The true argument also searches nested child containers, where the scale editor
            // sits.
            var controls = this.Controls.Find("teCustomScale", true);
            if( controls.Length > 0)
            {
                this.scaleControl = controls[0] as DevExpress.XtraPdfViewer.Native.PdfPrintScaleEdit;
                if( this.scaleControl != null)
                {
                    this.scaleControl.EditValueChanging += (x, y) =>
                    {
                        // The clamping in Timer_Tick writes EditValue itself; without this guard
                        // that write would stamp lastChange and start another round.
                        if (this.suspendChanges)
                        {
                            return;
                        }
                        this.lastChange = DateTime.Now;
                    };
                }
            }
        }

        bool suspendChanges = false;

        private void Timer_Tick(object sender, EventArgs e)
        {
            try
            {
                if (this.scaleControl != null)
                {
                    if (this.lastChange.HasValue)
                    {
                        // Each new edit pushes lastChange forward. Example: last keystroke at 0 s,
                        // so the first tick past 1.3 s acts, about 1.3 to 1.4 s later.
                        if ((DateTime.Now - this.lastChange.Value).TotalSeconds > 1.3f)
                        {
                            try
                            {
                                // A non-numeric value throws here; the outer catch swallows it and
                                // the finally clears lastChange, so nothing retries until the next
                                // edit.
                                var val = Convert.ToInt32(this.scaleControl.EditValue);
                                // Example: 500 becomes 400 and 5 becomes 10; values from 10 to 400
                                // are only validated.
                                if (val < 10 || val > 400)
                                {
                                    this.suspendChanges = true;
                                    try
                                    {
                                        if (val < 10)
                                        {
                                            this.scaleControl.EditValue = 10;
                                        }
                                        else if (val > 400)
                                        {
                                            this.scaleControl.EditValue = 400;
                                        }
                                        this.scaleControl.DoValidate();
                                    }
                                    finally
                                    {
                                        // Runs even if validation throws, so later user edits are
                                        // still recorded.
                                        this.suspendChanges = false;
                                    }
                                }
                                else
                                {
                                    this.scaleControl.DoValidate();
                                }
                            }
                            finally
                            {
                                this.lastChange = null;
                            }
                        }
                    }
                }
            }
            catch { }
        }
    }
}
