/*
 * Splits a page into numbered rectangular cells and reports which cell holds a barcode. It also
 * renders PDF pages to GDI+ bitmaps and writes a debug PNG that shows the cells and the barcode.
 * Callers construct it with the page size and then set Layout and AllowedAreas, because BuildAreas
 * and FindAreaPosition both read AllowedAreas and it starts null. SetBarcode stores the barcode
 * box and BuildAreas fills RectangleAreas. FindAreaPosition then matches the stored box against
 * those cells in the order they were added.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using BarcodeOCR.Contracts.Models;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.Tree;
namespace Licensing
{
    /// <summary>
    /// Holds the page size, the layout mode, the allowed cell numbers, the built cells and the
    /// barcode box, all shared between BuildAreas, FindAreaPosition and SaveAnnotatedImage.
    /// </summary>
    class PageLayout
    {
        private int HeightField;
        private int WidthField;

        /// <summary>
        /// Cells appended by BuildAreas, in row-then-column order.
        /// </summary>
        private System.Collections.ObjectModel.Collection<ScanRegion> rectangleAreas;
        private Rectangle barcodeRectangle;

        /// <summary>
        /// Cell numbers that BuildAreas may create; if it contains 1, FindAreaPosition returns 1
        /// without looking at any geometry.
        /// </summary>
        private List<int> allowedAreas;

        /// <summary>
        /// Only 0 and 1 produce cells; any other value makes BuildAreas return without adding
        /// anything.
        /// </summary>
        private int layout;

        public PageLayout(int Width, int Height)
        {
            // RectangleAreas starts empty rather than null, so FindAreaPosition's lazy BuildAreas
            // call only runs if a caller has set RectangleAreas to null; otherwise BuildAreas must
            // be called first.
            RectangleAreas = new System.Collections.ObjectModel.Collection<ScanRegion>();
            this.Width = Width;
            this.Height = Height;
        }
        public int Height
        {
            get
            {
                return HeightField;
            }
            set
            {
                HeightField = value;
            }
        }
        public int Width
        {
            get
            {
                return WidthField;
            }
            set
            {
                WidthField = value;
            }
        }

        public System.Collections.ObjectModel.Collection<ScanRegion> RectangleAreas
        {
            get { return rectangleAreas; }
            set { rectangleAreas = value; }
        }

        public Rectangle BarcodeRectangle
        {
            get { return barcodeRectangle; }
            set { barcodeRectangle = value; }
        }

        public List<int> AllowedAreas
        {
            get { return allowedAreas; }
            set { allowedAreas = value; }
        }

        public int Layout
        {
            get { return layout; }
            set { layout = value; }
        }

        /// <summary>
        /// Gets the page size informations.
        /// </summary>
        /// <param name="fileName">The image file name.</param>
        /// <param name="pageNumber">The page number (starts at 0).</param>
        /// <returns>PageSizeInformation.</returns>
        public static PageSizeInformations GetPageSize(string fileName, int pageNumber)
        {
            // pageNumber is only copied into the result; it does not select a frame of the image.
            using (var fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                // Image data is not validated on load. PhysicalDimension is in pixels for bitmaps,
                // and Convert.ToInt32 rounds each dimension to the nearest integer.
                using (System.Drawing.Image img = System.Drawing.Image.FromStream(fileStream, false, false))
                {
                    return new PageSizeInformations { Width = Convert.ToInt32(img.PhysicalDimension.Width), Height = Convert.ToInt32(img.PhysicalDimension.Height), PageNumber = pageNumber };
                }
            }
        }

        /// <summary>
        /// Loads the image from PDF.
        /// </summary>
        /// <param name="inputDocument">The input document.</param>
        /// <param name="pageNumber">The page number.</param>
        /// <returns>Image.</returns>
        public static Image RenderPage(PdfDocument inputDocument, int pageNumber)
        {
            var page = inputDocument.Pages[pageNumber];
            RenderingSettings renderingSettings = page.Document.RenderingSettings;

            // The resolution belongs to the document's shared rendering settings, so it is
            // restored after rendering to keep later renders of the same document at their
            // previous resolution.
            var defaultRes = renderingSettings.Resolution;
            renderingSettings.Resolution = new Vintasoft.Imaging.Resolution(300, 300);
            var result = page.Render();
            renderingSettings.Resolution = defaultRes;
            Image bitmap;
            using (var memoryStream = new MemoryStream())
            {
                // The rendered page goes through a JPEG round trip in memory to become a GDI+
                // image.
                result.Save(memoryStream, new JpegEncoder());
                // Copying into a new Bitmap detaches the result from the memory stream, which is
                // disposed right after; the caller owns the returned bitmap.
                using (var decoded = Image.FromStream(memoryStream)) bitmap = new Bitmap(decoded);
            }

            return bitmap;
        }

        /// <summary>
        /// Loads the image from PDF.
        /// </summary>
        /// <param name="fileName">The pdf file name.</param>
        /// <param name="pageNumber">The page number.</param>
        /// <returns>Image.</returns>
        public static Image RenderPage(string fileName, int pageNumber)
        {
            var stopWatch = new System.Diagnostics.Stopwatch();
            stopWatch.Start();

            // The document is disposed when the method returns; the returned Bitmap is an
            // independent copy and stays valid.
            using (PdfDocument imagingDocument = new PdfDocument(fileName))
            {
                var page = imagingDocument.Pages[pageNumber];
                RenderingSettings renderingSettings = page.Document.RenderingSettings;
                var defaultRes = renderingSettings.Resolution;
                // The horizontal and vertical resolutions differ here (300 and 150), unlike the
                // 300 by 300 used by the overload that takes a document.
                renderingSettings.Resolution = new Vintasoft.Imaging.Resolution(300, 150);
                var result = page.Render();
                renderingSettings.Resolution = defaultRes;

                Image bitmap;
                using (var memoryStream = new MemoryStream())
                {
                    result.Save(memoryStream, new JpegEncoder());

                    using (var decoded = Image.FromStream(memoryStream)) bitmap = new Bitmap(decoded);
                }
                return bitmap;
            }
        }

        /// <summary>
        /// Converts a GenericBarcode to a Rectangle.
        /// </summary>
        /// <param name="barcode">The GenericBarcode to convert.</param>
        /// <returns>A Rectangle.</returns>
        private static Rectangle ToRectangle(GenericBarcode barcode)
        {
            // Converts edge coordinates to a size, so Left 100 and Right 400 give a width of 300.
            return new Rectangle(barcode.Left, barcode.Top, barcode.Right - barcode.Left, barcode.Bottom - barcode.Top);
        }

        /// <summary>
        /// Highlights the area.
        /// </summary>
        /// <param name="generatedAreaHighlightsFileName">The file to debug the rendered image.</param>
        /// <param name="barcode">The barcode.</param>
        /// <param name="bitmap">The bitmap.</param>
        public void SaveAnnotatedImage(string generatedAreaHighlightsFileName, GenericBarcode barcode, Image bitmap, int allowedArea)
        {
            // Removes any earlier output so the PNG is written fresh.
            if (File.Exists(generatedAreaHighlightsFileName))
            {
                File.Delete(generatedAreaHighlightsFileName);
            }
            var rectangle = ToRectangle(barcode);

            // Drawing happens on a copy, so the caller's image is left unchanged.
            Bitmap bit = new Bitmap(bitmap);

            Graphics g = Graphics.FromImage(bit);
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

            Pen pen = new Pen(Color.Black);
            // Alpha 128 makes the cell fill half transparent, so the page stays visible under each
            // cell.
            SolidBrush solidBrush = new SolidBrush(Color.FromArgb(128, 128, 128, 128));

            SolidBrush solidBrushBarcode = new SolidBrush(Color.FromArgb(255, 251, 93, 93));

            foreach (var area in RectangleAreas)
            {
                g.FillRectangle(solidBrush, area.Rectangle);

                using (Font drawingFont = new Font("Verdana", 80, FontStyle.Regular, GraphicsUnit.Pixel))
                {
                    var stringFormat = new StringFormat() { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
                    // Each cell's position number is centred in the cell in 80-pixel text, which
                    // makes the numbering used by FindAreaPosition visible.
                    g.DrawString(area.Position.ToString(CultureInfo.InvariantCulture), drawingFont, Brushes.Black, area.Rectangle, stringFormat);
                }
                g.DrawRectangle(pen, area.Rectangle);
            }

            // The barcode box is drawn after the cells so it sits on top of them.
            g.FillRectangle(solidBrushBarcode, rectangle);
            g.DrawRectangle(pen, rectangle);

            bit.Save(generatedAreaHighlightsFileName, ImageFormat.Png);
        }



        /// <summary>
        /// Convert Value to Rectangle.
        /// </summary>
        /// <param name="TotalHeight">The Totalheight..</param>
        /// <param name="TotalWidth">The TotalWidth.</param>
        /// <param name="position">The Current Position.</param>
        /// <param name="segmentWidth">The SegmentWidth.</param>
        /// <param name="segmentHeight">The SegmentHeight.</param>
        /// <returns>Returns Rectangle</returns>
        public static ScanRegion CreateArea(int TotalHeight, int TotalWidth, int position, double segmentWidth, double segmentHeight)
        {
            // X is segmentWidth * (TotalWidth - 1) and Y is segmentHeight * (TotalHeight - 1).
            // BuildAreas passes column b + 1 as TotalWidth and row a + 1 as TotalHeight, so 500x700
            // segments with a = 1 and b = 2 give a 500x700 cell at (1000, 700).
            return new ScanRegion { Position = position, Rectangle = new Rectangle(Convert.ToInt32(segmentWidth * (TotalWidth - 1)), Convert.ToInt32(segmentHeight * (TotalHeight - 1)), Convert.ToInt32(segmentWidth), Convert.ToInt32(segmentHeight)) };
        }

        /// <summary>
        /// Calculates the probability correct area.
        /// </summary>
        /// <param name="barcodeGeneric">The barcode generic.</param>
        /// <param name="minAccuracy">The minimum accuracy in %.</param>
        /// <returns>Gets the area number.</returns>
        public int FindAreaPosition(GenericBarcode barcodeGeneric, int minAccuracy)
        {
            var stopWatch = new System.Diagnostics.Stopwatch();
            stopWatch.Start();
            // This check runs before any cell is examined or built.
            if (AllowedAreas.Contains(1))
            {
                return 1;
            }
            if (RectangleAreas == null)
            {
                BuildAreas();
            }
            if (RectangleAreas != null)
            {
                foreach (var area in RectangleAreas)
                {
                    Localizer.LogDebug("RectangleAreas LOOP " + area.Rectangle + " BARCODE " + BarcodeRectangle);
                    // A cell that fully contains the barcode wins first, in collection order.
                    if (area.Rectangle.Contains(BarcodeRectangle))
                    {
                        return area.Position;
                    }
                    else
                    {
                        Localizer.LogDebug("Not Contains RectangleAreas LOOP " + area.Rectangle + " BARCODE " + BarcodeRectangle);
                        // Rectangle.Intersect returns Rectangle.Empty when the two do not overlap,
                        // which skips the partial match test.
                        Rectangle intersection = Rectangle.Intersect(BarcodeRectangle, area.Rectangle);
                        if (intersection != Rectangle.Empty)
                        {
                            // Width and height are tested separately as percentages of the barcode
                            // box. For a 200x100 barcode and minAccuracy 80, the overlap must be
                            // at least 160 wide and 80 high. Dividing by 100.0 avoids integer
                            // division.
                            if (intersection.Width >= BarcodeRectangle.Width * (minAccuracy / 100.0))
                            {
                                if (intersection.Height >= BarcodeRectangle.Height * (minAccuracy / 100.0))
                                {
                                    Localizer.LogDebug("intersection Found " + minAccuracy + " RECT " + intersection);
                                    stopWatch.Stop();
                                    Localizer.LogDebug("elapsedTime " + stopWatch.ElapsedMilliseconds.ToString() + " ms");
                                    return area.Position;
                                }
                            }
                            Localizer.LogDebug("intersection Not Found " + minAccuracy + " RECT " + intersection);
                        }
                    }
                }
            }
            // 3 is returned when no cell contains the barcode or overlaps it enough, including
            // when there are no cells.
            return 3;
        }

        /// <summary>
        /// Sets the barcode rectangle.
        /// </summary>
        /// <param name="barcode">The GenericBarcode.generic barcode.</param>
        public void SetBarcode(GenericBarcode barcode)
        {
            // FindAreaPosition compares against this box, so this must be called first; until then
            // the box is the empty rectangle at 0,0.
            BarcodeRectangle = ToRectangle(barcode);
        }
        public void BuildAreas()
        {
            var stopWatch = new System.Diagnostics.Stopwatch();
            stopWatch.Start();
            double ditanceX;
            double distanceY;
            int horizontal;
            // Layout 0 uses quarter-page cells. Layout 1 uses finer cells whose size depends on
            // how close the page is to square.
            switch (Layout)
            {
                case 0:
                    ditanceX = Width / 4.0;
                    distanceY = Height / 4.0;
                    horizontal = 4;
                    break;
                case 1:
                    // A page counts as near-square when its sides differ by less than 20% of their
                    // sum. For 2550x3300, d is 1170 and the difference is 750, so cells are
                    // 255x330 and only one row is built; for 2550x6000, d is 1710, which gives
                    // width/15 by height/20 cells.
                    var d = (Height + Width) * 0.2;
                    if (Math.Abs(Height - Width) < d)
                    {
                        ditanceX = Width / 10.0;
                        distanceY = Height / 10.0;
                        horizontal = 3;
                    }
                    else
                    {
                        ditanceX = Width / 15.0;
                        distanceY = Height / 20.0;
                        horizontal = 5;
                    }
                    break;
                default:
                    return;
            }
            Localizer.LogDebug("Layout=" + Layout + " Zoom=" + horizontal);
            // sum is both the highest column index and the row stride in the position number,
            // giving 4 columns for layout 0 and 3 for layout 1.
            int sum = Layout == 1 ? 2 : 3;

            // Only odd rows are built. Layout 0 gives rows 1 and 3, at H/4 and 3H/4, with
            // positions 3 to 6 and 9 to 12. Near-square layout 1 gives positions 2 to 4 only.
            // Layout 1 otherwise gives positions 2 to 4 and 6 to 8.
            for (int a = 1; a < horizontal; a += 2)
            {
                for (int b = 0; b <= sum; b += 1)
                {
                    int position = b + a * sum;
                    if (AllowedAreas.Contains(position))
                    {
                        ScanRegion r = CreateArea(a + 1, b + 1, position, ditanceX, distanceY);
                        // Cells are appended to the existing collection, so a second call adds a
                        // second set.
                        RectangleAreas.Add(r);
                    }
                }
            }
            stopWatch.Stop();
            Localizer.LogDebug("elapsedTime " + stopWatch.ElapsedMilliseconds.ToString() + " ms");
        }
    }
}
