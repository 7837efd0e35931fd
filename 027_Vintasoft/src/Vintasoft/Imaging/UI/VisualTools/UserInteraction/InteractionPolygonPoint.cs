namespace Vintasoft.Imaging.UI.VisualTools.UserInteraction
{
    /// <summary>
    /// The handle of one point of a point-based (polygon) object: <see cref="PointIndex"/> is the index of the point it moves.
    /// </summary>
    public class InteractionPolygonPoint : InteractionPoint
    {
        int pointIndex;

        public InteractionPolygonPoint(string interactionName)
            : base(interactionName)
        {
        }

        /// <summary>
        /// Gets or sets the index of the point of the object the handle stands for.
        /// </summary>
        public int PointIndex
        {
            get { return pointIndex; }
            set { pointIndex = value; }
        }

        public override InteractionArea Clone()
        {
            InteractionPolygonPoint point = new InteractionPolygonPoint(InteractionName);
            CopyTo(point);
            return point;
        }

        protected override void CopyTo(InteractionArea area)
        {
            base.CopyTo(area);
            ((InteractionPolygonPoint)area).pointIndex = pointIndex;
        }
    }
}
