using System.Windows.Forms;

namespace Vintasoft.Imaging.UI.VisualTools
{
    /// <summary>
    /// A visual tool made of several tools that act in one viewer together: each mouse event goes to the tools in
    /// their order until one takes it, and every tool draws over the image.
    /// </summary>
    public class CompositeVisualTool : VisualTool
    {
        VisualTool[] tools;

        public CompositeVisualTool(VisualTool[] tools)
        {
            this.tools = tools;
        }

        /// <summary>
        /// Sets the viewer of the composite and of each of its tools.
        /// </summary>
        internal override void SetViewer(ImageViewer viewer)
        {
            base.SetViewer(viewer);
            foreach (VisualTool tool in tools)
                tool.SetViewer(viewer);
        }

        protected override void OnMouseDown(VisualToolMouseEventArgs e)
        {
            e.Handled = Process(e, -1);
        }

        protected override void OnMouseMove(VisualToolMouseEventArgs e)
        {
            e.Handled = Process(e, 0);
        }

        protected override void OnMouseUp(VisualToolMouseEventArgs e)
        {
            e.Handled = Process(e, 1);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            foreach (VisualTool tool in tools)
                if (tool.Enabled)
                    tool.ProcessPaint(e);
        }

        protected override void OnLostFocus()
        {
            foreach (VisualTool tool in tools)
                tool.ProcessLostFocus();
        }

        bool Process(MouseEventArgs e, int kind)
        {
            foreach (VisualTool tool in tools)
                if (tool.Enabled && tool.ProcessMouseEvent(e, kind))
                    return true;
            return false;
        }
    }
}
