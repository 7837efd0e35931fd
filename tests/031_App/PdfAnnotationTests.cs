using System;
using System.Drawing;
using System.IO;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Annotations;
using Xunit;

namespace Tests
{
    public class PdfAnnotationTests
    {
        public PdfAnnotationTests()
        {
            TestLicence.Use();
        }

        static PdfPage AddPage(PdfDocument document)
        {
            PdfPage page = new PdfPage(document, new RectangleF(0, 0, 200, 100));
            document.Pages.Add(page);
            page.Annotations = new PdfAnnotationList(document);
            return page;
        }

        static byte[] Save(PdfDocument document)
        {
            MemoryStream stream = new MemoryStream();
            document.Save(stream);
            return stream.ToArray();
        }

        [Fact]
        public void AddedAnnotationsAreReadBackWithTypesAndRectangles()
        {
            byte[] data;
            using (PdfDocument document = new PdfDocument())
            {
                PdfPage page = AddPage(document);
                PdfLinkAnnotation link = new PdfLinkAnnotation(page);
                link.Rectangle = new RectangleF(10, 20, 60, 15);
                page.Annotations.Add(link);
                PdfRectangleAnnotation square = new PdfRectangleAnnotation(page);
                square.Rectangle = new RectangleF(100, 30, 50, 40);
                square.InteriorColor = Color.Yellow;
                page.Annotations.Add(square);
                data = Save(document);
            }
            using (PdfDocument document = new PdfDocument(new MemoryStream(data)))
            {
                PdfAnnotationList annotations = document.Pages[0].Annotations;
                Assert.Equal(2, annotations.Count);
                Assert.IsType<PdfLinkAnnotation>(annotations[0]);
                Assert.Equal(new RectangleF(10, 20, 60, 15), annotations[0].Rectangle);
                PdfRectangleAnnotation square = Assert.IsType<PdfRectangleAnnotation>(annotations[1]);
                Assert.Equal(new RectangleF(100, 30, 50, 40), square.Rectangle);
                Assert.Equal(Color.Yellow.ToArgb(), square.InteriorColor.ToArgb());
                Assert.Same(document.Pages[0], square.Page);
            }
        }

        [Fact]
        public void GeneratedPolygonAppearanceIsRendered()
        {
            byte[] data;
            using (PdfDocument document = new PdfDocument())
            {
                PdfPage page = AddPage(document);
                PdfPolygonAnnotation polygon = new PdfPolygonAnnotation(page);
                PointF[] points = { new PointF(20, 20), new PointF(180, 20), new PointF(180, 80), new PointF(20, 80) };
                polygon.Points = points;
                polygon.Color = Color.Red;
                polygon.BorderWidth = 4;
                polygon.AppearanceGenerator.SetAnnotationRectangle(polygon, points);
                polygon.UpdateAppearance();
                page.Annotations.Add(polygon);
                data = Save(document);
            }
            // 72 dpi: one pixel a point; the page y axis runs upwards
            using (PdfDocument document = new PdfDocument(new MemoryStream(data)))
            {
                PdfRenderingSettings settings = new PdfRenderingSettings();
                settings.Resolution = new Resolution(72, 72);
                settings.DrawPdfAnnotations = true;
                using (VintasoftImage image = document.Pages[0].Render(settings, null, null))
                using (Bitmap bitmap = image.GetAsBitmap())
                {
                    Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(100, 100 - 20).ToArgb());
                    Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(20, 50).ToArgb());
                    Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(100, 50).ToArgb());
                    Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(5, 5).ToArgb());
                }
            }
        }

        [Fact]
        public void AnnotationsOfAFileGetTheClassOfTheirSubtype()
        {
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

        [Fact]
        public void AppearanceOfAnnotationWithoutFittingGeneratorIsRefused()
        {
            using (PdfDocument document = new PdfDocument())
            {
                PdfPage page = AddPage(document);
                PdfPolygonAnnotation polygon = new PdfPolygonAnnotation(page);
                Assert.Throws<ArgumentException>(() => new PdfPolylineAnnotationAppearanceGenerator().SetAppearance(polygon));
                Assert.Throws<ArgumentNullException>(() => new PdfPolygonAnnotationAppearanceGenerator().SetAppearance(null));
                Assert.Throws<InvalidOperationException>(() => new PdfLinkAnnotation(page).UpdateAppearance());
            }
        }
    }
}
