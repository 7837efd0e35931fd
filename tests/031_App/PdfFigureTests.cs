using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.Drawing;
using Vintasoft.Imaging.Pdf.Drawing.GraphicsFigures;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Annotations;
using Vintasoft.Imaging.Pdf.UI;
using Vintasoft.Imaging.UI;
using Vintasoft.Imaging.UI.VisualTools.UserInteraction;
using Vintasoft.Imaging.Utils;
using Xunit;

namespace Tests
{
    public class PdfFigureTests
    {
        public PdfFigureTests()
        {
            TestLicence.Use();
            if (!Vintasoft.Imaging.Codecs.AvailableCodecs.IsCodecAvailable("Pdf"))
                Vintasoft.Imaging.Codecs.AvailableCodecs.AddCodec(new Vintasoft.Imaging.Codecs.Decoders.PdfCodec());
        }

        /// <summary>
        /// A file of one blank 200 x 100 point page (with the annotation the action adds), shown in a viewer
        /// of a shown form (100% zoom); the test gets the viewer and the page the viewer's image was decoded from.
        /// </summary>
        static void InViewer(Action<PdfDocument, PdfPage> addAnnotation, Action<ImageViewer, PdfPage> test)
        {
            string path = Path.Combine(Path.GetTempPath(), "u21_figure_" + Guid.NewGuid().ToString("N") + ".pdf");
            using (PdfDocument document = new PdfDocument())
            {
                PdfPage page = new PdfPage(document, new RectangleF(0, 0, 200, 100));
                document.Pages.Add(page);
                page.Annotations = new PdfAnnotationList(document);
                addAnnotation(document, page);
                document.Save(path);
            }
            try
            {
                using (Form form = new Form())
                {
                    form.ClientSize = new Size(400, 300);
                    ImageViewer viewer = new ImageViewer();
                    viewer.Dock = DockStyle.Fill;
                    form.Controls.Add(viewer);
                    form.Show();
                    viewer.SizeMode = ImageSizeMode.Normal;
                    viewer.Images.Add(path);
                    viewer.FocusedIndex = 0;
                    Application.DoEvents();
                    test(viewer, PdfDocumentController.GetPageAssociatedWithImage(viewer.Image));
                    viewer.Images.ClearAndDisposeItems();
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Gives a controller of the view a left-button drag between two points of the viewer, as the mouse
        /// gives it: the locations go to the controller in page space, through the view's point transform.
        /// </summary>
        static void Drag(ImageViewer viewer, GraphicsFigureView view, IInteractionController controller, InteractionArea area, Point from, Point to)
        {
            PointFTransform toPage = ((IInteractiveObject)view).GetPointTransform(viewer).GetInverseTransform();
            PointF start = toPage.TransformPoint(from);
            PointF end = toPage.TransformPoint(to);
            controller.OnInteraction(new InteractionEventArgs(viewer, area, InteractionAreaAction.Begin, start, start));
            controller.OnInteraction(new InteractionEventArgs(viewer, area, InteractionAreaAction.Move, start, end));
            controller.OnInteraction(new InteractionEventArgs(viewer, area, InteractionAreaAction.End, start, end));
        }

        /// <summary>
        /// The colour the view draws at a point of the viewer.
        /// </summary>
        static Color DrawnAt(ImageViewer viewer, GraphicsFigureView view, int x, int y)
        {
            using (Bitmap bitmap = new Bitmap(viewer.Width, viewer.Height))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.White);
                    ((IInteractiveObject)view).Draw(viewer, g);
                }
                return bitmap.GetPixel(x, y);
            }
        }

        static bool IsRed(Color color)
        {
            return color.R > 200 && color.G < 80 && color.B < 80;
        }

        [Fact]
        public void EllipseDrawnInTheViewerIsAddedToThePage()
        {
            InViewer((document, page) => { }, (viewer, page) =>
            {
                EllipseFigure figure = new EllipseFigure(new PdfPen(Color.Red, 4), null);
                GraphicsFigureView view = GraphicsFigureViewFactory.CreateView(figure);
                Assert.IsType<RectangleBasedFigureView>(view);

                // the viewer shows the page from its top-left corner: drag from (20, 20) to (120, 80) of the image
                PointFTransform toViewer = ((IInteractiveObject)view).GetPointTransform(viewer);
                PointF topLeft = toViewer.TransformPoint(new PointF(20, 80));
                PointF bottomRight = toViewer.TransformPoint(new PointF(120, 20));
                Drag(viewer, view, view.Builder, view.Builder.InteractionAreas[0], Point.Round(topLeft), Point.Round(bottomRight));

                // the figure spans the dragged rectangle of the page (y up)
                RectangleF box = figure.GetRegion().Bounds;
                Assert.Equal(20, box.Left + 2, 0);
                Assert.Equal(120, box.Right - 2, 0);
                Assert.Equal(20, box.Top + 2, 0);
                Assert.Equal(80, box.Bottom - 2, 0);

                // the view draws the ellipse where the page shows it: on its left end, not in its middle
                PointF left = toViewer.TransformPoint(new PointF(20, 50));
                PointF middle = toViewer.TransformPoint(new PointF(70, 50));
                Assert.True(IsRed(DrawnAt(viewer, view, (int)Math.Round(left.X), (int)Math.Round(left.Y))));
                Assert.False(IsRed(DrawnAt(viewer, view, (int)Math.Round(middle.X), (int)Math.Round(middle.Y))));

                // added to the page, saved and read again, the page shows it
                using (PdfGraphics graphics = page.GetGraphics())
                    figure.Draw(graphics);
                MemoryStream saved = new MemoryStream();
                page.Document.Save(saved);
                using (PdfDocument document = new PdfDocument(new MemoryStream(saved.ToArray())))
                using (VintasoftImage image = document.Pages[0].Render(new PdfRenderingSettings { Resolution = new Resolution(72, 72) }, null, null))
                using (Bitmap bitmap = image.GetAsBitmap())
                {
                    Assert.True(IsRed(bitmap.GetPixel(20, 50)));
                    Assert.True(IsRed(bitmap.GetPixel(120, 50)));
                    Assert.False(IsRed(bitmap.GetPixel(70, 50)));
                }
            });
        }

        [Fact]
        public void LineAnnotationEndDraggedInTheViewerMovesTheSavedAnnotation()
        {
            InViewer((document, page) =>
            {
                PdfLineAnnotation line = new PdfLineAnnotation(page);
                line.StartPoint = new PointF(20, 20);
                line.EndPoint = new PointF(60, 40);
                line.Rectangle = new RectangleF(20, 20, 40, 20);
                page.Annotations.Add(line);
            }, (viewer, page) =>
            {
                PdfLineAnnotation line = (PdfLineAnnotation)page.Annotations[0];
                GraphicsFigureView view = GraphicsFigureViewFactory.CreateView(line.CreateGraphicsFigure());
                Assert.IsType<PointBasedFigureView>(view);

                // the handle of the end point is dragged from where the viewer shows it
                IInteractionController transformer = view.Transformer;
                transformer.UpdateInteractionAreas(viewer);
                InteractionPoint endHandle = (InteractionPoint)transformer.InteractionAreas[1];
                PointFTransform toViewer = ((IInteractiveObject)view).GetPointTransform(viewer);
                Point to = Point.Round(toViewer.TransformPoint(new PointF(150, 90)));
                Drag(viewer, view, transformer, endHandle, Point.Round(endHandle.Location), to);

                MemoryStream saved = new MemoryStream();
                page.Document.Save(saved);
                using (PdfDocument document = new PdfDocument(new MemoryStream(saved.ToArray())))
                {
                    PdfLineAnnotation read = Assert.IsType<PdfLineAnnotation>(document.Pages[0].Annotations[0]);
                    Assert.Equal(20, read.StartPoint.X, 0);
                    Assert.Equal(20, read.StartPoint.Y, 0);
                    Assert.Equal(150, read.EndPoint.X, 0);
                    Assert.Equal(90, read.EndPoint.Y, 0);
                    // the rectangle follows the points
                    RectangleF rect = read.Rectangle;
                    Assert.True(rect.Left <= 20 && rect.Right >= 150 && rect.Bottom >= 90);
                }
            });
        }
    }
}
