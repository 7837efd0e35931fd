/*
 * Estimates how much of a page image is ink. It downsizes the image, turns it into pure black and
 * white with GDI+, and counts the pixels that are not black. The result is compared with a
 * configured threshold. PdfPageRenderer turns PDF pages into images for this check. Each of its
 * render methods temporarily changes the document's shared rendering resolution and then puts the
 * previous value back.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using BarcodeOCR.Contracts.Models;
using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.Tree;

namespace Licensing
{
    /// <summary>
    /// Holds no state. Every call works on its own Bitmap copies.
    /// </summary>
    internal static class BlankPageDetector
    {
        internal static bool IsBlankPage(QueueData queueData, Image img, int pageNum,
            int fileNum, string placeHolder, out double blackRatio)
        {
            // Copies the caller's image so that the analysis, which draws over its bitmap, leaves
            // the caller's image untouched. The copy is disposed after the check.
            using (var bit = new Bitmap(img))
            {
                Localizer.LogDebug("Entering " + nameof(IsBlankPage) + ".");
                return IsBlankPageWithCustomThreshold(bit, queueData.ConfigData.BlankPageThreshold, out blackRatio);
            }
        }

        /// <summary>
        /// Reports the ratio for page 0 of the PDF only. The page count and the shape flag from the
        /// renderer are discarded.
        /// </summary>
        internal static double GetPdfBlankRatio(string filename)
        {
            int pagecount;
            bool isBlank;

            // Render the first page
            return GetBlackRatioOld(new Bitmap(PdfPageRenderer.RenderPdfPage(filename, 0,
                    out pagecount, out isBlank)));
        }

        /// <summary>
        /// Returns true only when the ratio is strictly greater than the threshold. For example, a
        /// threshold of 2 and a ratio of 2.0 gives false, while 2.1 gives true. blackRatio is set
        /// before logging, so callers get it whichever way the test goes.
        /// </summary>
        private static bool IsBlankPageWithCustomThreshold(Bitmap bit, double threshold, out double blackRatio)
        {
            var blackRatioDouble = GetBlackRatioOld(bit);
            var retVal = !(blackRatioDouble <= threshold);
            blackRatio = blackRatioDouble;
            
            Localizer.LogDebug("The threshold is " + threshold + ".");
            Localizer.LogDebug("The blackRatio is more than the threshold, it's " + retVal + ".");

            return retVal;
        }

        /// <summary>
        /// Returns the percentage of sampled pixels that are not pure black after thresholding,
        /// from 0 to 100. It is a share of the pixels counted, so the input's original size does
        /// not change the scale.
        /// </summary>
        private static double GetBlackRatioOld(Bitmap img)
        {
            Localizer.LogDebug("Entering " + nameof(GetBlackRatioOld) + ".");

            //\\ CODE TIMER //\\
            var stopWatch = new Stopwatch();
            stopWatch.Start();

            //ANALYZES THE IMAGE
            img = ChangeResolution(img, 200, 255);

            Localizer.LogDebug("Finished changing the resolution.");

            int whites;
            int blacks;
            int totalPixels;

            using (var thing = Graphics.FromImage(img))
            {
                // Each of the first three rows adds one third of R, G and B. This gives every
                // output channel the pixel's average, a grey level.
                var colorMatrixElements = new[]
                {
                    new[] {(float) 1 / 3, (float) 1 / 3, (float) 1 / 3, 0, 0},
                    new[] {(float) 1 / 3, (float) 1 / 3, (float) 1 / 3, 0, 0},
                    new[] {(float) 1 / 3, (float) 1 / 3, (float) 1 / 3, 0, 0},
                    new float[] {0, 0, 0, 1, 0},
                    new float[] {0, 0, 0, 0, 1}
                };

                var imageAttributes = new ImageAttributes();

                imageAttributes.SetColorMatrix(new ColorMatrix(colorMatrixElements));

                // After the matrix, GDI+ sets each channel to 0 or full intensity around 0.5, so a
                // grey below about half brightness becomes black.
                imageAttributes.SetThreshold(0.5f);

                var rect = new Rectangle(0, 0, img.Width, img.Height);
                thing.DrawImage(img, rect, 0, 0, img.Width, img.Height,
                    GraphicsUnit.Pixel, imageAttributes);
            }

            Localizer.LogDebug("FINISHED MAKING BLACK.");

            blacks = 0;
            whites = 0;
            totalPixels = 0;

            unsafe
            {
                // Copies into a fresh Bitmap so it can be locked as 24bpp, which fixes the 3-byte
                // layout the pointer arithmetic relies on.
                using (var bit = new Bitmap(img))
                {
                    var bmpData = bit.LockBits(new Rectangle(0, 0, bit.Width, bit.Height), ImageLockMode.ReadOnly,
                        System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                    var stride = bmpData.Stride;
                    var scan0 = (byte*) bmpData.Scan0;

                    // Rows are padded to a multiple of 4 bytes. A width of 197 uses 591 bytes, the
                    // stride is 592, and 1 byte is skipped at each row end.
                    var nOffset = stride - bit.Width * 3;

                    for (var y = 0; y < bit.Height; y += 1)
                    {
                        for (var x = 0; x < bit.Width; x += 1)
                        {
                            var r = scan0[0];
                            var g = scan0[1];

                            // A pixel counts as black only when all three bytes are zero. Any
                            // other value counts toward the result.
                            if (scan0[2] == 0 && g == 0 && r == 0)
                                blacks += 1;
                            else
                                whites += 1;

                            scan0 += 3;
                        }

                        scan0 += nOffset;
                    }

                    bit.UnlockBits(bmpData);
                }
            }

            //\\ CODE TIMER //\\
            stopWatch.Stop();
            Localizer.LogDebug("Finished running " + nameof(GetBlackRatioOld) + ". Code execution time is: " +
                              stopWatch.ElapsedMilliseconds + "ms");

            double blackRatio;

            totalPixels = blacks + whites;

            // An empty image would make totalPixels zero and this division produce NaN rather than
            // throw.
            blackRatio = (whites / (double) totalPixels) * 100;

            Localizer.LogDebug("BLACKRATIO: " + blackRatio + "%, Blacks = " + blacks + " Whites = " +
                              whites);

            return blackRatio;
        }

        //Takes Bitmap and scales it to fit in the given size
        private static Bitmap ChangeResolution(Bitmap img, int newWidth, int newHeight)
        {
            // The smaller of the two ratios is used, so the aspect ratio is kept and both sides
            // fit. For example, 2000x1000 gives ratios 0.1 and 0.255, so the result is 200x100.
            var widthRatio = newWidth / (double) img.Width;
            var heightRatio = newHeight / (double) img.Height;

            var scalePercentage = Math.Min(widthRatio, heightRatio);

            // Truncation can make a side a pixel shorter than an exact fit.
            var newWidthFloat = (int) (img.Width * scalePercentage);
            var newHeightFloat = (int) (img.Height * scalePercentage);

            var bitmap = new Bitmap(newWidthFloat, newHeightFloat);
            using (var graph = Graphics.FromImage(bitmap))
            {
                graph.DrawImage(img, 0, 0, newWidthFloat, newHeightFloat);
            }

            return bitmap;
        }
    }

    internal class PdfPageRenderer
    {
        public PdfPageRenderer()
        {
        }


        /// <summary>
        /// Opens the file, renders one page at 200 DPI and disposes the document before returning.
        /// The caller owns the returned Bitmap.
        /// </summary>
        internal static Image RenderPdfPage(string filename, int pageNumber,
            out int numOfPages, out bool isBlank)
        {
            var pdfDoc = new PdfDocument(filename);

            numOfPages = pdfDoc.Pages.Count;

            // pageNumber is zero-based. It is not range-checked here.
            var pdfPage = pdfDoc.Pages[pageNumber];

            var settings = pdfPage.Document.RenderingSettings;
            var resolution = settings.Resolution;
            // The resolution is document-wide, so it is swapped only around Render and the
            // previous value is restored afterwards.
            settings.Resolution = new Resolution(200, 200);

            var image = pdfPage.Render();

            settings.Resolution = resolution;

            Image retImage;
            using (var ms = new MemoryStream())
            {
                // Passing the page through JPEG in memory yields a GDI+ Image. Copying it into a
                // new Bitmap lets the stream close safely.
                image.Save(ms, new JpegEncoder());
                using (var streamImage = Image.FromStream(ms))
                {
                    retImage = new Bitmap(streamImage);
                }
            }

            pdfDoc.Dispose();

            // isBlank is true when the sides differ by less than 3.5% of their sum. For 1700x2200
            // the range is 136.5 and the difference is 500, so false. For 1000x1050 the range is
            // 71.75 and the difference is 50, so true.
            var range = (retImage.Height + retImage.Width) * 0.035;

            isBlank = Math.Abs(retImage.Height - retImage.Width) <
                      range;

            return retImage;
        }

        /// <summary>
        /// Works like the static overload, but the caller opens and disposes pdfDoc, so many pages
        /// can be rendered from one open document.
        /// </summary>
        internal Image RenderPdfPage(ref PdfDocument pdfDoc, int pageCnt)
        {
            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();
            PdfPage pdfPage = pdfDoc.Pages[pageCnt];

            PdfRenderingSettings settings = pdfPage.Document.RenderingSettings;
            Resolution resolution = settings.Resolution;
            settings.Resolution = new Resolution(200, 200);

            VintasoftImage image = pdfPage.Render();

            settings.Resolution = resolution;

            Image retImage;
            using (MemoryStream ms = new MemoryStream())
            {
                image.Save(ms, new JpegEncoder());
                using (var streamImage = Image.FromStream(ms))
                {
                    retImage = new Bitmap(streamImage);
                }
            }


            return retImage;
        }

        /// <summary>
        /// Renders at 100 DPI and returns the VintaSoft image itself without converting it. The
        /// caller must dispose it.
        /// </summary>
        internal static VintasoftImage RenderPageImage(ref PdfPage pdfPage)
        {
            PdfRenderingSettings settings = pdfPage.Document.RenderingSettings;
            Resolution resolution = settings.Resolution;
            settings.Resolution = new Resolution(100, 100);

            VintasoftImage image = pdfPage.Render();

            settings.Resolution = resolution;
            return image;
        }

        internal static Image RenderPageAsBitmap(ref PdfPage pdfPage)
        {
            PdfRenderingSettings settings = pdfPage.Document.RenderingSettings;
            Resolution resolution = settings.Resolution;
            settings.Resolution = new Resolution(100, 100);

            VintasoftImage image = pdfPage.Render();

            settings.Resolution = resolution;

            // Converts at the end, so callers get a GDI+ image rendered at 100 DPI.
            return image.GetAsBitmap();
        }
    }
}
