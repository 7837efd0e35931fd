using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using Microsoft.CSharp;
using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.Codecs.ImageFiles.Bmp;
using Vintasoft.Imaging.Codecs.ImageFiles.Pcx;
using Vintasoft.Imaging.Codecs.ImageFiles.Png;
using Vintasoft.Imaging.ColorManagement;
using Vintasoft.Imaging.ColorManagement.Icc;
using Vintasoft.Imaging.Utils;
using Xunit;
using static Tests.TestImages;

namespace Tests
{
    /// <summary>
    /// 027: the image model. A BMP made here goes through the library's own BMP file codec
    /// (BmpFile, which BmpDecoder and BmpEncoder wrap); a PNG made here is joined to VintasoftImage
    /// through the library's GDI+ bridge and encoded by the own PNG codec. A pixel is changed
    /// through PixelManipulator, the image is saved and loaded back.
    /// </summary>
    public partial class ImageModelTests
    {
        public ImageModelTests()
        {
            TestLicence.Use();
        }

        static byte[] MakeImage(ImageFormat format)
        {
            using (Bitmap bitmap = new Bitmap(5, 4, System.Drawing.Imaging.PixelFormat.Format24bppRgb))
            using (MemoryStream stream = new MemoryStream())
            {
                bitmap.SetResolution(150, 200);
                using (Graphics g = Graphics.FromImage(bitmap))
                    g.Clear(Color.White);
                bitmap.Save(stream, format);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// A 5x4 white 24-bit BMP at 150x200 dpi, written byte by byte (GDI+ under Mono stores 96 dpi).
        /// </summary>
        static byte[] MakeBmp()
        {
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                int stride = 16, height = 4;
                writer.Write((byte)'B'); writer.Write((byte)'M');
                writer.Write(54 + stride * height); writer.Write(0); writer.Write(54);
                writer.Write(40); writer.Write(5); writer.Write(height); writer.Write((short)1); writer.Write((short)24);
                writer.Write(0); writer.Write(stride * height); writer.Write(5906); writer.Write(7874); writer.Write(0); writer.Write(0);
                for (int i = 0; i < stride * height; i++)
                    writer.Write((byte)0xFF);
                return stream.ToArray();
            }
        }

        static int ReadPixel(byte[] file, int x, int y)
        {
            using (Image source = Image.FromStream(new MemoryStream(file)))
            using (VintasoftImage image = new VintasoftImage(source))
                return PixelAt(image, x, y);
        }

        static void SetPixel(VintasoftImage image, int x, int y, int argb)
        {
            PixelManipulator pm = image.OpenPixelManipulator();
            pm.LockPixels(new Rectangle(0, 0, image.Width, image.Height), BitmapLockMode.ReadWrite);
            pm.SetPixelArgbColor(x, y, argb);
            pm.UnlockPixels();
            image.ClosePixelManipulator(true);
        }

        [Fact]
        public void BmpLoadChangePixelSaveAndLoadBackThroughTheOwnCodec()
        {
            byte[] saved;
            using (BmpFile bmp = new BmpFile(new MemoryStream(MakeBmp())))
            using (VintasoftImage image = bmp.Page.GetImage())
            {
                Assert.Equal(5, image.Width);
                Assert.Equal(4, image.Height);
                Assert.Equal(Vintasoft.Imaging.PixelFormat.Bgr24, image.PixelFormat);
                Assert.Equal(150f, image.Resolution.Horizontal, 0);
                Assert.Equal(200f, image.Resolution.Vertical, 0);
                SetPixel(image, 2, 1, unchecked((int)0xFF102030));
                using (BmpFile output = new BmpFile(image, new BmpEncoderSettings(BmpCompression.None)))
                using (MemoryStream stream = new MemoryStream())
                {
                    output.Save(stream);
                    saved = stream.ToArray();
                }
            }
            using (BmpFile bmp = new BmpFile(new MemoryStream(saved)))
            using (VintasoftImage image = bmp.Page.GetImage())
            {
                Assert.Equal(0x102030, PixelAt(image, 2, 1));
                Assert.Equal(0xFFFFFF, PixelAt(image, 0, 0));
                Assert.Equal(200f, image.Resolution.Vertical, 0);
            }
            // the file is read by GDI+ as well
            Assert.Equal(0x102030, ReadPixel(saved, 2, 1));
        }

        [Fact]
        public void BmpWithLargerInfoHeaderIsSavedWhole()
        {
            byte[] file;
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                // a 2x1 8-bit BMP with a 108-byte (version 4) info header and two palette colours
                writer.Write((byte)'B'); writer.Write((byte)'M');
                writer.Write(14 + 108 + 8 + 4); writer.Write(0); writer.Write(14 + 108 + 8);
                writer.Write(108); writer.Write(2); writer.Write(1); writer.Write((short)1); writer.Write((short)8);
                writer.Write(0); writer.Write(4); writer.Write(3780); writer.Write(3780); writer.Write(2); writer.Write(0);
                writer.Write(new byte[108 - 40]);
                writer.Write(0x102030); writer.Write(0xFFFFFF);
                writer.Write(new byte[] { 0, 1, 0, 0 });
                file = stream.ToArray();
            }
            byte[] saved;
            using (BmpFile bmp = new BmpFile(new MemoryStream(file)))
            using (MemoryStream stream = new MemoryStream())
            {
                bmp.Save(stream);
                saved = stream.ToArray();
            }
            Assert.Equal(file.Length, saved.Length);
            Assert.Equal(108, BitConverter.ToInt32(saved, 14));
            using (BmpFile bmp = new BmpFile(new MemoryStream(saved)))
            using (VintasoftImage image = bmp.Page.GetImage())
            {
                Assert.Equal(0x102030, PixelAt(image, 0, 0));
                Assert.Equal(0xFFFFFF, PixelAt(image, 1, 0));
            }
        }

        [Fact]
        public void RunLengthEncodedBmpKeepsItsPixels()
        {
            byte[] saved;
            using (VintasoftImage image = new VintasoftImage(7, 3, Vintasoft.Imaging.PixelFormat.Gray8))
            {
                PixelManipulator pm = image.OpenPixelManipulator();
                pm.LockPixels(new Rectangle(0, 0, 7, 3), BitmapLockMode.Write);
                pm.WriteRowData(0, new byte[] { 5, 5, 5, 5, 9, 9, 200 });
                pm.WriteRowData(1, new byte[] { 0, 1, 2, 3, 4, 5, 6 });
                pm.WriteRowData(2, new byte[] { 255, 255, 255, 255, 255, 255, 255 });
                pm.UnlockPixels();
                image.ClosePixelManipulator(true);
                // the default settings compress 8-bit images with RLE
                using (BmpFile output = new BmpFile(image))
                using (MemoryStream stream = new MemoryStream())
                {
                    Assert.Equal(BmpCompression.RLE, output.Page.Compression);
                    output.Save(stream);
                    saved = stream.ToArray();
                }
            }
            using (BmpFile bmp = new BmpFile(new MemoryStream(saved)))
            using (VintasoftImage image = bmp.Page.GetImage())
            {
                Assert.Equal(Vintasoft.Imaging.PixelFormat.Gray8, image.PixelFormat);
                PixelManipulator pm = image.OpenPixelManipulator();
                pm.LockPixels(new Rectangle(0, 0, 7, 3), BitmapLockMode.Read);
                byte[] row = new byte[7];
                pm.ReadRowData(0, row, 0, 7);
                Assert.Equal(new byte[] { 5, 5, 5, 5, 9, 9, 200 }, row);
                pm.ReadRowData(1, row, 0, 7);
                Assert.Equal(new byte[] { 0, 1, 2, 3, 4, 5, 6 }, row);
                pm.UnlockPixels();
                image.ClosePixelManipulator(false);
            }
        }

        [Fact]
        public void FileThatIsNoBmpIsRefusedByTheBmpCodec()
        {
            byte[] png = MakeImage(ImageFormat.Png);
            Assert.False(BmpFile.IsValidFormat(new MemoryStream(png)));
            Assert.Throws<BmpFileException>(() => new BmpFile(new MemoryStream(png)));
        }

        /// <summary>
        /// The PNG made here is read through the GDI+ bridge: PngFile(stream) stops in ChunkReader, whose
        /// chunk type names come from the hidden text table. The changed image is encoded by the own PNG
        /// codec (PngFile/PngPage: filters, deflate through SharpZipLib) and its page decoded back.
        /// </summary>
        [Fact]
        public void PngLoadChangePixelEncodeAndDecodeBack()
        {
            using (Image source = Image.FromStream(new MemoryStream(MakeImage(ImageFormat.Png))))
            using (VintasoftImage image = new VintasoftImage(source))
            {
                Assert.Equal(5, image.Width);
                Assert.Equal(4, image.Height);
                Assert.True(image.PixelFormat == Vintasoft.Imaging.PixelFormat.Bgr24 || image.PixelFormat == Vintasoft.Imaging.PixelFormat.Bgra32);
                Assert.Equal(source.HorizontalResolution, image.Resolution.Horizontal);
                image.Resolution = new Resolution(150, 200);
                SetPixel(image, 2, 1, unchecked((int)0xFF102030));
                Assert.True(image.IsChanged);

                using (PngFile png = new PngFile(image))
                using (VintasoftImage decoded = png.Page.GetImage())
                {
                    Assert.Equal(image.PixelFormat, decoded.PixelFormat);
                    Assert.Equal(200f, decoded.Resolution.Vertical, 0);
                    Assert.Equal(0x102030, PixelAt(decoded, 2, 1));
                    Assert.Equal(0xFFFFFF, PixelAt(decoded, 0, 0));
                }
            }
        }

        [Fact]
        public void PcxRoundTripKeepsPixelsAndResolution()
        {
            byte[] saved;
            using (VintasoftImage image = new VintasoftImage(5, 3, Vintasoft.Imaging.PixelFormat.Bgr24))
            {
                image.Resolution = new Resolution(150, 200);
                SetPixel(image, 0, 0, unchecked((int)0xFFFFFFFF));
                SetPixel(image, 4, 2, unchecked((int)0xFF102030));
                using (PcxFile output = new PcxFile(image))
                using (MemoryStream stream = new MemoryStream())
                {
                    output.Save(stream);
                    saved = stream.ToArray();
                }
            }
            using (PcxFile pcx = new PcxFile(new MemoryStream(saved)))
            using (VintasoftImage image = pcx.Page.GetImage())
            {
                Assert.Equal(5, image.Width);
                Assert.Equal(3, image.Height);
                Assert.Equal(Vintasoft.Imaging.PixelFormat.Bgr24, image.PixelFormat);
                Assert.Equal(200f, image.Resolution.Vertical, 0);
                Assert.Equal(0xFFFFFF, PixelAt(image, 0, 0));
                Assert.Equal(0x102030, PixelAt(image, 4, 2));
                Assert.Equal(0, PixelAt(image, 1, 1));
            }
            // a file cut inside its header is refused
            Array.Resize(ref saved, 2);
            Assert.Throws<PcxFileException>(() => new PcxFile(new MemoryStream(saved)));
        }

        [Fact]
        public void PixelOutsideTheLockedImageIsRefused()
        {
            using (VintasoftImage image = new VintasoftImage(3, 2, Vintasoft.Imaging.PixelFormat.Bgr24))
            {
                PixelManipulator pm = image.OpenPixelManipulator();
                pm.LockPixels(new Rectangle(0, 0, 3, 2), BitmapLockMode.ReadWrite);
                Assert.Throws<ArgumentOutOfRangeException>(() => pm.SetPixelArgbColor(3, 0, 0));
                pm.UnlockPixels();
                image.ClosePixelManipulator(false);
            }
        }

        [Fact]
        public void FailedLockLeavesTheImageFreeForAnotherThread()
        {
            using (VintasoftImage image = new VintasoftImage(3, 2, Vintasoft.Imaging.PixelFormat.Bgr24))
            {
                PixelManipulator pm = image.OpenPixelManipulator();
                Assert.Throws<ArgumentOutOfRangeException>(() => pm.LockPixels(new Rectangle(0, 0, 4, 2), BitmapLockMode.ReadWrite));
                Thread other = new Thread(() => { pm.LockPixels(new Rectangle(0, 0, 3, 2), BitmapLockMode.ReadWrite); pm.UnlockPixels(); });
                other.IsBackground = true;
                other.Start();
                Assert.True(other.Join(5000));
                image.ClosePixelManipulator(false);
            }
        }

        [Fact]
        public void DataWriterWritesALineNarrowerThanTheImageToItsUpperLeft()
        {
            using (VintasoftImage image = MakeBgr24(3, 2, 0x000000))
            {
                using (VintasoftImageDataWriter writer = new VintasoftImageDataWriter(image, 6))
                {
                    for (int i = 0; i < 6; i++)
                        writer.LineBuffer[i] = 0xFF;
                    writer.WriteLine();
                }
                Assert.Equal(0xFFFFFF, PixelAt(image, 1, 0));
                Assert.Equal(0x000000, PixelAt(image, 2, 0));
                Assert.Equal(0x000000, PixelAt(image, 0, 1));
            }
        }

        [Fact]
        public void CloneKeepsPixelsAndSizeApart()
        {
            using (VintasoftImage image = new VintasoftImage(3, 2, Vintasoft.Imaging.PixelFormat.Bgra32))
            {
                PixelManipulator pm = image.OpenPixelManipulator();
                pm.LockPixels(new Rectangle(0, 0, 3, 2), BitmapLockMode.ReadWrite);
                pm.SetPixelArgbColor(1, 1, unchecked((int)0xFF112233));
                pm.UnlockPixels();
                image.ClosePixelManipulator(true);

                using (VintasoftImage copy = (VintasoftImage)image.Clone())
                {
                    PixelManipulator cm = copy.OpenPixelManipulator();
                    cm.LockPixels(new Rectangle(0, 0, 3, 2), BitmapLockMode.ReadWrite);
                    Assert.Equal(unchecked((int)0xFF112233), cm.GetPixelArgbColor(1, 1));
                    cm.SetPixelArgbColor(1, 1, 0);
                    cm.UnlockPixels();
                    copy.ClosePixelManipulator(true);
                }

                pm = image.OpenPixelManipulator();
                pm.LockPixels(new Rectangle(0, 0, 3, 2), BitmapLockMode.Read);
                Assert.Equal(unchecked((int)0xFF112233), pm.GetPixelArgbColor(1, 1));
                pm.UnlockPixels();
                image.ClosePixelManipulator(false);
            }
        }
        /// <summary>
        /// A grayscale display profile: header, a gray tone curve (gamma 2.2) and the media white point.
        /// </summary>
        static byte[] MakeGrayProfile()
        {
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                Action<uint> u32 = v => { writer.Write((byte)(v >> 24)); writer.Write((byte)(v >> 16)); writer.Write((byte)(v >> 8)); writer.Write((byte)v); };
                u32(0); u32(0); u32(0x02100000); u32(0x6D6E7472); u32(0x47524159); u32(0x58595A20);
                writer.Write(new byte[12]);
                u32(0x61637370);
                writer.Write(new byte[24]);
                u32(0);
                u32(63190); u32(65536); u32(54061);
                writer.Write(new byte[48]);
                u32(2);
                u32(0x6B545243); u32(128 + 4 + 24); u32(14);
                u32(0x77747074); u32(128 + 4 + 24 + 16); u32(20);
                u32(0x63757276); u32(0); u32(1); writer.Write((byte)2); writer.Write((byte)51); writer.Write(new byte[2]);
                u32(0x58595A20); u32(0); u32(63190); u32(65536); u32(54061);
                byte[] data = stream.ToArray();
                data[0] = (byte)(data.Length >> 24); data[1] = (byte)(data.Length >> 16); data[2] = (byte)(data.Length >> 8); data[3] = (byte)data.Length;
                return data;
            }
        }

        [Fact]
        public void GrayProfileGivesItsToneCurveToThePcs()
        {
            IccProfile profile = new IccProfile(MakeGrayProfile());
            Assert.Equal(ColorSpaceType.Gray, profile.DeviceColorSpace);
            ColorTransform transform = profile.GetDeviceToPcsTransform();
            double[] xyz = new double[3];
            transform.Transform(new double[] { 0.5 }, xyz);
            Assert.Equal(Math.Pow(0.5, 2.2), xyz[1], 2);
        }

        [Fact]
        public void TruncatedProfileIsRefused()
        {
            byte[] data = MakeGrayProfile();
            Array.Resize(ref data, 100);
            Assert.ThrowsAny<Exception>(() => new IccProfile(data));
        }

        [Fact]
        public void CmykIsConvertedToBgrByTheDefaultTransforms()
        {
            ColorManagementDecodeSettings settings = new ColorManagementDecodeSettings();
            settings.AllowSimpleColorTransforms = true;
            ColorTransform transform = settings.GetColorTransform(ColorSpaceFormats.Cmyk, ColorSpaceFormats.Bgr);
            byte[] bgr = new byte[6];
            transform.Transform8bitVector(new byte[] { 0, 0, 0, 0, 0, 255, 255, 0 }, 0, 2, bgr, 0);
            Assert.True(bgr[0] > 245 && bgr[1] > 245 && bgr[2] > 245);
            Assert.True(bgr[3] < 10 && bgr[4] < 10 && bgr[5] > 200);
        }

        [Fact]
        public void BitmapMadeInMemoryGetsTheScreenResolution()
        {
            // under Mono such a bitmap reports 0 dpi
            using (Bitmap bitmap = new Bitmap(6, 4))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                    g.Clear(Color.Red);
                using (VintasoftImage image = new VintasoftImage(bitmap))
                using (Bitmap copy = image.GetAsBitmap())
                {
                    Assert.Equal(Resolution.ScreenResolution, image.Resolution);
                    Assert.Equal(Color.Red.ToArgb(), copy.GetPixel(5, 3).ToArgb());
                }
            }
        }

        [Fact]
        public void ProgramLeavingAnImageOfABitmapUndisposedExitsCleanly()
        {
            string folder = Path.Combine(Path.GetTempPath(), "undisposed_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                string exe = Path.Combine(folder, "child.exe");
                CompilerParameters parameters = new CompilerParameters(new[] { "System.dll", "System.Drawing.dll", typeof(VintasoftImage).Assembly.Location, typeof(TestLicence).Assembly.Location }, exe);
                parameters.GenerateExecutable = true;
                Assert.False(new CSharpCodeProvider().CompileAssemblyFromSource(parameters, "static class Child { static void Main() { Tests.TestLicence.Use();\n" +
                    "new Vintasoft.Imaging.VintasoftImage(new System.Drawing.Bitmap(8, 8)); } }").Errors.HasErrors);
                ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exe + "\"") { UseShellExecute = false };
                info.EnvironmentVariables["MONO_PATH"] = Path.GetDirectoryName(typeof(TestLicence).Assembly.Location);
                using (Process process = Process.Start(info))
                {
                    process.WaitForExit();
                    Assert.Equal(0, process.ExitCode);
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void GhostscriptCmykProfileGivesItsSrgbColours()
        {
            // default_cmyk.icc of libgs-common, whose A2B1 is lut16: white, cyan, black ink and 20/80/80/0 give the
            // sRGB that LittleCMS gives (transicc -t1 -o *sRGB, no black point compensation)
            ColorManagementDecodeSettings settings = new ColorManagementDecodeSettings();
            settings.RenderingIntent = RenderingIntent.MediaRelativeColorimetric;
            settings.UseBlackPointCompensation = false;
            settings.InputCmykProfile = new IccProfile(File.ReadAllBytes("/usr/share/color/icc/ghostscript/default_cmyk.icc"));
            ColorTransform transform = settings.GetColorTransform(ColorSpaceFormats.Cmyk, ColorSpaceFormats.Bgr);
            byte[] bgr = new byte[12];
            transform.Transform8bitVector(new byte[] { 0, 0, 0, 0, 255, 0, 0, 0, 0, 0, 0, 255, 51, 204, 204, 0 }, 0, 4, bgr, 0);
            byte[] expected = { 255, 255, 255, 240, 176, 0, 53, 53, 55, 80, 96, 204 };
            for (int i = 0; i < bgr.Length; i++)
                Assert.InRange(bgr[i] - expected[i], -2, 2);
        }

        [Fact]
        public void ClearedOutputCmykProfileIsNoLongerUsed()
        {
            ColorManagementDecodeSettings settings = new ColorManagementDecodeSettings();
            settings.OutputCmykProfile = new IccProfile(File.ReadAllBytes("/usr/share/color/icc/ghostscript/default_cmyk.icc"));
            Assert.NotNull(settings.GetColorTransform(ColorSpaceFormats.Bgr, ColorSpaceFormats.Cmyk));
            settings.OutputCmykProfile = null;
            Assert.Null(settings.GetColorTransform(ColorSpaceFormats.Bgr, ColorSpaceFormats.Cmyk));
        }

        [Fact]
        public void A4PaperIs595By842PdfUserUnits()
        {
            // the size a PDF page gets when its media box is missing
            ImageSize a4 = ImageSize.FromPaperKind(PaperSizeKind.A4);
            Assert.Equal(595.28, Vintasoft.Imaging.Utils.UnitOfMeasureConverter.ConvertToPdfUserUnits(a4.WidthInInch, UnitOfMeasure.Inches), 2);
            Assert.Equal(841.89, Vintasoft.Imaging.Utils.UnitOfMeasureConverter.ConvertToPdfUserUnits(a4.HeightInInch, UnitOfMeasure.Inches), 2);
        }

        sealed class Node : Vintasoft.Imaging.Metadata.MetadataNode
        {
            public Node(bool isReadOnly) : base("node", isReadOnly) { }
        }

        [Fact]
        public void ClearOfTheChildrenOfAReadOnlyMetadataNodeIsRefused()
        {
            Node node = new Node(true);
            node.AddChild(new Node(false));
            Assert.Throws<NotSupportedException>(() => node.Children.Clear());
            Assert.Equal(1, node.Children.Count);
            Assert.False(node.IsChanged);
        }

        [Fact]
        public void SimpleEllipticalSelectionRegionGoesRoundItsRectangle()
        {
            // the outline is warped from the corners in this order (libgdiplus warps no path, so the corners are compared)
            var region = new Vintasoft.Imaging.UI.VisualTools.SimpleEllipticalSelectionRegion(new Rectangle(10, 20, 100, 60));
            var elliptical = new Vintasoft.Imaging.UI.VisualTools.EllipticalSelectionRegion(new Rectangle(10, 20, 100, 60));
            Assert.Equal(elliptical.Points, region.Points);
            Assert.Equal(new PointF(110, 80), region.GetPoint(2));
        }

        sealed class State : ICloneable
        {
            public object Clone() { return new State(); }
        }

        sealed class CountedAction : Vintasoft.Imaging.Undo.UndoAction
        {
            public int Disposals;
            public CountedAction() : base(new State()) { }
            protected override void Undo() { }
            public override void Dispose() { Disposals++; base.Dispose(); }
        }

        [Fact]
        public void LoweringUndoLevelRaisesChangingBeforeItDisposesTheOldestActionsOnce()
        {
            using (var manager = new Vintasoft.Imaging.Undo.UndoManager())
            {
                CountedAction[] actions = new CountedAction[6];
                for (int i = 0; i < actions.Length; i++)
                    manager.AddAction(actions[i] = new CountedAction());
                int countAtChanging = -1, disposalsAtChanging = -1;
                Vintasoft.Imaging.Undo.UndoAction currentAtChanging = null;
                manager.Changing += (sender, e) =>
                {
                    countAtChanging = manager.GetActions().Count;
                    disposalsAtChanging = actions[0].Disposals;
                    currentAtChanging = manager.CurrentAction;
                };

                manager.UndoLevel = 2;

                Assert.Equal(6, countAtChanging);
                Assert.Equal(0, disposalsAtChanging);
                Assert.Same(actions[5], currentAtChanging);
                Assert.Same(actions[5], manager.CurrentAction);
                Assert.Equal(3, manager.GetActions().Count);
                Assert.Same(actions[3], manager.GetActions()[0]);
                for (int i = 0; i < actions.Length; i++)
                    Assert.Equal(i < 3 ? 1 : 0, actions[i].Disposals);
            }
        }

        // an action over a source whose items its Undo replaces with a given number of new items
        sealed class ItemsAction : Vintasoft.Imaging.Undo.UndoAction
        {
            ICloneable[] items = { new State() };
            readonly int itemsAfterUndo;
            public ItemsAction(State source, int itemsAfterUndo) : base(source) { this.itemsAfterUndo = itemsAfterUndo; }
            public override ICloneable[] SourceItems { get { return items; } }
            protected override void Undo()
            {
                items = new ICloneable[itemsAfterUndo];
                for (int i = 0; i < items.Length; i++)
                    items[i] = new State();
            }
        }

        [Fact]
        public void UndoToAnActionWhoseItemsGrowNavigates()
        {
            using (var manager = new Vintasoft.Imaging.Undo.UndoManager())
            {
                State source = new State();
                ItemsAction first = new ItemsAction(source, 2);
                manager.AddAction(first);
                manager.AddAction(new ItemsAction(source, 2));

                manager.Undo(1);

                Assert.Same(first, manager.CurrentAction);
                Assert.Equal(2, first.SourceItems.Length);
            }
        }

    }
}
