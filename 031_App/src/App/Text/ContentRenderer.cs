using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace App.Text
{
    /// <summary>
    /// The graphics state of the content renderer (PDF 32000-1, 8.4) that the renderer uses.
    /// </summary>
    internal sealed class ContentRenderState
    {
        /// <summary>Current transformation matrix: user space to page space.</summary>
        internal Matrix Ctm = new Matrix();
        /// <summary>
        /// The line width, cap, join and miter limit start at the PDF initial values: 1, butt,
        /// miter and 10.
        /// </summary>
        internal float LineWidth = 1;
        internal int LineCap;
        internal int LineJoin;
        internal float MiterLimit = 10;
        internal float[] DashArray;
        internal float DashPhase;
        internal ContentColorSpace StrokeSpace = ContentColorSpace.DeviceGray;
        internal ContentColorSpace FillSpace = ContentColorSpace.DeviceGray;
        /// <summary>
        /// A null colour paints nothing, because PaintPath skips that fill or stroke.
        /// </summary>
        internal Color? StrokeColor = Color.Black;
        internal Color? FillColor = Color.Black;
        internal float StrokeAlpha = 1;
        internal float FillAlpha = 1;
        /// <summary>The pattern name of the fill colour in a Pattern colour space (null: none).</summary>
        internal string FillPattern;
        /// <summary>The text state (9.3): font, size, spacings, horizontal scaling (percent), leading, rise, render mode.</summary>
        internal Vintasoft.Imaging.Pdf.Tree.Fonts.PdfFont Font;
        internal float FontSize;
        internal float CharSpacing;
        internal float WordSpacing;
        internal float HorizontalScaling = 100;
        internal float Leading;
        internal float Rise;
        internal int TextRenderMode;

        internal ContentRenderState Clone()
        {
            // MemberwiseClone shares the arrays, the font and the colour spaces. Only Ctm is
            // copied, because ConcatMatrix changes it in place. The setters shown replace
            // DashArray rather than change it.
            ContentRenderState result = (ContentRenderState)MemberwiseClone();
            result.Ctm = Ctm.Clone();
            return result;
        }
    }

    /// <summary>
    /// Interprets a content stream (PDF 32000-1, 8 and 9) and draws it with System.Drawing.
    /// Paths (fill, stroke, non-zero and even-odd), colours, the CTM, clipping, images, form
    /// XObjects, axial and radial shadings and text are drawn.
    /// </summary>
    internal sealed partial class ContentRenderer
    {
        #region Fields

        /// <summary>The deepest nesting of form XObjects that is followed.</summary>
        const int MaxFormDepth = 32;

        readonly Graphics _graphics;

        /// <summary>Page space to device (bitmap pixel) space.</summary>
        readonly Matrix _device;

        ContentRenderState _state = new ContentRenderState();

        /// <summary>
        /// Each q pushes a copy of the state together with the GDI+ state, which holds the clip and
        /// the transform, so Q restores both at once.
        /// </summary>
        readonly Stack<KeyValuePair<ContentRenderState, GraphicsState>> _stateStack =
            new Stack<KeyValuePair<ContentRenderState, GraphicsState>>();

        /// <summary>
        /// The path collects segments until a painting operator uses it and resets it.
        /// </summary>
        GraphicsPath _path = new GraphicsPath(FillMode.Winding);
        PointF _current;
        PointF _subpathStart;
        bool _hasCurrent;
        /// <summary>
        /// W and W* only mark the clip. The next painting operator applies it, after it paints.
        /// </summary>
        bool _pendingClip;
        FillMode _pendingClipMode;

        int _formDepth;

        InterpolationMode _interpolationMode = InterpolationMode.HighQualityBilinear;

        #endregion


        #region Constructors

        internal ContentRenderer(Graphics graphics, Matrix pageToDevice)
        {
            _graphics = graphics;
            // The matrix is kept and not copied, and it is never disposed here, so it must outlive
            // the renderer.
            _device = pageToDevice;
        }

        #endregion


        #region Properties

        internal InterpolationMode InterpolationMode
        {
            get { return _interpolationMode; }
            set { _interpolationMode = value; }
        }

        internal ContentRenderState State
        {
            get { return _state; }
        }

        #endregion


        #region Methods

        /// <summary>
        /// Executes a content stream.
        /// </summary>
        internal void Execute(byte[] content)
        {
            if (content == null || content.Length == 0)
                return;
            ContentTokenizer tokenizer = new ContentTokenizer(content);
            List<object> operands = new List<object>();
            string op;
            // Only states pushed by this stream are popped at the end; states saved by the caller,
            // such as the one ExecuteForm saves, stay.
            int depth = _stateStack.Count;
            while (tokenizer.ReadOperation(operands, out op))
            {
                // An inline image is read even when content is hidden, because the tokenizer must
                // move past its data.
                if (op == "BI")
                {
                    ContentInlineImage image = tokenizer.ReadInlineImage();
                    if (!IsContentHidden)
                        DrawInlineImage(image);
                    continue;
                }
                // Each operator is guarded on its own, so one bad operator does not stop the
                // stream. Other exception types leave Execute.
                try
                {
                    ExecuteOperator(op, operands);
                }
                catch (InvalidCastException)
                {
                    // an operator with operands of the wrong type is ignored (as readers do)
                }
                catch (Vintasoft.Imaging.Pdf.PdfException exception)
                {
                    // a resource that cannot be read is left out and reported
                    if (_document != null)
                        _document.AddProcessingError(exception.Message, exception);
                }
                catch (System.IO.InvalidDataException exception)
                {
                    if (_document != null)
                        _document.AddProcessingError(exception.Message, exception);
                }
                catch (ArgumentException)
                {
                    // too few operands, or a transformation that cannot be drawn (a singular
                    // matrix): the operator is ignored
                }
            }
            // unbalanced q: restore what this stream saved
            while (_stateStack.Count > depth)
                RestoreState();
        }

        /// <summary>
        /// Runs a form XObject's content (8.10): q, cm Matrix, clip to BBox, content, Q.
        /// </summary>
        internal void ExecuteForm(byte[] content, float[] matrix, RectangleF? bbox)
        {
            // Forms nested deeper than MaxFormDepth are skipped without a report, which ends a
            // form that draws itself.
            if (_formDepth >= MaxFormDepth)
                return;
            _formDepth++;
            // The state is saved first, so the form matrix, its clip and whatever the content
            // changes are undone by the RestoreState in the finally.
            SaveState();
            try
            {
                if (matrix != null && matrix.Length >= 6)
                    ConcatMatrix(matrix[0], matrix[1], matrix[2], matrix[3], matrix[4], matrix[5]);
                if (bbox.HasValue)
                {
                    using (GraphicsPath clip = new GraphicsPath())
                    {
                        clip.AddRectangle(bbox.Value);
                        // The transform is set before SetClip, which reads _graphics.Transform to
                        // map the BBox, already under the form matrix.
                        SetTransform();
                        SetClip(clip);
                    }
                }
                // The caller's path is put aside so that the form starts with an empty path and no
                // current point; the path is restored after the run.
                GraphicsPath path = _path;
                _path = new GraphicsPath(FillMode.Winding);
                _hasCurrent = false;
                Execute(content);
                _path.Dispose();
                _path = path;
            }
            finally
            {
                RestoreState();
                _formDepth--;
            }
        }

        /// <summary>
        /// Draws an image into the unit square of user space (8.9.4); the first image row is the top.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="interpolate">The Interpolate entry of the image: when false an enlarged
        /// image shows its samples as they are (8.9.5.3).</param>
        internal void DrawImageInUnitSquare(Image image, bool interpolate)
        {
            if (image == null || image.Width == 0 || image.Height == 0)
                return;
            bool enlarged;
            // This maps image pixels onto the unit square with y flipped, so the first row is at
            // the top. For example, in a 200×100 image pixel (0, 0) lands on (0, 1) and pixel
            // (200, 100) on (1, 0).
            using (Matrix m = new Matrix(1f / image.Width, 0, 0, -1f / image.Height, 0, 1))
            {
                m.Multiply(_state.Ctm, MatrixOrder.Append);
                m.Multiply(_device, MatrixOrder.Append);
                _graphics.Transform = m;
                // one image pixel against its size on the device
                PointF[] pixel = new PointF[] { new PointF(0, 0), new PointF(1, 0), new PointF(0, 1) };
                m.TransformPoints(pixel);
                // An image counts as enlarged only when one image pixel covers more than one
                // device pixel on both axes.
                enlarged = Distance(pixel[0], pixel[1]) > 1 && Distance(pixel[0], pixel[2]) > 1;
            }
            InterpolationMode interpolationMode = _graphics.InterpolationMode;
            _graphics.InterpolationMode = enlarged && !interpolate ? InterpolationMode.NearestNeighbor : _interpolationMode;
            if (_state.FillAlpha < 1)
            {
                using (ImageAttributes attributes = new ImageAttributes())
                {
                    ColorMatrix colorMatrix = new ColorMatrix();
                    // Matrix33 scales the alpha channel, so FillAlpha 0.5 halves the alpha of
                    // every pixel.
                    colorMatrix.Matrix33 = _state.FillAlpha;
                    attributes.SetColorMatrix(colorMatrix);
                    _graphics.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height),
                        0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
                }
            }
            else
            {
                // (image attributes are left out here: libgdiplus then ignores the interpolation mode)
                _graphics.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height));
            }
            // The caller's interpolation mode comes back, while the graphics transform stays as
            // set above.
            _graphics.InterpolationMode = interpolationMode;
        }

        static double Distance(PointF a, PointF b)
        {
            return Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));
        }

        /// <summary>
        /// Makes a stencil mask image (8.9.6.2) painted with the current fill colour:
        /// where the mask is black (sample 0 with Decode [0 1]) the colour is painted.
        /// </summary>
        internal Bitmap CreateStencil(Bitmap mask, bool paintWhite)
        {
            // Without a fill colour the stencil paints black.
            Color color = _state.FillColor.HasValue ? _state.FillColor.Value : Color.Black;
            Bitmap result = new Bitmap(mask.Width, mask.Height, PixelFormat.Format32bppArgb);
            for (int y = 0; y < mask.Height; y++)
            {
                for (int x = 0; x < mask.Width; x++)
                {
                    Color c = mask.GetPixel(x, y);
                    // Brightness 0.5 splits the mask into dark and light. With paintWhite false
                    // the dark pixels are painted, which is sample 0 under Decode [0 1]; with true
                    // the light ones are painted.
                    bool isWhite = c.GetBrightness() >= 0.5f;
                    result.SetPixel(x, y, isWhite == paintWhite ? color : Color.Transparent);
                }
            }
            return result;
        }

        void ExecuteOperator(string op, List<object> o)
        {
            switch (op)
            {
                // special graphics state
                case "q":
                    SaveState();
                    break;
                case "Q":
                    // A Q with nothing saved is ignored.
                    if (_stateStack.Count > 0)
                        RestoreState();
                    break;
                case "cm":
                    ConcatMatrix(F(o, 0), F(o, 1), F(o, 2), F(o, 3), F(o, 4), F(o, 5));
                    break;

                // general graphics state
                case "w":
                    _state.LineWidth = F(o, 0);
                    break;
                case "J":
                    _state.LineCap = (int)F(o, 0);
                    break;
                case "j":
                    _state.LineJoin = (int)F(o, 0);
                    break;
                case "M":
                    _state.MiterLimit = F(o, 0);
                    break;
                case "d":
                    SetDash((List<object>)o[0], F(o, 1));
                    break;
                case "gs":
                    ApplyGraphicsStateParameters(((ContentName)o[0]).Value);
                    break;

                // path construction
                case "m":
                    _path.StartFigure();
                    // m starts a new figure, so the previous subpath is not joined to it.
                    _current = _subpathStart = new PointF(F(o, 0), F(o, 1));
                    _hasCurrent = true;
                    break;
                case "l":
                    {
                        PointF p = new PointF(F(o, 0), F(o, 1));
                        // An l without a current point adds no segment; its point becomes the
                        // start of the subpath.
                        if (_hasCurrent)
                            _path.AddLine(_current, p);
                        else
                            _subpathStart = p;
                        _current = p;
                        _hasCurrent = true;
                    }
                    break;
                case "c":
                    AddCurve(new PointF(F(o, 0), F(o, 1)), new PointF(F(o, 2), F(o, 3)), new PointF(F(o, 4), F(o, 5)));
                    break;
                case "v":
                    // In v the first control point is the current point.
                    AddCurve(_current, new PointF(F(o, 0), F(o, 1)), new PointF(F(o, 2), F(o, 3)));
                    break;
                case "y":
                    {
                        PointF p = new PointF(F(o, 2), F(o, 3));
                        // In y the second control point is the end point.
                        AddCurve(new PointF(F(o, 0), F(o, 1)), p, p);
                    }
                    break;
                case "h":
                    if (_hasCurrent)
                    {
                        _path.CloseFigure();
                        _current = _subpathStart;
                    }
                    break;
                case "re":
                    {
                        float x = F(o, 0), y = F(o, 1), w = F(o, 2), h = F(o, 3);
                        _path.StartFigure();
                        _path.AddLines(new PointF[] { new PointF(x, y), new PointF(x + w, y), new PointF(x + w, y + h), new PointF(x, y + h) });
                        _path.CloseFigure();
                        // After re the current point is the rectangle origin, (x, y).
                        _current = _subpathStart = new PointF(x, y);
                        _hasCurrent = true;
                    }
                    break;

                // path painting
                case "S":
                    PaintPath(false, true, FillMode.Winding);
                    break;
                case "s":
                    // s, b and b* close the subpath before painting, so the stroke includes the
                    // closing segment.
                    ClosePath();
                    PaintPath(false, true, FillMode.Winding);
                    break;
                case "f":
                case "F":
                    PaintPath(true, false, FillMode.Winding);
                    break;
                case "f*":
                    PaintPath(true, false, FillMode.Alternate);
                    break;
                case "B":
                    PaintPath(true, true, FillMode.Winding);
                    break;
                case "B*":
                    PaintPath(true, true, FillMode.Alternate);
                    break;
                case "b":
                    ClosePath();
                    PaintPath(true, true, FillMode.Winding);
                    break;
                case "b*":
                    ClosePath();
                    PaintPath(true, true, FillMode.Alternate);
                    break;
                case "n":
                    PaintPath(false, false, FillMode.Winding);
                    break;

                // clipping
                case "W":
                    _pendingClip = true;
                    _pendingClipMode = FillMode.Winding;
                    break;
                case "W*":
                    _pendingClip = true;
                    _pendingClipMode = FillMode.Alternate;
                    break;

                // colour
                case "CS":
                    _state.StrokeSpace = GetColorSpace(o[0]);
                    // Setting a space resets the colour to the initial colour of that space.
                    _state.StrokeColor = _state.StrokeSpace.ToColor(_state.StrokeSpace.GetInitialColor());
                    break;
                case "cs":
                    _state.FillSpace = GetColorSpace(o[0]);
                    _state.FillColor = _state.FillSpace.ToColor(_state.FillSpace.GetInitialColor());
                    break;
                case "SC":
                case "SCN":
                    _state.StrokeColor = _state.StrokeSpace.ToColor(Components(o));
                    break;
                case "sc":
                case "scn":
                    _state.FillColor = _state.FillSpace.ToColor(Components(o));
                    // The pattern name is taken from a trailing name operand and cleared
                    // otherwise. PaintPath uses it only while the fill space is Pattern.
                    _state.FillPattern = o.Count > 0 && o[o.Count - 1] is ContentName ? ((ContentName)o[o.Count - 1]).Value : null;
                    break;
                case "G":
                    _state.StrokeSpace = ContentColorSpace.DeviceGray;
                    _state.StrokeColor = _state.StrokeSpace.ToColor(Components(o));
                    break;
                case "g":
                    _state.FillSpace = ContentColorSpace.DeviceGray;
                    _state.FillColor = _state.FillSpace.ToColor(Components(o));
                    break;
                case "RG":
                    _state.StrokeSpace = ContentColorSpace.DeviceRgb;
                    _state.StrokeColor = _state.StrokeSpace.ToColor(Components(o));
                    break;
                case "rg":
                    _state.FillSpace = ContentColorSpace.DeviceRgb;
                    _state.FillColor = _state.FillSpace.ToColor(Components(o));
                    break;
                case "K":
                    _state.StrokeSpace = ContentColorSpace.DeviceCmyk;
                    _state.StrokeColor = _state.StrokeSpace.ToColor(Components(o));
                    break;
                case "k":
                    _state.FillSpace = ContentColorSpace.DeviceCmyk;
                    _state.FillColor = _state.FillSpace.ToColor(Components(o));
                    break;

                // XObjects
                case "Do":
                    if (!IsContentHidden)
                        DoXObject(((ContentName)o[0]).Value);
                    break;

                // shading
                case "sh":
                    if (!IsContentHidden)
                        PaintShading(((ContentName)o[0]).Value);
                    break;

                // marked content
                case "BMC":
                    BeginMarkedContent(((ContentName)o[0]).Value, null);
                    break;
                case "BDC":
                    BeginMarkedContent(((ContentName)o[0]).Value, o[1]);
                    break;
                case "EMC":
                    EndMarkedContent();
                    break;

                // text objects, text state and text showing (ContentRenderer.Text.cs); marked-content
                // points, compatibility and Type 3 glyph operators are read and not drawn
                default:
                    ExecuteTextOperator(op, o);
                    break;
            }
        }

        static float F(List<object> operands, int index)
        {
            // An operand other than a double raises InvalidCastException, and an index past the
            // end raises ArgumentOutOfRangeException, which is an ArgumentException. Execute
            // catches both and skips the operator.
            object value = operands[index];
            if (value is double)
                return (float)(double)value;
            throw new InvalidCastException();
        }

        /// <summary>
        /// The numeric operands of SC/SCN/sc/scn; a trailing pattern name is left out.
        /// </summary>
        static float[] Components(List<object> operands)
        {
            List<float> result = new List<float>();
            for (int i = 0; i < operands.Count; i++)
            {
                // Non-number operands are skipped wherever they appear.
                if (operands[i] is double)
                    result.Add((float)(double)operands[i]);
            }
            return result.ToArray();
        }

        ContentColorSpace GetColorSpace(object operand)
        {
            ContentName name = operand as ContentName;
            if (name == null)
                throw new InvalidCastException();
            switch (name.Value)
            {
                case "DeviceGray":
                case "G":
                    return ContentColorSpace.DeviceGray;
                case "DeviceRGB":
                case "RGB":
                    return ContentColorSpace.DeviceRgb;
                case "DeviceCMYK":
                case "CMYK":
                    return ContentColorSpace.DeviceCmyk;
                case "Pattern":
                    return ContentColorSpace.Pattern;
            }
            ContentColorSpace space = null;
            FindColorSpace(name.Value, ref space);
            // An unknown name gives DeviceGray, so the colour operators that follow still set a
            // colour.
            return space ?? ContentColorSpace.DeviceGray;
        }

        void SetDash(List<object> array, float phase)
        {
            if (array == null || array.Count == 0)
            {
                _state.DashArray = null;
                return;
            }
            float[] dash = new float[array.Count];
            for (int i = 0; i < dash.Length; i++)
                dash[i] = array[i] is double ? (float)(double)array[i] : 0;
            _state.DashArray = dash;
            _state.DashPhase = phase;
        }

        internal void SaveState()
        {
            _stateStack.Push(new KeyValuePair<ContentRenderState, GraphicsState>(_state.Clone(), _graphics.Save()));
        }

        internal void RestoreState()
        {
            KeyValuePair<ContentRenderState, GraphicsState> saved = _stateStack.Pop();
            // The current CTM is disposed because the popped state brings its own matrix, which
            // was cloned in SaveState.
            _state.Ctm.Dispose();
            _state = saved.Key;
            _graphics.Restore(saved.Value);
        }

        internal void ConcatMatrix(float a, float b, float c, float d, float e, float f)
        {
            using (Matrix m = new Matrix(a, b, c, d, e, f))
                _state.Ctm.Multiply(m, MatrixOrder.Prepend);
        }

        void AddCurve(PointF p1, PointF p2, PointF p3)
        {
            // A curve with no current point starts at its first control point.
            if (!_hasCurrent)
            {
                _current = _subpathStart = p1;
                _hasCurrent = true;
            }
            _path.AddBezier(_current, p1, p2, p3);
            _current = p3;
        }

        void ClosePath()
        {
            if (_hasCurrent)
            {
                _path.CloseFigure();
                _current = _subpathStart;
            }
        }

        /// <summary>
        /// Sets the graphics transform to CTM x device.
        /// </summary>
        /// <summary>
        /// Intersects the clip with a path in world space; a path that is a rectangle on the device is
        /// clipped as that rectangle (libgdiplus keeps a clip path as a mask that it caps at 262144
        /// bytes once a content transform scales it, and then nothing is drawn).
        /// </summary>
        void SetClip(GraphicsPath path)
        {
            using (GraphicsPath device = (GraphicsPath)path.Clone())
            {
                device.Transform(_graphics.Transform);
                RectangleF bounds = device.GetBounds();
                PointF[] points = device.PathPoints;
                // A path counts as a rectangle only when it has 4 or 5 points and every point lies
                // on an edge of its device bounds within 0.01. A rotated rectangle fails this test
                // and is clipped as a path.
                bool rectangle = points.Length == 4 || points.Length == 5;
                foreach (PointF point in points)
                    rectangle &= (Math.Abs(point.X - bounds.Left) < 0.01f || Math.Abs(point.X - bounds.Right) < 0.01f)
                        && (Math.Abs(point.Y - bounds.Top) < 0.01f || Math.Abs(point.Y - bounds.Bottom) < 0.01f);
                if (!rectangle)
                {
                    _graphics.SetClip(path, CombineMode.Intersect);
                    return;
                }
                using (Matrix transform = _graphics.Transform)
                {
                    _graphics.ResetTransform();
                    // The rectangle is in device coordinates, so the transform is cleared around
                    // the clip and then put back.
                    _graphics.SetClip(bounds, CombineMode.Intersect);
                    _graphics.Transform = transform;
                }
            }
        }

        void SetTransform()
        {
            using (Matrix m = _state.Ctm.Clone())
            {
                m.Multiply(_device, MatrixOrder.Append);
                _graphics.Transform = m;
            }
        }

        void PaintPath(bool fill, bool stroke, FillMode fillMode)
        {
            // Hidden content paints nothing, but a pending clip still applies and the path is
            // still cleared.
            if (IsContentHidden)
                fill = stroke = false;
            if (_path.PointCount > 0)
            {
                // The transform is set on each paint so that cm operators since the last paint
                // take effect.
                SetTransform();
                if (fill && _state.FillPattern != null && _state.FillSpace.Kind == ContentColorSpaceKind.Pattern)
                {
                    _path.FillMode = fillMode;
                    FillWithPattern(_state.FillPattern, _path);
                }
                else if (fill && _state.FillColor.HasValue)
                {
                    _path.FillMode = fillMode;
                    using (Brush brush = new SolidBrush(WithAlpha(_state.FillColor.Value, _state.FillAlpha)))
                        _graphics.FillPath(brush, _path);
                }
                if (stroke && _state.StrokeColor.HasValue)
                {
                    using (Pen pen = CreatePen())
                        _graphics.DrawPath(pen, _path);
                }
                // The clip is applied after painting, so the operator that ends a W is not itself
                // clipped by the new path.
                if (_pendingClip)
                {
                    _path.FillMode = _pendingClipMode;
                    SetClip(_path);
                }
            }
            else if (_pendingClip)
            {
                // an empty clipping path leaves nothing visible
                _graphics.SetClip(Rectangle.Empty, CombineMode.Intersect);
            }
            _pendingClip = false;
            // The path is cleared after every painting operator, including n and an empty path.
            _path.Reset();
            _path.FillMode = FillMode.Winding;
            _hasCurrent = false;
        }

        Pen CreatePen()
        {
            Pen pen = new Pen(WithAlpha(_state.StrokeColor.Value, _state.StrokeAlpha), _state.LineWidth);
            switch (_state.LineCap)
            {
                case 1:
                    pen.StartCap = pen.EndCap = LineCap.Round;
                    pen.DashCap = DashCap.Round;
                    break;
                case 2:
                    pen.StartCap = pen.EndCap = LineCap.Square;
                    break;
                default:
                    pen.StartCap = pen.EndCap = LineCap.Flat;
                    break;
            }
            switch (_state.LineJoin)
            {
                case 1:
                    pen.LineJoin = LineJoin.Round;
                    break;
                case 2:
                    pen.LineJoin = LineJoin.Bevel;
                    break;
                default:
                    pen.LineJoin = LineJoin.MiterClipped;
                    break;
            }
            // Miter limits below 1 are raised to 1.
            pen.MiterLimit = Math.Max(1, _state.MiterLimit);
            float[] dash = _state.DashArray;
            // With a zero line width the dash is skipped, because the lengths are divided by it.
            if (dash != null && _state.LineWidth > 0)
            {
                // GDI+ dash lengths are in pen widths; PDF lengths are in user space units
                float[] pattern = new float[dash.Length % 2 == 0 ? dash.Length : dash.Length * 2];
                bool valid = true;
                for (int i = 0; i < pattern.Length; i++)
                {
                    // For example, a dash of 6 at a line width of 2 is 3 pen widths.
                    pattern[i] = dash[i % dash.Length] / _state.LineWidth;
                    // A zero or negative length leaves the line solid.
                    if (pattern[i] <= 0)
                        valid = false;
                }
                if (valid)
                {
                    pen.DashPattern = pattern;
                    pen.DashOffset = _state.DashPhase / _state.LineWidth;
                }
            }
            return pen;
        }

        static Color WithAlpha(Color color, float alpha)
        {
            if (alpha >= 1)
                return color;
            // The alpha replaces the alpha of the colour rather than multiplying it. For example,
            // 0.5 gives 127.5, which rounds to 128.
            return Color.FromArgb((int)Math.Round(Math.Max(0, alpha) * 255), color);
        }

        #endregion


        #region Resource hooks (joined to the document's resources)

        /// <summary>Draws the named XObject of the current resources.</summary>
        partial void DoXObject(string name);

        /// <summary>Applies the named graphics state parameter dictionary of the current resources.</summary>
        partial void ApplyGraphicsStateParameters(string name);

        /// <summary>Finds the named colour space of the current resources.</summary>
        partial void FindColorSpace(string name, ref ContentColorSpace space);

        /// <summary>Draws an inline image.</summary>
        partial void DrawInlineImage(ContentInlineImage image);

        /// <summary>Paints the named shading of the current resources over the clipping region.</summary>
        partial void PaintShading(string name);

        /// <summary>Fills the path (in user space) with the named pattern of the current resources.</summary>
        partial void FillWithPattern(string name, GraphicsPath path);

        /// <summary>Opens a marked-content sequence (BMC, BDC).</summary>
        partial void BeginMarkedContent(string tag, object properties);

        /// <summary>Closes a marked-content sequence (EMC).</summary>
        partial void EndMarkedContent();

        #endregion
    }
}
