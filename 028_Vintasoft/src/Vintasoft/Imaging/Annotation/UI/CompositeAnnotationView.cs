using System;
using System.Collections.ObjectModel;
using System.Drawing;

using Vintasoft.Imaging.UI.VisualTools.UserInteraction;

namespace Vintasoft.Imaging.Annotation.UI
{
    /// <summary>
    /// The base of the views of annotations made of other annotations: each part has its own view, which draws it;
    /// the composite is changed as one rectangle.
    /// </summary>
    public abstract class CompositeAnnotationView : AnnotationView, IRectangularInteractiveObject
    {

        #region Fields

        ReadOnlyCollection<AnnotationView> _annotations;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CompositeAnnotationView"/> class.
        /// </summary>
        /// <param name="data">The data of the composite annotation.</param>
        /// <param name="annotations">The views of the parts of the annotation.</param>
        protected CompositeAnnotationView(CompositeAnnotationData data, ReadOnlyCollection<AnnotationView> annotations)
            : base(data)
        {
            _annotations = annotations;
            foreach (AnnotationView view in annotations)
                view.StateChanged += new EventHandler(Part_StateChanged);
        }

        #endregion



        #region Properties

        double IRectangularInteractiveObject.RotationAngle
        {
            get { return Rotation; }
            set { Rotation = (float)value; }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns the view, among the parts (and their parts), that shows the annotation data, or null.
        /// </summary>
        /// <param name="data">The annotation data.</param>
        public AnnotationView FindView(AnnotationData data)
        {
            foreach (AnnotationView view in _annotations)
            {
                if (view.Data == data)
                    return view;
                CompositeAnnotationView composite = view as CompositeAnnotationView;
                if (composite != null)
                {
                    AnnotationView result = composite.FindView(data);
                    if (result != null)
                        return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns whether the point, in image space, is on one of the parts.
        /// </summary>
        public override bool IsPointOnFigure(PointF point)
        {
            foreach (AnnotationView view in _annotations)
                if (view.IsVisible && view.IsPointOnFigure(point))
                    return true;
            return false;
        }

        /// <summary>
        /// Returns the union of the drawing boxes of the parts.
        /// </summary>
        public override RectangleF GetDrawingBox(DrawingSurface drawingSurface)
        {
            RectangleF result = RectangleF.Empty;
            foreach (AnnotationView view in _annotations)
            {
                RectangleF box = view.GetDrawingBox(drawingSurface);
                result = result.IsEmpty ? box : RectangleF.Union(result, box);
            }
            return result;
        }

        /// <summary>
        /// Releases the view and the views of the parts.
        /// </summary>
        public override void Dispose()
        {
            foreach (AnnotationView view in _annotations)
            {
                view.StateChanged -= new EventHandler(Part_StateChanged);
                view.Dispose();
            }
            base.Dispose();
        }

        /// <summary>
        /// Draws the parts, each through its own view.
        /// </summary>
        protected override void DrawInSurfaceSpace(Graphics g, DrawingSurface drawingSurface)
        {
            foreach (AnnotationView view in _annotations)
                view.Draw(g, drawingSurface);
        }

        /// <summary>
        /// The composite has no content of its own: its parts are drawn in surface space.
        /// </summary>
        protected override void DrawInContentSpace(Graphics g, DrawingSurface drawingSurface)
        {
        }

        void IRectangularInteractiveObject.GetRectangle(out double x0, out double y0, out double x1, out double y1)
        {
            PointF location = Location;
            SizeF size = Size;
            x0 = location.X - size.Width / 2;
            y0 = location.Y - size.Height / 2;
            x1 = location.X + size.Width / 2;
            y1 = location.Y + size.Height / 2;
        }

        void IRectangularInteractiveObject.SetRectangle(double x0, double y0, double x1, double y1)
        {
            SizeF newSize = new SizeF((float)Math.Abs(x0 - x1), (float)Math.Abs(y0 - y1));
            PointF newLocation = new PointF((float)(x0 + x1) / 2, (float)(y0 + y1) / 2);
            if (Size != newSize)
                Size = newSize;
            if (Location != newLocation)
                Location = newLocation;
        }

        void Part_StateChanged(object sender, EventArgs e)
        {
            OnStateChanged();
        }

        #endregion

    }
}
