using System.Drawing;
using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageProcessing;
using Vintasoft.Imaging.ImageProcessing.Document;
using Vintasoft.Imaging.ImageProcessing.Info;
using Xunit;

namespace Tests
{
    public class DocumentProcessingTests
    {
        public DocumentProcessingTests()
        {
            TestLicence.Use();
        }

        // A page: white paper with a few dark text-like bars; inverted: black paper, white bars.
        static VintasoftImage MakePage(bool inverted)
        {
            // Eight bars of 160 x 6 from x 20, at y 20, 40, ... 160, so a 20-pixel margin around
            // them stays paper.
            VintasoftImage page = new VintasoftImage(200, 200, PixelFormat.Bgr24);
            using (Graphics g = page.OpenGraphics())
            {
                g.Clear(inverted ? Color.Black : Color.White);
                using (Brush b = new SolidBrush(inverted ? Color.White : Color.Black))
                    for (int y = 20; y < 180; y += 20)
                        g.FillRectangle(b, 20, y, 160, 6);
            }
            page.CloseGraphics();
            return page;
        }

        // A white page of the size with what the test draws on it.
        static VintasoftImage MakeWhitePage(int width, int height, System.Action<Graphics> draw)
        {
            VintasoftImage page = new VintasoftImage(width, height, PixelFormat.Bgr24);
            using (Graphics g = page.OpenGraphics())
            {
                g.Clear(Color.White);
                draw(g);
            }
            page.CloseGraphics();
            return page;
        }

        [Fact]
        public void InvertDetection_TellsAnInvertedPageFromANormalOne()
        {
            IsDocumentImageInvertedCommand normal = new IsDocumentImageInvertedCommand();
            using (VintasoftImage page = MakePage(false))
                normal.ExecuteInPlace(page);
            IsDocumentImageInvertedCommand inverted = new IsDocumentImageInvertedCommand();
            using (VintasoftImage page = MakePage(true))
                inverted.ExecuteInPlace(page);

            // Both are document images; only the inverted one reports Result as true.
            Assert.True(normal.IsDocumentImage);
            Assert.False(normal.Result);
            Assert.True(inverted.IsDocumentImage);
            Assert.True(inverted.Result);
        }

        [Fact]
        public void AutoInvert_TurnsAnInvertedPageBackToWhitePaper()
        {
            using (VintasoftImage page = MakePage(true))
            {
                new AutoInvertCommand().ExecuteInPlace(page);
                using (Bitmap bmp = page.GetAsBitmap())
                {
                    // (5, 5) is in the margin, now white paper; (50, 22) lies in the first bar,
                    // now black.
                    Assert.Equal(255, bmp.GetPixel(5, 5).R);
                    Assert.Equal(0, bmp.GetPixel(50, 22).R);
                }
            }
        }

        [Fact]
        public void AutoInvert_LeavesANormalPageAlone()
        {
            using (VintasoftImage page = MakePage(false))
            {
                new AutoInvertCommand().ExecuteInPlace(page);
                using (Bitmap bmp = page.GetAsBitmap())
                    Assert.Equal(255, bmp.GetPixel(5, 5).R);
            }
        }

        [Fact]
        public void ColourReplacement_ReplacesColoursInsideTheSphereOnly()
        {
            // The left half is red and the right half white. White is about 361 from red (√(255² +
            // 255²)), far outside the radius of 100, so it stays.
            using (VintasoftImage page = MakeWhitePage(40, 20, g => g.FillRectangle(Brushes.Red, 0, 0, 20, 20)))
            {
                // red (255,0,0) within 100 becomes green (0,255,0)
                new AdvancedReplaceColorCommand(new[] { new ColorReplaceSphere(255, 0, 0, 100, 0, 255, 0, 0) }).ExecuteInPlace(page);

                using (Bitmap bmp = page.GetAsBitmap())
                {
                    Assert.Equal(Color.FromArgb(0, 255, 0).ToArgb(), bmp.GetPixel(10, 10).ToArgb());
                    Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(30, 10).ToArgb());
                }
            }
        }

        [Fact]
        public void ColourReplacement_LeavesThePageUsableAfterACancelledRun()
        {
            using (VintasoftImage page = MakeWhitePage(40, 200, g => g.FillRectangle(Brushes.Red, 0, 0, 20, 200)))
            {
                AdvancedReplaceColorCommand cancelled = new AdvancedReplaceColorCommand(new[] { new ColorReplaceSphere(255, 0, 0, 100, 0, 255, 0, 0) });
                // Cancels once progress passes 10. The second, uncancelled run must still reach
                // (10, 190) near the bottom of the 200-row page.
                cancelled.Progress += (s, e) => e.Cancel = e.Progress > 10;
                cancelled.ExecuteInPlace(page);

                new AdvancedReplaceColorCommand(new[] { new ColorReplaceSphere(255, 0, 0, 100, 0, 255, 0, 0) }).ExecuteInPlace(page);

                using (Bitmap bmp = page.GetAsBitmap())
                    Assert.Equal(Color.FromArgb(0, 255, 0).ToArgb(), bmp.GetPixel(10, 190).ToArgb());
            }
        }

        [Fact]
        public void Smoothing_RemovesASmallBumpFromAContour()
        {
            VintasoftImage colour = MakeWhitePage(60, 60, g =>
            {
                g.FillRectangle(Brushes.Black, 10, 20, 40, 30);
                g.FillRectangle(Brushes.Black, 30, 19, 1, 1); // one-pixel bump on the top edge
            });
            // The command returns a new black-white image; the colour source is disposed once that
            // copy exists.
            using (VintasoftImage page = new Vintasoft.Imaging.ImageProcessing.ChangePixelFormatToBlackWhiteCommand().Execute(colour))
            {
                colour.Dispose();
                using (Bitmap before = page.GetAsBitmap())
                    Assert.Equal(0, before.GetPixel(30, 19).R);
                new SmoothingCommand(2).ExecuteInPlace(page);
                using (Bitmap bmp = page.GetAsBitmap())
                {
                    // The bump pixel turns white, while (30, 35) inside the 40 x 30 block stays
                    // black.
                    Assert.Equal(255, bmp.GetPixel(30, 19).R);
                    Assert.Equal(0, bmp.GetPixel(30, 35).R);
                }
            }
        }

        [Fact]
        public void ColourNoiseClear_PullsNoisyPixelsToThePureColours()
        {
            using (VintasoftImage page = new VintasoftImage(20, 10, PixelFormat.Bgr24))
            {
                using (Graphics g = page.OpenGraphics())
                {
                    // The near-white background and the near-black right half (x 10 to 19) must
                    // become pure white and pure black.
                    g.Clear(Color.FromArgb(245, 250, 240));
                    using (Brush b = new SolidBrush(Color.FromArgb(10, 5, 15)))
                        g.FillRectangle(b, 10, 0, 10, 10);
                }
                page.CloseGraphics();

                new ColorNoiseClearCommand().ExecuteInPlace(page);

                using (Bitmap bmp = page.GetAsBitmap())
                {
                    Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(5, 5).ToArgb());
                    Assert.Equal(Color.Black.ToArgb(), bmp.GetPixel(15, 5).ToArgb());
                }
            }
        }

        // The widest run of dark pixels any one row holds: long for level text lines, short for slanted ones.
        static int MaxDarkPixelsInARow(VintasoftImage image)
        {
            int max = 0;
            using (Bitmap bmp = image.GetAsBitmap())
                for (int y = 0; y < bmp.Height; y++)
                {
                    int n = 0;
                    for (int x = 0; x < bmp.Width; x++)
                        if (bmp.GetPixel(x, y).R < 128)
                            n++;
                    max = System.Math.Max(max, n);
                }
            return max;
        }

        [Fact]
        public void Deskew_StraightensATextBlockTurnedByFiveDegrees()
        {
            using (VintasoftImage page = MakeWhitePage(300, 300, g =>
            {
                g.TranslateTransform(150, 150);
                // Ten bars of 200 x 4 are turned 5 degrees about the centre. A row then cuts a bar
                // over about 4 / sin 5° ≈ 46 pixels, well under 120. Once level again, a row holds
                // the full 200, over 180.
                g.RotateTransform(5);
                for (int y = -100; y < 100; y += 20)
                    g.FillRectangle(Brushes.Black, -100, y, 200, 4);
            }))
            {
                Assert.True(MaxDarkPixelsInARow(page) < 120);

                // A white border fills the corners that turning uncovers, so they add no dark
                // pixels.
                DeskewCommand deskew = new DeskewCommand(Vintasoft.Imaging.ImageProcessing.BorderColorType.White, 1, 1);
                Assert.True(deskew.ExecuteInPlace(page));

                Assert.True(MaxDarkPixelsInARow(page) > 180);
            }
        }

        [Fact]
        public void Despeckle_ClearsLoneSpecksAndKeepsTheText()
        {
            using (VintasoftImage page = MakePage(false))
            {
                // Specks at x 10, 33, 56 ... 171 on row 190, below the last bar on rows 160 to
                // 165.
                using (Graphics g = page.OpenGraphics())
                    for (int i = 0; i < 8; i++)
                        g.FillRectangle(Brushes.Black, 10 + i * 23, 190, 1, 1);
                page.CloseGraphics();

                Assert.True(new DespeckleCommand().ExecuteInPlace(page));

                using (Bitmap bmp = page.GetAsBitmap())
                {
                    Assert.Equal(255, bmp.GetPixel(10, 190).R);
                    Assert.Equal(255, bmp.GetPixel(56, 190).R);
                    Assert.Equal(0, bmp.GetPixel(100, 22).R);
                }
            }
        }

        [Fact]
        public void BorderClear_WhitensTheScannerBorderAndKeepsTheText()
        {
            using (VintasoftImage page = MakePage(false))
            {
                using (Graphics g = page.OpenGraphics())
                    g.FillRectangle(Brushes.Black, 0, 0, 200, 8); // dark band along the top edge
                page.CloseGraphics();

                Assert.True(new BorderClearCommand().ExecuteInPlace(page));

                using (Bitmap bmp = page.GetAsBitmap())
                {
                    // The band covers rows 0 to 7 and the first bar starts at row 20, so clearing
                    // must stop before it.
                    Assert.Equal(255, bmp.GetPixel(100, 3).R);
                    Assert.Equal(0, bmp.GetPixel(100, 22).R);
                }
            }
        }

        [Fact]
        public void TextOrientation_TellsAnUprightPageFromATurnedOne()
        {
            Assert.Equal(ImageOrthogonalOrientation.Rotated0, GetTextOrientation(false));
            Assert.Equal(ImageOrthogonalOrientation.Rotated90, GetTextOrientation(true));
        }

        // A page of several lines of large text, upright or turned by 90 degrees, as scanned at 300 dpi.
        static Bitmap MakeTextPage(bool turned)
        {
            Bitmap bmp = new Bitmap(600, 400);
            // Set before drawing so the point-sized font is drawn at 300 dpi.
            bmp.SetResolution(300, 300);
            using (Graphics g = Graphics.FromImage(bmp))
            using (Font font = new Font(FontFamily.GenericSansSerif, 28))
            {
                g.Clear(Color.White);
                for (int y = 20; y < 360; y += 60)
                    g.DrawString("Quick brown fox jumps daily", font, Brushes.Black, 10, y);
            }
            if (turned)
                bmp.RotateFlip(RotateFlipType.Rotate90FlipNone);
            return bmp;
        }

        static ImageOrthogonalOrientation GetTextOrientation(bool turned)
        {
            using (Bitmap bmp = MakeTextPage(turned))
            {
                GetTextOrientationCommand command = new GetTextOrientationCommand();
                // Results must be set before the run; the orientation is read from its first
                // entry.
                command.Results = new ProcessingCommandResults();
                using (VintasoftImage page = new VintasoftImage(bmp))
                    command.ExecuteInPlace(page);
                return ((GetTextOrientationCommandResult)command.Results[0]).Orientation;
            }
        }

        [Fact]
        public void AutoTextOrientation_TurnsATurnedPageUpright()
        {
            using (Bitmap bmp = MakeTextPage(true))
            {
                using (VintasoftImage page = new VintasoftImage(bmp))
                {
                    Assert.True(new AutoTextOrientationCommand().ExecuteInPlace(page));
                    Assert.Equal(600, page.Width);
                    Assert.Equal(400, page.Height);
                }
            }
        }

        [Fact]
        public void AutoTextInvert_InvertsAWhiteOnBlackTextBlock()
        {
            using (VintasoftImage page = MakeWhitePage(400, 300, g =>
            {
                using (Font font = new Font(FontFamily.GenericSansSerif, 14))
                {
                    g.DrawString("Quick brown fox jumps", font, Brushes.Black, 20, 20);
                    g.FillRectangle(Brushes.Black, 40, 120, 300, 80);
                    g.DrawString("Quick brown fox jumps", font, Brushes.White, 60, 140);
                }
            }))
            {
                Assert.True(new AutoTextInvertCommand().ExecuteInPlace(page));

                // The block is 300 x 80 = 24000 pixels. Inverted, it is white with black text, so
                // its dark count lies between 100 and a tenth of that, 2400.
                Rectangle block = new Rectangle(40, 120, 300, 80);
                int dark = CountDarkPixels(page, block);
                Assert.True(dark > 100 && dark < block.Width * block.Height / 10);
            }
        }

        // A page with text bars and a punched hole (a dark disk) near its left margin.
        static VintasoftImage MakePunchedPage()
        {
            return MakeWhitePage(300, 400, g =>
            {
                // A 36-pixel disk centred at (28, 198), the point checked after removal; the bars
                // start at x 100.
                g.FillEllipse(Brushes.Black, 10, 180, 36, 36);
                for (int y = 40; y < 360; y += 20)
                    g.FillRectangle(Brushes.Black, 100, y, 160, 6);
            });
        }

        [Fact]
        public void HolePunchRemoval_RemovesADarkDiskNearTheLeftMarginAndKeepsTheText()
        {
            using (VintasoftImage page = MakePunchedPage())
            {
                Assert.True(new HolePunchRemovalCommand().ExecuteInPlace(page));

                using (Bitmap bmp = page.GetAsBitmap())
                {
                    Assert.Equal(255, bmp.GetPixel(28, 198).R);
                    Assert.Equal(0, bmp.GetPixel(150, 42).R);
                }
            }
        }

        [Fact]
        public void HolePunchRemoval_RemovesARowOfSameSizedHolesBesideALoneWiderOne()
        {
            using (VintasoftImage page = MakeWhitePage(300, 1000, g =>
            {
                // Six 26-pixel holes centred at (23, 53 + 120i), and a wider 40-pixel disk at y
                // 900; only the six are checked.
                for (int i = 0; i < 6; i++)
                    g.FillEllipse(Brushes.Black, 10, 40 + i * 120, 26, 26);
                g.FillEllipse(Brushes.Black, 8, 900, 40, 40);
                for (int y = 40; y < 960; y += 20)
                    g.FillRectangle(Brushes.Black, 100, y, 160, 6);
            }))
            {
                Assert.True(new HolePunchRemovalCommand().ExecuteInPlace(page));

                using (Bitmap bmp = page.GetAsBitmap())
                {
                    for (int i = 0; i < 6; i++)
                        Assert.Equal(255, bmp.GetPixel(23, 53 + i * 120).R);
                    Assert.Equal(0, bmp.GetPixel(150, 42).R);
                }
            }
        }

        [Fact]
        public void HolePunchRemoval_LeavesAHoleOutsideTheChosenMargin()
        {
            using (VintasoftImage page = MakePunchedPage())
            {
                HolePunchRemovalCommand command = new HolePunchRemovalCommand();
                // The hole is near the left edge, so a search on the right finds nothing, returns
                // false and leaves the hole.
                command.HolePunchLocation = HolePunchLocation.Right;
                Assert.False(command.ExecuteInPlace(page));
                using (Bitmap bmp = page.GetAsBitmap())
                    Assert.Equal(0, bmp.GetPixel(28, 198).R);
            }
        }

        [Fact]
        public void LineRemoval_RemovesALongHorizontalLineAndKeepsTextLikeBlobs()
        {
            using (VintasoftImage page = MakeWhitePage(300, 200, g =>
            {
                // A 260 x 3 line on rows 100 to 102, and 7 x 12 blobs on rows 80 to 91, one every
                // 12 pixels from x 30; (33, 85) is in the first blob.
                g.FillRectangle(Brushes.Black, 20, 100, 260, 3);
                for (int x = 30; x < 270; x += 12)
                    g.FillRectangle(Brushes.Black, x, 80, 7, 12);
            }))
            {
                Assert.True(new LineRemovalCommand().ExecuteInPlace(page));

                using (Bitmap bmp = page.GetAsBitmap())
                {
                    Assert.Equal(255, bmp.GetPixel(150, 101).R);
                    Assert.Equal(0, bmp.GetPixel(33, 85).R);
                }
            }
        }

        [Fact]
        public void LineFilling_PaintsALineOverOnATwoColourPalettePage()
        {
            // 1 bit per pixel, index 0 dark blue, index 1 light yellow: neither a black-white palette nor its inverse
            using (Bitmap bmp = new Bitmap(300, 200, System.Drawing.Imaging.PixelFormat.Format1bppIndexed))
            {
                System.Drawing.Imaging.ColorPalette palette = bmp.Palette;
                palette.Entries[0] = Color.FromArgb(0, 0, 128);
                palette.Entries[1] = Color.FromArgb(255, 255, 224);
                bmp.Palette = palette;
                System.Drawing.Imaging.BitmapData data = bmp.LockBits(new Rectangle(0, 0, 300, 200),
                    System.Drawing.Imaging.ImageLockMode.WriteOnly, bmp.PixelFormat);
                // All bits set to 1 make the page index 1, light yellow, and the line clears bits
                // to index 0. Rows pack 8 pixels per byte with the leftmost in the high bit, so x
                // 20 is bit 0x08 of byte 2.
                byte[] bits = new byte[data.Stride * 200];
                for (int i = 0; i < bits.Length; i++)
                    bits[i] = 0xFF;
                for (int y = 100; y < 103; y++)
                    for (int x = 20; x < 280; x++)
                        bits[y * data.Stride + x / 8] &= (byte)~(0x80 >> (x % 8));
                System.Runtime.InteropServices.Marshal.Copy(bits, 0, data.Scan0, bits.Length);
                bmp.UnlockBits(data);

                LineInfo line = new LineInfo();
                // The polygon encloses the line (x 20 to 279 on rows 100 to 102) with a 2-pixel
                // margin.
                line.Points.Add(new[] { new Point(18, 98), new Point(282, 98), new Point(282, 105), new Point(18, 105) });
                LineFillingCommand command = new LineFillingCommand();
                command.Lines = new[] { line };
                using (VintasoftImage page = new VintasoftImage(bmp))
                {
                    Assert.Equal(PixelFormat.Indexed1, page.PixelFormat);
                    Assert.True(command.ExecuteInPlace(page));
                    using (Bitmap result = page.GetAsBitmap())
                        Assert.Equal(255, result.GetPixel(150, 101).R);
                }
            }
        }

        static int CountDarkPixels(VintasoftImage image, Rectangle area)
        {
            int n = 0;
            using (Bitmap bmp = image.GetAsBitmap())
                for (int y = area.Top; y < area.Bottom; y++)
                    for (int x = area.Left; x < area.Right; x++)
                        if (bmp.GetPixel(x, y).R < 128)
                            n++;
            return n;
        }

        [Fact]
        public void HalftoneRemoval_ThinsTheDotsOfAHalftoneAreaAndKeepsTheTextBar()
        {
            VintasoftImage colour = MakeWhitePage(400, 400, g =>
            {
                // a dot screen of one- and two-pixel dots, and a text bar above it
                for (int y = 100; y < 300; y += 3)
                    for (int x = 100; x < 300; x += 3)
                        g.FillRectangle(Brushes.Black, x, y, 1 + (x + y) % 2, 1);
                g.FillRectangle(Brushes.Black, 20, 20, 300, 6);
            });
            using (VintasoftImage page = new ChangePixelFormatToBlackWhiteCommand().Execute(colour))
            {
                colour.Dispose();
                Rectangle halftone = new Rectangle(100, 100, 200, 200);
                int before = CountDarkPixels(page, halftone);

                Assert.True(new HalftoneRemovalCommand().ExecuteInPlace(page));

                // The dot area must lose over a quarter of its dark pixels, while the 300 x 6 bar
                // keeps all 1800.
                Assert.True(CountDarkPixels(page, halftone) < before * 3 / 4);
                Assert.Equal(300 * 6, CountDarkPixels(page, new Rectangle(20, 20, 300, 6)));
            }
        }

        [Fact]
        public void DocumentSegmentation_FindsATextRegionAndAPictureRegion()
        {
            using (Bitmap bmp = new Bitmap(600, 600))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                using (Font font = new Font(FontFamily.GenericSansSerif, 14))
                {
                    g.Clear(Color.White);
                    // Eight text lines from y 20 to 230 and a 300 x 240 ellipse from y 320, so the
                    // assertions place the regions on either side of y 300.
                    for (int y = 20; y < 260; y += 30)
                        g.DrawString("Quick brown fox jumps over the lazy dog", font, Brushes.Black, 20, y);
                    g.FillEllipse(Brushes.Black, 100, 320, 300, 240);
                }
                DocumentSegmentationCommand command = new DocumentSegmentationCommand();
                using (VintasoftImage page = new VintasoftImage(bmp))
                    command.ExecuteInPlace(page);

                ImageRegion text = null, picture = null;
                foreach (ImageRegion region in command.Regions)
                {
                    if (region.Type == ImageRegionType.Text)
                        text = region;
                    else if (region.Type == ImageRegionType.Picture)
                        picture = region;
                }
                Assert.NotNull(text);
                Assert.NotNull(picture);
                Assert.True(text.Y < 60 && text.Y + text.Height < 300);
                Assert.True(picture.Y > 300 && picture.X < 120 && picture.X + picture.Width > 380);
            }
        }

        [Fact]
        public void DocumentSegmentation_KeepsTheRegionsFoundWhenALaterRunIsCancelled()
        {
            DocumentSegmentationCommand command = new DocumentSegmentationCommand();
            using (VintasoftImage page = MakeWhitePage(600, 600, g => g.FillEllipse(Brushes.Black, 100, 320, 300, 240)))
            {
                command.ExecuteInPlace(page);
                int found = command.Regions.Count;
                Assert.True(found > 0);

                // Added only after the first run, which therefore completes. The cancelled run
                // returns false and must leave the earlier regions in place.
                command.Progress += (s, e) => e.Cancel = e.Progress > 60;
                Assert.False(command.ExecuteInPlace(page));
                Assert.Equal(found, command.Regions.Count);
            }
        }
    }
}
