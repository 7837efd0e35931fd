using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Vintasoft.Imaging.UI.VisualTools.UserInteraction
{
    /// <summary>
    /// The eight resize handles of a bounding box, copies of one template point, clockwise from the top-left corner:
    /// the corners and the middles of the sides.
    /// </summary>
    public class BoundingBoxInteractionPoints : IEnumerable<InteractionPoint>
    {
        // the resize cursor of a handle whose direction from the centre is a multiple of 45 degrees, cyclic by 4
        static readonly Cursor[] resizeCursors = { Cursors.SizeNWSE, Cursors.SizeNS, Cursors.SizeNESW, Cursors.SizeWE };

        InteractionPoint[] points = new InteractionPoint[8];

        public BoundingBoxInteractionPoints(InteractionPoint template)
        {
            for (int i = 0; i < points.Length; i++)
                points[i] = (InteractionPoint)template.Clone();
            UpdateCursors(0);
        }

        public InteractionPoint TopLeftPoint
        {
            get { return points[0]; }
        }

        public InteractionPoint TopPoint
        {
            get { return points[1]; }
        }

        public InteractionPoint TopRightPoint
        {
            get { return points[2]; }
        }

        public InteractionPoint RightPoint
        {
            get { return points[3]; }
        }

        public InteractionPoint BottomRightPoint
        {
            get { return points[4]; }
        }

        public InteractionPoint BottomPoint
        {
            get { return points[5]; }
        }

        public InteractionPoint BottomLeftPoint
        {
            get { return points[6]; }
        }

        public InteractionPoint LeftPoint
        {
            get { return points[7]; }
        }

        /// <summary>
        /// Gives each handle the resize cursor of its direction once the box is rotated by the angle (degrees).
        /// </summary>
        public void UpdateCursors(double rotationAngle)
        {
            int shift = (int)Math.Round(rotationAngle / 45);
            for (int i = 0; i < points.Length; i++)
                points[i].Cursor = resizeCursors[(((i + shift) % 4) + 4) % 4];
        }

        public IEnumerator<InteractionPoint> GetEnumerator()
        {
            return ((IEnumerable<InteractionPoint>)points).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return points.GetEnumerator();
        }
    }
}
