using System;
using System.Collections.Generic;
using System.Drawing;

using App.Fonts;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Pdf.Content;
using Vintasoft.Imaging.Pdf.Drawing;
using Vintasoft.Imaging.Pdf.Drawing.GraphicsFigures;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.UI;
using Vintasoft.Imaging.UI.VisualTools.UserInteraction;
using Vintasoft.Imaging.Utils;


namespace Vintasoft.Imaging.Pdf.UI
{
    /// <summary>
    /// Represents a view of a <see cref="GraphicsFigure"/>.
    /// </summary>
    public class GraphicsFigureView : IPointBasedInteractiveObject
    {
        #region Fields

        /// <summary>
        /// Every view holds exactly one figure for its whole life; the constructor subscribes to
        /// its Changed event and nothing here unsubscribes, so the figure keeps this view
        /// reachable.
        /// </summary>
        GraphicsFigure _figure;

        /// <summary>
        /// The controller that is currently active; normally it is the same instance as either the
        /// builder or the transformer, and the setters below keep it that way.
        /// </summary>
        IInteractionController _interactionController;
        IInteractionController _builder;
        IInteractionController _transformer;

        /// <summary>
        /// Backing delegate for the explicit IInteractiveObject.StateChanged event, so handlers can
        /// be raised from OnStateChanged.
        /// </summary>
        EventHandler _stateChanged;
        #endregion



        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphicsFigureView"/> class.
        /// </summary>
        /// <param name="figure">The figure.</param>
        public GraphicsFigureView(GraphicsFigure figure)
        {
            _figure = figure;
            // Any change to the figure is passed on as a state change, which prompts listeners
            // such as the viewer to redraw.
            _figure.Changed += new EventHandler<GraphicsFigureChangedEventArgs>(_figure_Changed);

            // The defaults work for any figure: building only moves it and transforming uses a
            // rectangular frame. Derived views replace both in their own constructors.
            Builder = new PointBasedObjectMoveBuilder(this);
            Transformer = new PointBasedObjectRectangularTransformer(this);
        }
        #endregion



        #region Properties

        /// <summary>
        /// Gets the figure.
        /// </summary>
        public GraphicsFigure Figure
        {
            get
            {
                return _figure;
            }
        }

        /// <summary>
        /// Gets or sets the interaction controller.
        /// </summary>
        /// <value>The interaction controller.</value>
        public IInteractionController InteractionController
        {
            get
            {
                return _interactionController;
            }
            set
            {
                _interactionController = value;
                // Switching controllers counts as a state change so that listeners refresh the
                // interaction areas they draw.
                OnStateChanged();
            }
        }

        /// <summary>
        /// Gets or sets the interaction builder.
        /// </summary>
        public IInteractionController Builder
        {
            get
            {
                return _builder;
            }
            set
            {
                // When the builder being replaced is the active controller, the new builder
                // becomes active too. If both are null, the first assignment also activates the
                // new value.
                if (InteractionController == _builder)
                    InteractionController = value;
                _builder = value;
            }
        }

        /// <summary>
        /// Gets or sets the interaction transformer.
        /// </summary>
        public IInteractionController Transformer
        {
            get
            {
                return _transformer;
            }
            set
            {
                // Same rule as Builder: the active controller follows the transformer when the old
                // transformer was the active one.
                if (InteractionController == _transformer)
                    InteractionController = value;
                _transformer = value;
            }
        }

        /// <summary>
        /// Visibility comes from the figure alone; the setter ignores its value, so hiding has to
        /// be done on the figure.
        /// </summary>
        bool IInteractiveObject.IsVisible
        {
            get
            {
                return _figure.IsVisible;
            }
            set
            {
            }
        }
        #endregion



        #region Methods

        /// <summary>
        /// Determines whether a point is on object.
        /// </summary>
        /// <param name="x">X-coordinate of point.</param>
        /// <param name="y">Y-coordinate of point.</param>
        /// <returns>
        /// The value that indicates whether the object contains the specified point.
        /// </returns>
        public virtual bool IsPointOnObject(float x, float y)
        {
            // Hit testing uses the figure's region, so x and y must be in the figure's coordinate
            // space, which is the same space as ReferencePoints.
            return _figure.GetRegion().IsPointInRegion(new PointF(x, y));
        }

        /// <summary>
        /// Gets the bounding box of object in the client coordinates.
        /// </summary>
        public virtual RectangleF GetBoundingBox()
        {
            return _figure.GetRegion().Bounds;
        }

        #region STATIC

        /// <summary>
        /// Draws the <see cref="GraphicsFigures.GraphicsFigure"/> on the specified <see cref="Graphics"/>.
        /// </summary>
        /// <param name="figure">The <see cref="GraphicsFigures.GraphicsFigure"/>.</param>
        /// <param name="drawingSurface">Drawing surface of the document to draw figure on.</param>
        /// <param name="g">The graphics context to draw an object on.</param>
        /// <param name="finalTransform">Final transform that should be used during the drawing of figure.</param>
        /// <param name="page">The page to draw the <see cref="GraphicsFigures.GraphicsFigure"/> on.</param>
        public static void DrawFigureOnGraphics(
            GraphicsFigure figure, DrawingSurface drawingSurface, Graphics g, AffineMatrix finalTransform, PdfPage page)
        {
            // The figure is first recorded into a temporary canvas and only then rendered to GDI+,
            // so the same drawing code serves both PDF output and the screen.
            using (PdfCanvas pdfCanvas = new PdfCanvas())
            {
                // The page's resources and document are given so that fonts and other resources
                // the figure uses can be resolved against the page.
                using (PdfGraphics pdfGraphics = PdfGraphics.CreateFromPdfCanvas(pdfCanvas, page.Resources, page.Document))
                {
                    figure.Draw(pdfGraphics);
                }

                // clear part of the content stream from drawing of the annotation
                pdfCanvas.Operators.Insert(0, PdfRenderingOperator.q);
                pdfCanvas.Operators.Add(PdfRenderingOperator.Q);

                // create PDF graphics state
                using (PdfGraphicsState graphicsState = new PdfGraphicsState(page.Document))
                {
                    // draw: 1) annotation on special form XObject, 2) form XObject on PDF document, 3) PDF document on Graphics context
                    page.Document.Renderer.RenderPdfCanvasOnGraphicsContext(
                        page.Document, drawingSurface, g, page, pdfCanvas, graphicsState, finalTransform);
                }
            }
        }
        #endregion

        /// <summary>
        /// Raises the state changed event.
        /// </summary>
        protected virtual void OnStateChanged()
        {
            // The handler is read once and null-checked, so raising the event with no subscribers
            // does nothing.
            if (_stateChanged != null)
                _stateChanged(this, EventArgs.Empty);
        }

        void _figure_Changed(object sender, GraphicsFigureChangedEventArgs e)
        {
            OnStateChanged();
        }

        #region PROPERTIES

        /// <summary>
        /// Returns null when there is no viewer, and also when the library call finds no PDF page
        /// for the viewer's image.
        /// </summary>
        PdfPage GetPageAssociatedWithImage(ImageViewer viewer)
        {
            if (viewer == null)
                return null;
            PdfPage page = PdfDocumentController.GetPageAssociatedWithImage(viewer.Image);
            return page;
        }
        #endregion
        #endregion



        #region IPointBasedObject members

        int IPointBasedInteractiveObject.PointCount
        {
            get
            {
                // A figure without reference points counts as having zero points instead of
                // throwing.
                if (_figure.ReferencePoints != null)
                    return _figure.ReferencePoints.Count;
                return 0;
            }
        }
        PointF IPointBasedInteractiveObject.GetPoint(int index)
        {
            return _figure.ReferencePoints[index];
        }
        void IPointBasedInteractiveObject.SetPoint(int index, PointF newValue)
        {
            // Setting index == Count appends a point, which lets builders grow the figure one
            // point at a time; any larger index goes to the list indexer.
            if (index == _figure.ReferencePoints.Count)
            {
                _figure.ReferencePoints.Add(newValue);
            }
            else
            {
                _figure.ReferencePoints[index] = newValue;
            }
        }
        void IPointBasedInteractiveObject.CopyPointsTo(PointF[] points)
        {
            // The caller's array must hold at least PointCount items; with no point list it is
            // left unchanged.
            if (_figure.ReferencePoints != null)
                _figure.ReferencePoints.CopyTo(points, 0);
        }
        void IPointBasedInteractiveObject.SetPoints(PointF[] points)
        {
            // The points replace the whole list. When the figure has no point list, the call is
            // ignored.
            if (_figure.ReferencePoints != null)
                _figure.ReferencePoints.ClearAndAddRange(points);
        }
        #endregion

        #region IInteractiveObject members

        RectangleF IInteractiveObject.GetDrawingBox(ImageViewer viewer)
        {
            return _figure.GetDrawingBox();
        }
        PointFTransform IInteractiveObject.GetPointTransform(ImageViewer viewer)
        {
            // This requires a viewer with an image that is linked to a PDF page; there is no null
            // check here.
            Resolution resolution = viewer.Image.Resolution;
            PdfPage page = PdfDocumentController.GetPageAssociatedWithImage(viewer.Image);
            AffineMatrix transform = new AffineMatrix();
            // reverse coordinate system
            transform.Scale(1, -1);
            // move to top edge
            transform.Translate(0, (double)page.MediaBox.Height);
            // apply zoom
            transform.Scale(resolution.Horizontal / 72.0, resolution.Vertical / 72.0);
            // get transform from the image to the viewer
            AffineMatrix imageToControlTransform = viewer.ViewerState.GetTransformToViewer();
            // multiply transforms
            transform.Multiply(imageToControlTransform);
            // return transform object
            return PointFAffineTransform.FromMatrix(transform);
        }
        void IInteractiveObject.Draw(ImageViewer viewer, Graphics g)
        {
            PdfPage page = GetPageAssociatedWithImage(viewer);
            AffineMatrix finalTransform = viewer.GetTransformFromImageToControl();
            // Drawing is skipped when there is no image-to-control transform.
            if (finalTransform != null)
            {
                // The graphics state is saved and restored so that transforms and clipping applied
                // during PDF rendering do not spill into the viewer's later drawing.
                System.Drawing.Drawing2D.GraphicsState state = g.Save();
                using (ImageViewerDrawingSurface drawingSurface = new ImageViewerDrawingSurface(viewer))
                {
                    DrawFigureOnGraphics(_figure, drawingSurface, g, finalTransform, page);
                }
                g.Restore(state);
            }
        }
        event EventHandler IInteractiveObject.StateChanged
        {
            add
            {
                _stateChanged += value;
            }
            remove
            {
                _stateChanged -= value;
            }
        }
        #endregion
    }
}
