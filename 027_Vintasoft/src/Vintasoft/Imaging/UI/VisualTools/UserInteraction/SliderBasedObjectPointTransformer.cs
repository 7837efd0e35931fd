namespace Vintasoft.Imaging.UI.VisualTools.UserInteraction
{
    /// <summary>
    /// Changes the sliders of a sliders-based object: one handle a slider, moved along the way of its slider; the
    /// object itself is not moved.
    /// </summary>
    public class SliderBasedObjectPointTransformer : PointBasedObjectPointTransformer
    {
        public SliderBasedObjectPointTransformer(ISlidersBasedInteractiveObject interactiveObject)
            : base(new SliderPoints(interactiveObject))
        {
            CanMove = false;
        }
    }
}
