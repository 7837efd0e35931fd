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

        // A page with an EXIF directory is written, read, and saved again to another stream.
        [Fact]
        public void ExifDirectoryIsWrittenAndSavedAgain()
        {
            MemoryStream stream = new MemoryStream(), saved = new MemoryStream();
            using (TiffFile file = new TiffFile())
            {
                file.Pages.Add(MakeImage(PixelFormat.Bgr24, 0xFFFFFF));
                TiffImageFileDirectory exif = new TiffImageFileDirectory();
                exif.Tags.Add(TiffTagId.Make, "scanner model 7");
                file.Pages[0].IFD.Tags.Add(TiffTagId.ExifIfd, exif);
                file.Save(stream);
            }
            stream.Position = 0;
            using (TiffFile file = new TiffFile(stream))
                file.Save(saved);
            saved.Position = 0;
            using (TiffFile file = new TiffFile(saved))
            {
                TiffImageFileDirectory exif = (TiffImageFileDirectory)file.Pages[0].IFD.Tags.Find(TiffTagId.ExifIfd).Data;
                Assert.Equal("scanner model 7", exif.Tags.Find(TiffTagId.Make).Data);
            }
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

        [Fact]
        public void BinaryAnnotationsAreRemovedFromThePageDirectory()
        {
            using (TiffFile file = new TiffFile())
            {
                file.Pages.Add(MakeImage(PixelFormat.Bgr24, 0x112233));
                MetadataTreeHelper helper = new MetadataTreeHelper(new TiffPageMetadata(file.Pages[0]));
                helper.VintasoftBinaryAnnotations = new byte[] { 1, 2, 3 };
                helper.VintasoftBinaryAnnotations = null;
                Assert.Null(helper.VintasoftBinaryAnnotations);
            }
        }

        // A 500-row TIFF of System.Drawing, loaded and saved by TiffEncoder, is read back by System.Drawing (libtiff).
        [Fact]
        public void TiffOfSystemDrawingIsSavedAgainWithItsPixels()
        {
            MemoryStream source = new MemoryStream();
            using (Bitmap bitmap = new Bitmap(40, 500, System.Drawing.Imaging.PixelFormat.Format24bppRgb))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                    g.Clear(Color.FromArgb(0x33, 0x66, 0xCC));
                bitmap.Save(source, System.Drawing.Imaging.ImageFormat.Tiff);
            }
            source.Position = 0;
            MemoryStream saved = new MemoryStream();
            using (VintasoftImage image = new VintasoftImage(source))
                image.Save(saved, new TiffEncoder());
            saved.Position = 0;
            using (Bitmap bitmap = new Bitmap(saved))
                Assert.Equal(0x3366CC, bitmap.GetPixel(5, 450).ToArgb() & 0xFFFFFF);
        }

        // libtiff's ppm2tiff -c g3:2d and -c g4, joined by tiffcp: 40 x 12 pages, white with a black box
        // (5..24, 3..8) and a black line (x 33, from y 2). Both pages are read; Group 4 written here is read by System.Drawing (libtiff).
        const string LibtiffFaxPages =
            "SUkqADAAAAAAGUgAoAMSXAAjgaOADwNE1wAL4APA0TXAAvgA8DRNcACHgAxJcAC4DAAAAQMAAQAAACgAAAABAQMAAQAAAAwAAAAC" +
            "AQMAAQAAAAEAAAADAQMAAQAAAAMAAAAGAQMAAQAAAAAAAAARAQQAAQAAAAgAAAASAQMAAQAAAAEAAAAVAQMAAQAAAAEAAAAWAQMA" +
            "AQAAAAwAAAAXAQQAAQAAACgAAAAcAQMAAQAAAAEAAAAkAQQAAQAAAAEAAADUAAAAyJKcDR////4/8AEAEAALAAABAwABAAAAKAAA" +
            "AAEBAwABAAAADAAAAAIBAwABAAAAAQAAAAMBAwABAAAABAAAAAYBAwABAAAAAAAAABEBBAABAAAAxgAAABIBAwABAAAAAQAAABUB" +
            "AwABAAAAAQAAABYBAwABAAAADAAAABcBBAABAAAADQAAABwBAwABAAAAAQAAAAAAAAA=";

        [Fact]
        public void CcittPagesOfLibtiffAreReadAndGroup4IsWritten()
        {
            int[][] points = { new[] { 10, 5, 0 }, new[] { 24, 8, 0 }, new[] { 33, 11, 0 }, new[] { 2, 2, 0xFFFFFF }, new[] { 25, 8, 0xFFFFFF }, new[] { 33, 1, 0xFFFFFF } };
            MemoryStream written = new MemoryStream();
            using (TiffFile file = new TiffFile(new MemoryStream(System.Convert.FromBase64String(LibtiffFaxPages))))
            {
                Assert.Equal(TiffCompression.CcittGroup3, file.Pages[0].Compression);
                Assert.Equal(TiffCompression.CcittGroup4, file.Pages[1].Compression);
                for (int page = 0; page < 2; page++)
                    using (VintasoftImage image = file.Pages[page].GetImage())
                        foreach (int[] p in points)
                            Assert.Equal(p[2], PixelAt(image, p[0], p[1]));
                using (VintasoftImage image = file.Pages[1].GetImage())
                using (VintasoftImage blackWhite = new Vintasoft.Imaging.ImageProcessing.ChangePixelFormatCommand(PixelFormat.BlackWhite).Execute(image))
                    blackWhite.Save(written, new TiffEncoder { Settings = new TiffEncoderSettings { Compression = TiffCompression.CcittGroup4 } });
            }
            written.Position = 0;
            using (Bitmap bitmap = new Bitmap(written))
                foreach (int[] p in points)
                    Assert.Equal(p[2], bitmap.GetPixel(p[0], p[1]).ToArgb() & 0xFFFFFF);
        }

        // libtiff's tiffcp -c jpeg (YCbCr, the tables once in JPEGTables), 16 x 32 in two strips: rows 0..15
        // C81E1E | 1E3CC8, rows 16..31 1EC83C | E0E0E0 (left | right of x 8).
        const string LibtiffJpegStrips =
            "SUkqAIQAAAD/2P/AABEIABAAEAMBIgACEQEDEQH/2gAMAwEAAhEDEQA/AOQqjV6qNepwr/y+/wC3f/bj2uLf+XP/AG9/7af/2f/Y" +
            "/8AAEQgAEAAQAwEiAAIRAQMRAf/aAAwDAQACEQMRAD8Alr1uvJK9brzcu+18v1Pnsh/5efL9T//ZDQAAAQMAAQAAABAAAAABAQMA" +
            "AQAAACAAAAACAQMAAwAAACYBAAADAQMAAQAAAAcAAAAGAQMAAQAAAAYAAAARAQQAAgAAACwBAAASAQMAAQAAAAEAAAAVAQMAAQAA" +
            "AAMAAAAWAQMAAQAAABAAAAAXAQMAAgAAAEEAOwAcAQMAAQAAAAEAAABbAQcAPgIAAGQBAAAUAgUABgAAADQBAAAAAAAACAAIAAgA" +
            "CAAAAEkAAAAAAAAAAQAAAP8AAAABAAAAgAAAAAEAAAD/AAAAAQAAAIAAAAABAAAA/wAAAAEAAAD/2P/bAEMACAYGBwYFCAcHBwkJ" +
            "CAoMFA0MCwsMGRITDxQdGh8eHRocHCAkLicgIiwjHBwoNyksMDE0NDQfJzk9ODI8LjM0Mv/bAEMBCQkJDAsMGA0NGDIhHCEyMjIy" +
            "MjIyMjIyMjIyMjIyMjIyMjIyMjIyMjIyMjIyMjIyMjIyMjIyMjIyMjIyMjIyMv/EAB8AAAEFAQEBAQEBAAAAAAAAAAABAgMEBQYH" +
            "CAkKC//EALUQAAIBAwMCBAMFBQQEAAABfQECAwAEEQUSITFBBhNRYQcicRQygZGhCCNCscEVUtHwJDNicoIJChYXGBkaJSYnKCkq" +
            "NDU2Nzg5OkNERUZHSElKU1RVVldYWVpjZGVmZ2hpanN0dXZ3eHl6g4SFhoeIiYqSk5SVlpeYmZqio6Slpqeoqaqys7S1tre4ubrC" +
            "w8TFxsfIycrS09TV1tfY2drh4uPk5ebn6Onq8fLz9PX29/j5+v/EAB8BAAMBAQEBAQEBAQEAAAAAAAABAgMEBQYHCAkKC//EALUR" +
            "AAIBAgQEAwQHBQQEAAECdwABAgMRBAUhMQYSQVEHYXETIjKBCBRCkaGxwQkjM1LwFWJy0QoWJDThJfEXGBkaJicoKSo1Njc4OTpD" +
            "REVGR0hJSlNUVVZXWFlaY2RlZmdoaWpzdHV2d3h5eoKDhIWGh4iJipKTlJWWl5iZmqKjpKWmp6ipqrKztLW2t7i5usLDxMXGx8jJ" +
            "ytLT1NXW19jZ2uLj5OXm5+jp6vLz9PX29/j5+v/Z";


        // ImageMagick's convert -compress JPEG -define tiff:rows-per-strip=16 of the same picture: RGB photometric,
        // the JPEG components named R, G, B.
        const string ImageMagickRgbJpegStrips =
            "SUkqAIwAAAD/2P/AABEIABAAEANSEQBHEQBCEQD/2gAMA1IARwBCAAA/APsCvz6r8+q/DqvUK/cWv3Fry+vw6r8Oq9Qr9xa//9n/2P" +
            "/AABEIABAAEANSEQBHEQBCEQD/2gAMA1IARwBCAAA/APz6r7Ar5Kr+gWvQK/bWv5+q8/r8Sq/oFr0Cv21r/9kQAAABAwABAAAAEAAA" +
            "AAEBAwABAAAAIAAAAAIBAwADAAAAUgEAAAMBAwABAAAABwAAAAYBAwABAAAAAgAAAAoBAwABAAAAAQAAABEBBAACAAAAWAEAABIBAw" +
            "ABAAAAAQAAABUBAwABAAAAAwAAABYBAwABAAAAEAAAABcBAwACAAAAQgBCABwBAwABAAAAAQAAACkBAwACAAAAAAABAD4BBQACAAAA" +
            "sgIAAD8BBQAGAAAAggIAAFsBBwAhAQAAYAEAAAAAAAAIAAgACAAIAAAASgAAAP/Y/9sAQwADAgIDAgIDAwMDBAMDBAUIBQUEBAUKBw" +
            "cGCAwKDAwLCgsLDQ4SEA0OEQ4LCxAWEBETFBUVFQwPFxgWFBgSFBUU/8QAHwAAAQUBAQEBAQEAAAAAAAAAAAECAwQFBgcICQoL/8QA" +
            "tRAAAgEDAwIEAwUFBAQAAAF9AQIDAAQRBRIhMUEGE1FhByJxFDKBkaEII0KxwRVS0fAkM2JyggkKFhcYGRolJicoKSo0NTY3ODk6Q0" +
            "RFRkdISUpTVFVWV1hZWmNkZWZnaGlqc3R1dnd4eXqDhIWGh4iJipKTlJWWl5iZmqKjpKWmp6ipqrKztLW2t7i5usLDxMXGx8jJytLT" +
            "1NXW19jZ2uHi4+Tl5ufo6erx8vP09fb3+Pn6/9kAhetRAAAAgADD9agAAAAAAs3MTAAAAAABzcxMAAAAgADNzEwAAAAAAo/C9QAAAA" +
            "AQNxqgAAAAAAIrhwoAAAAgAA==";

        [Fact]
        public void JpegStripsWithSharedTablesAreRead()
        {
            foreach (string tiff in new[] { LibtiffJpegStrips, ImageMagickRgbJpegStrips })
                using (TiffFile file = new TiffFile(new MemoryStream(System.Convert.FromBase64String(tiff))))
                using (VintasoftImage image = file.Pages[0].GetImage())
                {
                    int[][] points = { new[] { 2, 3, 0xC81E1E }, new[] { 13, 12, 0x1E3CC8 }, new[] { 3, 20, 0x1EC83C }, new[] { 12, 29, 0xE0E0E0 } };
                    foreach (int[] p in points)
                    {
                        int c = PixelAt(image, p[0], p[1]);
                        for (int shift = 0; shift < 24; shift += 8)
                            Assert.InRange(((c >> shift) & 0xFF) - ((p[2] >> shift) & 0xFF), -6, 6);
                    }
                }
        }

        /// <summary>
        /// A progress controller whose user cancels at the first stage.
        /// </summary>
        class CancelAtFirstStage : Vintasoft.Imaging.Utils.IProgressController
        {
            public bool IsCanceled { get; private set; }
            public void Start(int count) { }
            public bool NextStage(object source, double weight, bool canCancel) { IsCanceled = canCancel; return !canCancel; }
            public bool NextStage(object source, bool canCancel) { IsCanceled = canCancel; return !canCancel; }
            public void StartSteps(int count) { }
            public bool NextStep(object source, bool canCancel) { return !IsCanceled; }
            public void FinishSteps(object source) { }
            public void Finish(object source) { }
        }

        // Saving the changes to another file or stream, cancelled by the user, leaves the file on its own source.
        [Fact]
        public void CancelledSaveChangesToAnotherFileKeepsTheFileUsable()
        {
            string path = Path.GetTempFileName(), other = Path.GetTempFileName();
            try
            {
                using (TiffFile file = new TiffFile())
                {
                    file.Pages.Add(MakeImage(PixelFormat.Bgr24, 0x3366CC));
                    file.Save(path);
                }
                using (TiffFile file = new TiffFile(path))
                {
                    file.SaveChanges(other, new CancelAtFirstStage());
                    using (VintasoftImage image = file.Pages[0].GetImage())
                        Assert.Equal(0x3366CC, PixelAt(image, 2, 2));
                    file.SaveChanges(new MemoryStream(), new CancelAtFirstStage());
                    using (VintasoftImage image = file.Pages[0].GetImage())
                        Assert.Equal(0x3366CC, PixelAt(image, 2, 2));
                }
            }
            finally
            {
                File.Delete(path);
                File.Delete(other);
            }
        }
    }
}
