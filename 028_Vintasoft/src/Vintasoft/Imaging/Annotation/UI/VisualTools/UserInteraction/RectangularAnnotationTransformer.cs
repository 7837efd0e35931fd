using System.Drawing.Drawing2D;
using Vintasoft.Imaging.UI.VisualTools.UserInteraction;
using Vintasoft.Imaging.Utils;


namespace Vintasoft.Imaging.Annotation.UI.VisualTools.UserInteraction
{
    /// <summary>
    /// An interaction controller that makes possible user-driven change of rectangular annotation.
    /// </summary>
    public class RectangularAnnotationTransformer : RectangularObjectTransformer
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RectangularAnnotationTransformer"/> class.
        /// </summary>
        /// <param name="annotation">The annotation.</param>
        public RectangularAnnotationTransformer(IRectangularInteractiveObject annotation) : base(annotation) { }

        #endregion

    }
}
