/*
 * Keeps a window's usual look and can also paint a gradient background. It offers hooks for
 * loading and saving its frame size. The constructor builds a hidden GradientControl sized to the
 * form, used only as a painter. When the DrawGradientBackground flag is on, the background-paint
 * and size-change overrides ask it to draw onto the form's own surface. The frame-size hooks run
 * at load and close and do nothing here; subclasses may override them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using NETCommon.UI.Controls;

namespace NETCommon.UI.Forms
{
    public class BaseForm: Form
    {

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // BaseForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(398, 233);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.Name = "BaseForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "BaseForm";
            this.ResumeLayout(false);


            #endregion

        
        
        
        }

        private IContainer components = null;
        private GradientControl draw;
        /// <summary>
        /// Starts false, so no gradient is drawn until a subclass turns on DrawGradientBackground.
        /// </summary>
        bool gradient = false;

        public BaseForm()
        {
            InitializeComponent();

            // The control is not added to the form's Controls here; it only supplies
            // DrawControlBackground for the form's own painting.
            draw = new GradientControl();
            draw.Left = draw.Top = 0;
            // Uses the outer Width and Height set by InitializeComponent; OnSizeChanged copies
            // them again on each resize.
            draw.Width = this.Width;
            draw.Height = this.Height;
            draw.Visible = false;
            draw.StartColor = SystemColors.Control;
            draw.EndColor = Color.WhiteSmoke;
        }

        protected override void OnLoad(EventArgs e)
        {
            // The hook runs before base.OnLoad, so a size restored there is already in place when
            // Load event handlers run.
            OnLoadFrameSize();
            base.OnLoad(e);
        }
        
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // draw is built after InitializeComponent, and a size change may arrive before that,
            // so the null check guards that early call.
            if (draw != null && gradient)
            {
                draw.Left  =draw.Top = 0;
                draw.Width = this.Width;
                draw.Height = this.Height;
                // Paints at once through a temporary Graphics covering the whole form, instead of
                // waiting for the next paint cycle.
                using (Graphics g = this.CreateGraphics())
                {

                    PaintEventArgs a = new PaintEventArgs(g, new Rectangle(0, 0, this.Width, this.Height));
                    draw.DrawControlBackground(a);
                }
            }
            
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            // The base background is painted first, and the gradient is drawn over it.
            if (draw != null && gradient) draw.DrawControlBackground(e);
            
        }

        protected override void OnClosed(EventArgs e)
        {
            // Saving runs before base.OnClosed, so it sees the final frame while the Closed event
            // has not yet fired.
            OnSaveFrameSize();
            base.OnClosed(e);
        }

        protected virtual void OnLoadFrameSize()
        {
        
        }

        protected virtual void OnSaveFrameSize()
        { 
            
        }

        /// <summary>
        /// Setting this only changes the flag; the gradient appears on the next background paint or
        /// resize.
        /// </summary>
        protected virtual bool DrawGradientBackground { get { return gradient; } set { gradient = value; } }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


    }
}
