using System.Windows.Forms;

namespace Vintasoft.Imaging.UI.VisualTools.UserInteraction
{
    /// <summary>
    /// The frame drawn around a selected interactive object; it takes no interaction.
    /// </summary>
    public class InteractiveObjectBoundingBoxSelection : InteractiveObjectBoundingBoxArea
    {
        /// <param name="interactiveObject">The object the frame is drawn around.</param>
        /// <param name="isVisible">Whether the frame is shown at first.</param>
        public InteractiveObjectBoundingBoxSelection(IInteractiveObject interactiveObject, bool isVisible)
            : base(string.Empty, interactiveObject, InteractionAreaType.NonInteractionArea, null, isVisible)
        {
        }
    }
}
