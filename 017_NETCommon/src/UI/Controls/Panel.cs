/*
 * Extends the WinForms panel with a bold caption docked at its top and a gradient background
 * painted by a GradientControl that is never shown. Only the caption is added as a child. The
 * background control is kept the same size as the panel so its DrawControlBackground can paint
 * this panel's background. HeaderText, HeaderControl and BackgroundControl expose the two so
 * callers can restyle them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace NETCommon.UI.Controls
{
    public class Panel : System.Windows.Forms.Panel
    {
        #region private member variables

        private GradientControl caption = null;
        private GradientControl draw = null;

        #endregion

        public Panel()
            :
            base()
        {
            this.caption = new GradientControl();
            this.caption.BorderWidth = 2;
            this.caption.Text = "Header";
            this.caption.Left = this.caption.Top = 0;
            this.caption.Size = new Size(this.Width, 28);
            this.caption.Dock = DockStyle.Top;
            this.caption.Visible = true;
            // Bold copy of the panel's font as it is at construction.
            this.caption.Font = new Font(this.Font, FontStyle.Bold);

            this.draw = new GradientControl();
            this.draw.BorderWidth = 2;
            this.draw.Top = this.draw.Left = 0;
            // Sized like the panel but never added to Controls; it serves only as a painter.
            this.draw.Width = this.Width;
            this.draw.Height = this.Height;
            this.draw.Visible = false;

            this.draw.StartColor = SystemColors.Control;
            this.draw.EndColor = Color.WhiteSmoke;

            this.Controls.Add(this.caption);
        }

        /// <summary>
        /// Keeps the painter the same size as the panel and repaints, so the gradient stretches
        /// over the new area.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            this.draw.Left = this.draw.Top = 0;
            this.draw.Width = this.Width;
            this.draw.Height = this.Height;
            this.Invalidate();
        }

        /// <summary>
        /// Replaces the base background painting with the gradient.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            this.draw.DrawControlBackground(e);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue("")]
        public string HeaderText
        {
            get
            {
                if (this.caption != null)
                    return this.caption.Text;

                return "";
            }
            set
            {
                if (this.caption != null)
                    this.caption.Text = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GradientControl HeaderControl
        {
            get { return this.caption; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GradientControl BackgroundControl
        {
            get { return this.draw; }
        }
    }
}
