using System;
using System.Drawing;

namespace Vintasoft.Imaging.UI.VisualTools.UserInteraction
{
    /// <summary>
    /// Data of an interaction with an interaction area: the area, the action, where the interaction started and
    /// where it is now.
    /// </summary>
    public class InteractionEventArgs : EventArgs
    {
        InteractionArea area;
        InteractionAreaAction action;
        PointF startLocation;
        PointF location;
        ImageViewer viewer;
        bool interactionFinished;
        bool interactionOccured;
        bool refreshNeeded;

        public InteractionEventArgs(ImageViewer viewer, InteractionArea area, InteractionAreaAction action, PointF startLocation, PointF location)
            : this(area, action, startLocation, location)
        {
            this.viewer = viewer;
        }

        public InteractionEventArgs(InteractionArea area, InteractionAreaAction action, PointF startLocation, PointF location)
        {
            this.area = area;
            this.action = action;
            this.startLocation = startLocation;
            this.location = location;
        }

        public InteractionArea Area
        {
            get { return area; }
        }

        public InteractionAreaAction Action
        {
            get { return action; }
        }

        public PointF StartLocation
        {
            get { return startLocation; }
        }

        public PointF Location
        {
            get { return location; }
        }

        /// <summary>
        /// Gets the viewer the interaction is in, or null.
        /// </summary>
        public ImageViewer Viewer
        {
            get { return viewer; }
        }

        /// <summary>
        /// Gets or sets whether the interaction is over (a controller sets it to end the interaction at this event).
        /// </summary>
        public bool InteractionFinished
        {
            get { return interactionFinished; }
            set { interactionFinished = value; }
        }

        /// <summary>
        /// Tells that the controller acted on the interaction, and whether the viewer is to be drawn again.
        /// </summary>
        public void InteractionOccured(bool refresh)
        {
            interactionOccured = true;
            refreshNeeded |= refresh;
        }

        /// <summary>
        /// Gets whether a controller acted on the interaction.
        /// </summary>
        internal bool IsInteractionOccured
        {
            get { return interactionOccured; }
        }

        /// <summary>
        /// Gets whether a controller that acted asked to draw the viewer again.
        /// </summary>
        internal bool IsRefreshNeeded
        {
            get { return refreshNeeded; }
        }
    }
}
