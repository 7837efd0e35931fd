using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageProcessing.Color;
using Vintasoft.Imaging.Print;
using Vintasoft.Imaging.UI;
using Vintasoft.Imaging.UI.VisualTools;
using Vintasoft.Imaging.UI.VisualTools.UserInteraction;
using Vintasoft.Imaging.Undo;
using Xunit;
using static Tests.TestImages;

namespace Tests
{
    public class ViewerTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so the licence is applied before each one.
        /// </summary>
        public ViewerTests()
        {
            TestLicence.Use();
        }

        /// <summary>
        /// The colour the control shows at the point, as drawn by its own painting.
        /// </summary>
        static int Shown(Control control, int x, int y)
        {
            // Pending paint and layout messages are handled first, so the bitmap shows the state
            // the test just set.
            Application.DoEvents();
            using (Bitmap b = new Bitmap(control.Width, control.Height))
            {
                control.DrawToBitmap(b, new Rectangle(0, 0, b.Width, b.Height));
                // The alpha byte is dropped so the result can be compared with plain 0xRRGGBB
                // constants.
                return b.GetPixel(x, y).ToArgb() & 0xFFFFFF;
            }
        }

        /// <summary>
        /// A viewer that fills the shown form of the given client size, showing the image.
        /// </summary>
        static T ShowViewer<T>(Form form, int size, VintasoftImage image) where T : ImageViewer, new()
        {
            // The viewer fills the client area, so viewer coordinates equal client coordinates and
            // a size x size square is available.
            form.ClientSize = new Size(size, size);
            T viewer = new T();
            viewer.Dock = DockStyle.Fill;
            form.Controls.Add(viewer);
            form.Show();
            viewer.Images.Add(image);
            // Focusing index 0 makes the added image the one the viewer displays.
            viewer.FocusedIndex = 0;
            return viewer;
        }

        [Fact]
        public void ImageViewer_ZoomChangesWhatItShows()
        {
            // left half red, right half blue
            VintasoftImage image = MakeSplit(40, 40, 0xFF0000, 0x0000FF);
            using (Form form = new Form())
            {
                ImageViewer viewer = ShowViewer<ImageViewer>(form, 200, image);
                viewer.SizeMode = ImageSizeMode.Zoom;

                Assert.Equal(0x0000FF, Shown(viewer, 30, 10));

                // At 400% each image pixel covers 4 screen pixels, so each 20-pixel half is 80
                // pixels wide. Point 30 then falls in the red half and point 100 in the blue one.
                viewer.Zoom = 400;
                Assert.Equal(0xFF0000, Shown(viewer, 30, 10));
                Assert.Equal(0x0000FF, Shown(viewer, 100, 10));
            }
        }

        [Fact]
        public void PanTool_DragScrollsTheViewer()
        {
            using (Form form = new Form())
            {
                DragViewer viewer = ShowViewer<DragViewer>(form, 100, MakeBgr24(400, 400, 0xFF0000));
                viewer.VisualTool = new PanTool();

                // The drag moves the content by (-40, -40), so a viewer starting unscrolled ends
                // with the scroll position (40, 40).
                viewer.Drag(new Point(60, 70), new Point(20, 30));

                Assert.Equal(new PointF(40, 40), viewer.AutoScrollPositionEx);
            }
        }

        /// <summary>
        /// An image viewer that is given a left-button drag as the mouse gives it.
        /// </summary>
        class DragViewer : ImageViewer
        {
            /// <summary>
            /// The protected mouse handlers are called directly, so no real mouse or focus is
            /// needed. The tool sees one jump rather than a path.
            /// </summary>
            public void Drag(Point from, Point to)
            {
                Press(from);
                // Move events carry a click count of 0; down and up carry 1.
                OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, to.X, to.Y, 0));
                Release(to);
            }

            public void Press(Point at)
            {
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, at.X, at.Y, 0));
            }

            public void Release(Point at)
            {
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, at.X, at.Y, 0));
            }
        }

        [Fact]
        public void CompositeVisualTool_PansTheImageUnderATextLabelFixedInTheWindow()
        {
            using (Form form = new Form())
            {
                DragViewer viewer = ShowViewer<DragViewer>(form, 100, MakeBgr24(400, 400, 0xFF0000));
                Vintasoft.Imaging.UI.VisualTools.GraphicObjects.TextGraphicObject label = new Vintasoft.Imaging.UI.VisualTools.GraphicObjects.TextGraphicObject();
                label.Brush = Brushes.Blue;
                label.FontBrush = Brushes.White;
                label.Font = new Font(FontFamily.GenericSansSerif, 12);
                label.Text = "W";
                label.TextAnchor = AnchorType.Top | AnchorType.Bottom | AnchorType.Left | AnchorType.Right;
                label.Rectangle = new RectangleF(10, 10, 40, 30);
                // This transform keeps the label's rectangle in viewer pixels, so panning the
                // image leaves the label at (10, 10)-(50, 40) on screen.
                label.PointTransform = new Vintasoft.Imaging.Utils.PixelsToImageViewerPointFTransform();
                Vintasoft.Imaging.UI.VisualTools.GraphicObjects.GraphicObjectTool labels = new Vintasoft.Imaging.UI.VisualTools.GraphicObjects.GraphicObjectTool();
                labels.GraphicObjectCollection.Add(label);
                viewer.VisualTool = new CompositeVisualTool(new VisualTool[] { new PanTool(), labels });

                // The drag moves by (-20, -10), so the scroll position becomes (20, 10).
                viewer.Drag(new Point(80, 80), new Point(60, 70));

                Assert.Equal(new PointF(20, 10), viewer.AutoScrollPositionEx);
                // (70, 70) is outside the label and shows the panned image. (12, 12) is inside the
                // label and shows its blue brush.
                Assert.Equal(0xFF0000, Shown(viewer, 70, 70));
                Assert.Equal(0x0000FF, Shown(viewer, 12, 12));
                // the text is drawn in the label
                bool text = false;
                using (Bitmap b = new Bitmap(viewer.Width, viewer.Height))
                {
                    viewer.DrawToBitmap(b, new Rectangle(0, 0, b.Width, b.Height));
                    // The search stays 2 pixels inside the 40 x 30 label, so its edges are not
                    // counted. Any non-blue pixel there can only be the white glyph.
                    for (int y = 12; y < 38 && !text; y++)
                        for (int x = 12; x < 48 && !text; x++)
                            text = (b.GetPixel(x, y).ToArgb() & 0xFFFFFF) != 0x0000FF;
                }
                Assert.True(text);
            }
        }

        [Fact]
        public void MagnifierTool_ShowsTheImageEnlargedAroundTheMouseWhilePressed()
        {
            // left half red, right half blue
            VintasoftImage image = MakeSplit(100, 100, 0xFF0000, 0x0000FF);
            using (Form form = new Form())
            {
                DragViewer viewer = ShowViewer<DragViewer>(form, 200, image);
                MagnifierTool magnifier = new MagnifierTool();
                magnifier.Size = new Size(40, 40);
                magnifier.Zoom = 400;
                viewer.VisualTool = magnifier;

                // at 400% about (58, 20) the lens point (42, 20) shows the image point (54, 20)
                viewer.Press(new Point(58, 20));
                // The 40 x 40 lens centred on (58, 20) spans x 38..78, so point 42 lies inside it.
                // 58 + (42 - 58) / 4 = 54 lies in the blue half.
                Assert.Equal(0x0000FF, Shown(viewer, 42, 20));

                viewer.Release(new Point(58, 20));
                // Once released the lens is gone, and point 42 shows the image itself, in the red
                // half.
                Assert.Equal(0xFF0000, Shown(viewer, 42, 20));
            }
        }

        [Fact]
        public void ThumbnailViewer_HoldsOneThumbnailPerPage()
        {
            using (Form form = new Form())
            {
                form.ClientSize = new Size(200, 300);
                ThumbnailViewer viewer = new ThumbnailViewer();
                viewer.Dock = DockStyle.Fill;
                form.Controls.Add(viewer);
                form.Show();
                viewer.Images.Add(MakeBgr24(60, 40, 0xFF0000));
                viewer.Images.Add(MakeBgr24(60, 40, 0x0000FF));

                Size size = viewer.ThumbnailSize;
                System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
                // Thumbnails are built in the background. Pumping messages for up to 10 seconds
                // lets both finish. If the time runs out, the loop stops and the colour checks
                // below fail.
                while (watch.ElapsedMilliseconds < 10000 &&
                    !(viewer.Images[0].Thumbnail.IsThumbnailImageCached(size.Width, size.Height) &&
                      viewer.Images[1].Thumbnail.IsThumbnailImageCached(size.Width, size.Height)))
                    Application.DoEvents();

                Assert.NotSame(viewer.Images[0].Thumbnail, viewer.Images[1].Thumbnail);
                Assert.Same(viewer.Images[1], viewer.Images[1].Thumbnail.Source);
                // one column of cells of ThumbnailSize plus margins, the thumbnails in the cell centres
                int cell = size.Height + viewer.ThumbnailMargin.Vertical;
                int x = viewer.ClientSize.Width / 2;
                Assert.Equal(0xFF0000, Shown(viewer, x, viewer.ThumbnailMargin.Top + size.Height / 2));
                Assert.Equal(0x0000FF, Shown(viewer, x, cell + viewer.ThumbnailMargin.Top + size.Height / 2));
                Assert.Equal(0, viewer.PointToThumbnailIndex(x, size.Height / 2));
                Assert.Equal(1, viewer.PointToThumbnailIndex(x, cell + size.Height / 2));
            }
        }

        [Fact]
        public void UndoManager_UndoRestoresPixelsAndRedoChangesThemAgain()
        {
            using (VintasoftImage image = MakeBgr24(4, 3, 0x102030))
            using (UndoManager manager = new UndoManager())
            {
                InvertCommand command = new InvertCommand();
                using (new ImageProcessingUndoMonitor(manager, command))
                {
                    // The monitor is attached before the command runs, so the change is recorded.
                    // 0xFF minus each channel gives 0x102030 -> 0xEFDFCF.
                    command.ExecuteInPlace(image);
                    Assert.Equal(0xEFDFCF, PixelAt(image, 1, 1));

                    // Undo(1) steps back only the last recorded change.
                    manager.Undo(1);
                    Assert.Equal(0x102030, PixelAt(image, 1, 1));

                    manager.Redo(1);
                    Assert.Equal(0xEFDFCF, PixelAt(image, 1, 1));
                }
            }
        }

        [Fact]
        public void CompositeUndoManager_UndoAndRedoTheFocusedImageOfAViewer()
        {
            using (ImageViewer viewer = new ImageViewer())
            using (CompositeUndoManager manager = new CompositeUndoManager())
            {
                // The viewer is never shown; undo works on its image collection alone.
                viewer.Images.Add(MakeBgr24(4, 3, 0x102030));
                viewer.FocusedIndex = 0;
                InvertCommand command = new InvertCommand();
                using (new ImageViewerUndoMonitor(manager, viewer))
                using (new ImageProcessingUndoMonitor(manager, command))
                {
                    command.ExecuteInPlace(viewer.Image);
                    Assert.Equal(0xEFDFCF, PixelAt(viewer.Image, 1, 1));

                    manager.Undo(1);
                    Assert.Equal(0x102030, PixelAt(viewer.Image, 1, 1));

                    manager.Redo(1);
                    Assert.Equal(0xEFDFCF, PixelAt(viewer.Image, 1, 1));
                }
            }
        }

        [Fact]
        public void VisualToolUndoMonitor_UndoRestoresTheImageAToolChanged()
        {
            using (ImageViewer viewer = new ImageViewer())
            using (UndoManager manager = new UndoManager())
            {
                viewer.Images.Add(MakeBgr24(4, 3, 0x102030));
                viewer.FocusedIndex = 0;
                InvertingTool tool = new InvertingTool();
                viewer.VisualTool = tool;
                using (new VisualToolUndoMonitor(manager, tool))
                {
                    tool.Invert();
                    Assert.Equal(0xEFDFCF, PixelAt(viewer.Image, 1, 1));

                    manager.Undo(1);
                    Assert.Equal(0x102030, PixelAt(viewer.Image, 1, 1));
                }
            }
        }

        /// <summary>
        /// A visual tool that inverts the image of its viewer, telling about the change as image-changing tools do.
        /// </summary>
        class InvertingTool : VisualTool
        {
            /// <summary>
            /// Returning true marks this tool as one that changes images, as image-changing tools
            /// declare themselves.
            /// </summary>
            public override bool CanModifyImage
            {
                get { return true; }
            }

            public void Invert()
            {
                VintasoftImage image = ImageViewer.Image;
                // The changing event is raised before the pixels change. The undo restores the
                // image as it was at this point.
                OnImageChanging(new ImageChangedEventArgs(image));
                new InvertCommand().ExecuteInPlace(image);
                OnImageChanged(new ImageChangedEventArgs(image));
            }
        }

        [Fact]
        public void RectangularSelectionRegion_DragGivesItsRectangle()
        {
            RectangularSelectionRegion region = new RectangularSelectionRegion();
            IInteractionController builder = region.BuildingInteractionController;
            InteractionArea area = builder.InteractionAreas[0];
            PointF start = new PointF(10, 20);
            builder.OnInteraction(new InteractionEventArgs(area, InteractionAreaAction.Begin, start, start));
            builder.OnInteraction(new InteractionEventArgs(area, InteractionAreaAction.Move, start, new PointF(40, 60)));
            builder.OnInteraction(new InteractionEventArgs(area, InteractionAreaAction.End, start, new PointF(40, 60)));

            // the region starts as a 0.1 x 0.1 square, which the drag moves and scales
            RectangleF rect = region.GetBoundingBox();
            Assert.Equal(10, rect.X, 3);
            Assert.Equal(20, rect.Y, 3);
            // 40.1 = 40 + 0.1: the dragged corner lands at (40, 60), and the region keeps its
            // initial 0.1 size on top of it.
            Assert.Equal(40.1, rect.Right, 3);
            Assert.Equal(60.1, rect.Bottom, 3);
            // (45, 40) lies right of the 40.1 edge.
            Assert.True(region.IsPointOnObject(25, 40));
            Assert.False(region.IsPointOnObject(45, 40));
        }

        [Fact]
        public void ImagePrintDocument_PrintsOnePagePerImage()
        {
            VintasoftImage[] images = { MakeBgr24(40, 30, 0xFF0000), MakeBgr24(40, 30, 0x0000FF) };
            int next = 0;
            ImagePrintDocument document = new ImagePrintDocument();
            document.PrintScaleMode = PrintScaleMode.BestFit;
            document.PrintImage += (sender, e) =>
            {
                e.Image = images[next++];
                // HasMoreImages turns false once the last image is handed out, so printing stops
                // after two pages.
                e.HasMoreImages = next < images.Length;
            };
            // Pages are drawn into bitmaps instead of being sent to a printer.
            BitmapPrintController controller = new BitmapPrintController();
            document.PrintController = controller;
            document.Print();

            Assert.Equal(2, controller.Pages.Count);
            Assert.Equal(0xFF0000, controller.Pages[0].GetPixel(controller.Pages[0].Width / 2, controller.Pages[0].Height / 2).ToArgb() & 0xFFFFFF);
            Assert.Equal(0x0000FF, controller.Pages[1].GetPixel(controller.Pages[1].Width / 2, controller.Pages[1].Height / 2).ToArgb() & 0xFFFFFF);
            foreach (VintasoftImage image in images)
                image.Dispose();
        }

        [Fact]
        public void ImagePrintDocument_MosaicReleasesTheImageOfEveryCell()
        {
            VintasoftImage[] images = { MakeBgr24(40, 30, 0xFF0000), MakeBgr24(40, 30, 0x0000FF) };
            int next = 0;
            List<VintasoftImage> printed = new List<VintasoftImage>();
            ImagePrintDocument document = new ImagePrintDocument();
            document.PrintScaleMode = PrintScaleMode.Mosaic;
            // Two columns put both images on one page. ImagePrinted is still raised once per cell.
            document.MosaicColumnCount = 2;
            document.PrintImage += (sender, e) =>
            {
                e.Image = images[next++];
                e.HasMoreImages = next < images.Length;
            };
            document.ImagePrinted += (sender, e) => printed.Add(e.Image);
            document.PrintController = new BitmapPrintController();
            document.Print();

            // Order matters: the images must be reported in the order they were handed out.
            Assert.Equal(images, printed);
            foreach (VintasoftImage image in images)
                image.Dispose();
        }

        [Fact]
        public void ImagePrintDocument_ImageLandsAtTheMarginOfTheCupsPdfSheet()
        {
            // 400 x 250 pixels at 96 dpi: 300 x 187.5 points at the 1 inch (72 point) margin
            const int colour = 0x2080C0;
            using (VintasoftImage image = MakeBgr24(400, 250, colour))
            {
                // At 96 dpi, 400 x 250 pixels is 300 x 187.5 points, so the image spans x 72..372
                // and y 72..259.5 on the 72 dpi sheet.
                image.Resolution = new Resolution(96, 96);
                using (Bitmap page = PrintedSheet(() =>
                {
                    ImagePrintDocument document = new ImagePrintDocument();
                    // The job goes to the default printer, which must be the cups-pdf queue for
                    // the sheet to appear in its folder.
                    document.PrintController = new StandardPrintController();
                    document.PrintImage += (sender, e) => e.Image = image;
                    document.Print();
                }, colour))
                {
                    // The inside checks sit 4 to 6 points from the image edges, clear of any edge
                    // smoothing.
                    Assert.Equal(colour, page.GetPixel(76, 76).ToArgb() & 0xFFFFFF);
                    Assert.Equal(colour, page.GetPixel(366, 254).ToArgb() & 0xFFFFFF);
                    // 68 is left of and above the 72-point margin; 376 is right of 372; 264 is
                    // below 259.5.
                    Assert.Equal(0xFFFFFF, page.GetPixel(68, 150).ToArgb() & 0xFFFFFF);
                    Assert.Equal(0xFFFFFF, page.GetPixel(150, 68).ToArgb() & 0xFFFFFF);
                    Assert.Equal(0xFFFFFF, page.GetPixel(376, 150).ToArgb() & 0xFFFFFF);
                    Assert.Equal(0xFFFFFF, page.GetPixel(150, 264).ToArgb() & 0xFFFFFF);
                }
            }
        }

        /// <summary>
        /// Prints, then returns the first page (72 dpi) of the new sheet in the cups-pdf "Out" folder that shows
        /// the colour: other jobs may print at the same time.
        /// </summary>
        static Bitmap PrintedSheet(Action print, int rgb)
        {
            string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            // The first line starting with "Out " gives the folder, with ${HOME} expanded. Without
            // such a line, ~/PDF is used.
            string folder = File.ReadAllLines("/etc/cups/cups-pdf.conf").Where(line => line.StartsWith("Out ")).Select(line => line.Substring(4).Trim().Replace("${HOME}", home)).DefaultIfEmpty(Path.Combine(home, "PDF")).First();
            Directory.CreateDirectory(folder);
            // Files present before printing are ignored. seen.Add is true only for a name not yet
            // seen, so each new file is examined once.
            HashSet<string> seen = new HashSet<string>(Directory.GetFiles(folder, "*.pdf"));
            print();
            // The folder is polled 120 times, 500 ms apart: about one minute before the timeout.
            for (int i = 0; i < 120; i++, Thread.Sleep(500))
                foreach (string file in Directory.GetFiles(folder, "*.pdf").Where(seen.Add))
                {
                    // cups-pdf may still be writing the file
                    for (long length = -1; length != new FileInfo(file).Length; Thread.Sleep(1000))
                        length = new FileInfo(file).Length;
                    // The file size has now stayed the same for one second. At 72 dpi one pixel is
                    // one point.
                    Bitmap page = PdfRenderTests.RenderFirstPage(File.ReadAllBytes(file), 72);
                    // Every second pixel is enough to find a solid colour area. A matching colour
                    // picks this job's sheet out from other jobs.
                    for (int y = 0; y < page.Height; y += 2)
                        for (int x = 0; x < page.Width; x += 2)
                            if ((page.GetPixel(x, y).ToArgb() & 0xFFFFFF) == rgb)
                                return page;
                    // A sheet of another job is released, and its file stays in seen.
                    page.Dispose();
                }
            throw new TimeoutException("no sheet of the job");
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
                // PageBounds is in hundredths of an inch, so one bitmap pixel is 1/100 inch.
                Bitmap page = new Bitmap(e.PageBounds.Width, e.PageBounds.Height);
                Pages.Add(page);
                graphics = Graphics.FromImage(page);
                // A new bitmap is transparent black. Clearing it makes unprinted areas read as
                // white.
                graphics.Clear(Color.White);
                return graphics;
            }

            public override void OnEndPage(PrintDocument document, PrintPageEventArgs e)
            {
                // The bitmap stays in Pages; only its drawing surface is released here.
                graphics.Dispose();
            }
        }
    }
}
