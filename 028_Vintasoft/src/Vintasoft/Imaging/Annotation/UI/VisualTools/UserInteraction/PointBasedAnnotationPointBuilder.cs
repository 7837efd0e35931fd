using Vintasoft.Imaging.UI.VisualTools.UserInteraction;

namespace Vintasoft.Imaging.Annotation.UI.VisualTools.UserInteraction
{
    /// <summary>
    /// An interaction controller that builds a point-based annotation point by point: each click adds a point; a click
    /// on the first point, when the annotation has at least the least number of points, ends the building.
    /// </summary>
    public class PointBasedAnnotationPointBuilder : PointBasedObjectPointBuilder
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PointBasedAnnotationPointBuilder"/> class.
        /// </summary>
        /// <param name="annotation">The annotation.</param>
        /// <param name="minPointCount">The least number of points of the built annotation.</param>
        public PointBasedAnnotationPointBuilder(IPointBasedAnnotation annotation, int minPointCount)
            : base(annotation, minPointCount)
        {
        }

        #endregion

    }
}
