using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using App.Text;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.ImageRendering;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree.Annotations;

namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// Rendering of a page to an image.
    /// </summary>
    public partial class PdfPage
    {
        #region Constants

        /// <summary>
        /// User space units in an inch when UserUnit is 1 (PDF 32000-1, 8.3.2.3).
        /// </summary>
        const float UnitsPerInch = 72;

        #endregion



        #region Fields

        PdfAnnotationList _annotations;

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets the annotations of the page (null when the page has none).
        /// </summary>
        public PdfAnnotationList Annotations
        {
            get
            {
                if (_annotations == null)
                {
                    PdfBasicObject annots = GetDictionary()["Annots"];
                    if (annots != null && PdfBasicObject.Extract(annots) is PdfArray)
                        _annotations = new PdfAnnotationList(Document, annots, this);
                }
                return _annotations;
            }
            set
            {
                _annotations = value;
                if (value == null)
                    GetDictionary().Remove("Annots");
                else
                    GetDictionary()["Annots"] = value.ArrayObject;
            }
        }

        /// <summary>
        /// Gets the region of the page that is shown (the crop box).
        /// </summary>
        public RectangleF BoundingBox
        {
            get
            {
                return CropBox;
            }
        }

        /// <summary>
        /// Gets the resolution a page is rendered at when the settings give none: the resolution
        /// of the page image for an image-only page, else one pixel per user space unit.
        /// </summary>
        public Resolution DefaultResolution
        {
            get
            {
                float dpi = UnitsPerInch;
                Resolution imageResolution = Resolution.Empty;
                GetImageOnlyResolution(ref imageResolution);
                return imageResolution.IsEmpty() ? new Resolution(dpi, dpi) : imageResolution;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the page content only draws one image over the whole page.
        /// </summary>
        public bool IsImageOnly
        {
            get
            {
                return BackgroundImage != null;
            }
        }

        /// <summary>
        /// Gets the image of an image-only page (the one image drawn over the whole page), or null.
        /// </summary>
        public PdfImageResource BackgroundImage
        {
            get
            {
                return FindBackgroundImage();
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Renders the page with the document's rendering settings.
        /// </summary>
        public VintasoftImage Render()
        {
            return Render(Document.RenderingSettings, null, null);
        }

        /// <summary>
        /// Renders the page into an image of the given size in pixels.
        /// </summary>
        public VintasoftImage Render(int width, int height)
        {
            SizeF size = GetRotatedSize();
            PdfRenderingSettings settings = (PdfRenderingSettings)Document.RenderingSettings.Clone();
            settings.Resolution = new Resolution(
                width / (size.Width * UserUnit / UnitsPerInch),
                height / (size.Height * UserUnit / UnitsPerInch));
            settings.Zoom = 1;
            return RenderImage(null, settings.Resolution, 1, settings, new System.Drawing.Size(width, height));
        }

        /// <summary>
        /// Renders the page.
        /// </summary>
        /// <param name="renderingSettings">Rendering settings (an empty resolution takes the default resolution).</param>
        /// <param name="decodingSettings">Decoding settings (may be null).</param>
        /// <param name="imageLoadingProgress">Progress handler (may be null).</param>
        public VintasoftImage Render(PdfRenderingSettings renderingSettings, DecodingSettings decodingSettings,
            EventHandler<ProgressEventArgs> imageLoadingProgress)
        {
            if (renderingSettings == null)
                renderingSettings = Document.RenderingSettings;
            VintasoftImage result = RenderImage(null, GetRenderingResolution(renderingSettings), renderingSettings.Zoom, renderingSettings, System.Drawing.Size.Empty);
            OnProgress(imageLoadingProgress);
            return result;
        }

        /// <summary>
        /// Renders a region of the page.
        /// </summary>
        /// <param name="rect">The region in page space.</param>
        /// <param name="scale">The scale applied over the resolution.</param>
        /// <param name="renderingSettings">Rendering settings.</param>
        /// <param name="decodingSettings">Decoding settings (may be null).</param>
        /// <param name="imageLoadingProgress">Progress handler (may be null).</param>
        /// <param name="intermediateImageRequest">Intermediate image request handler (may be null).</param>
        public VintasoftImage Render(RectangleF rect, float scale, PdfRenderingSettings renderingSettings,
            DecodingSettings decodingSettings, EventHandler<ProgressEventArgs> imageLoadingProgress,
            EventHandler<IntermediateImageRequestEventArgs> intermediateImageRequest)
        {
            if (renderingSettings == null)
                renderingSettings = Document.RenderingSettings;
            VintasoftImage result = RenderImage(rect, GetRenderingResolution(renderingSettings), scale, renderingSettings, System.Drawing.Size.Empty);
            OnProgress(imageLoadingProgress);
            return result;
        }

        /// <summary>
        /// Renders a thumbnail of the page that fits the given size.
        /// </summary>
        public VintasoftImage GetThumbnail(int width, int height, PdfRenderingSettings renderingSettings, DecodingSettings decodingSettings)
        {
            if (renderingSettings == null)
                renderingSettings = Document.RenderingSettings;
            SizeF size = GetRotatedSize();
            float inchWidth = size.Width * UserUnit / UnitsPerInch;
            float inchHeight = size.Height * UserUnit / UnitsPerInch;
            float dpi = Math.Min(width / inchWidth, height / inchHeight);
            return RenderImage(null, new Resolution(dpi, dpi), 1, renderingSettings, System.Drawing.Size.Empty);
        }

        /// <summary>
        /// Returns the size of the rendered page in pixels at the given resolution.
        /// </summary>
        public SizeF GetPageSizeInPixels(Resolution resolution)
        {
            SizeF size = GetRotatedSize();
            return new SizeF(
                size.Width * UserUnit / UnitsPerInch * resolution.Horizontal,
                size.Height * UserUnit / UnitsPerInch * resolution.Vertical);
        }

        /// <summary>
        /// Converts points of the rendered image (pixels at the given resolution) to page space.
        /// </summary>
        public void PointsFromImageSpaceToPageSpace(PointF[] points, Resolution resolution)
        {
            using (Matrix matrix = CreatePageToImageMatrix(resolution, 1))
            {
                matrix.Invert();
                matrix.TransformPoints(points);
            }
        }

        /// <summary>
        /// Converts a point of page space to the pixels of the rendered image at the given resolution.
        /// </summary>
        public void UnitsToPixels(ref PointF point, Resolution resolution)
        {
            PointF[] points = new PointF[] { point };
            using (Matrix matrix = CreatePageToImageMatrix(resolution, 1))
                matrix.TransformPoints(points);
            point = points[0];
        }

        /// <summary>
        /// The resolution of the settings, or the default resolution when it is empty.
        /// </summary>
        Resolution GetRenderingResolution(PdfRenderingSettings renderingSettings)
        {
            Resolution resolution = renderingSettings.Resolution;
            if (resolution.IsEmpty())
                resolution = DefaultResolution;
            return resolution;
        }

        /// <summary>
        /// The size of the bounding box after the page rotation.
        /// </summary>
        SizeF GetRotatedSize()
        {
            RectangleF box = BoundingBox;
            if ((Rotate / 90) % 2 == 1)
                return new SizeF(box.Height, box.Width);
            return box.Size;
        }

        /// <summary>
        /// Page space to image pixels: origin at the top-left corner of the rotated bounding box.
        /// </summary>
        Matrix CreatePageToImageMatrix(Resolution resolution, float scale)
        {
            RectangleF box = BoundingBox;
            Matrix matrix = new Matrix(1, 0, 0, -1, -box.X, box.Y + box.Height);
            Matrix rotation = null;
            switch ((Rotate / 90) % 4)
            {
                case 1:
                    rotation = new Matrix(0, 1, -1, 0, box.Height, 0);
                    break;
                case 2:
                    rotation = new Matrix(-1, 0, 0, -1, box.Width, box.Height);
                    break;
                case 3:
                    rotation = new Matrix(0, -1, 1, 0, 0, box.Width);
                    break;
            }
            if (rotation != null)
            {
                matrix.Multiply(rotation, MatrixOrder.Append);
                rotation.Dispose();
            }
            float unitsToInch = UserUnit / UnitsPerInch * scale;
            matrix.Scale(resolution.Horizontal * unitsToInch, resolution.Vertical * unitsToInch, MatrixOrder.Append);
            return matrix;
        }

        /// <summary>
        /// Renders the page (or a region of it) into a new image.
        /// </summary>
        /// <param name="region">Region in page space, or null for the whole bounding box.</param>
        /// <param name="resolution">Resolution of the image.</param>
        /// <param name="scale">Scale over the resolution.</param>
        /// <param name="settings">Rendering settings.</param>
        /// <param name="imageSize">Size of the image in pixels, or empty to take it from the region.</param>
        VintasoftImage RenderImage(RectangleF? region, Resolution resolution, float scale, PdfRenderingSettings settings, System.Drawing.Size imageSize)
        {
            if (scale <= 0)
                scale = 1;
            Matrix device = CreatePageToImageMatrix(resolution, scale);
            RectangleF area = region.HasValue ? region.Value : BoundingBox;
            PointF[] corners = new PointF[]
            {
                new PointF(area.Left, area.Top), new PointF(area.Right, area.Top),
                new PointF(area.Right, area.Bottom), new PointF(area.Left, area.Bottom)
            };
            device.TransformPoints(corners);
            RectangleF pixels = AngleConverter.GetBoundingRectangle(corners);
            if (imageSize.IsEmpty)
                imageSize = new System.Drawing.Size(Math.Max(1, AngleConverter.RoundToPixels(pixels.Width)), Math.Max(1, AngleConverter.RoundToPixels(pixels.Height)));
            device.Translate(-pixels.X, -pixels.Y, MatrixOrder.Append);

            Bitmap bitmap = new Bitmap(imageSize.Width, imageSize.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            bitmap.SetResolution(resolution.Horizontal * scale, resolution.Vertical * scale);
            try
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(Color.White);
                    graphics.SmoothingMode = settings.SmoothingMode;
                    graphics.InterpolationMode = settings.InterpolationMode;
                    using (GraphicsPath pageClip = new GraphicsPath())
                    {
                        RectangleF box = BoundingBox;
                        pageClip.AddRectangle(box);
                        // a rectangle on the device: libgdiplus keeps a clip path as a mask that it caps at
                        // 262144 bytes once a content transform scales it, and then nothing is drawn
                        pageClip.Transform(device);
                        graphics.SetClip(pageClip.GetBounds());
                    }
                    ContentRenderer renderer = new ContentRenderer(graphics, device);
                    renderer.Document = Document;
                    renderer.InterpolationMode = settings.InterpolationMode;
                    PdfResources resources = GetResources();
                    renderer.Execute(GetContentData(), resources == null ? null : resources.GetDictionary());
                    if (settings.DrawPdfAnnotations)
                        DrawAnnotations(renderer);
                }
            }
            catch
            {
                bitmap.Dispose();
                throw;
            }
            finally
            {
                device.Dispose();
            }
            return new VintasoftImage(bitmap, true);
        }

        /// <summary>
        /// Draws the normal appearances of the annotations (PDF 32000-1, 12.5.5).
        /// </summary>
        void DrawAnnotations(ContentRenderer renderer)
        {
            PdfArray annotations = GetDictionary().GetArray("Annots");
            if (annotations == null)
                return;
            for (int i = 0; i < annotations.Count; i++)
            {
                PdfDictionary annotation = annotations.GetDictionary(i);
                if (annotation == null)
                    continue;
                // Hidden (bit 2) and NoView (bit 6) annotations are not shown
                int flags = annotation.GetInt("F");
                if ((flags & 2) != 0 || (flags & 32) != 0)
                    continue;
                PdfArray rectArray = annotation.GetArray("Rect");
                PdfDictionary appearances = annotation.GetDictionary("AP");
                if (rectArray == null || rectArray.Count < 4 || appearances == null)
                    continue;
                PdfBasicObject normal = appearances.Get("N");
                PdfStream form = normal as PdfStream;
                if (form == null && normal is PdfDictionary)
                {
                    string state = annotation.GetName("AS");
                    if (state != null)
                        form = ((PdfDictionary)normal).Get(state) as PdfStream;
                }
                if (form == null)
                    continue;
                RectangleF rect = rectArray.ToRectangle();
                PdfArray bboxArray = form.GetArray("BBox");
                if (bboxArray == null || bboxArray.Count < 4)
                    continue;
                RectangleF bbox = bboxArray.ToRectangle();
                // the form's bounding box, transformed by its Matrix, is fitted to Rect
                PdfArray matrixArray = form.GetArray("Matrix");
                PointF[] points = new PointF[]
                {
                    new PointF(bbox.Left, bbox.Top), new PointF(bbox.Right, bbox.Top),
                    new PointF(bbox.Right, bbox.Bottom), new PointF(bbox.Left, bbox.Bottom)
                };
                if (matrixArray != null && matrixArray.Count >= 6)
                {
                    float[] m = matrixArray.GetFloats();
                    using (Matrix formMatrix = new Matrix(m[0], m[1], m[2], m[3], m[4], m[5]))
                        formMatrix.TransformPoints(points);
                }
                RectangleF transformed = AngleConverter.GetBoundingRectangle(points);
                if (transformed.Width == 0 || transformed.Height == 0)
                    continue;
                float sx = rect.Width / transformed.Width;
                float sy = rect.Height / transformed.Height;
                renderer.SaveState();
                try
                {
                    renderer.ConcatMatrix(sx, 0, 0, sy, rect.X - transformed.X * sx, rect.Y - transformed.Y * sy);
                    renderer.ExecuteForm(form);
                }
                finally
                {
                    renderer.RestoreState();
                }
            }
        }

        /// <summary>
        /// The resolution of the page image of an image-only page.
        /// </summary>
        void GetImageOnlyResolution(ref Resolution resolution)
        {
            PdfImageResource image = BackgroundImage;
            if (image == null)
                return;
            SizeF size = GetRotatedSize();
            int width = image.Width, height = image.Height;
            if ((Rotate / 90) % 2 == 1)
            {
                width = image.Height;
                height = image.Width;
            }
            resolution = new Resolution(
                width / (size.Width * UserUnit / UnitsPerInch),
                height / (size.Height * UserUnit / UnitsPerInch));
        }

        /// <summary>
        /// Finds the one image XObject the content draws over the whole bounding box, when the
        /// content holds nothing else (only q, Q, cm and one Do).
        /// </summary>
        PdfImageResource FindBackgroundImage()
        {
            PdfResources resources = GetResources();
            PdfDictionary xObjects = resources == null ? null : resources.GetDictionary().GetDictionary("XObject");
            if (xObjects == null)
                return null;
            ContentTokenizer tokenizer = new ContentTokenizer(GetContentData());
            System.Collections.Generic.List<object> operands = new System.Collections.Generic.List<object>();
            System.Collections.Generic.Stack<Matrix> stack = new System.Collections.Generic.Stack<Matrix>();
            Matrix ctm = new Matrix();
            PdfBasicObject found = null;
            RectangleF foundRect = RectangleF.Empty;
            string op;
            try
            {
                while (tokenizer.ReadOperation(operands, out op))
                {
                    switch (op)
                    {
                        case "q":
                            stack.Push(ctm.Clone());
                            break;
                        case "Q":
                            if (stack.Count > 0)
                            {
                                ctm.Dispose();
                                ctm = stack.Pop();
                            }
                            break;
                        case "cm":
                            if (operands.Count != 6)
                                return null;
                            float[] m = new float[6];
                            for (int i = 0; i < 6; i++)
                            {
                                if (!(operands[i] is double))
                                    return null;
                                m[i] = (float)(double)operands[i];
                            }
                            using (Matrix matrix = new Matrix(m[0], m[1], m[2], m[3], m[4], m[5]))
                                ctm.Multiply(matrix, MatrixOrder.Prepend);
                            break;
                        case "Do":
                            {
                                ContentName name = operands.Count == 1 ? operands[0] as ContentName : null;
                                PdfStream stream = name == null ? null : xObjects.Get(name.Value) as PdfStream;
                                if (found != null || stream == null || stream.GetName("Subtype") != "Image")
                                    return null;
                                found = xObjects[name.Value];
                                PointF[] corners = new PointF[] { new PointF(0, 0), new PointF(1, 0), new PointF(1, 1), new PointF(0, 1) };
                                ctm.TransformPoints(corners);
                                foundRect = AngleConverter.GetBoundingRectangle(corners);
                            }
                            break;
                        default:
                            return null;
                    }
                }
            }
            finally
            {
                ctm.Dispose();
                foreach (Matrix matrix in stack)
                    matrix.Dispose();
            }
            if (found == null)
                return null;
            // the image must cover the bounding box (within a unit of user space)
            RectangleF box = BoundingBox;
            if (foundRect.Left > box.Left + 1 || foundRect.Top > box.Top + 1 ||
                foundRect.Right < box.Right - 1 || foundRect.Bottom < box.Bottom - 1)
                return null;
            return new PdfImageResource(Document, found);
        }

        static void OnProgress(EventHandler<ProgressEventArgs> imageLoadingProgress)
        {
            if (imageLoadingProgress != null)
                imageLoadingProgress(null, new ProgressEventArgs(100));
        }

        #endregion

    }
}
