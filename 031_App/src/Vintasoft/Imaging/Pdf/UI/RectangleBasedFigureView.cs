/*
 * Gives rectangle figures a two-point line builder and a transformer that cannot rotate, with an
 * embossed bounding box that is shown only for text boxes; that transformer ends up as the active
 * controller.
 */
using System.Resources;

using Vintasoft.Imaging.Drawing;
using Vintasoft.Imaging.Pdf.Drawing.GraphicsFigures;
using Vintasoft.Imaging.UI.VisualTools;
using Vintasoft.Imaging.UI.VisualTools.UserInteraction;


namespace Vintasoft.Imaging.Pdf.UI
{
    /// <summary>
    /// Represents a view of a <see cref="RectangleFigure"/>.
    /// </summary>
    public class RectangleBasedFigureView : GraphicsFigureView
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="RectangleBasedFigureView"/> class.
        /// </summary>
        /// <param name="figure">The figure.</param>
        public RectangleBasedFigureView(RectangleFigure figure)
            : base(figure)
        {
            // The base constructor left the move builder active, so this Builder setter also makes
            // the line builder active until the transformer is assigned below.
            Builder = new PointBasedObjectLineBuilder(this, 2);
            PointBasedObjectRectangularTransformer rttransformer = new PointBasedObjectRectangularTransformer(this);
            rttransformer.CanRotate = false;
            rttransformer.BoundingBoxArea.DrawStyle = InteractionAreaDrawingStyle.Embossed;
            if (figure is TextBoxFigure)
            {
                rttransformer.BoundingBoxArea.IsVisible = true;
            }
            else
            {
                rttransformer.BoundingBoxArea.IsVisible = false;
            }

            Transformer = rttransformer;
            InteractionController = Transformer;
        }
        #endregion
    }
}
