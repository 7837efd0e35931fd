using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using Vintasoft.Imaging;
using PrintController = System.Drawing.Printing.PrintController;
using Vintasoft.Imaging.Annotation;
using Vintasoft.Imaging.Annotation.Print;
using Vintasoft.Imaging.Annotation.UI;
using Vintasoft.Imaging.Annotation.UI.Undo;
using Vintasoft.Imaging.Annotation.UI.VisualTools.UserInteraction;
using Vintasoft.Imaging.UI;
using Vintasoft.Imaging.UI.VisualTools.UserInteraction;
using Vintasoft.Imaging.Undo;
using Xunit;

namespace Tests
{
    public class AnnotationViewTests
    {
        public AnnotationViewTests()
        {
            TestLicence.Use();
        }

        static VintasoftImage MakeWhite(int w, int h, float dpi)
        {
            VintasoftImage image = new VintasoftImage(w, h, PixelFormat.Bgr24);
            Graphics g = image.OpenGraphics();
            g.Clear(Color.White);
            image.CloseGraphics();
            image.Resolution = new Resolution(dpi, dpi);
            return image;
        }

        static int PixelAt(VintasoftImage image, int x, int y)
        {
            using (Bitmap b = image.GetAsBitmap())
                return b.GetPixel(x, y).ToArgb() & 0xFFFFFF;
        }

        static RectangleAnnotationData RedRectangle()
        {
            RectangleAnnotationData data = new RectangleAnnotationData();
            data.Border = false;
            data.FillBrush = new AnnotationSolidBrush(Color.Red);
            return data;
        }

        [Fact]
        public void RectangleBuilder_DragInAViewerGivesTheRectangleThatIsDrawn()
        {
            using (Form form = new Form())
            {
                form.ClientSize = new Size(300, 200);
                ImageViewer viewer = new ImageViewer();
                viewer.Dock = DockStyle.Fill;
                form.Controls.Add(viewer);
                form.Show();
                viewer.Images.Add(MakeWhite(200, 150, 96));
                viewer.FocusedIndex = 0;
                RectangleAnnotationView view = new RectangleAnnotationView(RedRectangle());
                IInteractionController builder = view.Builder;
                builder.UpdateInteractionAreas(viewer);
                InteractionArea area = builder.InteractionAreas[0];

                // mouse positions in the viewer, taken to the annotation's image space by the view's own transform
                PointF start = view.GetPointTransform(viewer).GetInverseTransform().TransformPoint(new PointF(20, 30));
                PointF end = view.GetPointTransform(viewer).GetInverseTransform().TransformPoint(new PointF(120, 90));
                builder.OnInteraction(new InteractionEventArgs(viewer, area, InteractionAreaAction.Begin, start, start));
                builder.OnInteraction(new InteractionEventArgs(viewer, area, InteractionAreaAction.Move, start, end));
                builder.OnInteraction(new InteractionEventArgs(viewer, area, InteractionAreaAction.End, start, end));

                RectangleF box = view.GetBoundingBox();
                Assert.Equal(end.X - start.X, box.Width, 3);
                Assert.Equal(end.Y - start.Y, box.Height, 3);
                Assert.True(view.IsPointOnObject((start.X + end.X) / 2, (start.Y + end.Y) / 2));
                Assert.False(view.IsPointOnObject(end.X + 5, end.Y + 5));

                using (Bitmap shown = new Bitmap(viewer.Width, viewer.Height))
                using (Graphics g = Graphics.FromImage(shown))
                {
                    g.Clear(Color.White);
                    view.Draw(viewer, g);
                    Assert.Equal(0xFF0000, shown.GetPixel(70, 60).ToArgb() & 0xFFFFFF);
                    Assert.Equal(0xFFFFFF, shown.GetPixel(130, 100).ToArgb() & 0xFFFFFF);
                }
                view.Dispose();
                viewer.Images.ClearAndDisposeItems();
            }
        }

        [Fact]
        public void LinesPointTransformer_DragMovesTheGrippedPointOnly()
        {
            using (Form form = new Form())
            {
                ImageViewer viewer = new ImageViewer();
                viewer.Dock = DockStyle.Fill;
                form.Controls.Add(viewer);
                form.Show();
                viewer.Images.Add(MakeWhite(100, 100, 96));
                viewer.FocusedIndex = 0;

                LinesAnnotationData data = new LinesAnnotationData();
                data.Points.Add(new PointF(10, 10));
                data.Points.Add(new PointF(60, 40));
                LinesAnnotationView view = new LinesAnnotationView(data);
                view.GripMode = GripMode.Points;
                IInteractionController transformer = view.Transformer;
                transformer.UpdateInteractionAreas(viewer);
                InteractionPolygonPoint handle = null;
                foreach (InteractionArea area in transformer.InteractionAreas)
                    if (area is InteractionPolygonPoint && ((InteractionPolygonPoint)area).PointIndex == 1)
                        handle = (InteractionPolygonPoint)area;
                Assert.NotNull(handle);

                PointF start = new PointF(60, 40);
                PointF end = new PointF(70, 55);
                transformer.OnInteraction(new InteractionEventArgs(viewer, handle, InteractionAreaAction.Begin, start, start));
                transformer.OnInteraction(new InteractionEventArgs(viewer, handle, InteractionAreaAction.Move, start, end));
                transformer.OnInteraction(new InteractionEventArgs(viewer, handle, InteractionAreaAction.End, start, end));

                PointF[] points = data.GetLinePointsInImageSpace();
                Assert.Equal(new PointF(10, 10), points[0]);
                Assert.Equal(end, points[1]);
                Assert.True(view.IsPointOnObject(40, 32.5f));
                view.Dispose();
                viewer.Images.ClearAndDisposeItems();
            }
        }

        [Fact]
        public void LinesRectangularTransformer_CancelledRotationCentreDragKeepsThePoints()
        {
            LinesAnnotationData data = new LinesAnnotationData();
            data.Points.Add(new PointF(10, 10));
            data.Points.Add(new PointF(60, 40));
            LinesAnnotationView view = new LinesAnnotationView(data);
            PointBasedAnnotationRectangularTransformer transformer = view.RectangularTransformer;

            PointF start = new PointF(35, 25);
            transformer.OnInteraction(new InteractionEventArgs(transformer.RotationCenterPoint, InteractionAreaAction.Begin, start, start));
            transformer.OnInteraction(new InteractionEventArgs(transformer.RotationCenterPoint, InteractionAreaAction.Cancel, start, start));

            Assert.Equal(new PointF[] { new PointF(10, 10), new PointF(60, 40) }, data.GetLinePointsInContentSpace());
            view.Dispose();
        }

        [Fact]
        public void AnnotationOnAnImageOf192Dpi_IsBurnedAtTwiceItsDevicePixels()
        {
            // annotations are placed in 1/96 inch: on a 192 dpi image they cover twice as many pixels
            ImageCollection images = new ImageCollection();
            images.Add(MakeWhite(200, 200, 192));
            using (AnnotationDataController dataController = new AnnotationDataController(images))
            using (AnnotationViewController viewController = new AnnotationViewController(dataController))
            {
                RectangleAnnotationData data = RedRectangle();
                data.Location = new PointF(40, 40);
                data.Size = new SizeF(20, 20);
                dataController.GetAnnotations(0).Add(data);

                using (VintasoftImage burned = viewController.GetImageWithAnnotations(0))
                {
                    Assert.Equal(0xFF0000, PixelAt(burned, 80, 80));
                    Assert.Equal(0xFF0000, PixelAt(burned, 65, 95));
                    Assert.Equal(0xFFFFFF, PixelAt(burned, 40, 40));
                    Assert.Equal(0xFFFFFF, PixelAt(burned, 100, 80));
                }
            }
            images.ClearAndDisposeItems();
        }

        [Fact]
        public void AnnotationViewCollection_DrawsOnTheTargetImageWithoutOrWithAnotherBackground()
        {
            AnnotationDataCollection dataCollection = new AnnotationDataCollection();
            RectangleAnnotationData data = RedRectangle();
            data.Location = new PointF(40, 40);
            data.Size = new SizeF(20, 20);
            dataCollection.Add(data);
            using (AnnotationViewCollection views = new AnnotationViewCollection(dataCollection))
            using (VintasoftImage target = MakeWhite(200, 200, 192))
            using (VintasoftImage otherTarget = MakeWhite(200, 200, 192))
            using (VintasoftImage background = MakeWhite(100, 100, 96))
            {
                views.Draw(target, null);
                Assert.Equal(0xFF0000, PixelAt(target, 80, 80));
                Assert.Equal(0xFFFFFF, PixelAt(target, 40, 40));

                // placed by the target's 192 dpi, not by the background's 96 dpi
                views.Draw(otherTarget, background);
                Assert.Equal(0xFF0000, PixelAt(otherTarget, 80, 80));
                Assert.Equal(0xFFFFFF, PixelAt(otherTarget, 40, 40));
            }
        }

        [Fact]
        public void EllipseAnnotation_IsBurnedAndHitAsAnEllipse()
        {
            ImageCollection images = new ImageCollection();
            images.Add(MakeWhite(100, 100, 96));
            using (AnnotationDataController dataController = new AnnotationDataController(images))
            using (AnnotationViewController viewController = new AnnotationViewController(dataController))
            {
                EllipseAnnotationData data = new EllipseAnnotationData();
                data.Border = false;
                data.FillBrush = new AnnotationSolidBrush(Color.Red);
                data.Location = new PointF(50, 50);
                data.Size = new SizeF(60, 40);
                dataController.GetAnnotations(0).Add(data);

                using (VintasoftImage burned = viewController.GetImageWithAnnotations(0))
                {
                    Assert.Equal(0xFF0000, PixelAt(burned, 50, 50));
                    Assert.Equal(0xFF0000, PixelAt(burned, 24, 50));
                    Assert.Equal(0xFFFFFF, PixelAt(burned, 23, 33));
                }
                AnnotationView view = viewController.GetAnnotationsView(0)[0];
                Assert.True(view.IsPointOnObject(25, 50));
                Assert.False(view.IsPointOnObject(23, 33));
            }
            images.ClearAndDisposeItems();
        }

        [Fact]
        public void AnnotatedImagePrintDocument_PrintsTheAnnotationOverTheImage()
        {
            // a grey image with a red square 4/96 inch from its top-left corner and 4/96 inch wide
            ImageCollection images = new ImageCollection();
            VintasoftImage image = MakeWhite(96, 96, 96);
            Graphics ig = image.OpenGraphics();
            ig.Clear(Color.Gray);
            image.CloseGraphics();
            images.Add(image);
            using (AnnotationDataController dataController = new AnnotationDataController(images))
            {
                RectangleAnnotationData data = RedRectangle();
                data.Location = new PointF(6, 6);
                data.Size = new SizeF(4, 4);
                dataController.GetAnnotations(0).Add(data);

                AnnotatedImagePrintDocument document = new AnnotatedImagePrintDocument(dataController);
                document.PrintImage += (sender, e) =>
                {
                    e.Image = images[0];
                    e.HasMoreImages = false;
                };
                BitmapPrintController controller = new BitmapPrintController();
                document.PrintController = controller;
                document.Print();

                Bitmap page = Assert.Single(controller.Pages);
                Rectangle grey = Find(page, 0x808080);
                Rectangle red = Find(page, 0xFF0000);
                Assert.False(red.IsEmpty);
                // the square starts as far from the image's corner as it is wide
                Assert.InRange(red.Left - grey.Left, red.Width - 3, red.Width + 3);
                Assert.InRange(red.Top - grey.Top, red.Height - 3, red.Height + 3);
            }
            images.ClearAndDisposeItems();
        }

        static Rectangle Find(Bitmap page, int rgb)
        {
            int left = int.MaxValue, top = int.MaxValue, right = -1, bottom = -1;
            for (int y = 0; y < page.Height; y++)
                for (int x = 0; x < page.Width; x++)
                    if ((page.GetPixel(x, y).ToArgb() & 0xFFFFFF) == rgb)
                    {
                        left = System.Math.Min(left, x);
                        top = System.Math.Min(top, y);
                        right = System.Math.Max(right, x);
                        bottom = System.Math.Max(bottom, y);
                    }
            return right < 0 ? Rectangle.Empty : Rectangle.FromLTRB(left, top, right + 1, bottom + 1);
        }

        [Fact]
        public void CloudLine_CornerAtAWholeNumberOfPatternsIsDrawnAsArcs()
        {
            ImageCollection images = new ImageCollection();
            images.Add(MakeWhite(100, 100, 96));
            using (AnnotationDataController dataController = new AnnotationDataController(images))
            using (AnnotationViewController viewController = new AnnotationViewController(dataController))
            {
                // the first segment is two patterns long, so its end is also the second segment's start
                LinesAnnotationData data = new LinesAnnotationData();
                data.Points.AddRange(new PointF[] { new PointF(10, 10), new PointF(50, 10), new PointF(50, 55) });
                data.LineStyle = AnnotationLineStyle.Cloud;
                data.LineStylePatternSize = 20;
                data.Outline = new AnnotationPen(Color.Red, 1);
                dataController.GetAnnotations(0).Add(data);

                using (VintasoftImage burned = viewController.GetImageWithAnnotations(0))
                {
                    // a scallop of the arc after the corner, and no straight stroke cutting the corner
                    Assert.NotEqual(0xFFFFFF, PixelAt(burned, 59, 2));
                    Assert.Equal(0xFFFFFF, PixelAt(burned, 48, 12));
                }
            }
            images.ClearAndDisposeItems();
        }

        [Fact]
        public void AnnotationViewCollectionUndoAction_UndoRemovesAnAddedAnnotation()
        {
            AnnotationDataCollection dataCollection = new AnnotationDataCollection();
            using (AnnotationViewCollection views = new AnnotationViewCollection(dataCollection))
            using (UndoManager manager = new UndoManager())
            {
                manager.AddAction(new AnnotationViewCollectionUndoAction(views));
                views.Add(new RectangleAnnotationView(RedRectangle()));
                manager.AddAction(new AnnotationViewCollectionUndoAction(views));
                Assert.Single(views);
                Assert.Single(dataCollection);

                manager.Undo(1);
                Assert.Empty(views);
                Assert.Empty(dataCollection);

                manager.Redo(1);
                Assert.Single(views);
                Assert.IsType<RectangleAnnotationData>(Assert.Single(dataCollection));
            }
        }

        [Fact]
        public void AnnotationViewCollection_FindViewReachesThePartsOfAFreeText()
        {
            FreeTextAnnotationData freeText = new FreeTextAnnotationData();
            freeText.Text = "note";
            AnnotationDataCollection dataCollection = new AnnotationDataCollection();
            dataCollection.Add(freeText);
            using (AnnotationViewCollection views = new AnnotationViewCollection(dataCollection))
            {
                Assert.IsType<FreeTextAnnotationView>(Assert.Single(views));
                Assert.IsType<TextAnnotationView>(views.FindView(freeText.TextData));
                Assert.IsType<LeaderLineAnnotationView>(views.FindView(freeText.LeaderData));
                Assert.Null(views.FindView(new RectangleAnnotationData()));
            }
        }

        /// <summary>
        /// A print controller that draws every page into a white bitmap of the page size (1/100 inch a pixel).
        /// </summary>
        class BitmapPrintController : PrintController
        {
            public readonly List<Bitmap> Pages = new List<Bitmap>();
            Graphics graphics;

            public override Graphics OnStartPage(PrintDocument document, PrintPageEventArgs e)
            {
                Bitmap page = new Bitmap(e.PageBounds.Width, e.PageBounds.Height);
                Pages.Add(page);
                graphics = Graphics.FromImage(page);
                graphics.Clear(Color.White);
                return graphics;
            }

            public override void OnEndPage(PrintDocument document, PrintPageEventArgs e)
            {
                graphics.Dispose();
            }
        }
    }
}
