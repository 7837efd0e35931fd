/*
 * A gradient-drawn button that implements IButtonControl, so a form can use it as its accept or
 * cancel button. A click, whether from the mouse or from PerformClick, first validates the parent
 * form's children when CausesValidation is set. It then copies this button's DialogResult to the
 * containing form and raises Click. Hover highlighting is cleared on mouse down and when focus is
 * lost, and a focused button paints a dotted focus rectangle.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace NETCommon.UI.Controls
{
    public class Button : GradientControl, IButtonControl
    {
        #region Properties
        /// <summary>
        /// Button Result
        /// </summary>
        private DialogResult dialogResult = DialogResult.None;
        /// <summary>
        /// Value handed to the containing form on a click that passes validation; None by default.
        /// </summary>
        public DialogResult DialogResult
        {
            get { return dialogResult; }
            set { dialogResult = value; }
        }

        /// <summary>
        /// true if this is the default button
        /// </summary>
        private bool isDefaultButton = false;
        /// <summary>
        /// Called through IButtonControl when the form makes this button its default button or
        /// stops doing so; stores the flag and repaints.
        /// </summary>
        public void NotifyDefault(bool value)
        {
            isDefaultButton = value;
            Invalidate();
        }

        /// <summary>
        /// Routed through OnClick so that keyboard or programmatic clicks get the same validation
        /// and DialogResult handling as mouse clicks.
        /// </summary>
        public void PerformClick()
        {
            OnClick(new EventArgs());
        }
        protected override void OnClick(EventArgs e)
        {
            bool IsValid = true;

            // Validation runs only when the direct parent is a Form; a button placed inside a
            // panel skips it, yet FindForm below still finds the form and sets its DialogResult.
            if ((Parent is Form) && (CausesValidation))
            {
                IsValid = (Parent as Form).ValidateChildren();
            }

            // Neither is the form's DialogResult set nor the Click event raised when any child
            // fails validation.
            Form form = FindForm();
            // On a modal form, setting a DialogResult other than None closes it.
            if (IsValid && form != null) form.DialogResult = dialogResult;
            if (IsValid) base.OnClick(e);
        }

        public override int BorderWidth
        {
            get { return base.BorderWidth; }
            set { base.BorderWidth = value; }
        }


        #endregion

        #region Events
        //--- OnMouseDown ---//
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Pressing the button drops the hover look so the pressed state is not drawn with the
            // hover highlight.
            if (Hover)
            {
                Hover = false;
                RedrawControl();
            }
        }

        //--- OnMouseUp ---//
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
        }

        //--- OnLostFocus ---//
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            // Clearing hover and repainting also removes the dotted focus rectangle, which is
            // drawn only while Focused.
            Hover = false;
            this.Invalidate();
        }

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            base.OnPaintBackground(pevent);

            if (this.Focused)
            {
                // Example for the default 75x23 size: Inflate gives (2,2,71,19), and the extra -1
                // gives 70x18. DrawRectangle covers width+1 pixels, so the frame spans x 2..72 and
                // leaves a 2-pixel margin on every side.
                Rectangle r = new Rectangle(0, 0, Width, Height);
                r.Inflate(-2, -2);
                r.Width -= 1;
                r.Height -= 1;
                Pen p = new Pen(Color.Black);
                p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                pevent.Graphics.DrawRectangle(p, r);
            }
        }

        /// <summary>
        /// Matches the text set in the constructor, so the designer does not serialize the default
        /// caption.
        /// </summary>
        [System.ComponentModel.DefaultValue("Button")]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

        public Button()
            : base()
        {
            this.BorderWidth = 2;
            HoverEnabled = true;
            this.Cursor = Cursors.Hand;
            BorderColor = System.Drawing.SystemColors.ButtonShadow;
            StartColor = System.Drawing.SystemColors.ButtonFace;
            EndColor = System.Drawing.Color.WhiteSmoke;
            HorizontalAlign = System.Drawing.StringAlignment.Center;
            Size = new Size(75, 23);
            Text = "Button";
        }

        #endregion
    }
}
