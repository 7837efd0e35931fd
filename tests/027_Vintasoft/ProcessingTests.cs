using System.Drawing;
using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageColors;
using Vintasoft.Imaging.ImageProcessing;
using Vintasoft.Imaging.ImageProcessing.Color;
using Vintasoft.Imaging.ImageProcessing.Filters;
using Vintasoft.Imaging.ImageProcessing.Info;
using Xunit;
using static Tests.TestImages;

namespace Tests
{
    public class ProcessingTests
    {
        public ProcessingTests()
        {
            TestLicence.Use();
        }

        [Fact]
        public void InvertCommand_InvertsEveryChannel()
        {
            using (VintasoftImage image = MakeBgr24(4, 3, 0x102030))
            {
                new InvertCommand().ExecuteInPlace(image);
                Assert.Equal(0xEFDFCF, PixelAt(image, 2, 1));
            }
        }

        [Fact]
        public void ChangePixelFormatToBlackWhite_ThresholdSplitsDarkAndLight()
        {
            using (VintasoftImage image = MakeBgr24(8, 2, 0xF0F0F0))
            {
                ChangePixelFormatToBlackWhiteCommand command = new ChangePixelFormatToBlackWhiteCommand(BinarizationMode.Threshold);
                command.ExecuteInPlace(image);
                Assert.Equal(PixelFormat.BlackWhite, image.PixelFormat);
                Assert.Equal(0xFFFFFF, PixelAt(image, 0, 0));
            }
        }

        [Fact]
        public void OverlayCommand_CopiesOverlayAtPosition()
        {
            using (VintasoftImage image = MakeBgr24(6, 6, 0x000000))
            using (VintasoftImage overlay = MakeBgr24(2, 2, 0x00FF00))
            {
                new OverlayCommand(overlay, new Point(3, 3)).ExecuteInPlace(image);
                Assert.Equal(0x00FF00, PixelAt(image, 4, 4));
                Assert.Equal(0x000000, PixelAt(image, 1, 1));
            }
        }

        /// <summary>
        /// A 1-bit overlay whose index 0 is transparent and index 1 opaque red, with every pixel set to 1.
        /// </summary>
        static VintasoftImage MakeRedMask(int w, int h)
        {
            VintasoftImage overlay = new VintasoftImage(w, h, PixelFormat.Indexed1);
            overlay.Palette.SetColors(new[] { 0x00FFFFFF, unchecked((int)0xFFFF0000) });
            PixelManipulator pm = overlay.OpenPixelManipulator();
            pm.LockPixels(new Rectangle(0, 0, w, h), BitmapLockMode.Write);
            byte[] row = new byte[pm.RowWidthInBytes];
            for (int i = 0; i < row.Length; i++)
                row[i] = 0xFF;
            for (int y = 0; y < h; y++)
                pm.WriteRowData(y, row);
            pm.UnlockPixels();
            overlay.ClosePixelManipulator(true);
            return overlay;
        }

        [Fact]
        public void OverlayCommand_SmallOneBitOverlayIsDrawnOnlyOverItsOwnArea()
        {
            using (VintasoftImage image = MakeBgr24(16, 8, 0x000000))
            using (VintasoftImage overlay = MakeRedMask(4, 2))
            {
                new OverlayCommand(overlay, new Point(3, 3)) { Transparency = true }.ExecuteInPlace(image);
                Assert.Equal(0xFF0000, PixelAt(image, 3, 3));
                Assert.Equal(0xFF0000, PixelAt(image, 6, 4));
                Assert.Equal(0x000000, PixelAt(image, 7, 3));
                Assert.Equal(0x000000, PixelAt(image, 3, 5));
            }
        }

        [Fact]
        public void OverlayCommand_CancelDuringOneBitOverlayIsReported()
        {
            using (VintasoftImage image = MakeBgr24(8, 8, 0x000000))
            using (VintasoftImage overlay = MakeRedMask(8, 8))
            {
                OverlayCommand command = new OverlayCommand(overlay) { Transparency = true };
                command.Progress += (sender, e) => e.Cancel = e.Progress > 0;
                Assert.False(command.ExecuteInPlace(image));
            }
        }

        [Fact]
        public void OpenGraphics_DrawingReachesPixelsOnClose()
        {
            using (VintasoftImage image = MakeBgr24(5, 5, 0xFFFFFF))
            {
                Graphics g = image.OpenGraphics();
                g.FillRectangle(Brushes.Red, 0, 0, 2, 2);
                image.CloseGraphics(true);
                Assert.Equal(0xFF0000, PixelAt(image, 1, 1));
                Assert.Equal(0xFFFFFF, PixelAt(image, 4, 4));
            }
        }

        [Fact]
        public void LabColor_WhiteAndMidGrayToSrgb()
        {
            Assert.Equal(Color.FromArgb(255, 255, 255).ToArgb(), new LabColor(100, 0, 0).ToColor().ToArgb());
            Color gray = new LabColor(50, 0, 0).ToColor();
            Assert.InRange(gray.R, 117, 121);
            Assert.Equal(gray.R, gray.G);
        }

        [Fact]
        public void CropCommand_UnsupportedRegionThrows()
        {
            using (VintasoftImage image = MakeBgr24(4, 4, 0))
            {
                CropCommand crop = new CropCommand(new Rectangle(10, 10, 5, 5));
                Assert.ThrowsAny<System.Exception>(() => crop.ExecuteInPlace(image));
            }
        }

        [Fact]
        public void ResizeCanvasCommand_RightAndUpShiftKeepsTheLeftColumns()
        {
            using (VintasoftImage image = MakeSplit(4, 4, 0xFF0000, 0x0000FF))
            {
                new ResizeCanvasCommand(8, 8, new Point(2, -1), Color.White).ExecuteInPlace(image);
                // the red left half starts at x = 2, the rows below the first one move up by one
                Assert.Equal(0xFF0000, PixelAt(image, 2, 0));
                Assert.Equal(0x0000FF, PixelAt(image, 5, 2));
                Assert.Equal(0xFFFFFF, PixelAt(image, 6, 0));
            }
        }

        [Fact]
        public void MaximumCommand_VerticalOnImageNarrowerThanTheWindow()
        {
            using (VintasoftImage image = MakeBgr24(3, 12, 0x000000))
            {
                PixelManipulator pm = image.OpenPixelManipulator();
                pm.LockPixels(new Rectangle(0, 0, 3, 12), BitmapLockMode.ReadWrite);
                pm.SetPixelArgbColor(1, 6, 0xFFFFFF);
                pm.UnlockPixels();
                image.ClosePixelManipulator(true);

                new MaximumCommand(5, ImageProcessingDirection.Vertical).ExecuteInPlace(image);

                for (int y = 0; y < 12; y++)
                    Assert.Equal(y >= 4 && y <= 8 ? 0xFFFFFF : 0, PixelAt(image, 1, y));
            }
        }

        [Fact]
        public void GetColorCountCommand_WithInaccuracyAndNoLimitCountsTheColours()
        {
            using (VintasoftImage image = MakeSplit(4, 2, 0xFF0000, 0x0000FF))
            {
                GetColorCountCommand command = new GetColorCountCommand();
                command.MaxInaccuracy = 10;
                command.ExecuteInPlace(image);
                Assert.Equal(2, command.ColorCount);
            }
        }

        [Fact]
        public void ResizeCommand_BilinearKeepsFlatColourAndSize()
        {
            using (VintasoftImage image = MakeBgr24(4, 4, 0x336699))
            {
                new ResizeCommand(9, 7).ExecuteInPlace(image);
                Assert.Equal(9, image.Width);
                Assert.Equal(7, image.Height);
                Assert.Equal(0x336699, PixelAt(image, 8, 6));
            }
        }

        [Fact]
        public void ResizeCommand_OutOfRangeWidthThrows()
        {
            Assert.Throws<ImageProcessingException>(() => new ResizeCommand(0, 5));
        }

        [Fact]
        public void GetThresholdCommand_TakesMedianOfHistogram()
        {
            using (VintasoftImage image = MakeSplit(10, 2, 0x000000, 0xFFFFFF))
            {
                GetThresholdCommand command = new GetThresholdCommand();
                command.ExecuteInPlace(image);
                // half the pixels are black: the median level is 0
                Assert.Equal(0, command.Threshold);
            }
        }

        [Fact]
        public void BinarizeCommand_HalftoneOfMidGrayMixesBlackAndWhite()
        {
            using (VintasoftImage image = MakeBgr24(16, 16, 0x808080))
            {
                ChangePixelFormatToBlackWhiteCommand command = new ChangePixelFormatToBlackWhiteCommand(BinarizationMode.Halftone);
                command.ExecuteInPlace(image);
                Assert.Equal(PixelFormat.BlackWhite, image.PixelFormat);
                int white = 0;
                for (int y = 0; y < 16; y++)
                    for (int x = 0; x < 16; x++)
                        if (PixelAt(image, x, y) == 0xFFFFFF)
                            white++;
                Assert.InRange(white, 96, 160);
            }
        }

        [Fact]
        public void ChangePixelFormatToBlackWhite_GlobalTurnsTheDarkerColoursBlack()
        {
            // a column of black, one of blue, two of red, two of green: weighted luminosities 0, 29, 76, 149,
            // so the median, the threshold, is red's
            using (VintasoftImage image = MakeBgr24(6, 2, 0x00FF00))
            {
                Graphics g = image.OpenGraphics();
                g.FillRectangle(Brushes.Black, 0, 0, 1, 2);
                g.FillRectangle(Brushes.Blue, 1, 0, 1, 2);
                g.FillRectangle(Brushes.Red, 2, 0, 2, 2);
                image.CloseGraphics(true);
                new ChangePixelFormatToBlackWhiteCommand().ExecuteInPlace(image);
                int[] row = new int[6];
                for (int x = 0; x < 6; x++)
                    row[x] = PixelAt(image, x, 1);
                Assert.Equal(new[] { 0, 0, 0xFFFFFF, 0xFFFFFF, 0xFFFFFF, 0xFFFFFF }, row);
            }
        }

        [Fact]
        public void IsImageBlankCommand_TellsWhiteFromWrittenOn()
        {
            using (VintasoftImage white = MakeBgr24(10, 10, 0xFFFFFF))
            using (VintasoftImage written = MakeBgr24(10, 10, 0xFFFFFF))
            {
                Graphics g = written.OpenGraphics();
                g.FillRectangle(Brushes.Black, 2, 2, 5, 2);
                written.CloseGraphics(true);
                IsImageBlankCommand command = new IsImageBlankCommand();
                command.ExecuteInPlace(white);
                Assert.True(command.Result.IsImageBlank);
                Assert.Equal(0f, command.Result.NoiseLevel);
                command.ExecuteInPlace(written);
                Assert.False(command.Result.IsImageBlank);
                Assert.Equal(0.1f, command.Result.NoiseLevel);
            }
        }

        [Fact]
        public void ChangePixelFormatCommand_ToIndexed8KeepsTwoColours()
        {
            using (VintasoftImage image = MakeSplit(8, 4, 0xFF0000, 0x0000FF))
            {
                new ChangePixelFormatCommand(PixelFormat.Indexed8).ExecuteInPlace(image);
                Assert.Equal(PixelFormat.Indexed8, image.PixelFormat);
                Assert.Equal(0xFF0000, PixelAt(image, 0, 0));
                Assert.Equal(0x0000FF, PixelAt(image, 7, 3));
            }
        }

        [Fact]
        public void MedianCommand_RemovesSinglePixelNoise()
        {
            using (VintasoftImage image = MakeBgr24(7, 7, 0x000000))
            {
                PixelManipulator pm = image.OpenPixelManipulator();
                pm.LockPixels(new Rectangle(0, 0, 7, 7), BitmapLockMode.Write);
                pm.SetPixelArgbColor(3, 3, 0xFFFFFF);
                pm.UnlockPixels();
                image.ClosePixelManipulator(true);
                new MedianCommand(3).ExecuteInPlace(image);
                Assert.Equal(0x000000, PixelAt(image, 3, 3));
            }
        }

        [Fact]
        public void ErodeCommand_GrowsWhiteIntoBlack()
        {
            using (VintasoftImage image = MakeSplit(8, 3, 0x000000, 0xFFFFFF))
            {
                new ErodeCommand(3).ExecuteInPlace(image);
                Assert.Equal(0xFFFFFF, PixelAt(image, 3, 1));
                Assert.Equal(0x000000, PixelAt(image, 1, 1));
            }
        }

        [Fact]
        public void OverlayWithBlendingCommand_SubAndMultiplyOnGray8()
        {
            using (VintasoftImage image = MakeBgr24(3, 3, 0xC8C8C8))
            using (VintasoftImage overlay = MakeBgr24(3, 3, 0x646464))
            {
                new ChangePixelFormatCommand(PixelFormat.Gray8).ExecuteInPlace(image);
                new ChangePixelFormatCommand(PixelFormat.Gray8).ExecuteInPlace(overlay);
                using (VintasoftImage multiplied = (VintasoftImage)image.Clone())
                {
                    OverlayWithBlendingCommand sub = new OverlayWithBlendingCommand(overlay);
                    sub.BlendingMode = BlendingMode.Sub;
                    sub.ExecuteInPlace(image);
                    Assert.Equal(0x646464, PixelAt(image, 1, 1));

                    OverlayWithBlendingCommand multiply = new OverlayWithBlendingCommand(overlay);
                    multiply.BlendingMode = BlendingMode.Multiply;
                    multiply.ExecuteInPlace(multiplied);
                    // 200 * 100 / 255
                    Assert.Equal(0x4E4E4E, PixelAt(multiplied, 1, 1));
                }
            }
        }

        [Fact]
        public void ColorBlendCommand_MultipliesTheColourIntoEachPixel()
        {
            using (VintasoftImage image = MakeSplit(4, 2, unchecked((int)0xFFFFFFFF), unchecked((int)0xFFC8C8C8)))
            {
                new ColorBlendCommand(BlendingMode.Multiply, Color.FromArgb(100, 100, 100)).ExecuteInPlace(image);
                Assert.Equal(0x646464, PixelAt(image, 0, 1));
                // 200 * 100 / 255
                Assert.Equal(0x4E4E4E, PixelAt(image, 3, 1));
            }
        }

        [Fact]
        public void ColorBlendCommand_OverlayAndHardLightSwapTheLayers()
        {
            using (VintasoftImage overlay = MakeBgr24(2, 2, 0xC8C8C8))
            using (VintasoftImage hardLight = MakeBgr24(2, 2, 0xC8C8C8))
            {
                new ColorBlendCommand(BlendingMode.Overlay, Color.FromArgb(100, 100, 100)).ExecuteInPlace(overlay);
                new ColorBlendCommand(BlendingMode.HardLight, Color.FromArgb(100, 100, 100)).ExecuteInPlace(hardLight);
                // overlay screens by the light image: 100 + 145 - 100 * 145 / 255
                Assert.Equal(0xBDBDBD, PixelAt(overlay, 1, 1));
                // hard light multiplies by the dark colour: 200 * 200 / 255
                Assert.Equal(0x9C9C9C, PixelAt(hardLight, 1, 1));
            }
        }

        [Fact]
        public void RotateCommand_TurnsBgr48Image()
        {
            using (VintasoftImage image = new VintasoftImage(4, 2, PixelFormat.Bgr48))
            {
                PixelManipulator pm = image.OpenPixelManipulator();
                pm.LockPixels(new Rectangle(0, 0, 4, 2), BitmapLockMode.Write);
                for (int y = 0; y < 2; y++)
                    for (int x = 0; x < 4; x++)
                        pm.SetPixelColor(x, y, x < 2 ? new Rgb48Color(0xFFFF, 0x1212, 0) : new Rgb48Color(0, 0, 0xFFFF));
                pm.UnlockPixels();
                image.ClosePixelManipulator(true);

                new Vintasoft.Imaging.ImageProcessing.Transforms.RotateCommand(90).ExecuteInPlace(image);

                Assert.Equal(2, image.Width);
                Assert.Equal(4, image.Height);
                pm = image.OpenPixelManipulator();
                pm.LockPixels(new Rectangle(0, 0, 2, 4), BitmapLockMode.Read);
                Rgb48Color top = (Rgb48Color)pm.GetPixelColor(1, 0);
                pm.UnlockPixels();
                image.ClosePixelManipulator(false);
                // the left half turns to the top
                Assert.Equal(0xFFFF, top.Red);
                Assert.Equal(0x1212, top.Green);
                Assert.Equal(0, top.Blue);
            }
        }

        [Fact]
        public void SetAlphaChannelValueCommand_SetsTheAlphaOfAGray8Palette()
        {
            using (VintasoftImage image = new VintasoftImage(4, 3, PixelFormat.Gray8))
            {
                new SetAlphaChannelValueCommand(128).ExecuteInPlace(image);
                Assert.Equal(unchecked((int)0x80C8C8C8), image.Palette.GetColor(200));
            }
        }
    }
}
