using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Vintasoft.Twain;
using Vintasoft.Twain.ImageEncoders;
using Xunit;

namespace Tests
{
    // 012_Vintasoft (Vintasoft.Twain): scanning against the TWAINDSM stand-in, which has one
    // scanner whose 240x180 pages carry a black strip on the left edge, five text lines tilted
    // by 3 degrees and three isolated specks, e.g. at (200, 10).
    public class ScanTests
    {
        static DeviceManager OpenManager()
        {
            TestLicence.Use();
            DeviceManager manager = new DeviceManager();
            manager.TwainDllPath = Path.Combine(Path.GetDirectoryName(typeof(ScanTests).Assembly.Location), "TWAINDSM.dll");
            manager.Open();
            return manager;
        }

        // Scans one batch with events and waits (pumping the WinForms messages) for its end.
        static List<AcquiredImage> Scan(DeviceManager manager, PixelType pixelType, out bool completed)
        {
            Device device = manager.Devices[0];
            device.ShowUI = false;
            device.Open();
            device.PixelType = pixelType;
            List<AcquiredImage> pages = new List<AcquiredImage>();
            bool done = false;
            string failed = null;
            device.ImageAcquired += (s, e) => pages.Add(e.Image);
            device.ScanCompleted += (s, e) => done = true;
            device.ScanFailed += (s, e) => failed = e.ErrorString;
            device.Acquire();
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!done && failed == null && DateTime.Now < end)
                Application.DoEvents();
            Assert.Null(failed);
            completed = done;
            return pages;
        }

        static float Level(AcquiredImage image, int x, int y)
        {
            using (Bitmap bitmap = image.GetAsBitmap())
                return bitmap.GetPixel(x, y).GetBrightness();
        }

        static float Mean(AcquiredImage image)
        {
            using (Bitmap bitmap = image.GetAsBitmap())
            {
                float sum = 0;
                for (int y = 0; y < bitmap.Height; y++)
                    for (int x = 0; x < bitmap.Width; x++)
                        sum += bitmap.GetPixel(x, y).GetBrightness();
                return sum / (bitmap.Width * bitmap.Height);
            }
        }

        // Rows in which the middle of the page (x 70..170) is dark all the way: the tilted lines
        // give none, level lines give several rows each.
        static int LevelRows(AcquiredImage image)
        {
            using (Bitmap bitmap = image.GetAsBitmap())
            {
                int rows = 0;
                for (int y = 0; y < bitmap.Height; y++)
                {
                    bool dark = true;
                    for (int x = 70; x < 170 && dark; x++)
                        dark = bitmap.GetPixel(x, y).GetBrightness() < 0.5f;
                    if (dark)
                        rows++;
                }
                return rows;
            }
        }

        [Fact]
        public void DeviceList()
        {
            using (DeviceManager manager = OpenManager())
            {
                Assert.Equal(DeviceManagerState.Opened, manager.State);
                Assert.Equal(1, manager.Devices.Count);
                Assert.Equal("Stub Scanner", manager.Devices[0].Info.ProductName);
                Assert.True(manager.ShowDefaultDeviceSelectionDialog());
                Assert.Same(manager.Devices[0], manager.DefaultDevice);
            }
        }

        // Items written one to a slot of the given size are read back by ReadArray.
        static void AssertArrayItemsAreRead(TwainValueType type, int slotSize, System.Text.Encoding encoding, string[] items)
        {
            IntPtr block = System.Runtime.InteropServices.Marshal.AllocHGlobal(slotSize * items.Length);
            try
            {
                for (int i = 0; i < items.Length; i++)
                {
                    byte[] slot = new byte[slotSize];
                    encoding.GetBytes(items[i]).CopyTo(slot, 0);
                    System.Runtime.InteropServices.Marshal.Copy(slot, 0, new IntPtr(block.ToInt64() + slotSize * i), slotSize);
                }
                string[] read = (string[])typeof(DeviceCapability).GetMethod("ReadArray", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                    .Invoke(null, new object[] { type, block, items.Length });
                Assert.Equal(items, read);
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(block);
            }
        }

        // A capability array of TW_STR255 items: each item is a 256-byte slot.
        [Fact]
        public void Str255ArrayItemsAreReadFromTheirSlots()
        {
            AssertArrayItemsAreRead(TwainValueType.Str255, 256, System.Text.Encoding.ASCII, new[] { new string('a', 255), new string('b', 255), "c" });
        }

        // A capability array of TW_UNI512 items: each item is 512 UTF-16 characters, 1024 bytes.
        [Fact]
        public void Uni512ArrayItemsAreReadAsWideText()
        {
            AssertArrayItemsAreRead(TwainValueType.Uni512, 1024, System.Text.Encoding.Unicode, new[] { "Gr\u00f6\u00dfe \u20ac", "second" });
        }

        [Fact]
        public void TwoPagesScannedWithEvents()
        {
            using (DeviceManager manager = OpenManager())
            {
                bool completed;
                List<AcquiredImage> pages = Scan(manager, PixelType.RGB, out completed);
                Assert.True(completed);
                Assert.Equal(2, pages.Count);
                Assert.Equal(240, pages[1].ImageInfo.Width);
                Assert.Equal(180, pages[1].ImageInfo.Height);
                Assert.Equal(0f, Level(pages[0], 5, 90));
            }
        }

        [Fact]
        public void ProcessingCallsMendTheKnownDefects()
        {
            using (DeviceManager manager = OpenManager())
            {
                bool completed;
                List<AcquiredImage> pages = Scan(manager, PixelType.RGB, out completed);
                AcquiredImage page = pages[0];

                float noise = 0;
                Assert.False(page.IsBlank(0.01f, ref noise));
                Assert.True(noise > 0.01f);

                // The speck goes, the strip stays.
                page.Despeckle(8, 2, 4, 6);
                Assert.Equal(1f, Level(page, 200, 10));
                Assert.Equal(0f, Level(page, 5, 90));

                // With the specks gone the content ends with the lines near x 201 (their drawn edge
                // depends on the renderer); the white margin right of it is cut to 5 pixels.
                page.DetectBorder(5);
                Assert.InRange(page.ImageInfo.Width, 205, 209);
                Assert.Equal(180, page.ImageInfo.Height);

                // The tilted lines come out level.
                Assert.Equal(0, LevelRows(page));
                page.Deskew(BorderColor.White, 5, 5);
                Assert.True(LevelRows(page) >= 15);

                // The page is mostly white: inverted it is mostly black.
                float mean = Mean(page);
                page.Invert();
                Assert.Equal(1 - mean, Mean(page), 2);
                page.Invert();
                page.ChangeBrightness(50);
                float brighter = Mean(page);
                Assert.True(brighter > mean + 0.03f);
                page.ChangeContrast(-50);
                Assert.True(Mean(page) < brighter - 0.03f);

                int width = page.ImageInfo.Width;
                int height = page.ImageInfo.Height;
                page.Rotate(90, BorderColor.White);
                Assert.Equal(height, page.ImageInfo.Width);
                Assert.Equal(width, page.ImageInfo.Height);
                Assert.True(page.ResizeCanvas(height + 20, width + 20, BorderColor.White, 10, 10));
                Assert.Equal(width + 20, page.ImageInfo.Height);
                Assert.True(page.Crop(0, 0, 50, 40));
                Assert.Equal(50, page.ImageInfo.Width);
                Assert.Equal(40, page.ImageInfo.Height);
            }
        }

        [Theory]
        [InlineData(PixelType.BW, TiffCompression.CCITGroup4)]
        [InlineData(PixelType.RGB, TiffCompression.LZW)]
        public void TwoPagesSavedInOneTiff(PixelType pixelType, TiffCompression compression)
        {
            using (DeviceManager manager = OpenManager())
            {
                bool completed;
                List<AcquiredImage> pages = Scan(manager, pixelType, out completed);
                string path = Path.Combine(Path.GetTempPath(), "scan012_" + compression + ".tif");
                File.Delete(path);
                TwainTiffEncoderSettings settings = new TwainTiffEncoderSettings();
                settings.TiffCompression = compression;
                settings.TiffMultiPage = true;
                pages[0].Save(path, settings);
                pages[1].Save(path, settings);
                using (Image image = Image.FromFile(path))
                {
                    Assert.Equal(2, image.GetFrameCount(FrameDimension.Page));
                    Assert.Equal(240, image.Width);
                    Assert.Equal(180, image.Height);
                }
                File.Delete(path);
            }
        }

        [Fact]
        public void PageSavedIntoFolderThatDoesNotExistYet()
        {
            using (DeviceManager manager = OpenManager())
            {
                bool completed;
                AcquiredImage page = Scan(manager, PixelType.RGB, out completed)[0];
                string folder = Path.Combine(Path.GetTempPath(), "scan012_" + Guid.NewGuid().ToString("N"));
                page.Save(Path.Combine(folder, "page.bmp"));
                Assert.True(File.Exists(Path.Combine(folder, "page.bmp")));
                Directory.Delete(folder, true);
            }
        }

        // A smaller page saved over a larger file leaves none of the old bytes behind.
        [Fact]
        public void SmallerPageSavedOverLargerFile()
        {
            using (DeviceManager manager = OpenManager())
            {
                bool completed;
                AcquiredImage page = Scan(manager, PixelType.RGB, out completed)[0];
                string path = Path.Combine(Path.GetTempPath(), "scan012_over.bmp");
                page.Save(path);
                Assert.True(page.Crop(0, 0, 50, 40));
                page.Save(path);
                using (MemoryStream encoded = page.GetAsStream(new TwainBmpEncoderSettings()))
                    Assert.Equal(encoded.Length, new FileInfo(path).Length);
                File.Delete(path);
            }
        }

        // Under a culture whose upper case of i is a dotted capital I, a .tif name still chooses
        // TIFF, and a single-page save still replaces the old file.
        [Fact]
        public void SinglePageTiffSavedUnderTurkishCultureReplacesFile()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("tr-TR");
                using (DeviceManager manager = OpenManager())
                {
                    bool completed;
                    AcquiredImage page = Scan(manager, PixelType.BW, out completed)[0];
                    string path = Path.Combine(Path.GetTempPath(), "scan012_tr.tif");
                    File.Delete(path);
                    page.Save(path);
                    TwainTiffEncoderSettings settings = new TwainTiffEncoderSettings();
                    settings.TiffMultiPage = false;
                    page.Save(path, settings);
                    using (Image image = Image.FromFile(path))
                        Assert.Equal(1, image.GetFrameCount(FrameDimension.Page));
                    File.Delete(path);
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        // The saved page decodes to the scanned pixels (JPEG within its loss).
        [Theory]
        [InlineData(PixelType.BW, TiffCompression.CCITGroup4, 0)]
        [InlineData(PixelType.RGB, TiffCompression.LZW, 0)]
        [InlineData(PixelType.Gray, TiffCompression.JPEG, 32)]
        public void SavedTiffPageReadsBackAsScanned(PixelType pixelType, TiffCompression compression, int tolerance)
        {
            using (DeviceManager manager = OpenManager())
            {
                bool completed;
                AcquiredImage page = Scan(manager, pixelType, out completed)[0];
                string path = Path.Combine(Path.GetTempPath(), "page012_" + compression + ".tif");
                File.Delete(path);
                TwainTiffEncoderSettings settings = new TwainTiffEncoderSettings();
                settings.TiffCompression = compression;
                page.Save(path, settings);
                using (Bitmap scanned = page.GetAsBitmap())
                using (Bitmap saved = new Bitmap(path))
                {
                    Assert.Equal(scanned.Size, saved.Size);
                    for (int y = 0; y < scanned.Height; y++)
                        for (int x = 0; x < scanned.Width; x++)
                        {
                            Color a = scanned.GetPixel(x, y), b = saved.GetPixel(x, y);
                            Assert.InRange(Math.Max(Math.Abs(a.R - b.R), Math.Max(Math.Abs(a.G - b.G), Math.Abs(a.B - b.B))), 0, tolerance);
                        }
                }
                File.Delete(path);
            }
        }
    }
}
