using Vintasoft.Imaging;
using Vintasoft.Imaging.Pdf.Drawing.GraphicsFigures;
using Vintasoft.Imaging.UI;
using Vintasoft.Imaging.UI.VisualTools.UserInteraction;
using Vintasoft.Imaging.Utils;

using vsdraw = Vintasoft.Imaging.Drawing;


namespace Vintasoft.Imaging.Pdf.UI
{
    /// <summary>
    /// Represents a view of a <see cref="PointBasedGraphicsFigure"/>.
    /// </summary>
    public class PointBasedFigureView : GraphicsFigureView
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PointBasedFigureView"/> class.
        /// </summary>
        /// <param name="figure">The figure.</param>
        public PointBasedFigureView(PointBasedGraphicsFigure figure)
            : base(figure)
        {
            // Builds the figure point by point, starting from two points.
            Builder = new PointBasedObjectPointBuilder(this, 2);
            PointBasedObjectRectangularTransformer rttransformer = new PointBasedObjectRectangularTransformer(this);
            PointBasedObjectPointTransformer pttransformer = new PointBasedObjectPointTransformer(this);
            // The point transformer only drags single points; moving the whole figure is left to
            // the rectangular transformer that follows it.
            pttransformer.CanMove = false;
            // The point transformer is listed first so that handles on individual points take
            // precedence over the frame.
            Transformer = new CompositeInteractionController(pttransformer, rttransformer);
            InteractionController = Transformer;
        }
        #endregion
    }
}
