namespace Vintasoft.Imaging.UI.VisualTools.UserInteraction
{
    /// <summary>
    /// The handle that rotates an interactive object (see <see cref="ISupportInteractiveObjectRotation"/>).
    /// </summary>
    public class RotationPoint : InteractionPoint
    {
        public RotationPoint(string interactionName)
            : base(interactionName)
        {
        }

        public RotationPoint()
            : this(string.Empty)
        {
        }

        public override InteractionArea Clone()
        {
            RotationPoint point = new RotationPoint(InteractionName);
            CopyTo(point);
            return point;
        }
    }
}
