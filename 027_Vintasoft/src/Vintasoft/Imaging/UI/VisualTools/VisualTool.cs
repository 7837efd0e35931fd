using System.Windows.Forms;

namespace Vintasoft.Imaging.UI.VisualTools
{
    /// <summary>
    /// A tool of an <see cref="ImageViewer"/> that takes the viewer's mouse events and draws over the image; the
    /// viewer gives its events to the tool set in <see cref="UI.ImageViewer.VisualTool"/>.
    /// </summary>
    public abstract class VisualTool
    {
        ImageViewer imageViewer;
        bool enabled = true;
        Cursor cursor = Cursors.Default;
        Cursor actionCursor = Cursors.Default;
        MouseButtons actionButton = MouseButtons.Left;

        /// <summary>
        /// Gets the viewer the tool is set in, or null.
        /// </summary>
        public ImageViewer ImageViewer
        {
            get { return imageViewer; }
        }

        /// <summary>
        /// Gets the name of the tool; a tool that has a name gives it (no name is given for the base).
        /// </summary>
        public virtual string Name
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Gets or sets whether the tool takes the events of the viewer.
        /// </summary>
        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        /// <summary>
        /// Gets or sets the cursor of the tool.
        /// </summary>
        public Cursor Cursor
        {
            get { return cursor; }
            set { cursor = value; }
        }

        /// <summary>
        /// Gets or sets the cursor shown while the tool acts.
        /// </summary>
        public Cursor ActionCursor
        {
            get { return actionCursor; }
            set { actionCursor = value; }
        }

        /// <summary>
        /// Gets or sets the mouse button the tool acts with.
        /// </summary>
        public MouseButtons ActionButton
        {
            get { return actionButton; }
            set { actionButton = value; }
        }

        /// <summary>
        /// Gets whether the tool changes the image of the viewer (then it raises <see cref="ImageChanging"/> and
        /// <see cref="ImageChanged"/> around each change).
        /// </summary>
        public virtual bool CanModifyImage
        {
            get { return false; }
        }

        /// <summary>
        /// Sets the viewer of the tool (null: the tool is taken out of its viewer).
        /// </summary>
        internal virtual void SetViewer(ImageViewer viewer)
        {
            if (imageViewer != null)
                Reset();
            imageViewer = viewer;
            if (viewer != null)
                viewer.Cursor = cursor;
        }

        /// <summary>
        /// Gives a mouse event of the viewer to the tool; returns whether the tool took it.
        /// </summary>
        internal bool ProcessMouseEvent(MouseEventArgs e, int kind)
        {
            VisualToolMouseEventArgs args = new VisualToolMouseEventArgs(e);
            if (kind < 0)
                OnMouseDown(args);
            else if (kind > 0)
                OnMouseUp(args);
            else
                OnMouseMove(args);
            return args.Handled;
        }

        internal void ProcessPaint(PaintEventArgs e)
        {
            OnPaint(e);
        }

        internal void ProcessLostFocus()
        {
            OnLostFocus();
        }

        protected virtual void OnMouseDown(VisualToolMouseEventArgs e)
        {
        }

        protected virtual void OnMouseUp(VisualToolMouseEventArgs e)
        {
        }

        protected virtual void OnMouseMove(VisualToolMouseEventArgs e)
        {
        }

        /// <summary>
        /// Draws the tool over the image of the viewer.
        /// </summary>
        protected virtual void OnPaint(PaintEventArgs e)
        {
        }

        protected virtual void OnLostFocus()
        {
        }

        /// <summary>
        /// Drops the state of an action in progress.
        /// </summary>
        protected virtual void Reset()
        {
        }

        /// <summary>
        /// Raises the <see cref="ImageChanging"/> event before the tool changes the image.
        /// </summary>
        protected virtual void OnImageChanging(ImageChangedEventArgs e)
        {
            if (ImageChanging != null)
                ImageChanging(this, e);
        }

        /// <summary>
        /// Raises the <see cref="ImageChanged"/> event after the tool changed the image.
        /// </summary>
        protected virtual void OnImageChanged(ImageChangedEventArgs e)
        {
            if (ImageChanged != null)
                ImageChanged(this, e);
        }

        /// <summary>
        /// Occurs when the tool is about to change the image.
        /// </summary>
        public event System.EventHandler<ImageChangedEventArgs> ImageChanging;

        /// <summary>
        /// Occurs when the tool has changed the image.
        /// </summary>
        public event System.EventHandler<ImageChangedEventArgs> ImageChanged;
    }
}
