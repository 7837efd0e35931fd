/*
 * Reads barcodes from a raster image file or from the images embedded in a PDF, and returns each
 * hit as a BarCode with its page, bounding rectangle, quality and confidence. Both read methods
 * first call Reg, then register UTF-8 as ECI encoding 26 and build one BarcodeReader from the same
 * ReadSettings fields before scanning the selected pages in order. Image frames are filtered by
 * zero-based index and PDF pages by one-based number, yet both report Page as the zero-based loop
 * index. Text goes through the BarCode constructor, which stores it Base64-encoded.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;

using Vintasoft.Barcode;
using Vintasoft.Barcode.BarcodeInfo;

namespace BceLib
{
    public class BceReader
    {
        /// <summary>
        /// Registers the barcode reader and picks the server credential set when
        /// BarcodeGlobalSettings.ServerName is set; any exception is written to the console and
        /// swallowed, so the calling read carries on either way.
        /// </summary>
        public static void Reg()
        {
            try
            {
                if (BarcodeGlobalSettings.ServerName == null)
                {
                    BarcodeGlobalSettings.RegisterBarcodeReader("Example User", "user@mail.example", "REGISTRATION-CODE-PLACEHOLDER");
                }
                else
                {
                    BarcodeGlobalSettings.RegisterBarcodeReader("Example User (Servers)", "user@mail.example", "SERVER-REGISTRATION-CODE-PLACEHOLDER");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }
        /// <summary>
        /// Opens the file with System.Drawing and treats each frame of the first frame dimension,
        /// such as each TIFF page, as one page, collecting the barcodes found on every selected
        /// frame.
        /// </summary>
        public static List<BarCode> ReadBcFromDocument(BceLib.ReadSettings readSettings)
        {
            Reg();

            // http://www.vintasoft.com/vsbarcode-dotnet-api/class_vintasoft_1_1_barcode_1_1_barcode_reader.html#a133ba743fc09fd290e3ec8ef2b068e90
            // https://www.vintasoft.com/vsbarcode-dotnet-api/class_vintasoft_1_1_barcode_1_1_barcode_reader_settings.html#afccbb4d9108da06ce175eca291e4977c

            Vintasoft.Barcode.BarcodeInfo.EciCharacterEncoding.Register(new Vintasoft.Barcode.BarcodeInfo.EciCharacterEncoding(26, Encoding.UTF8));

            List<BarCode> barCodes = new List<BarCode>();
            // Image.FromFile throws if the path is missing or the format can't be loaded; nothing
            // here catches it, so the caller gets the exception and no partial list.
            using (var img = Image.FromFile(readSettings.DocumentPath))
            {
                // select only source image frame that must be read
                FrameDimension dimension = new FrameDimension(img.FrameDimensionsList[0]);
                // Only the first dimension is counted; a single-frame image gives 1, so the loop
                // below runs once.
                int framesCount = img.GetFrameCount(dimension);

                using (var barcodeReader = new BarcodeReader())
                {
                    // Cleared to None so that only the requested types are scanned; with an empty
                    // SearchBcTypes it stays None.
                    barcodeReader.Settings.ScanBarcodeTypes = BarcodeType.None;
                    foreach (string type in readSettings.SearchBcTypes)
                    {
                        // Types are OR-ed into the cleared flags; Enum.Parse throws on an unknown
                        // or mis-cased name, aborting the whole read.
                        barcodeReader.Settings.ScanBarcodeTypes |= (BarcodeType)Enum.Parse(typeof(BarcodeType), type);
                    }
                    // ScanDirection is not reset first, so the listed directions are OR-ed onto
                    // whatever value the new reader starts with; an empty list leaves that value
                    // as it is.
                    foreach (string direction in readSettings.SearchBcDirections)
                    {
                        barcodeReader.Settings.ScanDirection |= (ScanDirection)Enum.Parse(typeof(ScanDirection), direction);
                    }
                    barcodeReader.Settings.SearchDistortedDataMatrixBarcodes = readSettings.SearchDistortedDataMatrixBarcodes;
                    barcodeReader.Settings.SearchDistortedQRBarcodes = readSettings.SearchDistortedQRBarcodes;
                    barcodeReader.Settings.MinConfidence = readSettings.MinConfidence;
                    // -1 is the "not set" value from ReadSettings and leaves the reader's own
                    // ExpectedBarcodes untouched.
                    if (readSettings.ExpectedBarcodes != -1)
                    {
                        barcodeReader.Settings.ExpectedBarcodes = readSettings.ExpectedBarcodes;
                    }

                    barcodeReader.Settings.RecognitionTimeout = 15000;
                    barcodeReader.Settings.AutomaticRecognition = true;

                    // Frames are matched against Pages by zero-based index: with Pages = {1} only
                    // the second frame is read, and with an empty Pages every frame is.
                    for (int i = 0; i < framesCount; i++)
                    {
                        // if no pages are given, read all pages, else search only in given pages
                        if (readSettings.Pages.Count != 0 && !readSettings.Pages.Contains(i)) continue;
                        // select image frame
                        // http://www.vintasoft.com/vsbarcode-dotnet-help/html/zxing_example_2_reading_barcodes_from_tiff_document.htm
                        img.SelectActiveFrame(dimension, i);
                        // The reader scans whichever frame SelectActiveFrame made current, so that
                        // call must come before this one.
                        IBarcodeInfo[] barcodes = barcodeReader.ReadBarcodes(img);

                        if (barcodes.Length > 0)
                        {
                            for (int j = 0; j < barcodes.Length; j++)
                            {
                                IBarcodeInfo barcode = barcodes[j];

                                var content = barcode.Value;
                                // QR values are rebuilt from ValueItems through the ECI decoder,
                                // so segments tagged ECI 26 decode as UTF-8 via the encoding
                                // registered above; other types keep the reader's plain Value.
                                if (barcode.BarcodeType == BarcodeType.QR) {
                                    content = Vintasoft.Barcode.BarcodeInfo.EciCharacterDecoder.Decode(barcode.ValueItems);
                                }

                                // The constructor cleans the text and stores it Base64-encoded, so
                                // callers must decode Content.
                                var r = new BarCode(barcode.BarcodeType.ToString(),
                                                                        content);
                                r.PosX = barcode.Region.Rectangle.X;
                                r.PosY = barcode.Region.Rectangle.Y;
                                r.Width = barcode.Region.Rectangle.Width;
                                r.Height = barcode.Region.Rectangle.Height;
                                r.Quality = barcode.ReadingQuality;
                                r.Confidence = barcode.Confidence;
                                // Page is the zero-based frame index, the same numbering the Pages
                                // filter used.
                                r.Page = i;
                                barCodes.Add(r);
                            }
                        }
                    }
                }
            }

            return barCodes;
        }
        /// <summary>
        /// Scans only the images that PdfImageViewer extracts from each page, one image at a time,
        /// and writes progress and per-image errors to the console.
        /// </summary>
        public static List<BarCode> ReadBcFromPdf(BceLib.ReadSettings readSettings)
        {
            Reg();
            // http://www.vintasoft.com/vsbarcode-dotnet-api/class_vintasoft_1_1_barcode_1_1_barcode_reader.html#a133ba743fc09fd290e3ec8ef2b068e90
            // https://www.vintasoft.com/vsbarcode-dotnet-api/class_vintasoft_1_1_barcode_1_1_barcode_reader_settings.html#afccbb4d9108da06ce175eca291e4977c

            Vintasoft.Barcode.BarcodeInfo.EciCharacterEncoding.Register(new Vintasoft.Barcode.BarcodeInfo.EciCharacterEncoding(26, Encoding.UTF8));
            
            List<BarCode> barCodes = new List<BarCode>();

            using (var pdfImageViewer = new Vintasoft.Barcode.PdfImageViewer(readSettings.DocumentPath))
            {
                using (var barcodeReader = new BarcodeReader())
                {
                    // The reader is set up as in ReadBcFromDocument: types start from None,
                    // directions are OR-ed in, and ExpectedBarcodes is set only when it is not -1.
                    barcodeReader.Settings.ScanBarcodeTypes = BarcodeType.None;
                    foreach (string type in readSettings.SearchBcTypes)
                    {
                        barcodeReader.Settings.ScanBarcodeTypes |= (BarcodeType)Enum.Parse(typeof(BarcodeType), type);
                    }
                    foreach (string direction in readSettings.SearchBcDirections)
                    {
                        barcodeReader.Settings.ScanDirection |= (ScanDirection)Enum.Parse(typeof(ScanDirection), direction);
                    }
                    barcodeReader.Settings.SearchDistortedDataMatrixBarcodes = readSettings.SearchDistortedDataMatrixBarcodes;
                    barcodeReader.Settings.SearchDistortedQRBarcodes = readSettings.SearchDistortedQRBarcodes;
                    barcodeReader.Settings.MinConfidence = readSettings.MinConfidence;
                    if (readSettings.ExpectedBarcodes != -1)
                    {
                        barcodeReader.Settings.ExpectedBarcodes = readSettings.ExpectedBarcodes;
                    }
                        
                    barcodeReader.Settings.RecognitionTimeout = 15000;
                    barcodeReader.Settings.AutomaticRecognition = true;

                    // loop over all pages in the PDF file
                    for (int i = 0; i < pdfImageViewer.PageCount; i++)
                    {
                        // if no pages are given, read all pages, else search only in given pages
                        if (readSettings.Pages.Count != 0 && !readSettings.Pages.Contains(i + 1)) continue;
                        // loop over all images in the page
                        string[] imageNames = pdfImageViewer.GetImageNames(i);
                        // Each named image on the page is extracted and scanned on its own, so one
                        // page can yield barcodes from several images.
                        for (int j = 0; j < imageNames.Length; j++)
                        {
                            Console.WriteLine(String.Format("Page {0}, image {1}: ", i, imageNames[j]));
                            System.Drawing.Image img;
                            // If one image can't be extracted, its message is printed and only
                            // that image is skipped; the rest of the page and document still run.
                            try {
                                img = pdfImageViewer.GetImage(i, imageNames[j]);
                            }
                            catch (Exception ex) {
                                Console.WriteLine(ex.Message);
                                continue;
                            }
                            
                            // read barcodes from image
                            IBarcodeInfo[] barcodes = barcodeReader.ReadBarcodes(img);
                            // The image is disposed as soon as it has been scanned; the code below
                            // uses only the returned IBarcodeInfo objects.
                            img.Dispose();
                            if (barcodes.Length == 0)
                            {
                                Console.WriteLine("No barcodes found.");
                            }
                            else
                            {
                                for (int k = 0; k < barcodes.Length; k++)
                                {

                                    // Unlike ReadBcFromDocument, every barcode type here goes
                                    // through the ECI decoder, not only QR.
                                    IBarcodeInfo barcode = barcodes[k];
                                    // http://www.vintasoft.com/vsbarcode-dotnet-api/_barcode_info_2_i_barcode_info_8cs_source.html#l00147
                                    var r = new BarCode(barcode.BarcodeType.ToString(),
                                                                    Vintasoft.Barcode.BarcodeInfo.EciCharacterDecoder.Decode(barcode.ValueItems));
                                    // The rectangle is relative to the extracted image, not to the
                                    // PDF page.
                                    r.PosX = barcode.Region.Rectangle.X;
                                    r.PosY = barcode.Region.Rectangle.Y;
                                    r.Width = barcode.Region.Rectangle.Width;
                                    r.Height = barcode.Region.Rectangle.Height;
                                    r.Quality = barcode.ReadingQuality;
                                    r.Confidence = barcode.Confidence;
                                    // Page is stored zero-based although the filter above compared
                                    // i + 1: with Pages = {1} the first PDF page is read and its
                                    // barcodes get Page 0.
                                    r.Page = i;
                                    barCodes.Add(r);
                                }
                            }
                        }
                    }
                }
            }

            // The list is ordered by page, then image, then the reader's result order, and is
            // empty if nothing was found.
            return barCodes;
        }
    }
}
