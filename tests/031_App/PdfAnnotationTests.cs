using System;
using System.Drawing;
using System.IO;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Annotations;
using Vintasoft.Imaging.Pdf.Tree.Fonts;
using Xunit;

namespace Tests
{
    public class PdfAnnotationTests
    {
        public PdfAnnotationTests()
        {
            // xUnit makes a new instance for each test, so the licence is applied before every
            // test.
            TestLicence.Use();
        }

        /// <summary>
        /// A 200 x 100 point page whose annotation list is set here, so callers can Add to
        /// page.Annotations straight away.
        /// </summary>
        static PdfPage AddPage(PdfDocument document)
        {
            PdfPage page = new PdfPage(document, new RectangleF(0, 0, 200, 100));
            document.Pages.Add(page);
            page.Annotations = new PdfAnnotationList(document);
            return page;
        }

        /// <summary>
        /// A new document of one page, the annotations the action adds to the page, saved.
        /// </summary>
        static byte[] Create(Action<PdfDocument, PdfPage> addAnnotations)
        {
            using (PdfDocument document = new PdfDocument())
            {
                addAnnotations(document, AddPage(document));
                // ToArray returns the whole content whatever the stream position, so no rewind is
                // needed after Save.
                MemoryStream stream = new MemoryStream();
                document.Save(stream);
                return stream.ToArray();
            }
        }

        [Fact]
        public void AddedAnnotationsAreReadBackWithTypesAndRectangles()
        {
            // Whole-number rectangles, so they compare exactly after the round trip.
            byte[] data = Create((document, page) =>
            {
                PdfLinkAnnotation link = new PdfLinkAnnotation(page);
                link.Rectangle = new RectangleF(10, 20, 60, 15);
                page.Annotations.Add(link);
                PdfRectangleAnnotation square = new PdfRectangleAnnotation(page);
                square.Rectangle = new RectangleF(100, 30, 50, 40);
                square.InteriorColor = Color.Yellow;
                page.Annotations.Add(square);
            });
            using (PdfDocument document = new PdfDocument(new MemoryStream(data)))
            {
                PdfAnnotationList annotations = document.Pages[0].Annotations;
                Assert.Equal(2, annotations.Count);
                Assert.IsType<PdfLinkAnnotation>(annotations[0]);
                Assert.Equal(new RectangleF(10, 20, 60, 15), annotations[0].Rectangle);
                PdfRectangleAnnotation square = Assert.IsType<PdfRectangleAnnotation>(annotations[1]);
                Assert.Equal(new RectangleF(100, 30, 50, 40), square.Rectangle);
                // Color equality also compares whether a colour is a named one; ToArgb compares
                // only the value.
                Assert.Equal(Color.Yellow.ToArgb(), square.InteriorColor.ToArgb());
                // The annotation read back refers to the same page object that the document's page
                // list holds.
                Assert.Same(document.Pages[0], square.Page);
            }
        }

        [Fact]
        public void GeneratedPolygonAppearanceIsRendered()
        {
            byte[] data = Create((document, page) =>
            {
                PdfPolygonAnnotation polygon = new PdfPolygonAnnotation(page);
                PointF[] points = { new PointF(20, 20), new PointF(180, 20), new PointF(180, 80), new PointF(20, 80) };
                polygon.Points = points;
                polygon.Color = Color.Red;
                polygon.BorderWidth = 4;
                // The rectangle is set from the points before the appearance is generated for the
                // annotation.
                polygon.AppearanceGenerator.SetAnnotationRectangle(polygon, points);
                polygon.AppearanceGenerator.SetAppearance(polygon);
                page.Annotations.Add(polygon);
            });
            // the page y axis runs upwards
            using (Bitmap bitmap = Render(data))
            {
                // At 72 dpi the 200 x 100 point page becomes a 200 x 100 pixel bitmap, so page y
                // 20, the bottom edge, is row 100 - 20 = 80. The 4 point border spans about 18 to
                // 22 around each edge, so edge pixels are red. The centre (100, 50), inside the
                // unfilled polygon, and (5, 5), outside it, stay white.
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(100, 100 - 20).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(20, 50).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(100, 50).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(5, 5).ToArgb());
            }
        }

        [Fact]
        public void AnnotationsOfAFileGetTheClassOfTheirSubtype()
        {
            // The references take the list as numbered from 1: catalog 1, pages 2, page 3,
            // annotations 4 to 6.
            string[] objects = new string[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Annots [4 0 R 5 0 R 6 0 R] >>",
                "<< /Type /Annot /Subtype /Link /Rect [10 10 50 30] /A << /S /URI /URI (http://localhost/) >> >>",
                "<< /Type /Annot /Subtype /Polygon /Rect [0 0 100 100] /Vertices [0 0 100 0 50 100] /IC [0 0 1] >>",
                "<< /Type /Annot /Subtype /Caret /Rect [0 0 5 5] >>",
            };
            using (PdfDocument document = new PdfDocument(new MemoryStream(PdfRenderTests.WritePdf(objects))))
            {
                PdfAnnotationList annotations = document.Pages[0].Annotations;
                PdfLinkAnnotation link = Assert.IsType<PdfLinkAnnotation>(annotations[0]);
                // the action is read; its class (PdfUriAction) needs the hidden name of its type key
                Assert.IsAssignableFrom<PdfAction>(link.Action);
                Assert.IsType<PdfPolygonAnnotation>(annotations[1]);
                // an annotation type without a class of its own is read as a plain annotation
                Assert.Equal(typeof(PdfAnnotation), annotations[2].GetType());
            }
        }

        /// <summary>
        /// Counts the actions it executes; throws past 10, so a sequence that does not end fails.
        /// </summary>
        class CountingActionExecutor : PdfActionExecutorBase
        {
            public int Count;

            public override bool ExecuteAction(PdfAction action, PdfTriggerEventArgs args)
            {
                // The eleventh call throws, so up to ten actions run normally.
                if (++Count > 10)
                    throw new InvalidOperationException("the sequence does not end");
                return true;
            }
        }

        /// <summary>
        /// Object 5's Next names object 5 itself, so the chain runs a, b, b and on. The sequence
        /// has to stop at an action already run, which gives a count of 2; without that stop the
        /// executor throws on its eleventh call.
        /// </summary>
        [Fact]
        public void ActionWhoseNextEntryRefersToItselfRunsOnce()
        {
            string[] objects = new string[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Annots [4 0 R] >>",
                "<< /Type /Annot /Subtype /Link /Rect [10 10 50 30] /A << /S /URI /URI (http://localhost/a) /Next 5 0 R >> >>",
                "<< /S /URI /URI (http://localhost/b) /Next 5 0 R >>",
            };
            using (PdfDocument document = new PdfDocument(new MemoryStream(PdfRenderTests.WritePdf(objects))))
            {
                PdfLinkAnnotation link = (PdfLinkAnnotation)document.Pages[0].Annotations[0];
                CountingActionExecutor executor = new CountingActionExecutor();
                executor.ExecuteActionSequence(link.Action, new PdfTriggerEventArgs(link, null));
                Assert.Equal(2, executor.Count);
            }
        }

        [Fact]
        public void AppearanceOfAnnotationWithoutFittingGeneratorIsRefused()
        {
            using (PdfDocument document = new PdfDocument())
            {
                PdfPage page = AddPage(document);
                PdfPolygonAnnotation polygon = new PdfPolygonAnnotation(page);
                // The polyline generator refuses a polygon annotation with ArgumentException.
                Assert.Throws<ArgumentException>(() => new PdfPolylineAnnotationAppearanceGenerator().SetAppearance(polygon));
            }
        }

        /// <summary>
        /// Renders the first page with its annotations at 72 dpi (a pixel a point).
        /// </summary>
        static Bitmap Render(byte[] data)
        {
            using (PdfDocument document = new PdfDocument(new MemoryStream(data)))
            {
                PdfRenderingSettings settings = new PdfRenderingSettings();
                settings.Resolution = new Resolution(72, 72);
                // Set so the annotations appear in the bitmap as well as the page content.
                settings.DrawPdfAnnotations = true;
                using (VintasoftImage image = document.Pages[0].Render(settings, null, null))
                    return image.GetAsBitmap();
            }
        }

        /// <summary>
        /// Counts the dark pixels of the rendered first page inside and outside a rectangle of the page (y up).
        /// </summary>
        static int[] CountDarkPixels(byte[] data, RectangleF rect)
        {
            using (Bitmap bitmap = Render(data))
            {
                int[] result = new int[2];
                for (int y = 0; y < bitmap.Height; y++)
                    for (int x = 0; x < bitmap.Width; x++)
                        if (bitmap.GetPixel(x, y).R < 128 && bitmap.GetPixel(x, y).G < 128)
                            result[rect.Contains(x + 0.5f, bitmap.Height - y - 0.5f) ? 0 : 1]++;
                return result;
            }
        }

        static byte[] CreateFreeText(RectangleF rect, string text, float fontSize)
        {
            return Create((document, page) =>
            {
                PdfFreeTextAnnotation freeText = new PdfFreeTextAnnotation(page);
                freeText.Rectangle = rect;
                freeText.Contents = text;
                // no border: the callout entry's key is a hidden text, the same (empty) one as the
                // default appearance's, and a border would read the appearance string as callout points
                freeText.BorderWidth = 0;
                freeText.SetTextDefaultAppearance(document.FontManager.GetStandardFont(PdfStandardFontType.Helvetica), fontSize, Color.Blue);
                // the default appearance is read back through the content-element model; size 0
                // (automatic) reads as the size measured for the text in the rectangle
                if (fontSize > 0)
                    Assert.Equal(fontSize, freeText.FontSize);
                else
                    Assert.True(freeText.FontSize > 8);
                Assert.Equal(Color.Blue.ToArgb(), freeText.TextColor.ToArgb());
                freeText.AppearanceGenerator.SetAppearance(freeText);
                page.Annotations.Add(freeText);
            });
        }

        [Fact]
        public void FreeTextAnnotationIsSavedWithItsTextInItsAppearance()
        {
            RectangleF rect = new RectangleF(20, 20, 160, 40);
            byte[] data = CreateFreeText(rect, "Hello", 20);
            using (PdfDocument document = new PdfDocument(new MemoryStream(data)))
            {
                // its subtype is a hidden text: it is read back as a plain annotation
                PdfAnnotation annotation = document.Pages[0].Annotations[0];
                Assert.Equal(rect, annotation.Rectangle);
                Assert.Equal("Hello", annotation.Contents);
                Assert.NotNull(annotation.Appearances);
            }
            int[] dark = CountDarkPixels(data, rect);
            Assert.True(dark[0] > 50, "glyph pixels in the rectangle: " + dark[0]);
            // Nothing dark may fall outside the rectangle.
            Assert.Equal(0, dark[1]);
        }

        [Fact]
        public void FreeTextWithFontSizeZeroGetsTheSizeThatFillsItsRectangle()
        {
            RectangleF rect = new RectangleF(20, 20, 160, 60);
            int small = CountDarkPixels(CreateFreeText(rect, "Hi", 8), rect)[0];
            int[] auto = CountDarkPixels(CreateFreeText(rect, "Hi", 0), rect);
            // Glyph area grows roughly with the square of the size, so more than four times the
            // pixels of size 8 means an automatic size of roughly 16 or above.
            Assert.True(auto[0] > 4 * small, "auto size " + auto[0] + ", size 8 " + small);
            Assert.Equal(0, auto[1]);
        }

        [Fact]
        public void CalloutLineOfOtherThanThreePointsIsRefused()
        {
            using (PdfDocument document = new PdfDocument())
            {
                PdfFreeTextAnnotation freeText = new PdfFreeTextAnnotation(AddPage(document));
                Assert.Throws<ArgumentOutOfRangeException>(() => freeText.CalloutLinePoints = new PointF[2]);
            }
        }
    }
}
