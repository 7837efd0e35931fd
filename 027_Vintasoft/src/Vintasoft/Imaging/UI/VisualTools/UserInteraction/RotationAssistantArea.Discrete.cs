namespace Vintasoft.Imaging.UI.VisualTools.UserInteraction
{
    public partial class RotationAssistantArea
    {
        /// <summary>
        /// Returns the angle, in degrees, the assistant sets for an angle the user turned an object to; the steps an
        /// assistant snaps to are given nowhere, so it keeps the angle.
        /// </summary>
        public float Discrete(float angle)
        {
            return angle;
        }
    }
}
