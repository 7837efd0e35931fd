/*
 * Finds barcodes in PDF and image files with the DTKBarReader library and turns them into result
 * lists for a queue item. ReadBarcodesFromQueueItem, ScanPdfPagesInParallel and
 * ScanPdfPagesWithValidation are the entry points. They pick a per-page, whole-file or
 * frame-by-frame TIFF strategy, spread pages over Parallel.ForEach through nested worker classes,
 * and collect hits in concurrent bags. Every reader is built by ConfigureReader from the item's
 * ConfigurationData, and workers share the owner's pageCounter for progress notifications and its
 * logQueue for messages. In ReadBarcodesFromQueueItem and ScanPdfPagesWithValidation the hits then
 * pass through FilterValidBarcodes, which uses page sizes recorded during reading, and then the
 * post-detection script.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Security.Permissions;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using BarcodeOCR.Core.Collection;
using BarcodeOCR.Contracts.Configuration;
using BarcodeOCR.Contracts.Models;

using DTKBarReader;

using NLog;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.Tree;

namespace Licensing
{
    /// <summary>
    /// Asserts unrestricted code-access permission for this class, so CAS demands raised by the
    /// libraries it calls stop at this frame instead of walking on to its callers; it only has an
    /// effect where code access security is enforced.
    /// </summary>
    [SecurityPermission(SecurityAction.Assert, Unrestricted = true)]
    internal class BarcodeReadingService
    {
        #region Constructors
        /// <summary>
        /// Queue item of the most recent read. ConfigureReader and the read methods set it, and
        /// HandlePageProcessingCompleted takes the file name for its notifications from it. There
        /// is one field per service instance, so reads running at the same time on one instance
        /// overwrite each other's value.
        /// </summary>
        private QueueData currentQueueData;
        public BarcodeReadingService()
        {
        }
        #endregion

        #region Fields

        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Page count used as the denominator in HandlePageProcessingCompleted's progress text, and
        /// the counter that the worker classes raise with Interlocked.Increment during parallel
        /// scans. Each entry point resets it before reading, so its start value only matters to a
        /// read that runs before any reset.
        /// </summary>
        private int pageCounter = ConfigNumbers.GetInt(9153);
        /// <summary>
        /// Numerator of the progress text in HandlePageProcessingCompleted. It is advanced by a
        /// configured step after each completed page, and no other method changes it.
        /// </summary>
        private int currentPage = ConfigNumbers.GetInt(9157);
        /// <summary>
        /// Progress and error messages enqueued by the worker classes while Parallel.ForEach runs.
        /// ScanPdfPagesInParallel and ScanPdfPagesWithValidation dequeue them and trace them on the
        /// calling thread once the loop has finished.
        /// </summary>
        private ConcurrentQueue<string> logQueue = new ConcurrentQueue<string>();

        #endregion

        #region Private Methods

        /// <summary>
        /// Reads every barcode the configured reader finds in the file with one ReadFromFile call;
        /// page appears only in log messages. Any exception, including a failed reader setup, is
        /// logged with the file name and turns into a null result, which ReadSinglePage replaces
        /// with an empty array.
        /// </summary>
        private Barcode[] ReadBarcodesFromFile(string filePath, int page, QueueData queueData)
        {
            try
            {
                Log.Debug("started BarReader.ReadFromFile {0}", page);
                BarcodeReader reader;
                ConfigureReader(out reader, queueData);

                if (reader == null)
                {
                    throw new Exception("Error on read barcode.");
                }

                // PDFRenderText selects between two configured PDF reading types. This replaces
                // the type that ConfigureReader set.
                if (queueData.ConfigData.PDFRenderText)
                {
                    reader.PDFReadingType = (PDFReadingTypeEnum)ConfigNumbers.GetInt(8157);
                    Log.Debug("RenderText");
                }
                else
                {
                    reader.PDFReadingType = (PDFReadingTypeEnum)ConfigNumbers.GetInt(8161);
                    Log.Debug("Not RenderText");
                }

                Log.Debug("Reading...");

                #region Read barcode from file
                // ReadFromFile uses the ScanPage value that ConfigureReader set, so the page range
                // is decided there and not by the page parameter.
                var barcodes = reader.ReadFromFile(filePath);

                #endregion
                Log.Debug("BarReader.ReadFromFile count: {0}", barcodes.Length);

                Log.Debug("Dispose!");

                reader.Dispose();
                return barcodes;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Error on ReadBarcodesFromFile. Page: {0}, FileName: {1}", page, Path.GetFileName(filePath));
                return null;
            }
        }

        /// <summary>
        /// Scans a PDF page by page on several threads and returns the raw hits as CustomBarcode
        /// objects, with no encoding conversion, filtering or post-detection script. Each page
        /// number is handed to PageFileScanner.ScanPage, which builds its own reader, so threads
        /// share no reader. A failure on a page shows up only as a queued log message.
        /// </summary>
        internal CustomBarcode[] ScanPdfPagesInParallel(string filePath, QueueData queueData, int pageCount)
        {
            // The scanner carries the shared inputs into the worker delegate. It has to be fully
            // set up, including the result bag, before Parallel.ForEach starts.
            PageFileScanner scanner = new PageFileScanner();
            scanner.owner = this;
            scanner.queueData = queueData;
            scanner.filePath = filePath;
            scanner.pageCount = pageCount;

            Log.Trace("Reading file, max degree of parallelism.");

            scanner.barcodes = new ConcurrentBag<CustomBarcode>();

            // Produces pageCount consecutive page numbers starting at a configured first page; for
            // example, a start of s and pageCount 3 gives s, s+1 and s+2. Partitioner.Create over
            // an enumerable hands them to the workers in chunks.
            var partitioner = Partitioner.Create(Enumerable.Range(ConfigNumbers.GetInt(8177), scanner.pageCount));

            // Convert.ToInt32 of a null string yields 0, so a missing setting falls through to the
            // processor-count default below. A value such as "4" limits the loop to four pages at
            // a time.
            int degreeOfParallelism = Convert.ToInt32(KeyValueStore.GetString("degree_of_parallelism"));

            //default value is processor count
            if (degreeOfParallelism == 0)
            {
                degreeOfParallelism = Environment.ProcessorCount;
            }

            Log.Trace(String.Format("parallelism setting: {0}", degreeOfParallelism));

            // Resets the shared counter so the processed-page numbers in notifications start from
            // the configured value for this file.
            pageCounter = ConfigNumbers.GetInt(8181);

            // Blocks until every page is done. ScanPage catches its own exceptions, so one failing
            // page does not end the loop.
            Parallel.ForEach(partitioner,
                new ParallelOptions { MaxDegreeOfParallelism = degreeOfParallelism },
                scanner.ScanPage);

            // Drains the messages that workers queued during the loop and writes them from this
            // thread. The loop stops at the first failed TryDequeue, which after the parallel loop
            // means the queue is empty.
            while (true)
            {
                string message;
                if (!logQueue.TryDequeue(out message))
                {
                    break;
                }
                Log.Trace(message);
            }

            // ConcurrentBag keeps no order, so the returned array is not sorted by page.
            var result = scanner.barcodes.ToArray();

            Log.Trace("End file reading.");

            return result;
        }

        /// <summary>
        /// Scans a PDF page by page in parallel with one or more readers per page, optionally
        /// records rendered page sizes, and then passes the hits through FilterValidBarcodes and
        /// the post-detection script. useExtraReaders adds three differently tuned readers per page
        /// in MultiReaderPageScanner, which costs time and can find more hits; identical texts from
        /// different readers on the same page are kept once.
        /// </summary>
        internal CustomBarcode[] ScanPdfPagesWithValidation(string filePath, QueueData queueData, int pageCount, bool useExtraReaders)
        {
            MultiReaderPageScanner scanner = new MultiReaderPageScanner();
            scanner.owner = this;
            scanner.queueData = queueData;
            scanner.useExtraReaders = useExtraReaders;
            scanner.filePath = filePath;
            scanner.pageCount = pageCount;

            Log.Trace(String.Format("Reading file, max degree of parallelism. Alternative: {0}", scanner.useExtraReaders));

            scanner.barcodes = new ConcurrentBag<PageBarcode>();

            var partitioner = Partitioner.Create(Enumerable.Range(ConfigNumbers.GetInt(8185), scanner.pageCount));

            // The processor count is the default. A configured degree replaces it only when the
            // string is non-empty and its value is above a configured minimum, so an empty setting
            // or a small number keeps the default.
            var degreeOfParallelism = Environment.ProcessorCount;

            var configuredDegree = KeyValueStore.GetString("degree_of_parallelism");

            if (!String.IsNullOrEmpty(configuredDegree) && Convert.ToInt32(configuredDegree) > ConfigNumbers.GetInt(8189))
            {
                degreeOfParallelism = Convert.ToInt32(configuredDegree);
            }

            // Resets the progress counter shared with the worker threads before any page starts.
            pageCounter = ConfigNumbers.GetInt(8193);

            Parallel.ForEach(partitioner,
                new ParallelOptions { MaxDegreeOfParallelism = degreeOfParallelism },
                scanner.ScanPageWithReaders);

            while (true)
            {
                string message;
                if (!logQueue.TryDequeue(out message))
                {
                    break;
                }
                Log.Trace(message);
            }

            // Raw hits from all pages and readers, in no particular order.
            var foundBarcodes = scanner.barcodes.ToArray();

            // Page sizes are collected only when area validation is configured and the licence
            // feature is enabled, because FilterValidBarcodes needs them only in that case to map
            // barcode coordinates onto the rendered page.
            if (scanner.queueData.ConfigData.ValidatePartialAreas && LicenceManager.IsFeatureEnabled(StringTable.GetString(52941)))
            {
                Log.Trace("Calctulate the size of the pages");
                try
                {
                    using (var document = new PdfDocument(scanner.filePath))
                    {
                        // Runs from a configured first page up to and including Pages.Count.
                        // RenderPage receives pageNumber minus a configured offset, while the
                        // recorded PageNumber keeps the loop value so it can match
                        // CustomBarcode.Page later.
                        for (int pageNumber = ConfigNumbers.GetInt(8197); pageNumber <= document.Pages.Count; pageNumber += ConfigNumbers.GetInt(8253))
                        {
                            Log.Trace("Calculate page: " + pageNumber + " / " + document.Pages.Count);

                            Image image = PageLayout.RenderPage(document, pageNumber - ConfigNumbers.GetInt(8225));
                            // Besides the rendered size, each entry stores configured scale
                            // factors, a rotation and a Y-axis flag. FilterValidBarcodes compares
                            // these with reference values to decide whether barcode coordinates
                            // must be transformed before the area check.
                            PageSizeInformations pageSize = new PageSizeInformations
                            {
                                Width = image.Width,
                                Height = image.Height,
                                PageNumber = pageNumber,
                                DtkToImageScaleX = ConfigNumbers.GetDouble(8229),
                                DtkToImageScaleY = ConfigNumbers.GetDouble(8237),
                                PageRotation = ConfigNumbers.GetInt(8245),
                                DtkYAxisInverted = ConfigNumbers.GetInt(8249) != 0
                            };
                            Log.Trace(String.Format("Page size Height: {0} Width: {1}", pageSize.Height, pageSize.Width));

                            // This runs after the parallel loop has finished, so only this thread
                            // adds to the list here, unlike in PdfPageProcessor.ProcessPage.
                            scanner.queueData.PageSizeInformations.Add(pageSize);

                            // The image is disposed after its size has been read. If rendering
                            // throws, the catch below logs once and no sizes are collected for the
                            // remaining pages.
                            image.Dispose();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "Fehler bei der Ermittlung der Bildgröße");
                }
            }

            // FilterValidBarcodes runs first, its array is handed to the post-detection script,
            // and the script's return value becomes the result. The log line below counts the hits
            // before filtering.
            var validBarcodes =
                ScriptRunner.RunPostDetectionScript(scanner.queueData,
                    FilterValidBarcodes(foundBarcodes.ToList(), scanner.queueData.ConfigData, scanner.queueData.FilePath, scanner.queueData));

            Log.Trace(string.Format("recognition results total {0}", foundBarcodes.Length));

            return validBarcodes;
        }

        /// <summary>
        /// Reads a whole file with one reader call and reports progress through the reader's
        /// page-completed event. An exception from ReadFromFile is traced and leaves the result
        /// null, and any other failure also yields null, so callers must handle null.
        /// </summary>
        private Barcode[] ReadBarcodesAlternative(string filePath, QueueData queueData, bool scanSinglePage)
        {
            try
            {
                // HandlePageProcessingCompleted reads the file name from this field, so it has to
                // be set before the reader starts raising events.
                currentQueueData = queueData;

                BarcodeReader reader;
                ConfigureReader(out reader, queueData);
                if (reader == null)
                {
                    throw new Exception("Error on read barcode.");
                }

                // When the caller asks for single-page scanning, reading is limited to one
                // configured page, replacing the ScanPage value that ConfigureReader set.
                if (scanSinglePage)
                {
                    reader.ScanPage = ConfigNumbers.GetInt(8257);
                }

                // The handler is attached before ReadFromFile so that each completed page sends a
                // progress notification.
                reader.OnPageProcessingCompleted += new PageProcessingCompleted(HandlePageProcessingCompleted);

                if (queueData.ConfigData.PDFRenderText)
                {
                    Log.Trace("RenderText");
                    reader.PDFReadingType = (PDFReadingTypeEnum)ConfigNumbers.GetInt(8261);
                }
                else
                {
                    Log.Trace("Not RenderText");
                    reader.PDFReadingType = (PDFReadingTypeEnum)ConfigNumbers.GetInt(8265);
                }

                // Only the setting "auto", in any letter case, triggers the timeout calculation. A
                // null setting becomes an empty string first, so ToLower does not throw.
                if ((KeyValueStore.GetString("degree_of_parallelism") ?? String.Empty).ToLower() == "auto")
                {
                    // A missing or zero "timeout" setting gives a configured default. Any other
                    // value is multiplied by a configured factor, so a setting of 5 with factor f
                    // gives 5·f.
                    var recognitionTimeout = Convert.ToInt32(KeyValueStore.GetString("timeout"));
                    if (recognitionTimeout == 0)
                    {
                        recognitionTimeout = ConfigNumbers.GetInt(8269);
                    }
                    else
                    {
                        recognitionTimeout = recognitionTimeout * ConfigNumbers.GetInt(8273);
                    }

                    Localizer.LogDebug("Recognition Timeout auto calculated. Degree of parallelism: " + recognitionTimeout + " Timeout: ");

                    reader.RecognitionTimeout = recognitionTimeout;
                }

                Barcode[] barcodes = null;
                Log.Trace("Start Reading...");

                // The inner try lets the reader be disposed even when reading fails. In that case
                // barcodes keeps its null value and is returned as null.
                try
                {
                    barcodes = reader.ReadFromFile(filePath);
                }
                catch (BarcodeReaderException bre)
                {
                    Log.Trace("Error on reading barcode file - " + bre.Message);
                }
                catch (Exception ex)
                {
                    Log.Trace("Error on reading barcode file - " + ex.Message);
                }

                reader.Dispose();

                Log.Trace("Stopped Reading...");

                return barcodes;
            }
            catch (Exception ex)
            {
                Log.Trace("Error on barcode read 2 - " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Handles the reader's page-completed event. It sends "currentPage/pageCounter" for the
        /// current file and then advances currentPage by a configured step, so the text shows the
        /// count before this page's increment. The "P" format multiplies progress by 100 in the
        /// log.
        /// </summary>
        private void HandlePageProcessingCompleted(int progress, int pageNumber)
        {
            PipeNotifier.SendNotification(Path.GetFileName(currentQueueData.FilePath), ConfigNumbers.GetInt(8277), ConfigNumbers.GetInt(8281), currentPage.ToString() + "/" + pageCounter.ToString());
            currentPage += ConfigNumbers.GetInt(8285);
            Log.Trace("Reading Progress: " + progress.ToString("P"));
        }

        /// <summary>
        /// Reads barcodes from one in-memory image and, on the normal path, disposes the image
        /// before returning, so the image cannot be used for further work afterwards. The method
        /// returns null when setup fails, and also when ReadFromImage throws, because barcodes then
        /// keeps its null start value.
        /// </summary>
        private Barcode[] ReadBarcodesFromImage(ref Image image, int page, QueueData queueData)
        {
            try
            {
                Localizer.LogDebug("Calculate Barcode on page" + page);

                currentQueueData = queueData;
                BarcodeReader reader;
                ConfigureReader(out reader, queueData);
                if (reader == null)
                {
                    throw new Exception("Error on read barcode.");
                }

                Localizer.LogDebug("Page: " + page.ToString() + " - Bildgröße: " + image.Height.ToString() + " Breite: " + image.Width.ToString());

                // With "auto" parallelism the reader timeout is a configured default when the
                // timeout setting is missing or 0, and otherwise that setting times a configured
                // factor. In every other case the reader keeps its own timeout.
                if ((KeyValueStore.GetString("degree_of_parallelism") ?? String.Empty).ToLower() == "auto")
                {
                    var recognitionTimeout = Convert.ToInt32(KeyValueStore.GetString("timeout"));
                    if (recognitionTimeout == 0)
                    {
                        recognitionTimeout = ConfigNumbers.GetInt(8317);
                    }
                    else
                    {
                        recognitionTimeout = recognitionTimeout * ConfigNumbers.GetInt(8321);
                    }

                    Localizer.LogDebug("Recognition Timeout auto calculated. Degree of parallelism: " + recognitionTimeout + " Timeout: ");

                    reader.RecognitionTimeout = recognitionTimeout;
                }

                Barcode[] barcodes = null;
                try
                {
                    barcodes = reader.ReadFromImage(image);
                }
                catch (Exception)
                {
                    Localizer.LogDebug("Barcode Exception");
                }

                // The image is disposed here and not by the caller. ProcessPage and the TIFF loop
                // call Dispose again afterwards, and a second Dispose on an Image does nothing.
                image.Dispose();
                reader.Dispose();

                Localizer.LogDebug("Calculate Barcode on page Done" + page + StringTable.GetString(54215));
                return barcodes;
            }
            catch (Exception ex)
            {
                Localizer.LogDebug(String.Format("Error on read barcode for Barcode on page: {0} with Error: {1}", page, ex));
                return null;
            }
        }

        /// <summary>
        /// Builds a new reader on each call from the queue item's configuration: page range, scan
        /// interval, quiet zone, orientations, threshold mode, image preprocessing, barcode types
        /// and checksum options. Callers then override single properties such as PDFReadingType,
        /// ScanPage or RecognitionTimeout and dispose the reader themselves. The method also
        /// records the queue item in currentQueueData.
        /// </summary>
        private void ConfigureReader(out BarcodeReader reader, QueueData queueData)
        {
            currentQueueData = queueData;
            reader = new BarcodeReader("BarReader");

            reader.LicenseManager.AddLicenseKey(@"BN3FO-Y3LD5-46TML-81J4T-2HBIN");
            reader.ScanPage = ConfigNumbers.GetInt(8329);
            var config = queueData.ConfigData;

            var extendedTypesLicensed = LicenceManager.IsFeatureEnabled(StringTable.GetString(54383));
            reader.ScanInterval = ConfigNumbers.GetInt(8333);

            // Only the four listed quiet-zone names are mapped. A null or unmatched value leaves
            // the reader's own quiet zone size.
            if (config.ReadQuietzone != null)
            {
                String quietZone = config.ReadQuietzone;
                if (quietZone == "BIG")
                {
                    reader.QuietZoneSize = (QuietZoneSizeEnum)ConfigNumbers.GetInt(8337);
                }
                else if (quietZone == "MEDIUM")
                {
                    reader.QuietZoneSize = (QuietZoneSizeEnum)ConfigNumbers.GetInt(8341);
                }
                else if (quietZone == "SMALL")
                {
                    reader.QuietZoneSize = (QuietZoneSizeEnum)ConfigNumbers.GetInt(8345);
                }
                else if (quietZone == StringTable.GetString(54449))
                {
                    reader.QuietZoneSize = (QuietZoneSizeEnum)ConfigNumbers.GetInt(8349);
                }
            }
            // Every reader starts with this configured PDF reading type. The reading methods set
            // their own type after ConfigureReader returns.
            reader.PDFReadingType = (PDFReadingTypeEnum)ConfigNumbers.GetInt(8353);

            // Orientation starts from a configured base flag set, and each recognised entry in
            // config.Orientation ORs in one more flag. Unknown entries are ignored, and repeated
            // entries change nothing because OR gives the same result twice.
            reader.BarcodeOrientation = (BarcodeOrientationEnum)ConfigNumbers.GetInt(8357);

            if (config.Orientation != null)
            {
                foreach (string orientation in config.Orientation)
                {
                    if (orientation == "Horizontal")
                    {
                        reader.BarcodeOrientation |= (BarcodeOrientationEnum)ConfigNumbers.GetInt(8361);
                    }
                    else if (orientation == "Portrait")
                    {
                        reader.BarcodeOrientation |= (BarcodeOrientationEnum)ConfigNumbers.GetInt(8365);
                    }
                    else if (orientation == "Diagonal")
                    {
                        reader.BarcodeOrientation |= (BarcodeOrientationEnum)ConfigNumbers.GetInt(8369);
                    }
                    else if (orientation == "Rotated")
                    {
                        reader.BarcodeOrientation |= (BarcodeOrientationEnum)ConfigNumbers.GetInt(8373);
                    }
                }
            }

            // With thresholding enabled, the count, step and start threshold come from the
            // configuration under one configured mode. Otherwise a second configured mode is used
            // with the single ReadThreshold value.
            if (config.TresholdEnabled)
            {
                reader.ThresholdCount = config.TresholdCount;
                reader.ThresholdMode = (ThresholdModeEnum)ConfigNumbers.GetInt(8377);
                reader.ThresholdStep = config.TresholdStep;
                reader.Threshold = config.Treshold;
            }
            else
            {
                reader.ThresholdMode = (ThresholdModeEnum)ConfigNumbers.GetInt(8381);
                reader.Threshold = config.ReadThreshold;
            }

            // The default preprocessing values are set before the barcode-type loop, because some
            // entries in config.BarCodeType are preprocessing switches that overwrite exactly
            // these properties.
            reader.ImageDespeckle = ConfigNumbers.GetInt(8385);
            reader.ImageErode = ConfigNumbers.GetInt(8389);
            reader.ImageDilate = ConfigNumbers.GetInt(8393);
            reader.ImageInvert = ConfigNumbers.GetInt(8397);
            reader.ImageSharp = ConfigNumbers.GetInt(8401);

            // As with orientation, barcode types start from a configured base and each matched
            // list entry ORs in one type flag. The entries are compared with strings from
            // StringTable, so the accepted names are defined there.
            reader.BarcodeTypes = (BarcodeTypeEnum)ConfigNumbers.GetInt(8405);

            if (config.BarCodeType != null)
            {
                foreach (string barcodeType in config.BarCodeType)
                {
                    if (barcodeType == StringTable.GetString(54494))
                    {
                        reader.BarcodeTypes |= (BarcodeTypeEnum)ConfigNumbers.GetInt(8545);
                    }
                    else if (barcodeType == StringTable.GetString(54520))
                    {
                        reader.BarcodeTypes |= (BarcodeTypeEnum)ConfigNumbers.GetInt(8549);
                    }
                    else if (barcodeType == StringTable.GetString(54611))
                    {
                        reader.BarcodeTypes |= (BarcodeTypeEnum)ConfigNumbers.GetInt(8553);
                    }
                    else if (barcodeType == StringTable.GetString(54640))
                    {
                        reader.BarcodeTypes |= (BarcodeTypeEnum)ConfigNumbers.GetInt(8557);
                    }
                    else if (barcodeType == StringTable.GetString(54533))
                    {
                        reader.BarcodeTypes |= (BarcodeTypeEnum)ConfigNumbers.GetInt(8561);
                    }
                    else if (barcodeType == StringTable.GetString(54682))
                    {
                        reader.BarcodeTypes |= (BarcodeTypeEnum)ConfigNumbers.GetInt(8565);
                    }
                    else if (barcodeType == StringTable.GetString(54697))
                    {
                        reader.BarcodeTypes |= (BarcodeTypeEnum)ConfigNumbers.GetInt(8569);
                    }
                    else if (barcodeType == StringTable.GetString(54727))
                    {
                        reader.BarcodeTypes |= (BarcodeTypeEnum)ConfigNumbers.GetInt(8573);
                    }
                    else if (barcodeType == StringTable.GetString(54765))
                    {
                        reader.BarcodeTypes |= (BarcodeTypeEnum)ConfigNumbers.GetInt(8577);
                    }
                    else if (barcodeType == StringTable.GetString(54798))
                    {
                        reader.BarcodeTypes |= (BarcodeTypeEnum)ConfigNumbers.GetInt(8581);
                    }
                    else if (barcodeType == StringTable.GetString(54807))
                    {
                        reader.BarcodeTypes |= (BarcodeTypeEnum)ConfigNumbers.GetInt(8585);
                    }
                    else if (barcodeType == StringTable.GetString(54816))
                    {
                        reader.BarcodeTypes |= (BarcodeTypeEnum)ConfigNumbers.GetInt(8589);
                    }
                    else if (barcodeType == StringTable.GetString(54825))
                    {
                        reader.BarcodeTypes |= (BarcodeTypeEnum)ConfigNumbers.GetInt(8593);
                    }
                    else if (barcodeType == StringTable.GetString(54834))
                    {
                        reader.BarcodeTypes |= (BarcodeTypeEnum)ConfigNumbers.GetInt(8597);
                    }
                    else if (barcodeType == StringTable.GetString(54712))
                    {
                        reader.BarcodeTypes |= (BarcodeTypeEnum)ConfigNumbers.GetInt(8601);
                    }
                    else if (barcodeType == StringTable.GetString(54546))
                    {
                        reader.BarcodeTypes |= (BarcodeTypeEnum)ConfigNumbers.GetInt(8605);
                    }
                    else if (barcodeType == StringTable.GetString(54507))
                    {
                        // These entries add their type only when the extended-types licence
                        // feature checked above is enabled; without it the entry is skipped
                        // silently.
                        if (extendedTypesLicensed)
                        {
                            reader.BarcodeTypes |= (BarcodeTypeEnum)ConfigNumbers.GetInt(8609);
                        }
                    }
                    else if (barcodeType == StringTable.GetString(54661))
                    {
                        if (extendedTypesLicensed)
                        {
                            reader.BarcodeTypes |= (BarcodeTypeEnum)ConfigNumbers.GetInt(8613);
                        }
                    }
                    else if (barcodeType == StringTable.GetString(54559))
                    {
                        if (extendedTypesLicensed)
                        {
                            reader.BarcodeTypes |= (BarcodeTypeEnum)ConfigNumbers.GetInt(8617);
                        }
                    }
                    else if (barcodeType == StringTable.GetString(54843))
                    {
                        if (extendedTypesLicensed)
                        {
                            reader.BarcodeTypes |= (BarcodeTypeEnum)ConfigNumbers.GetInt(8621);
                        }
                    }
                    else if (barcodeType == StringTable.GetString(54866))
                    {
                        reader.BarcodeTypes |= (BarcodeTypeEnum)ConfigNumbers.GetInt(8625);
                    }
                    else if (barcodeType == StringTable.GetString(54883))
                    {
                        reader.BarcodeTypes |= (BarcodeTypeEnum)ConfigNumbers.GetInt(8629);
                    }
                    else if (barcodeType == StringTable.GetString(54910))
                    {
                        reader.BarcodeTypes |= (BarcodeTypeEnum)ConfigNumbers.GetInt(8633);
                    }
                    else if (barcodeType == StringTable.GetString(54572))
                    {
                        reader.BarcodeTypes |= (BarcodeTypeEnum)ConfigNumbers.GetInt(8637);
                    }
                    else if (barcodeType == StringTable.GetString(54746))
                    {
                        // From here on the list entries are not barcode types. Each one switches a
                        // single preprocessing step on the reader, replacing the value set before
                        // the loop.
                        reader.ImageDespeckle = ConfigNumbers.GetInt(8641);
                    }
                    else if (barcodeType == StringTable.GetString(54776))
                    {
                        reader.ImageErode = ConfigNumbers.GetInt(8645);
                    }
                    else if (barcodeType == StringTable.GetString(54585))
                    {
                        reader.ImageDilate = ConfigNumbers.GetInt(8649);
                    }
                    else if (barcodeType == StringTable.GetString(54787))
                    {
                        reader.ImageSharp = ConfigNumbers.GetInt(8653);
                    }
                    else if (barcodeType == StringTable.GetString(54598))
                    {
                        reader.ImageInvert = ConfigNumbers.GetInt(8657);
                    }
                }
            }

            // Checksum options are copied from the configuration unconditionally, after all type
            // selection.
            reader.Code11Checksum = config.Code11Checksum;
            reader.Code39Checksum = config.Code39Checksum;
            reader.Code93Checksum = config.Code93Checksum;
            reader.I2of5Checksum = config.Inter2of5Checksum;
        }

        #region Multicore
        /// <summary>
        /// Main entry for one queue item. It picks a strategy from the file type and configuration,
        /// collects PageBarcode hits in processor.barcodeResults, records page sizes in queueData,
        /// and returns the filtered, script-processed results. Files accepted by
        /// ErrorFileNamer.IsSupportedDocumentFile take the image branch. Every other file is
        /// treated as PDF and read by the alternative whole-file reader, in parallel per page, or
        /// one page after another.
        /// </summary>
        internal CustomBarcode[] ReadBarcodesFromQueueItem(QueueData queueData, bool highPriority, PriorityQueue<QueueData> queue, ref bool abort, int pageCount)
        {
            PdfPageProcessor processor = new PdfPageProcessor();
            processor.totalPageCount = pageCount;
            processor.queueData = queueData;
            processor.owner = this;

            Log.Debug("Read file from ReadBarcodesFromQueueItem");
            // pageCounter starts at the caller's page count and is overwritten by the TIFF frame
            // count below. HandlePageProcessingCompleted reads it, and the parallel workers
            // increment it from this value.
            pageCounter = processor.totalPageCount;
            processor.barcodeResults = new ConcurrentBag<PageBarcode>();

            if (ErrorFileNamer.IsSupportedDocumentFile(queueData.FilePath))
            {
                Log.Trace("File extension: " + Path.GetExtension(queueData.FilePath));
                // Contains matches ".tif" anywhere in the extension, so ".tiff" also takes this
                // branch. The comparison is case-sensitive.
                if (Path.GetExtension(queueData.FilePath).Contains(".tif"))
                {
                    Localizer.LogDebug("Calculate page raw count");
                    // The frame count replaces the caller's page count for both the processor and
                    // the progress text.
                    processor.totalPageCount = ImagePageCounter.CountPages(queueData.FilePath);
                    pageCounter = processor.totalPageCount;
                    Localizer.LogDebug("RawCount: " + processor.totalPageCount + " " + "Bildgröße");

                    // Only files with more frames than a configured threshold are split frame by
                    // frame; smaller ones are read whole by ReadSinglePage.
                    if (processor.totalPageCount > ConfigNumbers.GetInt(8661))
                    {
                        // Marks the item as a multi-frame TIFF from a configured value.
                        queueData.ImageIsMultiPageTiffFile = ConfigNumbers.GetInt(8665) != 0;
                        Localizer.LogDebug("Create image from file");
                        // The TIFF stays open for the whole loop because each pass selects a frame
                        // on it. It is disposed after the last frame.
                        var tiffImage = Image.FromFile(queueData.FilePath);
                        for (int pageIndex = ConfigNumbers.GetInt(8669); pageIndex < processor.totalPageCount; pageIndex += ConfigNumbers.GetInt(8693))
                        {
                            Localizer.LogDebug("Current page: " + pageIndex + " / " + processor.totalPageCount);
                            // SelectActiveFrame followed by Save writes only the active frame,
                            // giving a single-page TIFF in memory that is reloaded as an
                            // independent image for the reader.
                            tiffImage.SelectActiveFrame(FrameDimension.Page, pageIndex);
                            Localizer.LogDebug("Clone as single page");
                            var stream = new System.IO.MemoryStream();
                            tiffImage.Save(stream, ImageFormat.Tiff);
                            // Image.FromStream needs its stream to stay open while the image is in
                            // use, which is why stream is disposed only together with pageImage at
                            // the end of the pass.
                            var pageImage = Image.FromStream(stream);

                            Localizer.LogDebug("Calculate Barcodes");
                            // A null result from a failed setup or read becomes an empty array, so
                            // the loop below runs zero times.
                            Barcode[] pageBarcodes = ReadBarcodesFromImage(ref pageImage, pageIndex, queueData) ?? new Barcode[0];

                            Localizer.LogDebug("Get Barcode Result: " + pageBarcodes.Length);

                            foreach (var barcode in pageBarcodes)
                            {
                                // The result page is the frame index passed to SelectActiveFrame,
                                // which is zero-based, plus a configured offset.
                                int pageNumber = pageIndex + ConfigNumbers.GetInt(8677);
                                PageBarcode pageBarcode = new PageBarcode
                                {
                                    Barcode = new GenericBarcode(barcode),
                                    Page = pageNumber,
                                    Type = barcode.TypeString
                                };
                                processor.barcodeResults.Add(pageBarcode);
                            }
                            // ReadBarcodesFromImage has already disposed pageImage, so reading its
                            // size here can throw. The catch then records the TIFF image's Width
                            // and Height with the current frame selected, and a second failure is
                            // only logged.
                            try
                            {
                                PageSizeInformations pageSize = new PageSizeInformations
                                {
                                    Width = pageImage.Width,
                                    Height = pageImage.Height,
                                    PageNumber = pageIndex + ConfigNumbers.GetInt(8685)
                                };
                                queueData.PageSizeInformations.Add(pageSize);
                            }
                            catch (Exception)
                            {
                                Localizer.LogDebug("Next file has other dimension");

                                try
                                {
                                    PageSizeInformations fallbackPageSize = new PageSizeInformations
                                    {
                                        Width = tiffImage.Width,
                                        Height = tiffImage.Height,
                                        PageNumber = pageIndex + ConfigNumbers.GetInt(8689)
                                    };
                                    queueData.PageSizeInformations.Add(fallbackPageSize);
                                }
                                catch (Exception)
                                {
                                    Localizer.LogDebug("Error on calculation:");
                                }

                            }
                            Localizer.LogDebug("Dispose image");
                            stream.Dispose();
                            pageImage.Dispose();
                        }
                        tiffImage.Dispose();
                    }
                    else
                    {
                        // For files with few frames, and for the non-TIFF files below, the file is
                        // read in one call and recorded as a single page.
                        ReadSinglePage(ref queueData, processor.barcodeResults);
                    }

                }
                else
                {
                    ReadSinglePage(ref queueData, processor.barcodeResults);
                }
            }
            else //treat as pdf
            {
                // splitSinglePages decides whether only one configured page is read. If any of the
                // three split options is set, its value comes from a configured flag. Otherwise it
                // is true when NoSplitScanCompleteDocument, taken as 0 or 1, equals a configured
                // number.
                processor.splitSinglePages = queueData.ConfigData.SplitSinglePages
                    || queueData.ConfigData.AdvancedSplit
                    || queueData.ConfigData.SplitIntoNStacks
                    ? ConfigNumbers.GetInt(8701) != 0
                    : (queueData.ConfigData.NoSplitScanCompleteDocument ? 1 : 0) == ConfigNumbers.GetInt(8697);

                Log.Trace(String.Format("Use single page scan: {0}", processor.splitSinglePages));

                // The boolean is compared as 0 or 1 with a configured number, so which setting
                // value selects the alternative reader depends on that number.
                if ((queueData.ConfigData.UseAlternativeRecognition ? 1 : 0) == ConfigNumbers.GetInt(8705))
                {
                    Log.Trace("Use alternative recognition");
                    // This path reads the whole file in one reader call and takes the page number
                    // from each Barcode, unlike the per-page paths, which use their loop page.
                    var alternativeBarcodes = ReadBarcodesAlternative(queueData.FilePath, queueData, processor.splitSinglePages) ?? new Barcode[0];
                    foreach (var barcode in alternativeBarcodes)
                    {
                        PageBarcode pageBarcode = new PageBarcode
                        {
                            Barcode = new GenericBarcode(barcode),
                            Page = barcode.Page,
                            Type = barcode.TypeString
                        };
                        processor.barcodeResults.Add(pageBarcode);
                    }
                    // Page sizes are needed only for area validation. When splitSinglePages is
                    // set, only the page equal to a configured number is rendered.
                    if (queueData.ConfigData.ValidatePartialAreas)
                    {
                        Log.Trace("Collect Document sizes");
                        using (var document = new PdfDocument(queueData.FilePath))
                        {
                            for (int pageNumber = ConfigNumbers.GetInt(8717); pageNumber <= document.Pages.Count; pageNumber += ConfigNumbers.GetInt(8753))
                            {
                                Log.Trace("Calculate page: " + pageNumber + " / " + document.Pages.Count);
                                if (!processor.splitSinglePages ||
                                    pageNumber == ConfigNumbers.GetInt(8745))
                                {
                                    Image image = PageLayout.RenderPage(document, pageNumber - ConfigNumbers.GetInt(8749));
                                    PageSizeInformations pageSize = new PageSizeInformations
                                    {
                                        Width = image.Width,
                                        Height = image.Height,
                                        PageNumber = pageNumber
                                    };
                                    Log.Trace(String.Format("Page size Height: {0} Width: {1}", pageSize.Height, pageSize.Width));

                                    queueData.PageSizeInformations.Add(pageSize);

                                    image.Dispose();
                                }
                            }
                        }
                    }
                }
                else
                {
                    // One PdfDocument is opened for both the parallel and the sequential path and
                    // disposed after either one finishes. In the parallel path, ProcessPage reads
                    // pages from it on several threads.
                    processor.pdfDocument = new PdfDocument(queueData.FilePath);

                    // Parallel per-page rendering needs both the UseMulticore option and the
                    // licensed feature; otherwise pages are read one after another.
                    if (queueData.ConfigData.UseMulticore &&
                        LicenceManager.IsFeatureEnabled(StringTable.GetString(56157)))
                    {
                        Log.Trace("Use Multicore - Exact Read - Scan Single Page");

                        // Produces totalPageCount page numbers from a configured start.
                        // ProcessPage skips all but one of them when splitSinglePages is set.
                        var partitioner = Partitioner.Create(
                            Enumerable.Range(ConfigNumbers.GetInt(8757), processor.totalPageCount));

                        int degreeOfParallelism = Environment.ProcessorCount;

                        var configuredDegree = KeyValueStore.GetString("degree_of_parallelism");

                        // Processor count is the default, unless a non-empty setting parses to a
                        // value above a configured minimum.
                        if (!String.IsNullOrEmpty(configuredDegree) && Convert.ToInt32(configuredDegree) > ConfigNumbers.GetInt(8761))
                        {
                            degreeOfParallelism = Convert.ToInt32(configuredDegree);
                        }

                        // ProcessPage renders each page to an image and reads barcodes from
                        // memory, whereas the sequential branch has the reader open the file again
                        // for each page.
                        Parallel.ForEach(partitioner,
                            new ParallelOptions { MaxDegreeOfParallelism = degreeOfParallelism },
                            processor.ProcessPage);

                        Log.Trace("Finish Exact Reading");
                    }
                    else
                    {
                        Log.Trace("Don't use Multicore - Inexact Read");

                        // Sequential path: each page up to Pages.Count is rendered once to record
                        // its size and is then read by a new reader set to that page. The barcodes
                        // come from the file, not from the rendered image.
                        for (int pageNumber = ConfigNumbers.GetInt(8765); pageNumber <= processor.pdfDocument.Pages.Count; pageNumber += ConfigNumbers.GetInt(8881))
                        {
                            Log.Trace("Calculate page: " + pageNumber + " / " + processor.totalPageCount);
                            if (!processor.splitSinglePages || pageNumber == ConfigNumbers.GetInt(8793))
                            {
                                PdfPage page = processor.pdfDocument.Pages[pageNumber - ConfigNumbers.GetInt(8797)];
                                // The rendered image is used only for its width and height and is
                                // disposed right after the size entry is stored.
                                VintasoftImage pageImage = PdfPageRenderer.RenderPageImage(ref page);

                                Log.Trace("Image width: " + pageImage.Width + " height: " + pageImage.Height);
                                PageSizeInformations pageSize = new PageSizeInformations
                                {
                                    Width = pageImage.Width,
                                    Height = pageImage.Height,
                                    PageNumber = pageNumber,
                                    DtkToImageScaleX = ConfigNumbers.GetDouble(8825),
                                    DtkToImageScaleY = ConfigNumbers.GetDouble(8833),
                                    PageRotation = ConfigNumbers.GetInt(8841),
                                    DtkYAxisInverted = ConfigNumbers.GetInt(8845) != 0
                                };
                                // These size entries carry configured scale, rotation and Y-flag
                                // values, as in ScanPdfPagesWithValidation, so FilterValidBarcodes
                                // can transform coordinates. The image branches and the
                                // alternative path store only width, height and page number and
                                // leave those fields unset.
                                queueData.PageSizeInformations.Add(pageSize);
                                pageImage.Dispose();

                                BarcodeReader reader = new BarcodeReader();
                                ConfigureReader(out reader, queueData);
                                // Sets a configured PDF reading type regardless of PDFRenderText,
                                // replacing ConfigureReader's value.
                                reader.PDFReadingType = (PDFReadingTypeEnum)ConfigNumbers.GetInt(8849);

                                // ScanPage is set to the loop page, and every hit from this read
                                // is tagged with pageNumber below.
                                reader.ScanPage = pageNumber;

                                if ((KeyValueStore.GetString("degree_of_parallelism") ?? String.Empty).ToLower() == "auto")
                                {
                                    var recognitionTimeout = Convert.ToInt32(KeyValueStore.GetString("timeout"));
                                    if (recognitionTimeout == 0)
                                    {
                                        recognitionTimeout = ConfigNumbers.GetInt(8853);
                                    }
                                    else
                                    {
                                        recognitionTimeout = recognitionTimeout * ConfigNumbers.GetInt(8857);
                                    }
                                    reader.RecognitionTimeout = recognitionTimeout;
                                }

                                Barcode[] barcodes = null;
                                try
                                {
                                    barcodes = reader.ReadFromFile(queueData.FilePath);
                                    // A null result is logged with a configured number in place of
                                    // a length.
                                    Log.Trace(string.Format("BarReader.ReadFromFile count: {0} on page: {1}", barcodes != null ? barcodes.Length : ConfigNumbers.GetInt(8861), pageNumber));
                                }
                                catch (Exception exception)
                                {
                                    Log.Warn(string.Format("Cannot read barcode at page: {0} ({1})", pageNumber, exception.Message));
                                }
                                finally
                                {
                                    // finally disposes the reader whether or not reading threw. A
                                    // failed page leaves barcodes null and adds nothing.
                                    reader.Dispose();
                                }

                                // A notification goes out for every processed page, also after a
                                // failed read, with "pageNumber/totalPageCount" as its text.
                                PipeNotifier.SendNotification(Path.GetFileName(queueData.FilePath), ConfigNumbers.GetInt(8865), ConfigNumbers.GetInt(8869), pageNumber + "/" + processor.totalPageCount);

                                if (barcodes != null)
                                {
                                    foreach (var barcode in barcodes)
                                    {
                                        PageBarcode pageBarcode = new PageBarcode
                                        {
                                            Barcode = new GenericBarcode(barcode),
                                            Page = pageNumber,
                                            Type = barcode.TypeString
                                        };
                                        processor.barcodeResults.Add(pageBarcode);
                                    }
                                }
                            }
                        }

                        Log.Trace("Finish Inexact Reading");
                    }

                    // Closes the document that both the parallel and the sequential path used.
                    processor.pdfDocument.Dispose();
                }
            }

            // All branches meet here. The collected hits are filtered, the post-detection script
            // receives the filtered array, and its return value is the method's result.
            var result =
                ScriptRunner.RunPostDetectionScript(queueData,
                    FilterValidBarcodes(processor.barcodeResults.ToList(), queueData.ConfigData, queueData.FilePath, queueData));
            return result;
        }

        /// <summary>
        /// Reads an image-type file in one call and records every hit and one page size under
        /// configured page numbers. queueData is passed by ref but only its list is changed, so the
        /// caller's object receives the new size entry.
        /// </summary>
        private void ReadSinglePage(ref QueueData queueData, ConcurrentBag<PageBarcode> barcodeResults)
        {
            // A failed read returns null, which becomes an empty array, so only the page size is
            // recorded.
            var barcodes = ReadBarcodesFromFile(queueData.FilePath, ConfigNumbers.GetInt(8885), queueData) ?? new Barcode[0];

            // PageLayout.GetPageSize supplies the size entry for a configured page number.
            var pageSize = PageLayout.GetPageSize(queueData.FilePath, ConfigNumbers.GetInt(8889));

            queueData.PageSizeInformations.Add(pageSize);

            foreach (var barcode in barcodes)
            {
                PageBarcode pageBarcode = new PageBarcode
                    {
                        Barcode = new GenericBarcode(barcode),
                        Page = ConfigNumbers.GetInt(8897),
                        Type = barcode.TypeString
                    };
                barcodeResults.Add(pageBarcode);
            }
        }

        #endregion

        /// <summary>
        /// Converts raw hits into CustomBarcode results and keeps those that pass the per-page
        /// duplicate limit, the configured filter and, when enabled and licensed, the allowed-area
        /// check. Every converted hit, valid or not, ends up in queueData.RecognitionResultsTotal,
        /// and only accepted ones are returned, in input order. The method is static and relies on
        /// the queueData.PageSizeInformations entries that the reading methods recorded.
        /// </summary>
        internal static CustomBarcode[] FilterValidBarcodes(List<PageBarcode> pageBarcodes, ConfigurationData config, string filePath, QueueData queueData)
        {
            // validBarcodes and validPages grow together. validPages holds one page entry per
            // accepted barcode, so later hits can count the accepted barcodes on their page.
            List<CustomBarcode> validBarcodes = new List<CustomBarcode>();
            List<CustomBarcode> allBarcodes = new List<CustomBarcode>();
            List<int> validPages = new List<int>();
            // A null list, or one not longer than a configured minimum, skips the loop. The method
            // then still replaces RecognitionResultsTotal with an empty list and returns an empty
            // array.
            if (pageBarcodes != null && pageBarcodes.Count > ConfigNumbers.GetInt(8905))
            {
                for (int index = ConfigNumbers.GetInt(8909); index < pageBarcodes.Count; index += ConfigNumbers.GetInt(9137))
                {
                    #region Print Barcode Result
                    // A new context per hit holds the current barcode for the predicates passed to
                    // FindAll and FirstOrDefault below.
                    BarcodeMatchContext match = new BarcodeMatchContext();
                    Log.Trace(String.Format("CodeID:{0}", index));
                    CustomBarcode customBarcode = new CustomBarcode();
                    match.barcode = customBarcode;
                    #region Encodingfixing

                    GenericBarcode barcode = pageBarcodes[index].Barcode;

                    // ISO-8859-1 is the default because it maps every byte to one character, so
                    // BarcodeData always decodes. A configured encoder name replaces it, and an
                    // unknown name, which makes Encoding.GetEncoding throw, falls back to
                    // ISO-8859-1.
                    var encoding = Encoding.GetEncoding("ISO-8859-1");

                    if (!String.IsNullOrEmpty(config.BarcodeEncoder))
                    {
                        Log.Trace("Read Encoder from config: " + config.BarcodeEncoder + "\r\n Barcode Data: " + barcode.BarcodeString + StringTable.GetString(56841) + encoding.GetString(barcode.BarcodeData) + StringTable.GetString(42043));
                        try
                        {
                            encoding = Encoding.GetEncoding(config.BarcodeEncoder);
                        }
                        catch (Exception ex)
                        {
                            Localizer.LogDebug("Error on set barcode encoding." + ex.ToString());
                            encoding = Encoding.GetEncoding("ISO-8859-1");
                        }
                    }

                    // The text is decoded from the raw BarcodeData bytes, not copied from
                    // BarcodeString, so the chosen encoding decides any non-ASCII characters. For
                    // example, the bytes C3 A4 give "ä" under UTF-8 but "Ã¤" under ISO-8859-1.
                    customBarcode.BarcodeString = encoding.GetString(barcode.BarcodeData);
                    #endregion
                    customBarcode.Page = pageBarcodes[index].Page;
                    // Removes every occurrence of "BarCode" from the type name; the match is
                    // case-sensitive.
                    customBarcode.Type = pageBarcodes[index].Type.Replace("BarCode", "");
                    customBarcode.SourceInformation = pageBarcodes[index].Barcode;
                    // The hit is added before any check, so RecognitionResultsTotal also contains
                    // rejected and duplicate hits.
                    allBarcodes.Add(customBarcode);

                    Log.Info<ConfigurationData>("BarcodeText:" + customBarcode.BarcodeString + " Type: " + barcode.TypeString + " Page: " + customBarcode.Page, config);
                    #endregion

                    //Remove Duplicates
                    var pagesWithBarcode = validPages.FindAll(match.MatchesPage);
                    Log.Trace(String.Format("Check excisting list for page duplicates which already contains {0} entries..", pagesWithBarcode.Count));
                    // The condition reduces to ProcessEachValidBarcode OR at most a configured
                    // number of barcodes already accepted on this page. For example, with that
                    // option off and a limit of 1, a third hit on a page that already has two
                    // accepted barcodes is skipped without a filter check.
                    if (pagesWithBarcode.Count <= ConfigNumbers.GetInt(8973) && !queueData.ConfigData.ProcessEachValidBarcode
                                  || queueData.ConfigData.ProcessEachValidBarcode)
                    {
                        //Filter
                        try
                        {
                            // FileSizeFormatter.MatchesFilter decides whether the text matches the
                            // configured filter. An exception here or in the area check is logged
                            // and drops only this barcode.
                            bool isValid = FileSizeFormatter.MatchesFilter(customBarcode.BarcodeString, config);
                            Log.Trace(String.Format("Check barcode {2} for valid filter {0} result {1}", config.Filter, customBarcode.BarcodeString, isValid));
                            if (isValid)
                            {
                                Log.Trace("Barcode is valid. Store Result.");
                                // Without area validation, or without the licence feature, every
                                // barcode that passed the filter is accepted directly in the else
                                // branch below.
                                if (config.ValidatePartialAreas && LicenceManager.IsFeatureEnabled(StringTable.GetString(52941)))
                                {
                                    // If the allowed areas contain a configured value, the barcode
                                    // is accepted with no geometry check. Otherwise its position
                                    // is checked against the page layout.
                                    if (config.AllowedAreas.Contains(ConfigNumbers.GetInt(8977)))
                                    {
                                        Log.Trace("Barcode is in allowed area. Add to result list");
                                        validBarcodes.Add(customBarcode);
                                        validPages.Add(customBarcode.Page);
                                    }
                                    else
                                    {
                                        Log.Trace("Barcode is in rotated area or is not in valid area. Rotate and Check");
                                        // The page size is looked up by page number. If no entry
                                        // exists for this page, the barcode is neither accepted
                                        // nor logged as rejected.
                                        PageSizeInformations pageSize = queueData.PageSizeInformations.FirstOrDefault(match.MatchesPageNumber);
                                        if (pageSize != null)
                                        {
                                            // PageLayout is built from the rendered page size plus
                                            // the configured layout and allowed areas, so the
                                            // barcode rectangle has to be in the same pixel space
                                            // as that size.
                                            PageLayout snippletCreator = new PageLayout(pageSize.Width, pageSize.Height)
                                            {
                                                Layout = config.Layout,
                                                AllowedAreas = config.AllowedAreas
                                            };

                                            GenericBarcode checkedBarcode = barcode;

                                            // Coordinates are transformed only when the entry
                                            // marks the Y axis as inverted, a scale differs from
                                            // its configured reference by more than a configured
                                            // tolerance, or the page is rotated. Otherwise the
                                            // reader's coordinates are used as they are.
                                            if (pageSize.DtkYAxisInverted || Math.Abs(pageSize.DtkToImageScaleX - ConfigNumbers.GetDouble(8981)) > ConfigNumbers.GetDouble(8989)
                                                || Math.Abs(pageSize.DtkToImageScaleY - ConfigNumbers.GetDouble(8997)) > ConfigNumbers.GetDouble(9005) || pageSize.PageRotation != 0)
                                            {
                                                // Scaling comes first and rounds to whole pixels.
                                                // For example, Left 100 with scale 1.5 becomes 150,
                                                // and 101 becomes 152, because Math.Round sends
                                                // 151.5 to the even neighbour.
                                                int left = (int)Math.Round(barcode.Left * pageSize.DtkToImageScaleX);
                                                int top = (int)Math.Round(barcode.Top * pageSize.DtkToImageScaleY);
                                                int right = (int)Math.Round(barcode.Right * pageSize.DtkToImageScaleX);
                                                int bottom = (int)Math.Round(barcode.Bottom * pageSize.DtkToImageScaleY);

                                                #region Invert Axis
                                                // Flips the Y axis by mirroring against the page
                                                // height and swapping top and bottom, so top stays
                                                // the smaller value. With Height 1000, top 200 and
                                                // bottom 250 become 750 and 800.
                                                if (pageSize.DtkYAxisInverted)
                                                {
                                                    int invertedTop = pageSize.Height - bottom;
                                                    int invertedBottom = pageSize.Height - top;
                                                    top = invertedTop;
                                                    bottom = invertedBottom;
                                                }
                                                #endregion

                                                #region Rotate
                                                int rotatedLeft;
                                                int rotatedTop;
                                                int rotatedRight;
                                                int rotatedBottom;

                                                int rotation = pageSize.PageRotation;
                                                // Quarter-turn mapping: the new x comes from the old
                                                // y, and the new y from Height minus the old x. With
                                                // Height 1000 and left 100, top 200, right 300,
                                                // bottom 250, the result is left 200, top 700, right
                                                // 250, bottom 900.
                                                if (rotation == ConfigNumbers.GetInt(9013))
                                                {
                                                    rotatedLeft = top;
                                                    rotatedTop = pageSize.Height - right;
                                                    rotatedRight = bottom;
                                                    rotatedBottom = pageSize.Height - left;
                                                }
                                                else if (rotation == ConfigNumbers.GetInt(9017))
                                                {
                                                    // Half-turn mapping that mirrors both axes. With
                                                    // Width 800, Height 1000 and the same box, the
                                                    // result is left 500, top 750, right 700, bottom
                                                    // 800.
                                                    rotatedLeft = pageSize.Width - right;
                                                    rotatedTop = pageSize.Height - bottom;
                                                    rotatedRight = pageSize.Width - left;
                                                    rotatedBottom = pageSize.Height - top;
                                                }
                                                else if (rotation == ConfigNumbers.GetInt(9021))
                                                {
                                                    // Opposite quarter turn: the new x comes from Width
                                                    // minus the old y, and the new y from the old x.
                                                    // With Width 800 the same box gives left 550, top
                                                    // 100, right 600, bottom 300.
                                                    rotatedLeft = pageSize.Width - bottom;
                                                    rotatedTop = left;
                                                    rotatedRight = pageSize.Width - top;
                                                    rotatedBottom = right;
                                                }
                                                else
                                                {
                                                    // Any other rotation value keeps the scaled and
                                                    // possibly flipped coordinates.
                                                    rotatedLeft = left;
                                                    rotatedTop = top;
                                                    rotatedRight = right;
                                                    rotatedBottom = bottom;
                                                }
                                                #endregion
                                                // A new GenericBarcode carries the transformed
                                                // rectangle, while the original barcode stays
                                                // unchanged in customBarcode.SourceInformation.
                                                checkedBarcode = new GenericBarcode
                                                {
                                                    BarcodeString = barcode.BarcodeString,
                                                    TypeString = barcode.TypeString,
                                                    Left = rotatedLeft,
                                                    Top = rotatedTop,
                                                    Right = rotatedRight,
                                                    Bottom = rotatedBottom,
                                                    Angle = barcode.Angle
                                                };

                                                Log.Trace(String.Format("Raw barcode values before rotation: left: {0}, top: {1}, right: {2}, bottom: {3}", barcode.Left, barcode.Top, barcode.Right, barcode.Bottom));
                                                Log.Trace(String.Format("Transformed barcode values after rotation: left: {0}, top: {1}, right: {2}, bottom: {3}, scaleX: {4}, scaleY: {5}, yAxisInverted: {6}, pageRotation: {7}", checkedBarcode.Left, checkedBarcode.Top, checkedBarcode.Right, checkedBarcode.Bottom, pageSize.DtkToImageScaleX, pageSize.DtkToImageScaleY, pageSize.DtkYAxisInverted, pageSize.PageRotation));
                                            }
                                            // The layout receives the checked barcode and builds
                                            // its areas before the optional snipplet and
                                            // FindAreaPosition use them.
                                            snippletCreator.SetBarcode(checkedBarcode);
                                            snippletCreator.BuildAreas();

                                            #region Store image as Snipplet

                                            string storeSnipplets = KeyValueStore.GetString("store_snipplets");

                                            // Snipplets are written only when the
                                            // "store_snipplets" setting is "true" in any letter
                                            // case. Failures are logged as warnings and do not
                                            // affect whether the barcode is accepted.
                                            if (!String.IsNullOrEmpty(storeSnipplets) && storeSnipplets.ToLower() == "true")
                                            {
                                                try
                                                {
                                                    // A folder name from StringTable is appended to the
                                                    // temp path, and the folder is created if missing.
                                                    // The file name is built from the source file name
                                                    // without extension, "_BarcodeSnipplet_", the page
                                                    // number and ".tif", so a later barcode on the same
                                                    // page writes to the same path.
                                                    string snippletFolder = Path.GetTempPath() + StringTable.GetString(57671);
                                                    if (!Directory.Exists(snippletFolder))
                                                    {
                                                        Directory.CreateDirectory(snippletFolder);
                                                    }

                                                    string snippletPath = snippletFolder + Path.GetFileNameWithoutExtension(queueData.FilePath) +
                                                                               "_BarcodeSnipplet_" + pageSize.PageNumber + ".tif";
                                                    // The page is rendered again from the file for the
                                                    // annotated image, with the recorded page number
                                                    // minus a configured offset as the render index.
                                                    snippletCreator.SaveAnnotatedImage(snippletPath, checkedBarcode,
                                                        PageLayout.RenderPage(queueData.FilePath, pageSize.PageNumber - ConfigNumbers.GetInt(9105)),
                                                        pageSize.PageNumber);

                                                    Log.Debug("Create image snipplet on path:" + snippletPath + ".");
                                                }
                                                catch (Exception ex)
                                                {
                                                    Log.Warn("Error on storing barcode image: " + ex.Message);
                                                }
                                            }
                                            else if (String.IsNullOrEmpty(storeSnipplets))
                                            {
                                                Log.Trace("Store Barcode Image can't read from settings: " +
                                                          Localizer.DataFolderPath + StringTable.GetString(12787));
                                            }
                                            #endregion

                                            // FindAreaPosition compares the checked rectangle with
                                            // the built areas using the configured match factor.
                                            // Any result other than a configured sentinel counts
                                            // as a hit inside an allowed area and accepts the
                                            // barcode.
                                            int areaPosition = snippletCreator.FindAreaPosition(checkedBarcode, config.BarcodeMatchFactor);
                                            if (areaPosition != ConfigNumbers.GetInt(9109))
                                            {
                                                Log.Info<ConfigurationData>("SUCCESS - Rotated barcode valid! Add to Results: " + areaPosition, config);
                                                validBarcodes.Add(customBarcode);
                                                validPages.Add(customBarcode.Page);
                                            }
                                            else
                                            {
                                                Log.Info<ConfigurationData>("Result barcode still INVALID! Skip Result!", config);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Area validation is off or unlicensed here, so every filter
                                    // match is accepted.
                                    validBarcodes.Add(customBarcode);
                                    validPages.Add(customBarcode.Page);
                                }
                            }
                            else
                            {
                                // Filter rejections are logged at Info level with text pieces from
                                // StringTable, and the barcode is skipped.
                                Log.Info<ConfigurationData>(StringTable.GetString(58328) + customBarcode.BarcodeString + StringTable.GetString(58347) + customBarcode.Page + StringTable.GetString(58368), config);
                            }
                        }
                        catch (Exception ex1)
                        {
                            //Skip invalid barcode input
                            Log.Error<ConfigurationData>("Error on check barcode input. Skip barcode. With Error " + ex1.Message, config);
                        }
                    }
                }
            }

            Log.Trace(
                "ValidateBarcode=True" +
                " ExactSearch=False" +
                " Identify barcode type=False" +
                " Validate needed info=False" +
                " ValidateBarcodeLength=False" +
                " Validate checksum=False");

            // Logs the accepted barcodes with their index shifted by a configured offset; the loop
            // does not change the result.
            for (int index = ConfigNumbers.GetInt(9141); index < validBarcodes.Count; index += ConfigNumbers.GetInt(9149))
            {
                CustomBarcode validBarcode = validBarcodes[index];
                Log.Trace(String.Format("BarcodeID:{0}., Barcode: {1}., Page: {2}", index + ConfigNumbers.GetInt(9145), validBarcode.BarcodeString, validBarcode.Page));
            }

            // Overwrites any previous value with every converted hit, so the list reflects only
            // this call.
            queueData.RecognitionResultsTotal = allBarcodes;

            return validBarcodes.ToArray();
        }

        #region Sub-classes

        #region Nested type: PdfPageProcessor

        /// <summary>
        /// Holds per-file state for the parallel PDF branch of ReadBarcodesFromQueueItem;
        /// ProcessPage is the Parallel.ForEach body. ReadBarcodesFromQueueItem sets all fields
        /// before the loop starts. During the loop, barcodeResults, queueData.PageSizeInformations
        /// and the owner's counter and log queue are written from several threads.
        /// </summary>
        private sealed class PdfPageProcessor
        {
            public int totalPageCount;
            public QueueData queueData;
            public BarcodeReadingService owner;
            public ConcurrentBag<PageBarcode> barcodeResults;
            public PdfDocument pdfDocument;
            public bool splitSinglePages;


            public PdfPageProcessor()
            {
            }


            /// <summary>
            /// Renders one page, turns it into a System.Drawing image through a JPEG in memory,
            /// records its size, reads barcodes from that image, and adds the hits tagged with
            /// pageNumber. Exceptions are not caught here, so a failure on one page comes out of
            /// Parallel.ForEach as an AggregateException.
            /// </summary>
            internal void ProcessPage(int pageNumber)
            {
                // When splitSinglePages is set, only the page equal to a configured number is
                // processed, and every other page number returns at once.
                if (splitSinglePages && pageNumber != ConfigNumbers.GetInt(12408))
                {
                    return;
                }
                BarcodeReadingService.Log.Trace(String.Format("Exact File Reading. Task: {0}/{1}", pageNumber, totalPageCount));

                // The index into Pages is pageNumber minus a configured offset, while pageNumber
                // itself is used for the size entry and the results.
                PdfPage page = pdfDocument.Pages[pageNumber - ConfigNumbers.GetInt(12436)];
                VintasoftImage renderedImage = PdfPageRenderer.RenderPageImage(ref page);

                Image pageImage;

                var memory = new MemoryStream();
                // The JPEG round trip produces the System.Drawing Image that ReadBarcodesFromImage
                // needs. memory must stay open until pageImage is disposed, which sets the
                // disposal order below.
                renderedImage.Save(memory, new JpegEncoder());
                pageImage = Image.FromStream(memory);

                PageSizeInformations pageSize = new PageSizeInformations
                {
                    Width = pageImage.Width,
                    Height = pageImage.Height,
                    PageNumber = pageNumber
                };

                Barcode[] barcodes;
                // Several page tasks add to the same list, so each add happens under a lock on the
                // list itself.
                lock (queueData.PageSizeInformations)
                {
                    queueData.PageSizeInformations.Add(pageSize);
                }

                // ReadBarcodesFromImage disposes pageImage, and a null result becomes an empty
                // array.
                barcodes = owner.ReadBarcodesFromImage(ref pageImage, pageNumber, queueData) ?? new Barcode[0];

                // Interlocked.Increment gives each finished page a distinct processed count even
                // when pages finish out of order. For example, starting from 10, the next three
                // pages to finish report 11, 12 and 13 in order of completion.
                var processedPages = Interlocked.Increment(ref owner.pageCounter);
                owner.logQueue.Enqueue(String.Format("Page: {0}/{1}", pageNumber, totalPageCount));

                PipeNotifier.SendNotification(Path.GetFileName(queueData.FilePath), ConfigNumbers.GetInt(12444), ConfigNumbers.GetInt(12448), processedPages + "/" + totalPageCount);

                pageImage.Dispose();
                memory.Dispose();
                foreach (var barcode in barcodes)
                {
                    PageBarcode pageBarcode = new PageBarcode
                    {
                        Barcode = new GenericBarcode(barcode),
                        Page = pageNumber,
                        Type = barcode.TypeString
                    };
                    barcodeResults.Add(pageBarcode);
                }
            }
        }

        #endregion

        #region Nested type: BarcodeMatchContext

        /// <summary>
        /// Holds one CustomBarcode for the predicate methods that FilterValidBarcodes passes to
        /// FindAll and FirstOrDefault. A new instance per hit makes the predicates compare against
        /// the current barcode's page.
        /// </summary>
        private sealed class BarcodeMatchContext
        {
            public CustomBarcode barcode;
            /// <summary>
            /// True when an accepted page number equals this barcode's page. FindAll uses it to
            /// count the accepted barcodes on the same page.
            /// </summary>
            internal bool MatchesPage(int page)
            {
                return page == barcode.Page;
            }

            /// <summary>
            /// True for a page size entry recorded for this barcode's page; FirstOrDefault takes
            /// the first such entry.
            /// </summary>
            internal bool MatchesPageNumber(PageSizeInformations pageSize)
            {
                return pageSize.PageNumber == barcode.Page;
            }
        }


        #endregion

        #region Nested type: PageFileScanner

        /// <summary>
        /// Holds per-file state for ScanPdfPagesInParallel. ScanPage is the Parallel.ForEach body
        /// and adds hits directly as CustomBarcode, with no page sizes or filtering.
        /// </summary>
        private sealed class PageFileScanner
        {
            public BarcodeReadingService owner;
            public QueueData queueData;
            public String filePath;
            public ConcurrentBag<CustomBarcode> barcodes;
            public int pageCount;

            /// <summary>
            /// Reads one page with its own reader set to that page through ScanPage. Every
            /// exception is caught and turned into a queued message, so the parallel loop always
            /// completes and a failed page simply adds no hits.
            /// </summary>
            internal void ScanPage(int pageNumber)
            {
                try
                {
                    BarcodeReader reader;
                    owner.ConfigureReader(out reader, queueData);
                    // PDFRenderText picks between two configured PDF reading types, as in
                    // ReadBarcodesFromFile but with its own configured values.
                    reader.PDFReadingType = (PDFReadingTypeEnum)(queueData.ConfigData.PDFRenderText ? ConfigNumbers.GetInt(12464) : ConfigNumbers.GetInt(12460));
                    reader.ScanPage = pageNumber;
                    Barcode[] pageBarcodes = reader.ReadFromFile(filePath);

                    if (pageBarcodes != null)
                    {
                        foreach (var barcode in pageBarcodes)
                        {
                            // Only text, page and type are copied, with no SourceInformation, so
                            // these results carry no position.
                            barcodes.Add(new CustomBarcode
                            {
                                BarcodeString = barcode.BarcodeString,
                                Page = pageNumber,
                                Type = barcode.TypeString
                            });
                        }
                    }
                    // The processed count comes from the owner's shared counter, and the
                    // notification text is "processed/pageCount".
                    var processedPages = Interlocked.Increment(ref owner.pageCounter);
                    owner.logQueue.Enqueue(String.Format("Page: {0}/{1}", pageNumber, pageCount));
                    PipeNotifier.SendNotification(Path.GetFileName(queueData.FilePath), ConfigNumbers.GetInt(12476), ConfigNumbers.GetInt(12480), processedPages + "/" + pageCount);
                    reader.Dispose();
                }
                catch (Exception ex)
                {
                    owner.logQueue.Enqueue(String.Format("Page: {0} had error {1}", pageNumber, ex.Message));
                }
            }
        }


        #endregion

        #region Nested type: MultiReaderPageScanner

        /// <summary>
        /// Holds per-file state for ScanPdfPagesWithValidation. ScanPageWithReaders reads one page
        /// with a base reader and, when useExtraReaders is set, three more readers with different
        /// preprocessing, merging their hits into barcodes without duplicates per page.
        /// </summary>
        private sealed class MultiReaderPageScanner
        {
            public BarcodeReadingService owner;
            public QueueData queueData;
            public bool useExtraReaders;
            public String filePath;
            public ConcurrentBag<PageBarcode> barcodes;
            public int pageCount;

            /// <summary>
            /// Builds all readers first and then runs them in list order on the same page, so the
            /// base reader's hits come before identical texts from the extra readers. An exception
            /// anywhere is queued as a message and ends work on this page.
            /// </summary>
            internal void ScanPageWithReaders(int pageNumber)
            {
                try
                {

                    var readers = new List<BarcodeReader>();
                    // Keys have the form "<text>_<page>". If the base reader and the despeckle
                    // reader both return "ABC" on page 4, only the first "ABC_4" is added, and two
                    // different types with the same text on one page also count as one.
                    var foundKeys = new HashSet<String>();

                    // Starts from a configured default timeout. With "auto" parallelism it becomes
                    // a configured value when the timeout setting is missing or 0, and otherwise
                    // that setting times a configured factor. Each reader gets the timeout only
                    // when it exceeds a configured minimum.
                    int recognitionTimeout = ConfigNumbers.GetInt(12484);

                    if ((KeyValueStore.GetString("degree_of_parallelism") ?? String.Empty).ToLower() == "auto")
                    {
                        recognitionTimeout = Convert.ToInt32(KeyValueStore.GetString("timeout"));
                        if (recognitionTimeout == 0)
                        {
                            recognitionTimeout = ConfigNumbers.GetInt(12488);
                        }
                        else
                        {
                            recognitionTimeout *= ConfigNumbers.GetInt(12492);
                        }

                        Localizer.LogDebug("Recognition Timeout auto calculated. Degree of parallelism: " + recognitionTimeout + " Timeout: ");
                    }


                    BarcodeReader reader = new BarcodeReader();
                    owner.ConfigureReader(out reader, queueData);
                    //original
                    reader.PDFReadingType = (PDFReadingTypeEnum)ConfigNumbers.GetInt(12496);
                    if (recognitionTimeout > ConfigNumbers.GetInt(12500))
                    {
                        reader.RecognitionTimeout = recognitionTimeout;
                    }
                    // The base reader is always first in the list.
                    readers.Add(reader);

                    #region Multiple Reading
                    if (useExtraReaders)
                    {
                        BarcodeReader despeckleReader = new BarcodeReader();

                        owner.ConfigureReader(out despeckleReader, queueData);

                        // The despeckle reader turns on a configured despeckle level and replaces
                        // quiet zone, PDF reading type and orientation with configured values
                        // instead of the user's settings.
                        despeckleReader.ImageDespeckle = ConfigNumbers.GetInt(12504);
                        despeckleReader.QuietZoneSize = (QuietZoneSizeEnum)ConfigNumbers.GetInt(12508);
                        despeckleReader.PDFReadingType = (PDFReadingTypeEnum)ConfigNumbers.GetInt(12512);
                        despeckleReader.BarcodeOrientation = (BarcodeOrientationEnum)ConfigNumbers.GetInt(12516);
                        if (recognitionTimeout > ConfigNumbers.GetInt(12520))
                        {
                            despeckleReader.RecognitionTimeout = recognitionTimeout;
                        }
                        readers.Add(despeckleReader);


                        BarcodeReader dilateReader = new BarcodeReader();
                        owner.ConfigureReader(out dilateReader, queueData);

                        // The dilate reader works the same way with a configured dilate level in
                        // place of despeckle.
                        dilateReader.ImageDilate = ConfigNumbers.GetInt(12524);
                        dilateReader.QuietZoneSize = (QuietZoneSizeEnum)ConfigNumbers.GetInt(12528);
                        dilateReader.PDFReadingType = (PDFReadingTypeEnum)ConfigNumbers.GetInt(12532);
                        dilateReader.BarcodeOrientation = (BarcodeOrientationEnum)ConfigNumbers.GetInt(12536);
                        if (recognitionTimeout > ConfigNumbers.GetInt(12540))
                        {
                            dilateReader.RecognitionTimeout = recognitionTimeout;
                        }
                        readers.Add(dilateReader);


                        BarcodeReader thresholdReader = new BarcodeReader();
                        owner.ConfigureReader(out thresholdReader, queueData);


                        thresholdReader.QuietZoneSize = (QuietZoneSizeEnum)ConfigNumbers.GetInt(12544);
                        thresholdReader.PDFReadingType = (PDFReadingTypeEnum)ConfigNumbers.GetInt(12548);
                        thresholdReader.BarcodeOrientation = (BarcodeOrientationEnum)ConfigNumbers.GetInt(12552);

                        // The threshold reader uses fixed configured threshold count, mode, step
                        // and value, whatever TresholdEnabled says.
                        thresholdReader.ThresholdCount = ConfigNumbers.GetInt(12556);
                        thresholdReader.ThresholdMode = (ThresholdModeEnum)ConfigNumbers.GetInt(12560);
                        thresholdReader.ThresholdStep = ConfigNumbers.GetInt(12564);
                        thresholdReader.Threshold = ConfigNumbers.GetInt(12568);
                        if (recognitionTimeout > ConfigNumbers.GetInt(12572))
                        {
                            thresholdReader.RecognitionTimeout = recognitionTimeout;
                        }
                        readers.Add(thresholdReader);
                    }
                    #endregion

                    #region Reading File
                    foreach (var currentReader in readers)
                    {
                        // ScanPage is set right before each read so every reader works on this
                        // page, and its hits are tagged with pageNumber.
                        currentReader.ScanPage = pageNumber;

                        Barcode[] pageBarcodes = currentReader.ReadFromFile(filePath);

                        if (pageBarcodes != null)
                        {
                            foreach (var barcode in pageBarcodes)
                            {
                                String key = String.Format("{0}_{1}", barcode.BarcodeString, pageNumber);
                                if (foundKeys.Add(key))
                                {
                                    PageBarcode pageBarcode = new PageBarcode
                                    {
                                        Barcode = new GenericBarcode(barcode),
                                        Page = pageNumber,
                                        Type = barcode.TypeString
                                    };
                                    barcodes.Add(pageBarcode);
                                }
                            }
                        }
                        // Each reader is disposed right after its own read.
                        currentReader.Dispose();
                    }
                    #endregion
                    // The counter and notification run once per page, after all readers have
                    // finished.
                    var processedPages = Interlocked.Increment(ref owner.pageCounter);
                    owner.logQueue.Enqueue(String.Format("Page: {0}/{1}", pageNumber, pageCount));
                    PipeNotifier.SendNotification(Path.GetFileName(queueData.FilePath), ConfigNumbers.GetInt(12584), ConfigNumbers.GetInt(12588), processedPages + "/" + pageCount);
                }
                catch (Exception ex)
                {
                    owner.logQueue.Enqueue(String.Format("Page: {0} had error {1}", pageNumber, ex.Message));
                }
            }
        }

        #endregion

        #endregion

        #endregion
    }
}
