using System.Windows.Forms;

namespace Vintasoft.Imaging.UI.VisualTools
{
    /// <summary>
    /// Data of a mouse event of the viewer given to its visual tool; a tool that takes the event sets
    /// <see cref="Handled"/>.
    /// </summary>
    public class VisualToolMouseEventArgs : MouseEventArgs
    {
        bool handled;

        public VisualToolMouseEventArgs(MouseEventArgs e)
            : base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
        {
        }

        public bool Handled
        {
            get { return handled; }
            set { handled = value; }
        }
    }
}
