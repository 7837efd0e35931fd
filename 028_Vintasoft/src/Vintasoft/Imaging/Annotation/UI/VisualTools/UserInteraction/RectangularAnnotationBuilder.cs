using Vintasoft.Imaging;
using Vintasoft.Imaging.Utils;
using Vintasoft.Imaging.UI.VisualTools.UserInteraction;


namespace Vintasoft.Imaging.Annotation.UI.VisualTools.UserInteraction
{
    /// <summary>
    /// An interaction controller which allows to build an <see cref="IRectangularInteractiveObject"/> object in interactive way.
    /// </summary>
    public class RectangularAnnotationBuilder : RectangularObjectBuilder
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RectangularAnnotationBuilder"/> class.
        /// </summary>
        /// <param name="annotation">The annotation.</param>
        public RectangularAnnotationBuilder(IRectangularInteractiveObject annotation) : base(annotation) { }

        #endregion

    }
}
