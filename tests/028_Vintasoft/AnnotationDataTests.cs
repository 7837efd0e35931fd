using System;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using Vintasoft.Imaging;
using Vintasoft.Imaging.Annotation;
using Vintasoft.Imaging.Annotation.Formatters;
using Vintasoft.Imaging.Codecs.Encoders;
using Xunit;

namespace Tests
{
    public class AnnotationDataTests
    {
        public AnnotationDataTests()
        {
            TestLicence.Use();
        }

        static RectangleAnnotationData MakeRectangle()
        {
            RectangleAnnotationData rect = new RectangleAnnotationData();
            rect.Location = new PointF(50, 40);
            rect.Size = new SizeF(30, 20);
            rect.Rotation = 15;
            rect.Name = "first";
            rect.Outline = new AnnotationPen(Color.Red, 3);
            rect.FillBrush = new AnnotationSolidBrush(Color.Blue);
            return rect;
        }

        static LinesAnnotationData MakeLines(PointF location)
        {
            LinesAnnotationData lines = new LinesAnnotationData();
            lines.Location = location;
            lines.Points.AddRange(new PointF[] { new PointF(0, 0), new PointF(40, 10), new PointF(20, 30) });
            lines.Outline = new AnnotationPen(Color.Green, 2);
            return lines;
        }

        [Fact]
        public void AnnotationsOfTwoPagesSavedIntoTiffAreLoadedBackEqual()
        {
            string path = Path.Combine(Path.GetTempPath(), "a28_" + Guid.NewGuid().ToString("N") + ".tif");
            try
            {
                using (ImageCollection images = new ImageCollection())
                {
                    images.AddRange(new VintasoftImage[] {
                        new VintasoftImage(200, 100, PixelFormat.Bgr24), new VintasoftImage(150, 120, PixelFormat.Bgr24) });
                    AnnotationDataController controller = new AnnotationDataController(images);
                    controller.GetAnnotations(0).Add(MakeRectangle());
                    controller.GetAnnotations(1).Add(MakeLines(new PointF(10, 20)));
                    images.SaveSync(path, new TiffEncoder());
                }

                using (ImageCollection images = new ImageCollection())
                {
                    images.Add(path);
                    AnnotationDataController controller = new AnnotationDataController(images);
                    Assert.Equal(2, images.Count);

                    AnnotationDataCollection page1 = controller.GetAnnotations(0);
                    Assert.Equal(1, page1.Count);
                    RectangleAnnotationData rect = Assert.IsType<RectangleAnnotationData>(page1[0]);
                    Assert.Equal(new PointF(50, 40), rect.Location);
                    Assert.Equal(new SizeF(30, 20), rect.Size);
                    Assert.Equal(15f, rect.Rotation);
                    Assert.Equal("first", rect.Name);
                    Assert.Equal(Color.Red.ToArgb(), rect.Outline.Color.ToArgb());
                    Assert.Equal(3f, rect.Outline.Width);
                    Assert.Equal(Color.Blue.ToArgb(), ((AnnotationSolidBrush)rect.FillBrush).Color.ToArgb());

                    AnnotationDataCollection page2 = controller.GetAnnotations(1);
                    Assert.Equal(1, page2.Count);
                    LinesAnnotationData lines = Assert.IsType<LinesAnnotationData>(page2[0]);
                    Assert.Equal(new PointF(10, 20), lines.Location);
                    Assert.Equal(new PointF[] { new PointF(0, 0), new PointF(40, 10), new PointF(20, 30) }, lines.Points.ToArray());
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        // The WANG block names come from the hidden string table (empty here), so only marks
        // that carry no named block of their own (rectangles) come back.
        [Fact]
        public void WangRoundTripThroughATiffPageKeepsRectangles()
        {
            string path = Path.Combine(Path.GetTempPath(), "a28_" + Guid.NewGuid().ToString("N") + ".tif");
            try
            {
                using (ImageCollection images = new ImageCollection())
                {
                    // 192 dpi: the formatter writes image pixels and reads back device-independent pixels
                    VintasoftImage image = new VintasoftImage(200, 200, PixelFormat.Bgr24);
                    image.Resolution = new Resolution(192, 192);
                    images.Add(image);
                    RectangleAnnotationData hollow = new RectangleAnnotationData();
                    hollow.Location = new PointF(60, 50);
                    hollow.Size = new SizeF(40, 30);
                    hollow.Outline = new AnnotationPen(Color.Red, 2);
                    hollow.FillBrush = new AnnotationSolidBrush(Color.Transparent);
                    RectangleAnnotationData filled = new RectangleAnnotationData();
                    filled.Location = new PointF(20, 70);
                    filled.Size = new SizeF(10, 8);
                    filled.Border = false;
                    filled.FillBrush = new AnnotationSolidBrush(Color.Yellow);
                    AnnotationDataCollection annotations = new AnnotationDataController(images).GetAnnotations(0);
                    annotations.Add(hollow);
                    annotations.Add(filled);
                    TiffEncoder encoder = new TiffEncoder();
                    encoder.AnnotationsFormat = AnnotationsFormat.Wang;
                    images.SaveSync(path, encoder);
                }
                using (ImageCollection images = new ImageCollection())
                {
                    images.Add(path);
                    AnnotationDataCollection loaded = new AnnotationDataController(images).GetAnnotations(0);
                    Assert.Equal(2, loaded.Count);
                    RectangleAnnotationData hollow = Assert.IsType<RectangleAnnotationData>(loaded[0]);
                    Assert.Equal(new PointF(60, 50), hollow.Location);
                    Assert.Equal(new SizeF(40, 30), hollow.Size);
                    Assert.True(hollow.Border);
                    Assert.Equal(Color.Red.ToArgb(), hollow.Outline.Color.ToArgb());
                    Assert.Equal(2f, hollow.Outline.Width);
                    RectangleAnnotationData filled = Assert.IsType<RectangleAnnotationData>(loaded[1]);
                    Assert.Equal(new PointF(20, 70), filled.Location);
                    Assert.Equal(new SizeF(10, 8), filled.Size);
                    Assert.False(filled.Border);
                    Assert.Equal(Color.Yellow.ToArgb(), ((AnnotationSolidBrush)filled.FillBrush).Color.ToArgb());
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void XmpAnnotationsOfATiffPageAreRecognisedAndLoaded()
        {
            string path = Path.Combine(Path.GetTempPath(), "a28_" + Guid.NewGuid().ToString("N") + ".tif");
            try
            {
                using (ImageCollection images = new ImageCollection())
                {
                    images.AddRange(new VintasoftImage[] { new VintasoftImage(100, 100, PixelFormat.Bgr24) });
                    FreeTextAnnotationData freeText = new FreeTextAnnotationData();
                    freeText.Text = "note";
                    freeText.TextPadding = new PaddingF(2);
                    freeText.TextData.Location = new PointF(40, 30);
                    freeText.TextData.Size = new SizeF(50, 20);
                    freeText.LeaderPoints.AddRange(new PointF[] { new PointF(10, 10), new PointF(15, 30) });
                    new AnnotationDataController(images).GetAnnotations(0).Add(freeText);
                    TiffEncoder encoder = new TiffEncoder();
                    encoder.AnnotationsFormat = AnnotationsFormat.VintasoftXmp;
                    images.SaveSync(path, encoder);
                }
                using (ImageCollection images = new ImageCollection())
                {
                    images.Add(path);
                    AnnotationDataCollection loaded = new AnnotationDataController(images).GetAnnotations(0);
                    FreeTextAnnotationData freeText = Assert.IsType<FreeTextAnnotationData>(Assert.Single(loaded));
                    Assert.Equal("note", freeText.Text);
                    Assert.Equal(new PaddingF(2), freeText.TextPadding);
                    Assert.Equal(new PointF(40, 30), freeText.TextData.Location);
                    Assert.Equal(new PointF(15, 30), freeText.LeaderPoints[1]);
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void DamagedAnnotationInBinaryDataIsReportedAndTheOthersLoad()
        {
            AnnotationVintasoftBinaryFormatter formatter = new AnnotationVintasoftBinaryFormatter();
            byte[] data;
            using (MemoryStream stream = new MemoryStream())
            {
                formatter.Serialize(stream, new AnnotationData[] { MakeRectangle(), MakeLines(PointF.Empty) });
                data = stream.ToArray();
            }
            // spoil the first annotation's serialized bytes (after the 27-byte header and its length)
            for (int i = 31; i < 31 + 40; i++)
                data[i] = 0xFF;

            int reported = 0;
            formatter.AnnotationDataDeserializationException += (s, e) => reported++;
            AnnotationData[] result = (AnnotationData[])formatter.Deserialize(new MemoryStream(data));

            Assert.Equal(1, reported);
            Assert.IsType<LinesAnnotationData>(Assert.Single(result));
        }

        [Fact]
        public void RectangleSerializedWithOptionsBelow70KeepsItsFill()
        {
            StreamingContext context = new StreamingContext(StreamingContextStates.All, 60);
            RectangleAnnotationData rect = MakeRectangle();
            SerializationInfo info = new SerializationInfo(typeof(RectangleAnnotationData), new FormatterConverter());
            rect.GetObjectData(info, context);
            RectangleAnnotationData loaded = new RectangleAnnotationData(info, context);
            Assert.Equal(Color.Blue.ToArgb(), ((AnnotationSolidBrush)loaded.FillBrush).Color.ToArgb());

            rect.FillBrush = null;
            info = new SerializationInfo(typeof(RectangleAnnotationData), new FormatterConverter());
            rect.GetObjectData(info, context);
            Assert.Null(new RectangleAnnotationData(info, context).FillBrush);
        }

        [Fact]
        public void LinearGradientBrushWithoutPresetColorsIsConverted()
        {
            using (System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(
                new Rectangle(0, 0, 10, 10), Color.Red, Color.Blue, System.Drawing.Drawing2D.LinearGradientMode.Horizontal))
            {
                AnnotationLinearGradientBrush converted = Assert.IsType<AnnotationLinearGradientBrush>(ObjectConverter.CreateAnnotationBrush(brush));
                Assert.Equal(Color.Red.ToArgb(), converted.LinearColors[0].ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), converted.LinearColors[1].ToArgb());
            }
        }

        [Fact]
        public void CancelledPropertyChangeKeepsOldValue()
        {
            RectangleAnnotationData rect = MakeRectangle();
            int changed = 0;
            rect.PropertyChanging += (s, e) => e.Cancel = e.PropertyName == "Rotation";
            rect.PropertyChanged += (s, e) => changed++;

            rect.Rotation = 90;
            rect.Symmetry = true;

            Assert.Equal(15f, rect.Rotation);
            // Symmetry makes the 30x20 size square with the larger side, and reports the size too
            Assert.Equal(new SizeF(30, 30), rect.Size);
            Assert.Equal(2, changed);
        }

        [Fact]
        public void ResizingFreeTextScalesItsPartsAboutTheCentre()
        {
            FreeTextAnnotationData freeText = new FreeTextAnnotationData();
            freeText.Location = new PointF(100, 100);
            freeText.Size = new SizeF(40, 20);
            freeText.LeaderData.Location = new PointF(60, 60);
            freeText.LeaderPoints.AddRange(new PointF[] { new PointF(0, 0), new PointF(10, 10) });

            freeText.Size = new SizeF(120, 100);

            Assert.Equal(new RectangleF(30, 35, 120, 100), freeText.GetBoundingBox());
            Assert.Equal(new SizeF(80, 40), freeText.TextData.Size);
            Assert.Equal(new PointF(110, 115), freeText.TextData.Location);
        }

        [Fact]
        public void RemovedImageDropsItsAnnotationCollection()
        {
            using (ImageCollection images = new ImageCollection())
            {
                images.AddRange(new VintasoftImage[] { new VintasoftImage(10, 10, PixelFormat.Bgr24), new VintasoftImage(10, 10, PixelFormat.Bgr24) });
                AnnotationDataController controller = new AnnotationDataController(images);
                AnnotationDataCollection second = controller.GetAnnotations(1);
                AnnotationDataCollection removed = null;
                controller.CollectionRemoved += (s, e) => removed = e.AnnotationDataCollection;

                images.RemoveAt(1);

                Assert.Same(second, removed);
            }
        }

        [Fact]
        public void RotatingImageWithAnnotationsTurnsTheirPlaceAndAngle()
        {
            using (VintasoftImage image = new VintasoftImage(200, 100, PixelFormat.Bgr24))
            {
                image.Resolution = new Resolution(96, 96);
                AnnotationDataCollection annotations = new AnnotationDataCollection();
                RectangleAnnotationData rect = MakeRectangle();
                rect.Location = new PointF(150, 50);
                annotations.Add(rect);

                AnnotationDataController.RotateImageWithAnnotations(image, annotations, 90);

                Assert.Equal(100, image.Width);
                Assert.Equal(200, image.Height);
                Assert.Equal(105f, rect.Rotation);
                Assert.Equal(50f, rect.Location.X, 3);
                Assert.Equal(150f, rect.Location.Y, 3);
            }
        }
    }
}
