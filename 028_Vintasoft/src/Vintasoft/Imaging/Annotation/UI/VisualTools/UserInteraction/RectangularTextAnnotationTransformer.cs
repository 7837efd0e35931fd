namespace Vintasoft.Imaging.Annotation.UI.VisualTools.UserInteraction
{
    /// <summary>
    /// An interaction controller that makes possible user-driven change of a rectangular text annotation.
    /// </summary>
    public class RectangularTextAnnotationTransformer : RectangularAnnotationTransformer
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RectangularTextAnnotationTransformer"/> class.
        /// </summary>
        /// <param name="annotation">The text annotation.</param>
        public RectangularTextAnnotationTransformer(IRectangularTextAnnotation annotation) : base(annotation) { }

        #endregion

    }
}
