using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Annotation;
using Vintasoft.Imaging.Annotation.Formatters;
using Vintasoft.Imaging.Annotation.Pdf;
using Vintasoft.Imaging.Annotation.Pdf.Print;
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.Drawing;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Annotations;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The printing test registers a codec: it runs with the other tests that do (no parallel run).
    /// </summary>
    [Collection("PdfDrawing")]
    public class AnnotationConverterTests
    {
        public AnnotationConverterTests()
        {
            TestLicence.Use();
        }

        /// <summary>
        /// A document of one empty page of the given size (in points), saved.
        /// </summary>
        static byte[] CreateDocument(Action<PdfPage> change, float width, float height)
        {
            using (PdfDocument document = new PdfDocument())
            {
                PdfPage page = new PdfPage(document, new RectangleF(0, 0, width, height));
                document.Pages.Add(page);
                change(page);
                MemoryStream stream = new MemoryStream();
                document.Save(stream);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// A document of one 400 x 300 point page with the image annotations of the stream (a 96 dpi
        /// image) converted onto it, saved.
        /// </summary>
        static byte[] ConvertOntoPage(MemoryStream stream)
        {
            return CreateDocument(page =>
            {
                stream.Position = 0;
                page.Annotations = new PdfAnnotationList(page.Document);
                foreach (PdfAnnotation annotation in AnnotationConverter.ConvertToPdfAnnotations(stream, new Resolution(96, 96), page))
                    page.Annotations.Add(annotation);
            }, 400, 300);
        }

        [Fact]
        public void RectangleLineAndFreeTextOfAnImageBecomePdfAnnotationsWithTheirRectanglesAndColours()
        {
            // the annotations of a 96 dpi image (pixels), saved in the Vintasoft format
            RectangleAnnotationData rectangle = new RectangleAnnotationData();
            rectangle.Location = new PointF(100, 100);
            rectangle.Size = new SizeF(80, 40);
            rectangle.Outline = new AnnotationPen(Color.Red, 4);
            rectangle.FillBrush = new AnnotationSolidBrush(Color.Yellow);
            LineAnnotationData line = new LineAnnotationData();
            line.StartPoint = new PointF(160, 200);
            line.EndPoint = new PointF(240, 200);
            line.Outline = new AnnotationPen(Color.Blue, 2);
            FreeTextAnnotationData freeText = new FreeTextAnnotationData();
            freeText.TextData.Location = new PointF(300, 60);
            freeText.TextData.Size = new SizeF(120, 40);
            freeText.TextData.Text = "Note";
            freeText.TextData.Outline = new AnnotationPen(Color.Green, 1);
            freeText.LeaderData.Points.AddRange(new PointF[] { new PointF(200, 60), new PointF(240, 60) });
            AnnotationDataCollection annotations = new AnnotationDataCollection();
            annotations.AddRange(new AnnotationData[] { rectangle, line, freeText });
            MemoryStream stream = new MemoryStream();
            new AnnotationVintasoftBinaryFormatter().Serialize(stream, annotations);

            byte[] data = ConvertOntoPage(stream);

            using (PdfDocument document = new PdfDocument(new MemoryStream(data)))
            {
                PdfAnnotationList read = document.Pages[0].Annotations;
                // pixels become points (x 0.75) with y from the bottom of the 300 point page
                PdfRectangleAnnotation square = Assert.IsType<PdfRectangleAnnotation>(read[0]);
                Assert.Equal(new RectangleF(45, 210, 60, 30), square.Rectangle);
                Assert.Equal(Color.Red.ToArgb(), square.Color.ToArgb());
                Assert.Equal(3, square.BorderStyle.Width);
                Assert.NotNull(square.Appearances);
                PdfLineAnnotation pdfLine = Assert.IsType<PdfLineAnnotation>(read[1]);
                Assert.Equal(new PointF(120, 150), pdfLine.StartPoint);
                Assert.Equal(new PointF(180, 150), pdfLine.EndPoint);
                Assert.Equal(Color.Blue.ToArgb(), pdfLine.Color.ToArgb());
                // the free text gives its leader line and its text; their subtype names are hidden
                // texts (empty in this build), so they are read back as plain annotations
                Assert.Equal(4, read.Count);
                PdfAnnotation text = read[3];
                Assert.Equal(new RectangleF(180, 240, 90, 30), text.Rectangle);
                Assert.Equal(Color.Green.ToArgb(), text.Color.ToArgb());
            }
        }

        [Fact]
        public void LineWithAFilledArrowEndIsRenderedWithTheArrowHead()
        {
            LineAnnotationData line = new LineAnnotationData();
            line.StartPoint = new PointF(100, 200);
            line.EndPoint = new PointF(300, 200);
            line.Outline = new AnnotationPen(Color.Blue, 2);
            // a head 20 x 20 pixels (15 x 15 points)
            line.Outline.EndCap = new LineCap(LineCapStyles.FilledArrow, new SizeF(20, 20));
            MemoryStream stream = new MemoryStream();
            new AnnotationVintasoftBinaryFormatter().Serialize(stream, line);

            byte[] data = ConvertOntoPage(stream);

            // the line runs from (75, 150) to (225, 150) in points; the page is rendered at 72 dpi
            using (PdfDocument document = new PdfDocument(new MemoryStream(data)))
            {
                PdfRenderingSettings settings = new PdfRenderingSettings();
                settings.Resolution = new Resolution(72, 72);
                settings.DrawPdfAnnotations = true;
                using (VintasoftImage image = document.Pages[0].Render(settings, null, null))
                using (Bitmap page = image.GetAsBitmap())
                {
                    // inside the head, 12 points back from its tip and 3 points off the line
                    Assert.Equal(Color.Blue.ToArgb(), page.GetPixel(213, 300 - 153).ToArgb());
                    // the same distance off the line, before the head
                    Assert.Equal(Color.White.ToArgb(), page.GetPixel(150, 300 - 153).ToArgb());
                }
            }
        }

        [Fact]
        public void LinkOutlineIsTheFourCornersOfItsRectangle()
        {
            using (PdfDocument document = new PdfDocument())
            {
                PdfPage page = new PdfPage(document, new RectangleF(0, 0, 400, 300));
                document.Pages.Add(page);
                Type wrapperType = typeof(AnnotationConverter).Assembly.GetType("AnnotationAppearances.LinkAnnotationWrapper");
                object wrapper = Activator.CreateInstance(wrapperType, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null,
                    new object[] { new LinkAnnotationData(), page }, null);
                System.Reflection.BindingFlags member = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
                wrapperType.GetProperty("Rectangle", member).SetValue(wrapper, new RectangleF(10, 20, 80, 40));

                PointF[] outline = (PointF[])wrapperType.GetMethod("GetOutlinePoints", member).Invoke(wrapper, null);

                Assert.Equal(new PointF[] { new PointF(10, 20), new PointF(10, 60), new PointF(90, 60), new PointF(90, 20) }, outline);
            }
        }

        [Fact]
        public void AnnotatedPdfPagePrintedShowsTheAnnotationOnThePage()
        {
            if (!Vintasoft.Imaging.Codecs.AvailableCodecs.IsCodecAvailable("Pdf"))
                Vintasoft.Imaging.Codecs.AvailableCodecs.AddCodec(new Vintasoft.Imaging.Codecs.Decoders.PdfCodec());
            string path = Path.Combine(Path.GetTempPath(), "n28_print_" + Guid.NewGuid().ToString("N") + ".pdf");
            // a blue page, twice as wide as high
            File.WriteAllBytes(path, CreateDocument(page =>
            {
                using (PdfGraphics graphics = page.GetGraphics())
                    graphics.FillRectangle(new PdfBrush(Color.Blue), new RectangleF(0, 0, 200, 100));
            }, 200, 100));
            try
            {
                using (ImageCollection images = new ImageCollection())
                {
                    images.Add(path);
                    AnnotationDataController controller = new AnnotationDataController(images);
                    // a red rectangle over the middle of the page image (in device-independent pixels)
                    SizeF size = new SizeF(images[0].Width * 96f / images[0].Resolution.Horizontal, images[0].Height * 96f / images[0].Resolution.Vertical);
                    RectangleAnnotationData rectangle = new RectangleAnnotationData();
                    rectangle.Location = new PointF(size.Width / 2, size.Height / 2);
                    rectangle.Size = new SizeF(size.Width / 4, size.Height / 4);
                    rectangle.Outline = new AnnotationPen(Color.Red, 1);
                    rectangle.FillBrush = new AnnotationSolidBrush(Color.Red);
                    controller.GetAnnotations(0).Add(rectangle);
                    // the printer graphics of Mono has empty visible bounds, so the clip the document
                    // sets around the page hides all drawing there: the pages are printed to images
                    PreviewPrintController preview = new PreviewPrintController();
                    using (AnnotatedPdfPrintDocument printDocument = new AnnotatedPdfPrintDocument(controller))
                    {
                        printDocument.PrintController = preview;
                        printDocument.PrintImage += (sender, e) =>
                        {
                            e.Image = images[0];
                            e.HasMoreImages = false;
                        };
                        printDocument.Print();
                    }
                    images.ClearAndDisposeItems();
                    PreviewPageInfo[] pages = preview.GetPreviewPageInfo();
                    Assert.Single(pages);
                    Bitmap page = (Bitmap)pages[0].Image;
                    // the printed page: the left, top and bottom of the blue (its right may lie beyond the paper)
                    int left = int.MaxValue, top = int.MaxValue, bottom = -1;
                    for (int y = 0; y < page.Height; y++)
                        for (int x = 0; x < page.Width; x++)
                            if (page.GetPixel(x, y).ToArgb() == Color.Blue.ToArgb())
                            {
                                left = Math.Min(left, x);
                                top = Math.Min(top, y);
                                bottom = Math.Max(bottom, y);
                            }
                    Assert.True(bottom > top);
                    // the middle of the page is red; the page a little above the annotation stays blue
                    int middleX = left + (bottom - top), middleY = (top + bottom) / 2;
                    Assert.Equal(Color.Red.ToArgb(), page.GetPixel(middleX, middleY).ToArgb());
                    Assert.Equal(Color.Blue.ToArgb(), page.GetPixel(middleX, top + (bottom - top) / 4).ToArgb());
                }
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
