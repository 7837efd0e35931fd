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
    }
}
