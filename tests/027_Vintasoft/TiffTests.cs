using System.Drawing;
using System.IO;
using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.Codecs.ImageFiles;
using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;
using Vintasoft.Imaging.Metadata;
using Xunit;
using static Tests.TestImages;

namespace Tests
{
    /// <summary>
    /// 027 TIFF: images made here go through TiffFile (pages, IFDs, tags,
    /// strips) and come back with the same pixels.
    /// </summary>
    public class TiffTests
    {
        public TiffTests()
        {
            TestLicence.Use();
        }

        static VintasoftImage MakeImage(PixelFormat format, int argb)
        {
            VintasoftImage image = new VintasoftImage(7, 5, format);
            PixelManipulator pm = image.OpenPixelManipulator();
            pm.LockPixels(new Rectangle(0, 0, 7, 5), BitmapLockMode.ReadWrite);
            for (int y = 0; y < 5; y++)
                for (int x = 0; x < 7; x++)
                    pm.SetPixelArgbColor(x, y, (x + y) % 2 == 0 ? argb : unchecked((int)0xFF000000));
            pm.UnlockPixels();
            image.ClosePixelManipulator(true);
            return image;
        }

        static VintasoftImage MakeGray(byte level)
        {
            VintasoftImage image = new VintasoftImage(7, 5, PixelFormat.Gray8);
            PixelManipulator pm = image.OpenPixelManipulator();
            pm.LockPixels(new Rectangle(0, 0, 7, 5), BitmapLockMode.ReadWrite);
            byte[] row = new byte[pm.RowWidthInBytes];
            for (int y = 0; y < 5; y++)
            {
                for (int x = 0; x < 7; x++)
                    row[x] = (x + y) % 2 == 0 ? level : (byte)0;
                pm.WriteRowData(y, row);
            }
            pm.UnlockPixels();
            image.ClosePixelManipulator(true);
            return image;
        }

        static byte GrayPixel(VintasoftImage image, int x, int y)
        {
            PixelManipulator pm = image.OpenPixelManipulator();
            pm.LockPixels(new Rectangle(0, 0, image.Width, image.Height), BitmapLockMode.Read);
            byte[] row = new byte[pm.RowWidthInBytes];
            pm.ReadRowData(y, row);
            pm.UnlockPixels();
            image.ClosePixelManipulator(false);
            return row[x];
        }

        [Fact]
        public void TwoPagesWithTwoCompressionsRoundTrip()
        {
            MemoryStream stream = new MemoryStream();
            using (TiffFile file = new TiffFile())
            {
                file.Pages.EncoderSettings = new TiffEncoderSettings { Compression = TiffCompression.Zip };
                file.Pages.Add(MakeImage(PixelFormat.Bgr24, 0x3366CC));
                file.Pages.EncoderSettings = new TiffEncoderSettings { Compression = TiffCompression.Lzw, RowsPerStrip = 2 };
                file.Pages.Add(MakeGray(0x80));
                file.Save(stream);
            }
            stream.Position = 0;
            using (TiffFile file = new TiffFile(stream))
            {
                Assert.Equal(2, file.Pages.Count);
                Assert.Equal(TiffCompression.Zip, file.Pages[0].Compression);
                Assert.Equal(TiffCompression.Lzw, file.Pages[1].Compression);
                using (VintasoftImage first = file.Pages[0].GetImage())
                {
                    Assert.Equal(0x3366CC, PixelAt(first, 2, 2));
                    Assert.Equal(0, PixelAt(first, 1, 2));
                }
                using (VintasoftImage second = file.Pages[1].GetImage())
                {
                    Assert.Equal(PixelFormat.Gray8, second.PixelFormat);
                    Assert.Equal(0x80, GrayPixel(second, 4, 4));
                    Assert.Equal(0, GrayPixel(second, 3, 4));
                }
            }
        }

        [Fact]
        public void TagValueIsWrittenAndReadBack()
        {
            MemoryStream stream = new MemoryStream();
            using (TiffFile file = new TiffFile())
            {
                file.Pages.Add(MakeImage(PixelFormat.Bgr24, 0xFFFFFF));
                file.Pages[0].IFD.Tags.Add(TiffTagId.Make, "scanner model 7");
                file.Save(stream);
            }
            stream.Position = 0;
            using (TiffFile file = new TiffFile(stream))
                Assert.Equal("scanner model 7", file.Pages[0].IFD.Tags.Find(TiffTagId.Make).Data);
        }

        [Fact]
        public void BigEndianPackBitsFileIsRead()
        {
            MemoryStream stream = new MemoryStream();
            using (TiffFile file = new TiffFile(TiffFileFormat.BigEndian))
            {
                file.Pages.EncoderSettings = new TiffEncoderSettings { Compression = TiffCompression.Packbits };
                file.Pages.Add(MakeImage(PixelFormat.Bgr24, 0x102030));
                file.Save(stream);
            }
            Assert.Equal((byte)'M', stream.ToArray()[0]);
            stream.Position = 0;
            using (TiffFile file = new TiffFile(stream))
            using (VintasoftImage image = file.Pages[0].GetImage())
                Assert.Equal(0x102030, PixelAt(image, 0, 0));
        }

        [Fact]
        public void FileCutBeforeItsDirectoryHasNoPages()
        {
            MemoryStream stream = new MemoryStream();
            using (TiffFile file = new TiffFile())
            {
                file.Pages.EncoderSettings = new TiffEncoderSettings { Compression = TiffCompression.None };
                file.Pages.Add(MakeImage(PixelFormat.Bgr24, 0xFFFFFF));
                file.Save(stream);
            }
            // the image data comes first, the directory after it: an offset past the end ends the chain
            byte[] cut = new byte[40];
            System.Array.Copy(stream.ToArray(), cut, cut.Length);
            using (TiffFile file = new TiffFile(new MemoryStream(cut)))
                Assert.Equal(0, file.Pages.Count);
        }

        [Fact]
        public void StripReplacedThroughRasterGridEditor()
        {
            MemoryStream stream = new MemoryStream();
            using (TiffFile file = new TiffFile())
            {
                file.Pages.EncoderSettings = new TiffEncoderSettings { Compression = TiffCompression.Lzw, RowsPerStrip = 2 };
                file.Pages.Add(MakeImage(PixelFormat.Bgr24, 0x3366CC));
                file.Save(stream);
            }
            stream.Position = 0;
            using (TiffFile file = new TiffFile(stream))
            {
                IRasterGridEditor editor = file;
                Rectangle strip = editor.GetRasterEditorGrid(0)[1];
                Assert.Equal(new Rectangle(0, 2, 7, 2), strip);
                using (VintasoftImage white = MakeImage(PixelFormat.Bgr24, 0xFFFFFF))
                using (VintasoftImage part = new VintasoftImage(white.GetAsBitmap().Clone(new Rectangle(0, 0, 7, 2), System.Drawing.Imaging.PixelFormat.Format24bppRgb)))
                    editor.SetImageRect(0, 1, part, null);
                file.SaveChanges();
            }
            stream.Position = 0;
            using (TiffFile file = new TiffFile(stream))
            using (VintasoftImage image = file.Pages[0].GetImage())
            {
                Assert.Equal(0xFFFFFF, PixelAt(image, 0, 2));
                Assert.Equal(0x3366CC, PixelAt(image, 0, 0));
                Assert.Equal(0x3366CC, PixelAt(image, 0, 4));
            }
        }
        [Fact]
        public void ImageSavedByTiffEncoderIsLoadedBack()
        {
            MemoryStream stream = new MemoryStream();
            using (VintasoftImage image = MakeImage(PixelFormat.Bgr24, 0x3366CC))
                image.Save(stream, new TiffEncoder());
            stream.Position = 0;
            using (VintasoftImage image = new VintasoftImage(stream))
            {
                Assert.Equal(7, image.Width);
                Assert.Equal(0x3366CC, PixelAt(image, 2, 2));
            }
        }
        [Fact]
        public void BinaryAnnotationsAreKeptInThePageDirectory()
        {
            MemoryStream stream = new MemoryStream();
            using (TiffFile file = new TiffFile())
            {
                file.Pages.Add(MakeImage(PixelFormat.Bgr24, 0x112233));
                new MetadataTreeHelper(new TiffPageMetadata(file.Pages[0])).VintasoftBinaryAnnotations = new byte[] { 1, 2, 3, 4, 5 };
                file.Save(stream);
            }
            stream.Position = 0;
            using (TiffFile file = new TiffFile(stream))
            {
                MetadataTreeHelper helper = new MetadataTreeHelper(new TiffPageMetadata(file.Pages[0]));
                Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, helper.VintasoftBinaryAnnotations);
                Assert.Null(helper.VintasoftXmpAnnotations);
            }
        }
    }
}
