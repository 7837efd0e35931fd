using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

using Vintasoft.Imaging.UI;
using Vintasoft.Imaging.UI.VisualTools.UserInteraction;
using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.Annotation.UI
{
    /// <summary>
    /// The base of the view-models of annotations: draws an <see cref="AnnotationData"/> on a drawing surface and lets
    /// the user change it through its interaction controllers (a builder while it is built, a transformer after).
    /// </summary>
    /// <remarks>
    /// The data is kept in device-independent pixels (1/96 inch) of the image; the content space of a view has its
    /// origin at the data's location and is turned by the data's rotation.
    /// </remarks>
    public abstract class AnnotationView : IInteractiveObject, ICloneable, IDisposable
    {

        #region Fields

        AnnotationData _data;

        IInteractionController _builder;

        IInteractionController _transformer;

        IInteractionController _interactionController;

        float _minInteractiveSize;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationView"/> class.
        /// </summary>
        /// <param name="data">The annotation data.</param>
        protected AnnotationView(AnnotationData data)
        {
            _data = data;
            _data.PropertyChanged += new EventHandler<ObjectPropertyChangedEventArgs>(Data_PropertyChanged);
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the annotation data.
        /// </summary>
        [Browsable(false)]
        public AnnotationData Data
        {
            get { return _data; }
        }

        /// <summary>
        /// Gets or sets the interaction controller that builds the annotation.
        /// </summary>
        [Browsable(false)]
        public IInteractionController Builder
        {
            get { return _builder; }
            set
            {
                if (_builder != null && _interactionController == _builder)
                    InteractionController = value;
                _builder = value;
            }
        }

        /// <summary>
        /// Gets or sets the interaction controller that changes the built annotation.
        /// </summary>
        [Browsable(false)]
        public IInteractionController Transformer
        {
            get { return _transformer; }
            set
            {
                if (_transformer != null && _interactionController == _transformer)
                    InteractionController = value;
                _transformer = value;
            }
        }

        /// <summary>
        /// Gets or sets the active interaction controller.
        /// </summary>
        [Browsable(false)]
        public IInteractionController InteractionController
        {
            get { return _interactionController; }
            set
            {
                _interactionController = value;
                if (value != null)
                    SetInteractionControllerProperties(value);
                OnStateChanged();
            }
        }

        /// <summary>
        /// Gets the least width and height, in device-independent pixels, a figure is hit in.
        /// </summary>
        public float MinInteractiveSize
        {
            get { return _minInteractiveSize; }
        }

        /// <summary>
        /// Gets the distance, in device-independent pixels, from a line of the figure within which a point is on the
        /// figure: half the width of the outline, or half the <see cref="MinInteractiveSize"/> if that is more.
        /// </summary>
        protected double Distance
        {
            get
            {
                float outlineWidth = Outline == null ? 0 : Outline.Width;
                return Math.Max(outlineWidth, _minInteractiveSize) / 2;
            }
        }

        /// <summary>
        /// Gets or sets the location (centre) of the annotation.
        /// </summary>
        public PointF Location
        {
            get { return _data.Location; }
            set { _data.Location = value; }
        }

        /// <summary>
        /// Gets or sets the size of the annotation.
        /// </summary>
        public SizeF Size
        {
            get { return _data.Size; }
            set { _data.Size = value; }
        }

        /// <summary>
        /// Gets or sets the rotation angle, in degrees, of the annotation.
        /// </summary>
        public float Rotation
        {
            get { return _data.Rotation; }
            set { _data.Rotation = value; }
        }

        /// <summary>
        /// Gets or sets whether the annotation is mirrored horizontally.
        /// </summary>
        public bool HorizontalMirrored
        {
            get { return _data.HorizontalMirrored; }
            set { _data.HorizontalMirrored = value; }
        }

        /// <summary>
        /// Gets or sets whether the annotation is mirrored vertically.
        /// </summary>
        public bool VerticalMirrored
        {
            get { return _data.VerticalMirrored; }
            set { _data.VerticalMirrored = value; }
        }

        /// <summary>
        /// Gets or sets whether the border of the annotation is drawn.
        /// </summary>
        public bool Border
        {
            get { return _data.Border; }
            set { _data.Border = value; }
        }

        /// <summary>
        /// Gets the outline of the annotation.
        /// </summary>
        public AnnotationPen Outline
        {
            get { return _data.Outline; }
        }

        /// <summary>
        /// Gets the fill brush of the annotation.
        /// </summary>
        public AnnotationBrushBase FillBrush
        {
            get { return _data.FillBrush; }
        }

        /// <summary>
        /// Gets or sets whether the annotation is visible.
        /// </summary>
        public bool IsVisible
        {
            get { return _data.IsVisible; }
            set { _data.IsVisible = value; }
        }

        /// <summary>
        /// Gets whether the view has what it needs to be drawn.
        /// </summary>
        [Browsable(false)]
        public virtual bool IsReadyForDrawing
        {
            get { return true; }
        }

        #endregion



        #region Methods

        #region PUBLIC

        /// <summary>
        /// Creates a copy of the view (with a copy of its data).
        /// </summary>
        public abstract object Clone();

        /// <summary>
        /// Draws the annotation on a drawing surface.
        /// </summary>
        /// <param name="g">The graphics of the surface.</param>
        /// <param name="drawingSurface">The drawing surface.</param>
        public void Draw(Graphics g, DrawingSurface drawingSurface)
        {
            if (!IsVisible || !IsReadyForDrawing)
                return;
            DrawInSurfaceSpace(g, drawingSurface);
        }

        /// <summary>
        /// Returns whether a point, in image space (device-independent pixels), is on the figure.
        /// </summary>
        public virtual bool IsPointOnFigure(PointF point)
        {
            return GetBoundingBox().Contains(point);
        }

        /// <summary>
        /// Returns the bounding box of the annotation in image space.
        /// </summary>
        public RectangleF GetBoundingBox()
        {
            return _data.GetBoundingBox();
        }

        /// <summary>
        /// Returns the box, in image space, that drawing the annotation on the surface touches.
        /// </summary>
        public virtual RectangleF GetDrawingBox(DrawingSurface drawingSurface)
        {
            return GetBoundingBox();
        }

        /// <summary>
        /// Returns the bounding box of the annotation with the given location, size and rotation.
        /// </summary>
        public virtual RectangleF GetAuthorBoundingBox(PointF location, SizeF size, float rotation)
        {
            return _data.GetBoundingBox(location, size, rotation);
        }

        /// <summary>
        /// Releases the view (the data stays with its collection).
        /// </summary>
        public virtual void Dispose()
        {
            if (_data != null)
                _data.PropertyChanged -= new EventHandler<ObjectPropertyChangedEventArgs>(Data_PropertyChanged);
        }

        #endregion


        #region PROTECTED, INTERNAL

        /// <summary>
        /// Draws the annotation in the surface space: the content is drawn through the transform from content space.
        /// </summary>
        protected virtual void DrawInSurfaceSpace(Graphics g, DrawingSurface drawingSurface)
        {
            Matrix oldTransform = g.Transform;
            try
            {
                using (Matrix transform = GetTransformFromContentSpace(drawingSurface))
                    g.MultiplyTransform(transform);
                DrawInContentSpace(g, drawingSurface);
            }
            finally
            {
                g.Transform = oldTransform;
                oldTransform.Dispose();
            }
        }

        /// <summary>
        /// Draws the annotation in its content space.
        /// </summary>
        protected abstract void DrawInContentSpace(Graphics g, DrawingSurface drawingSurface);

        /// <summary>
        /// Returns the transform from the content space to the image space (device-independent pixels): the content
        /// is turned about the data's centre of rotation and moved to its location.
        /// </summary>
        protected internal Matrix GetTransformFromContentToImageSpace()
        {
            Matrix matrix = new Matrix();
            PointF location = _data.GetLocationWithoutRotation();
            matrix.Translate(location.X, location.Y);
            matrix.RotateAt(Rotation, _data.GetCenterRelativeToLocation());
            return matrix;
        }

        /// <summary>
        /// Returns the transform from the content space to the space of a drawing surface.
        /// </summary>
        protected Matrix GetTransformFromContentSpace(DrawingSurface drawingSurface)
        {
            Matrix matrix = GetTransformFromContentToImageSpace();
            using (Matrix toSurface = GetTransformFromImageSpace(drawingSurface.Image, drawingSurface.Transform))
                matrix.Multiply(toSurface, MatrixOrder.Append);
            return matrix;
        }

        /// <summary>
        /// Returns the half width of the band around the outline within which a point is on the figure (the
        /// <see cref="Distance"/>).
        /// </summary>
        protected double GetResizeCorrectionFactor()
        {
            return Distance;
        }

        /// <summary>
        /// Sets the properties of an interaction controller from the annotation.
        /// </summary>
        protected internal virtual void SetInteractionControllerProperties(IInteractionController controller)
        {
        }

        /// <summary>
        /// Called when a property of the data has changed.
        /// </summary>
        protected virtual void OnDataPropertyChanged(ObjectPropertyChangedEventArgs e)
        {
            OnStateChanged();
        }

        /// <summary>
        /// Raises the <see cref="StateChanged"/> event.
        /// </summary>
        protected void OnStateChanged()
        {
            if (StateChanged != null)
                StateChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns whether the view draws with a blending mode.
        /// </summary>
        internal virtual bool SupportsBlending()
        {
            return false;
        }

        /// <summary>
        /// Returns whether the view uses a blending mode other than normal.
        /// </summary>
        internal virtual bool HasBlending()
        {
            return false;
        }

        /// <summary>
        /// Returns whether the view is drawn on a surface that knows its place in the collection.
        /// </summary>
        internal virtual bool MustDrawCoordinateSystemDecorator()
        {
            return false;
        }

        /// <summary>
        /// Returns the transform from the image space (device-independent pixels) to a space that is reached from the
        /// image pixels by <paramref name="pixelsTransform"/>.
        /// </summary>
        static Matrix GetTransformFromImageSpace(VintasoftImage image, AffineMatrix pixelsTransform)
        {
            Matrix matrix = new Matrix();
            if (image != null)
                matrix.Scale(image.Resolution.Horizontal / 96f, image.Resolution.Vertical / 96f);
            if (pixelsTransform != null)
            {
                using (Matrix m = new Matrix((float)pixelsTransform.M11, (float)pixelsTransform.M12, (float)pixelsTransform.M21,
                    (float)pixelsTransform.M22, (float)pixelsTransform.OffsetX, (float)pixelsTransform.OffsetY))
                    matrix.Multiply(m, MatrixOrder.Append);
            }
            return matrix;
        }

        #endregion


        #region PRIVATE

        void Data_PropertyChanged(object sender, ObjectPropertyChangedEventArgs e)
        {
            OnDataPropertyChanged(e);
        }

        #endregion

        #endregion



        #region IInteractiveObject Members

        /// <summary>
        /// Returns the transform from the image space of the annotation to the viewer.
        /// </summary>
        public PointFTransform GetPointTransform(ImageViewer viewer)
        {
            using (Matrix m = GetTransformFromImageSpace(viewer.Image, viewer.GetTransformFromImageToControl()))
            {
                float[] e = m.Elements;
                return new PointFAffineTransform(e[0], e[1], e[2], e[3], e[4], e[5]);
            }
        }

        /// <summary>
        /// Returns whether a point, in image space, is on the annotation.
        /// </summary>
        public bool IsPointOnObject(float x, float y)
        {
            return IsPointOnFigure(new PointF(x, y));
        }

        /// <summary>
        /// Returns the box, in image space, that drawing the annotation in the viewer touches.
        /// </summary>
        public RectangleF GetDrawingBox(ImageViewer viewer)
        {
            using (DrawingSurface drawingSurface = new ImageViewerDrawingSurface(viewer))
                return GetDrawingBox(drawingSurface);
        }

        /// <summary>
        /// Draws the annotation in the viewer.
        /// </summary>
        public void Draw(ImageViewer viewer, Graphics g)
        {
            using (DrawingSurface drawingSurface = new ImageViewerDrawingSurface(viewer))
                Draw(g, drawingSurface);
        }

        /// <summary>
        /// Occurs when the state of the view has changed.
        /// </summary>
        public event EventHandler StateChanged;

        #endregion

    }
}
