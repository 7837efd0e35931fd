/*
 * Draws a rounded orange button for touch screens that also acts as a form button: a click copies
 * its DialogResult into the form that contains it. Drawing goes through PaintContent. The paint
 * event passes its own Graphics, while mouse down and up create one on the control, so the label
 * turns bold and the border gray while the button is pressed. Utils builds the rounded outline
 * used by the fill, the border and the control's clipping Region.
 */
using System;
using System.Windows.Forms;

namespace NETCommon.UI.Controls.TouchScreen
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Drawing.Text;

    public class TouchScreenButton : System.Windows.Forms.Control, System.Windows.Forms.IButtonControl
    {
        private DialogResult dialogResult = DialogResult.None;
        private string key = "";

        public TouchScreenButton()
        {
            this.Size = new Size(36, 36);
        }

        public TouchScreenButton(string key)
            : this()
        {
            this.key = key;
        }
        private void PaintContent(bool clicked)
        {
            using (Graphics g = this.CreateGraphics())
            {
                PaintContent(g, clicked);
            }
        }
        private void PaintContent(Graphics g, bool clicked)
        {
            // Draws 2 pixels inside the client area, so a 36x36 button draws into a 32x32
            // rectangle at (2,2), inside the rounded Region set in OnSizeChanged.
            Rectangle r = ClientRectangle;
            r.Inflate(-2, -2);

            Region region = Utils.CreateRoundRect(r);
            g.FillRegion(Brushes.Orange, region);

            StringFormat sf = new StringFormat();
            sf.LineAlignment = StringAlignment.Center;
            sf.Alignment = StringAlignment.Center;

            // The temporary font is disposed after drawing; only the weight differs between
            // pressed and released.
            using (Font myf = new Font(this.Font, clicked ? FontStyle.Bold : FontStyle.Regular))
            {
                g.DrawString(Text.ToString(), myf, Brushes.Black, r, sf);
            }

            g.DrawPath(clicked ? Pens.Gray : Pens.Orange, Utils.CreateRoundPath(r));
            r.Inflate(-1, 0);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            PaintContent(true);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            PaintContent(false);
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            PaintContent(e.Graphics, false);
        }


        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Any exception while building the region is swallowed, so the previous Region stays
            // and the resize carries on.
            try
            {
                Region = Utils.CreateRoundRect(ClientRectangle);
            }
            catch
            {
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        public DialogResult DialogResult
        {
            get { return this.dialogResult; }
            set
            {
                this.dialogResult = value;
            }
        }

        /// <summary>
        /// Required by IButtonControl; the button draws no default-button state.
        /// </summary>
        public void NotifyDefault(bool value)
        {
        }

        public void PerformClick()
        {
            // Goes through OnClick, which passes DialogResult to the parent form.
            OnClick(new EventArgs());
        }

        /// <summary>
        /// Sets the form's DialogResult before the Click handlers run; on a modal form, a value
        /// other than None closes it.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            Form form = this.FindForm();
            if (form != null) form.DialogResult = this.dialogResult;
            base.OnClick(e);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(false)]
        public string Key
        {
            get { return this.key; }

            set
            {
                this.key = value;
            }
        }
    }

    /// <summary>
    /// Rounded-outline helpers. The shared static value is used as the width and height of each
    /// corner arc, so changing DefaultRadius affects every outline built afterwards.
    /// </summary>
    public static class Utils
    {
        private static int defRad = 16;

        public static int DefaultRadius
        {
            get { return defRad; }
            set { defRad = value; }
        }

        public static Region CreateRoundRect(Rectangle r, int ra)
        {
            return new Region(CreateRoundPath(r, ra));
        }


        public static Region CreateRoundRect(Rectangle r)
        {
            return new Region(CreateRoundPath(r, defRad));
        }

        public static System.Drawing.Drawing2D.GraphicsPath CreateRoundPath(Rectangle r)
        {
            return CreateRoundPath(r, defRad);
        }


        /// <summary>
        /// Adds a quarter arc in a w-by-w square at each corner and joins the arc ends with
        /// straight edges that start w/2 from each corner. For example, with r=(2,2,32,32) and
        /// w=16, the top edge runs from x=10 to x=26.
        /// </summary>
        public static System.Drawing.Drawing2D.GraphicsPath CreateRoundPath(Rectangle r, int ra)
        {
            System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
            int w = ra;
            gp.AddArc(r.Left, r.Top, w, w, 180, 90);
            gp.AddLine(r.Left + w / 2, r.Top, r.Right - w / 2, r.Top);
            gp.AddArc(r.Right - w, r.Top, w, w, 270, 90);
            gp.AddLine(r.Right, r.Top + w / 2, r.Right, r.Bottom - w / 2);
            gp.AddArc(r.Right - w, r.Bottom - w, w, w, 0f, 90);
            gp.AddLine(r.Left + w / 2, r.Bottom, r.Right - w / 2, r.Bottom);
            gp.AddArc(r.Left, r.Bottom - w, w, w, 90, 90);
            gp.AddLine(r.Left, r.Top + w / 2, r.Left, r.Bottom - w / 2);
            return gp;
        }
    }

}
