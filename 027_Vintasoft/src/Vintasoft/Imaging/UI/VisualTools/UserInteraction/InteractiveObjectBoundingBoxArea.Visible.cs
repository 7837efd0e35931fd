using System.Windows.Forms;

namespace Vintasoft.Imaging.UI.VisualTools.UserInteraction
{
    public partial class InteractiveObjectBoundingBoxArea
    {
        /// <param name="isVisible">Whether the area is shown at first.</param>
        public InteractiveObjectBoundingBoxArea(string interactionName, IInteractiveObject interactiveObject, InteractionAreaType areaType, Cursor cursor, bool isVisible)
            : this(interactionName, interactiveObject, areaType, cursor)
        {
            // Set after the chained constructor has run, so this value replaces whatever
            // visibility that constructor gave the area.
            IsVisible = isVisible;
        }
    }
}
