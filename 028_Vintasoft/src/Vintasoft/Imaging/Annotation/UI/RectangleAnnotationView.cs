using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

using AnnotationSupport;
using Vintasoft.Imaging.Annotation.UI.VisualTools.UserInteraction;
using Vintasoft.Imaging.TypeConverters;
using Vintasoft.Imaging.UI.VisualTools.UserInteraction;
using Vintasoft.Imaging.Utils;
using Vintasoft.Imaging;


namespace Vintasoft.Imaging.Annotation.UI
{
    /// <summary>
    /// Represents a view-model for <see cref="RectangleAnnotationData"/>.
    /// </summary>
    public class RectangleAnnotationView : AnnotationView, IRectangularInteractiveObject
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RectangleAnnotationView"/> class.
        /// </summary>
        /// <param name="annotationData">The annotation data.</param>
        public RectangleAnnotationView(RectangleAnnotationData annotationData)
            : base(annotationData)
        {
            // set properties of annotation view
            RectangularAnnotationBuilder annotationBuilder = new RectangularAnnotationBuilder(this);
            // One inch expressed in device-independent pixels, used as both sides of the default
            // square size.
            float defaultAnnotationSizeInInch = (float)UnitOfMeasureConverter.ConvertToDeviceIndependentPixels(
                1.0, UnitOfMeasure.Inches);
            annotationBuilder.DefaultSize = new SizeF(
                defaultAnnotationSizeInInch,
                defaultAnnotationSizeInInch);
            // The builder and transformer are bound to this view, so they must be created only
            // after the base constructor has set up the data.
            Builder = annotationBuilder;
            Transformer = new RectangularAnnotationTransformer(this);
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether the annotation is symmetrical.
        /// </summary>
        [Description("Indicates whether the annotation is symmetrical.")]
        [DefaultValue(false)]
        public bool Symmetry
        {
            get
            {
                // Data is always a RectangleAnnotationData here, because the constructor accepts
                // only that type.
                return GetRectangleData().Symmetry;
            }
            set
            {
                GetRectangleData().Symmetry = value;
            }
        }

        /// <summary>
        /// Gets or sets the shadow brush of annotation.
        /// </summary>
        [Description("Shadow brush of annotation.")]
        public AnnotationBrushBase ShadowBrush
        {
            get
            {
                return GetRectangleData().ShadowBrush;
            }
            set
            {
                GetRectangleData().ShadowBrush = value;
            }
        }

        /// <summary>
        /// Gets or sets the shadow offset of annotation.
        /// </summary>
        [Description("Shadow offset of annotation.")]
        [TypeConverter(typeof(PointFConverter))]
        public PointF ShadowOffset
        {
            get
            {
                return GetRectangleData().ShadowOffset;
            }
            set
            {
                GetRectangleData().ShadowOffset = value;
            }
        }

        /// <summary>
        /// Gets or sets the rotation angle of annotation.
        /// </summary>
        double IRectangularInteractiveObject.RotationAngle
        {
            get
            {
                // The interface works in double while the view stores float, so a set value loses
                // precision.
                return Rotation;
            }
            set
            {
                Rotation = (float)value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether to buffer annotation drawing.
        /// </summary>
        protected virtual bool BufferedDrawing
        {
            get
            {
                // Unbuffered by default; subclasses return true to render rotated annotations
                // through an intermediate image.
                return false;
            }
        }

        #endregion

        #region Private accessors and mutators
        [System.Runtime.CompilerServices.SpecialName]
         RectangleAnnotationData GetRectangleData()
        {
            // The cast throws InvalidCastException if Data is replaced with an object of a
            // different type.
            return (RectangleAnnotationData)Data;
        }
        #endregion

        #region Methods

        #region Public methods

        /// <summary>
        /// Returns a clone of this instance of the annotation view.
        /// </summary>
        /// <returns>
        /// A clone of this instance of the annotation view.
        /// </returns>
        public override object Clone()
        {
            // The clone gets a copy of the data, so editing the clone does not change this
            // annotation.
            return new RectangleAnnotationView((RectangleAnnotationData)Data.Clone());
        }

        /// <summary>
        /// Determines whether the point belongs to the annotation.
        /// </summary>
        /// <param name="point">A point in content space.</param>
        /// <returns>
        /// <b>True</b> if point belongs to the annotation.
        /// </returns>
        public override bool IsPointOnFigure(PointF point)
        {
            SizeF size = Size;
            float width = size.Width;
            float height = size.Height;
            float halfWidth = width / 2;
            float halfHeight = height / 2;
            PointF location = Location;
            RectangleF rect = new RectangleF(
                location.X - halfWidth,
                location.Y - halfHeight,
                width,
                height);

            // Shapes thinner than MinInteractiveSize are grown symmetrically around their centre
            // so they stay clickable. For example, a width of 2 and a minimum of 10 gives deltaX =
            // 4, and the tested width becomes 10.
            float minInteractiveSize = MinInteractiveSize;
            float deltaX = 0;
            float deltaY = 0;
            if (rect.Width < minInteractiveSize)
            {
                deltaX = (minInteractiveSize - rect.Width) / 2;
            }

            if (rect.Height < minInteractiveSize)
            {
                deltaY = (minInteractiveSize - rect.Height) / 2;
            }
            rect.Inflate(deltaX, deltaY);

            // The corners are rotated with the data's rotation, so clicks match the rotated shape
            // and not its axis-aligned box.
            PointF[] points = GeometryUtils.GetRotatedCorners(rect, Data.Rotation);
            // The four corners are passed in rotation order; they are treated as one quadrilateral
            // and not as a single triangle.
            return GeometryUtils.IsPointInTriangle(points[0], points[1], points[2], points[3], point);
        }

        /// <summary>
        /// Gets the bounds in the client coordinates which are occupied by the annotation.
        /// </summary>
        /// <param name="drawingSurface">An object that represents the surface used for visualization.</param>
        /// <returns>
        /// A rectangle in client coordinates that represents the bounds that are occupied by the annotation.
        /// </returns>
        public override RectangleF GetDrawingBox(DrawingSurface drawingSurface)
        {
            // get bounding box
            RectangleF rect = GetBoundingBox();
            // The shadow can extend outside the shape's bounds, so it is added to the box only
            // when a shadow brush is set.
            if (ShadowBrush != null)
            {
                // get bounding box of shadow
                RectangleF shadowBorder = GetShadowDrawingBox();

                // union two boxes
                rect = RectangleF.Union(rect, shadowBorder);
            }
            return rect;
        }

        #region IRectangularInteractiveObject Members

        /// <summary>
        /// Gets the rectangle of interactive object.
        /// </summary>
        /// <param name="x0">The left boundary of object rectangle.</param>
        /// <param name="y0">The upper boundary of object rectangle.</param>
        /// <param name="x1">The right boundary of object rectangle.</param>
        /// <param name="y1">The bottom boundary of object rectangle.</param>
        void IRectangularInteractiveObject.GetRectangle(out double x0, out double y0, out double x1, out double y1)
        {
            PointF location = Location;
            SizeF size = Size;
            // Location is the centre of the shape, so the edges lie half a size away on each side.
            x0 = location.X - size.Width / 2;
            y0 = location.Y - size.Height / 2;
            x1 = location.X + size.Width / 2;
            y1 = location.Y + size.Height / 2;
            // When the shape is mirrored, the corners are reported in swapped order, so a caller
            // that sets them back through SetRectangle restores the same mirroring.
            if (Data.HorizontalMirrored)
            {
                // swap "x0" and "x1"
                double t = x0;
                x0 = x1;
                x1 = t;
            }
            if (Data.VerticalMirrored)
            {
                // swap "y0" and "y1"
                double t = y0;
                y0 = y1;
                y1 = t;
            }
        }

        /// <summary>
        /// Sets the rectangle of interactive object.
        /// </summary>
        /// <param name="x0">The left boundary of object rectangle.</param>
        /// <param name="y0">The upper boundary of object rectangle.</param>
        /// <param name="x1">The right boundary of object rectangle.</param>
        /// <param name="y1">The bottom boundary of object rectangle.</param>
        void IRectangularInteractiveObject.SetRectangle(double x0, double y0, double x1, double y1)
        {
            // get new bounds of annotation
            PointF newLocation = new PointF((float)(x0 + x1) / 2, (float)(y0 + y1) / 2);
            // The size is always non-negative; the direction is kept separately in the mirrored
            // flags below.
            SizeF newSize = new SizeF((float)Math.Abs(x0 - x1), (float)Math.Abs(y0 - y1));

            // get current bounds of annotation
            PointF currentLocation = Location;
            SizeF currentSize = Size;

            // if difference between currentLocation and newLocation is less than 0.001
            if (Math.Abs(currentLocation.X - newLocation.X) < 0.001f)
            {
                // Differences below 0.001 are treated as noise from the float and double round
                // trip, so unchanged bounds do not raise change notifications.
                newLocation.X = currentLocation.X;
            }
            if (Math.Abs(currentLocation.Y - newLocation.Y) < 0.001f)
            {
                newLocation.Y = currentLocation.Y;
            }
            // if difference between currentSize and newSize is less than 0.001
            if (Math.Abs(currentSize.Width - newSize.Width) < 0.001f)
            {
                newSize.Width = currentSize.Width;
            }
            if (Math.Abs(currentSize.Height - newSize.Height) < 0.001f)
            {
                newSize.Height = currentSize.Height;
            }

            // if bounds of annotation was changed
            if (Location != newLocation && Size != newSize)
            {
                // set Size property
                Size = newSize;
                // set Location property
                Location = newLocation;

                // if Size property were not changed
                if (Size != newSize)
                {
                    // set Size property to new value
                    Size = newSize;
                }
                // if Location property were not changed
                if (Location != newLocation)
                {
                    // set Location property to new value
                    Location = newLocation;
                }
            }
            // if location of annotation was changed
            else if (Location != newLocation)
            {
                // set Location property
                Location = newLocation;
            }
            // if size of annotation was changed
            else if (Size != newSize)
            {
                // set Size property
                Size = newSize;
            }

            // set HorizontalMirrored property
            HorizontalMirrored = x0 > x1;
            // set VerticalMirrored property
            VerticalMirrored = y0 > y1;
            // StateChanged is raised here only while the data is not initializing.
            if (!Data.IsInitializing)
                // raise the StateChanged event
                OnStateChanged();
        }

        #endregion
        #endregion



        #region Protected methods

        /// <summary>
        /// Draws the annotation in surface space.
        /// </summary>
        /// <param name="g">The graphics.</param>
        /// <param name="drawingSurface">An object that represents the surface used for visualization.</param>
        protected override void DrawInSurfaceSpace(Graphics g, DrawingSurface drawingSurface)
        {
            // Rotated shapes can be rendered through an off-screen image when a subclass enables
            // buffering; otherwise the base class draws them directly.
            if (Rotation != 0 && BufferedDrawing)
            {
                // draw annotation
                DrawAnnotationToImage(g, drawingSurface);
            }
            else
            {
                base.DrawInSurfaceSpace(g, drawingSurface);
            }
        }

        /// <summary>
        /// Sets the properties of interaction controller to proper values.
        /// </summary>
        /// <param name="controller">The interaction controller.</param>
        protected internal override void SetInteractionControllerProperties(IInteractionController controller)
        {
            base.SetInteractionControllerProperties(controller);
            // Only the transformer takes the move, rotate and symmetry flags; the builder takes
            // only the resize flag.
            RectangularObjectTransformer transformer = controller as RectangularObjectTransformer;
            if (transformer != null)
            {
                transformer.CanMove = Data.CanMove;
                transformer.CanResize = Data.CanResize;
                transformer.CanRotate = Data.CanRotate;
                transformer.IsInteractiveObjectSymmetrical = Symmetry;
            }
            else
            {
                RectangularObjectBuilder builder = controller as RectangularObjectBuilder;
                if (builder != null)
                {
                    builder.CanResize = Data.CanResize;
                }
            }
        }

        /// <summary>
        /// Draws the rectangle annotation in content space.
        /// </summary>
        /// <param name="g">The graphics.</param>
        /// <param name="drawingSurface">The drawing surface.</param>
        protected override void DrawInContentSpace(Graphics g, DrawingSurface drawingSurface)
        {
            // The shadow is painted first so the fill and border cover it.
            DrawShadow(g);

            // if fill brush is specified
            if (FillBrush != null)
            {
                // if border must be be drawn
                float currentBorderWidth = 0;
                if (Border)
                {
                    // get border width
                    currentBorderWidth = Outline.Width;
                }
                // The fill is shrunk by the border width on every side, so it does not sit under
                // the border stroke.
                float borderWidthX2 = currentBorderWidth * 2;

                // get the size of annotation
                SizeF size = Size;

                // create a brush
                Brush brush = ObjectConverter.CreateDrawingBrush(FillBrush);
                // if brush was created
                if (brush != null)
                {
                    // fill the rectangle
                    g.FillRectangle(
                        brush,
                        -(size.Width - borderWidthX2) / 2, -(size.Height - borderWidthX2) / 2,
                        size.Width - borderWidthX2, size.Height - borderWidthX2);

                    // release resources
                    brush.Dispose();
                }
            }

            // The border is drawn last so it sits on top of the fill.
            DrawBorder(g);
        }

        /// <summary>
        /// Gets the bounds in the client coordinates which are occupied by the shadow.
        /// </summary>
        /// <returns>
        /// A rectangle in client coordinates that represents the bounds that are occupied by the shadow.
        /// </returns>
        protected virtual RectangleF GetShadowDrawingBox()
        {
            SizeF size = Size;
            float width = size.Width;
            float height = size.Height;
            float halfWidth = width / 2;
            float halfHeight = height / 2;
            PointF location = Location;
            // The shadow is the shape's rectangle moved by ShadowOffset.
            RectangleF rect = new RectangleF(
                location.X - halfWidth + ShadowOffset.X,
                location.Y - halfHeight + ShadowOffset.Y,
                width,
                height);
            // The shadow is rotated around the annotation's location, not around its own centre,
            // so it turns together with the shape.
            PointF[] points = GeometryUtils.GetRotatedCornersAround(rect, Rotation, Location);
            return GeometryUtils.GetBoundingRectangle(points);
        }

        /// <summary>
        /// Draws the shadow.
        /// </summary>
        /// <param name="g">The graphics.</param>
        protected virtual void DrawShadow(Graphics g)
        {
            // if shadow brush is specified
            if (ShadowBrush != null)
            {
                // create a shadow brush
                Brush shadowBrush = ObjectConverter.CreateDrawingBrush(ShadowBrush);
                // if shadow brush was created
                if (shadowBrush != null)
                {
                    // get the size of annotation
                    SizeF size = Size;
                    // draw rectangle
                    g.FillRectangle(
                        shadowBrush,
                        -size.Width / 2 + ShadowOffset.X, -size.Height / 2 + ShadowOffset.Y,
                        size.Width, size.Height);

                    // release resources
                    shadowBrush.Dispose();
                }
            }
        }

        /// <summary>
        /// Draws the border of rectangle.
        /// </summary>
        /// <param name="g">The graphics.</param>
        protected virtual void DrawBorder(Graphics g)
        {
            if (Border && Outline.Width > 0)
            {
                // get the size of annotation
                SizeF size = Size;
                // calculate rectangle size
                float width = size.Width;
                float height = size.Height;
                float x = -width / 2;
                float y = -height / 2;

                // get outline width
                float outlineWidth = Outline.Width;
                float halfOutlineWidth = outlineWidth / 2;

                // Solid borders are inset by half the pen width, so the stroke stays inside the
                // annotation's bounds.
                if (Outline.DashStyle == AnnotationPenDashStyle.Solid)
                {
                    // create a pen
                    using (Pen pen = ObjectConverter.CreateDrawingPen(Outline))
                    {
                        // draw a rectangle
                        g.DrawRectangle(
                            pen,
                            x + halfOutlineWidth, y + halfOutlineWidth,
                            width - outlineWidth, height - outlineWidth);
                    }
                }
                else
                {
                    // get a clip of graphics
                    Region clip = g.Clip.Clone();
                    // Dashed borders are clipped to the shape and drawn one side at a time, so the
                    // stroke cannot spill outside the shape.
                    try
                    {
                        // intersect a clip of graphics by rectangle clip
                        g.IntersectClip(new RectangleF(x, y, width, height));

                        // create a pen
                        using (Pen pen = ObjectConverter.CreateDrawingPen(Outline))
                        {
                            // specify the pen
                            pen.StartCap = System.Drawing.Drawing2D.LineCap.NoAnchor;
                            pen.EndCap = System.Drawing.Drawing2D.LineCap.NoAnchor;

                            // draw the sides of the rectangle
                            g.DrawLine(pen, x, y + halfOutlineWidth, x + width - outlineWidth, y + halfOutlineWidth);
                            // The dash offset moves on by the side length measured in pen widths,
                            // so the dash pattern continues around each corner.
                            pen.DashOffset += (width / outlineWidth) - 1;
                            g.DrawLine(pen, x + width - halfOutlineWidth, y, x + width - halfOutlineWidth, y + height - outlineWidth);
                            pen.DashOffset += (height / outlineWidth) - 1;
                            g.DrawLine(pen, x + width, y + height - halfOutlineWidth, x + outlineWidth, y + height - halfOutlineWidth);
                            pen.DashOffset += (width / outlineWidth) - 1;
                            g.DrawLine(pen, x + halfOutlineWidth, y + height, x + halfOutlineWidth, y + outlineWidth);
                        }


                        // restore a clip of graphics
                        g.Clip = clip;
                    }
                    finally
                    {
                        if (clip != null)
                            clip.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Called when data property is changed.
        /// </summary>
        /// <param name="e">The event argument.</param>
        protected override void OnDataPropertyChanged(ObjectPropertyChangedEventArgs e)
        {
            base.OnDataPropertyChanged(e);
            if (e.PropertyName == "Symmetry")
            {
                RectangularObjectTransformer transformer = InteractionController as RectangularObjectTransformer;
                if (transformer != null)
                {
                    // A change to Symmetry is passed on at once to an active transformer, so the
                    // interaction constraint stays in sync with the data.
                    transformer.IsInteractiveObjectSymmetrical = Symmetry;
                }
            }
        }

        #endregion

        #region Private methods
        private void DrawAnnotationToImage(Graphics g, DrawingSurface surface)
        {
            // get bounding box of annotation
            RectangleF rect = GetDrawingBox(surface);

            // get size of image which can store all variation of annotations
            float imageWidth = Math.Max(rect.Width, rect.Height) * (float)Math.Sqrt(2);
            float imageHeight = Math.Max(rect.Width, rect.Height) * (float)Math.Sqrt(2);
            float imageCenterX = imageWidth / 2;
            float imageCenterY = imageHeight / 2;

            // Only the scale parts of the surface transform are applied, so the bitmap has the
            // shape's resolution on screen; rotation is applied when the image is drawn.
            float scaleX = (float)surface.Transform.M11;
            float scaleY = (float)surface.Transform.M22;

            // create image
            using (VintasoftImage annotationImage = new VintasoftImage((int)Math.Ceiling(scaleX * imageWidth), (int)Math.Ceiling(scaleY * imageHeight), PixelFormat.Bgra32))
            {
                // draw annotation in image
                Graphics gr = annotationImage.OpenGraphics();
                // The rendering modes are copied so the buffered output looks the same as direct
                // drawing.
                gr.SmoothingMode = g.SmoothingMode;
                gr.InterpolationMode = g.InterpolationMode;
                gr.PixelOffsetMode = g.PixelOffsetMode;
                gr.TextRenderingHint = g.TextRenderingHint;
                gr.ScaleTransform(scaleX, scaleY);
                gr.TranslateTransform(imageCenterX, imageCenterY);
                DrawInContentSpace(gr, surface);
                // The graphics must be closed before the image is drawn onto g.
                annotationImage.CloseGraphics();

                // transform graphics
                using (Matrix tr = g.Transform)
                {
                    try
                    {
                        // rotate graphics
                        using (Matrix transform = GetTransformFromContentSpace(surface))
                        {
                            // The content-space transform, including rotation, is applied only
                            // while the image is drawn; the original transform is restored in
                            // finally.
                            g.MultiplyTransform(transform);
                        }

                        // draw annotation image in rect
                        annotationImage.Draw(g, new RectangleF(-imageCenterX, -imageCenterY, imageWidth, imageHeight));
                    }
                    finally
                    {
                        // restore graphics
                        g.Transform = tr;
                    }
                }
            }
        }
        #endregion

        #endregion

    }
}
