using System;

namespace Vintasoft.Imaging.UI.VisualTools.UserInteraction
{
    /// <summary>
    /// Specifies style that is used for drawing interaction area.
    /// </summary>
    [Serializable]
    public enum InteractionAreaDrawingStyle
    {
        /// <summary>
        /// Interaction area should be drawn over interactive object.
        /// </summary>
        OverInteractiveObject,
        /// <summary>
        /// Interaction area should be drawn under interactive object.
        /// </summary>
        UnderInteractiveObject,
        /// <summary>
        /// Interaction area should be drawn with a raised (embossed) border.
        /// </summary>
        Embossed
    }
}
