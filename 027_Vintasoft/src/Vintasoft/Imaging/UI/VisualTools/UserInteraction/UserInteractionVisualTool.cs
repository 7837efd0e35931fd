using System.Collections.Generic;
using System.Windows.Forms;

namespace Vintasoft.Imaging.UI.VisualTools.UserInteraction
{
    /// <summary>
    /// The visual tool whose interactive objects the user works with through their interaction controllers
    /// (<see cref="IInteractionController"/>); its members come with the tools and controllers that call them.
    /// </summary>
    public class UserInteractionVisualTool : VisualTool
    {
        List<IInteractiveObject> items = new List<IInteractiveObject>();

        /// <summary>
        /// Gets the interactive objects of the tool.
        /// </summary>
        protected List<IInteractiveObject> Items
        {
            get { return items; }
        }

        /// <summary>
        /// Draws the visible interactive objects of the tool over the image.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            foreach (IInteractiveObject item in items)
                if (item.IsVisible)
                    item.Draw(ImageViewer, e.Graphics);
        }
    }
}
