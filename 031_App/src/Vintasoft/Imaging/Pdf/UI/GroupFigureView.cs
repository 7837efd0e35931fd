/*
 * Builds a view for a figure group by asking the factory for a view of each child figure and
 * keeping those views in child order for enumeration. The child transformers are merged into one
 * composite controller, which becomes both the group's transformer and its active controller.
 */
using System.Collections;
using System.Collections.Generic;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Pdf.Drawing;
using Vintasoft.Imaging.Pdf.Drawing.GraphicsFigures;
using Vintasoft.Imaging.UI;
using Vintasoft.Imaging.UI.VisualTools.UserInteraction;
using Vintasoft.Imaging.Utils;


namespace Vintasoft.Imaging.Pdf.UI
{
    /// <summary>
    /// Represents a view of a <see cref="GraphicsFigureGroup"/>.
    /// </summary>
    public class GroupFigureView : GraphicsFigureView, IEnumerable<GraphicsFigureView>
    {
        #region Fields

        List<GraphicsFigureView> _childFigureViews = new List<GraphicsFigureView>();
        #endregion



        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupFigureView"/> class.
        /// </summary>
        /// <param name="figure">The figure.</param>
        public GroupFigureView(GraphicsFigureGroup figure)
            : base(figure)
        {
            // Each child transformer goes in at index 0, so the composite holds them in reverse
            // child order: for children A, B, C the array is C, B, A.
            List<IInteractionController> transformers = new List<IInteractionController>();
            foreach (GraphicsFigure childFigure in figure)
            {
                GraphicsFigureView figureView = GraphicsFigureViewFactory.CreateView(childFigure);
                if (figureView != null)
                {
                    _childFigureViews.Add(figureView);
                    if (figureView.Transformer != null)
                        transformers.Insert(0, figureView.Transformer);
                }
            }
            Transformer = new CompositeInteractionController(transformers.ToArray());
            // The base constructor left the move builder active, because the Transformer setter
            // only swaps the active controller when it already equals the old transformer.
            InteractionController = Transformer;
        }
        #endregion



        #region Methods

        /// <summary>
        /// Returns an enumerator that iterates through the views of child figures.
        /// </summary>
        public IEnumerator<GraphicsFigureView> GetEnumerator()
        {
            return _childFigureViews.GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _childFigureViews.GetEnumerator();
        }
        #endregion
    }
}
