using System.Drawing;

namespace Vintasoft.Imaging.UI.VisualTools.UserInteraction
{
    /// <summary>
    /// The area that shows the rotation of an interactive object while it is rotated (see
    /// <see cref="ISupportInteractiveObjectRotation"/>): a circle of <see cref="Radius"/> around <see cref="Location"/>.
    /// </summary>
    public partial class RotationAssistantArea : InteractionArea
    {
        PointF center;
        float radius;

        public RotationAssistantArea(string interactionName)
            : base(interactionName, InteractionAreaType.NonInteractionArea)
        {
        }

        public RotationAssistantArea()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// Gets or sets the centre of the rotation, in viewer coordinates.
        /// </summary>
        public PointF Location
        {
            get { return center; }
            set { center = value; }
        }

        public float Radius
        {
            get { return radius; }
            set { radius = value; }
        }

        /// <summary>
        /// The area only shows the rotation; it takes no interaction.
        /// </summary>
        public override bool IsPointOnArea(ImageViewer viewer, int x, int y)
        {
            return false;
        }

        public override void Draw(ImageViewer viewer, Graphics g)
        {
            if (IsVisible && BorderPen != null && radius > 0)
                g.DrawEllipse(BorderPen, center.X - radius, center.Y - radius, radius * 2, radius * 2);
        }

        public override InteractionArea Clone()
        {
            RotationAssistantArea area = new RotationAssistantArea(InteractionName);
            CopyTo(area);
            return area;
        }

        protected override void CopyTo(InteractionArea area)
        {
            base.CopyTo(area);
            ((RotationAssistantArea)area).center = center;
            ((RotationAssistantArea)area).radius = radius;
        }
    }
}
