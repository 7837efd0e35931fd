using Vintasoft.Imaging.UI.VisualTools.UserInteraction;

namespace Vintasoft.Imaging.Annotation.UI.VisualTools.UserInteraction
{
    /// <summary>
    /// An interaction controller that builds the leader line of an annotation by a drag: the line gets the given
    /// number of points, evenly placed from where the drag starts to where it is.
    /// </summary>
    public class LeaderLineAnnotationBuilder : PointBasedObjectLineBuilder
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LeaderLineAnnotationBuilder"/> class.
        /// </summary>
        /// <param name="leaderLine">The leader line annotation.</param>
        /// <param name="pointCount">The number of points of the line.</param>
        public LeaderLineAnnotationBuilder(IPointBasedAnnotation leaderLine, int pointCount)
            : base(leaderLine, pointCount)
        {
        }

        #endregion

    }
}
