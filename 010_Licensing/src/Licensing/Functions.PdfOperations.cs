/*
 * Does the PDF and image work of a document-processing pipeline with the Vintasoft imaging
 * library. It checks files for signatures, encryption, locks and page counts; it cleans up and
 * resaves scanned pages; and it compresses, converts to PDF/A or a chosen format version, signs
 * with a certificate and encrypts. Almost every method is static and works on file paths or an
 * open document, writing results to an output path or back to the source. Settings come from two
 * places: the per-queue ConfigData carried by QueueData, and numeric entries read through
 * ConfigNumbers. Log text comes from StringTable. Many methods return a boolean converted from a
 * ConfigNumbers entry rather than a literal, so each branch's result depends on configuration.
 */
using NLog;
using System;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg2000;
using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;
using Vintasoft.Imaging.ImageProcessing;
using Vintasoft.Imaging.ImageProcessing.Document;
using Vintasoft.Imaging.ImageProcessing.Info;
using Vintasoft.Imaging.Processing;
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.Drawing;
using Vintasoft.Imaging.Pdf.Processing;
using Vintasoft.Imaging.Pdf.Processing.PdfA;
using Vintasoft.Imaging.Pdf.Security;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.Annotations;
using Vintasoft.Imaging.Pdf.Tree.DigitalSignatures;
using Vintasoft.Imaging.Pdf.Tree.Fonts;
using Vintasoft.Imaging.Pdf.Tree.InteractiveForms;

using App;

//contract library
using BarcodeOCR.Contracts.Interfaces;
using BarcodeOCR.Contracts.Models;
using BarcodeOCR.Contracts.Models.Renaming;
using BarcodeOCR.PowerShellModels;

namespace Licensing
{
    internal partial class PdfProcessor
    {
        /// <summary>
        /// MEF fills this hook during composition; AllowDefault lets composition succeed without an
        /// export, in which case the field stays null, so any use must check for null first.
        /// </summary>
        [Import(typeof(IPostSaveFile), AllowDefault = true)]
        private IPostSaveFile PostSaveFile;

        /// <summary>
        /// Imported the same way as the post-save hook, so it is also null whenever no IPreSaveFile
        /// export is available to the container.
        /// </summary>
        [Import(typeof(IPreSaveFile), AllowDefault = true)]
        private IPreSaveFile PreSaveFile;

        /// <summary>
        /// Needed for logging
        /// </summary>
        internal static Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Static field initializer, so the configuration entry is read once when the type is first
        /// initialized; later changes to that entry are not seen here.
        /// </summary>
        internal static int DefaultSettingValue = ConfigNumbers.GetInt(11900);

        /// <summary>
        /// Checks whether a PDF file contains digital signatures.
        /// </summary>
        /// <param name="modifiedFile">path of the file to check</param>
        /// <returns>true if the PDF file carries signature information</returns>
        internal static bool HasDigitalSignatures(string modifiedFile)
        {
            // Logs on entry before anything can fail, so every call leaves at least one debug line
            // even when the file cannot be read.
            Localizer.LogDebug(StringTable.Get(73401));

            // The preset value is what the method returns if opening or reading the document
            // throws, because the catch below only logs and falls through to the final return.
            bool retVal = ConfigNumbers.GetInt(10532) != 0;
            try
            {
                // Only paths ending with the StringTable suffix are opened.
                // string.EndsWith(string) compares case-sensitively with the current culture, so a
                // differently cased suffix takes this early return without the file being touched.
                if (!modifiedFile.EndsWith(StringTable.Get(59548)))
                {
                    // The non-PDF result also comes from configuration, so callers cannot assume
                    // false here.
                    return ConfigNumbers.GetInt(10536) != 0;
                }
                // The using block disposes the document, and with it the file, before the result
                // is logged and returned.
                using (var pdfImage = new PdfDocument(modifiedFile))
                {
                    // The result is true as soon as the library reports at least one signature
                    // information entry; the count itself is not kept.
                    retVal = pdfImage.GetSignatureInformation().Any();
                }
                Localizer.LogDebug(StringTable.Get(73551) + retVal.ToString());
            }
            catch (Exception exc)
            {
                // Exceptions are swallowed after logging, so an unreadable or corrupt file yields
                // the preset value from the start of the method rather than an error.
                Localizer.LogDebug(StringTable.Get(73650) + exc.ToString());
            }
            return retVal;
        }

        /// <summary>
        /// retrieves the number of pages for a PDF file. This method uses the Vintasoft
        /// framework to open and read the PDF file.
        /// </summary>
        /// <param name="sourcePath">path of the PDF file</param>
        /// <returns>number of pages</returns>
        /// <exception cref="ArgumentException"></exception>
        internal static int GetPageCount(string sourcePath)
        {
            // Only a null or empty path is rejected up front. A path that does not exist or is not
            // a PDF fails inside the PdfDocument constructor, and that exception reaches the
            // caller unchanged.
            if (String.IsNullOrEmpty(sourcePath))
            {
                throw new ArgumentException(StringTable.Get(73814));
            }
            // The document stays open only long enough to read the page count and is disposed when
            // the return leaves the using block.
            using (var inputFile = new PdfDocument(sourcePath))
            {
                return inputFile.Pages.Count;
            }
        }

        /// <summary>
        /// Repacks a PDF document to the format version specified in the
        /// configuration data and saves the changes.
        /// </summary>
        /// <param name="inputFile">PDF document to repack</param>
        /// <param name="queueData"> is an object that contains the configuration data</param>
        private static void ConvertToPdfOutputVersion(ref PdfDocument inputFile, QueueData queueData)
        {
            // An empty or missing version means no conversion. The method returns before building
            // a compressor, so the document is neither repacked nor saved.
            if (string.IsNullOrEmpty(queueData.ConfigData.ConvertToPdfFormatVersion))
            {
                Localizer.LogDebug(StringTable.Get(73835));
                return;
            }
            Localizer.LogDebug(StringTable.Get(73938) + queueData.ConfigData.ConvertToPdfFormatVersion);
            PdfFormat pdfFormat;
            string formatVersion = queueData.ConfigData.ConvertToPdfFormatVersion;
            // Each of the five recognised version strings maps to a PdfFormat with its own pair of
            // configured flags. Any other value falls through to the else branch, which reuses the
            // third version string with a separate pair of flags.
            if (formatVersion == StringTable.Get(74047))
            {
                pdfFormat = new PdfFormat(StringTable.Get(74047), ConfigNumbers.GetInt(10540) != 0, ConfigNumbers.GetInt(10544) != 0);
            }
            else if (formatVersion == StringTable.Get(74054))
            {
                pdfFormat = new PdfFormat(StringTable.Get(74054), ConfigNumbers.GetInt(10548) != 0, ConfigNumbers.GetInt(10552) != 0);
            }
            else if (formatVersion == StringTable.Get(74061))
            {
                pdfFormat = new PdfFormat(StringTable.Get(74061), ConfigNumbers.GetInt(10556) != 0, ConfigNumbers.GetInt(10560) != 0);
            }
            else if (formatVersion == StringTable.Get(74068))
            {
                pdfFormat = new PdfFormat(StringTable.Get(74068), ConfigNumbers.GetInt(10564) != 0, ConfigNumbers.GetInt(10568) != 0);
            }
            else if (formatVersion == StringTable.Get(74075))
            {
                pdfFormat = new PdfFormat(StringTable.Get(74075), ConfigNumbers.GetInt(10572) != 0, ConfigNumbers.GetInt(10576) != 0);
            }
            else
            {
                pdfFormat = new PdfFormat(StringTable.Get(74061), ConfigNumbers.GetInt(10580) != 0, ConfigNumbers.GetInt(10584) != 0);
            }
            // Only the pack format is set on this compressor; every other compression option keeps
            // its library default, unlike the fully configured compressor in CompressPdfDocument.
            new PdfDocumentCompressorCommand
            {
                DocumentPackFormat = pdfFormat
            }.Execute(inputFile);
            // SaveChanges writes back to the document's own source. The ref parameter is never
            // reassigned, so the caller keeps the same document object.
            inputFile.SaveChanges();

            Localizer.LogDebug(StringTable.Get(74082));
        }

        /// <summary>
        /// retrieves the document conformance from a PDF file using the
        /// GetDocumentConformance method of the Vintasoft framework.
        /// </summary>
        /// <param name="inputFile"></param>
        internal static void ReadConformance(ref PdfDocument inputFile)
        {
            // The conformance value returned by the library is neither stored nor returned, so
            // callers get no result from this method.
            inputFile.GetDocumentConformance();
        }

        /// <summary>
        /// Configures the settings for MRC compression, including options such as
        /// enabling/disabling compression, layer creation, compression ratios, and
        /// mask compression parameters.
        /// </summary>
        /// <param name="mrcSettings"></param>
        public static void ApplyMrcSettings(PdfMrcCompressionSettings mrcSettings)
        {
            // Every property is read from its own configuration entry. Integer casts to
            // PdfCompression and the other enums are not range-checked, so a configured number
            // outside the enum's defined values is stored as it is.
            mrcSettings.EnableMrcCompression = ConfigNumbers.GetInt(10588) != 0;
            mrcSettings.CreateBackgroundLayer = ConfigNumbers.GetInt(10592) != 0;
            mrcSettings.BackgroundLayerCompression = (PdfCompression)ConfigNumbers.GetInt(10596);
            mrcSettings.BackgroundLayerCompressionSettings.JpegQuality = ConfigNumbers.GetInt(10600);
            // In this profile image segmentation is left unset, while ApplyMrcSettingsWithSegmentation turns
            // segmentation on.
            mrcSettings.ImageSegmentation = null;
            mrcSettings.CreateImagesLayer = ConfigNumbers.GetInt(10604) != 0;
            mrcSettings.HiQualityMask = ConfigNumbers.GetInt(10608) != 0;
            mrcSettings.MaskCompression = (PdfCompression)ConfigNumbers.GetInt(10612);
            mrcSettings.MaskCompressionSettings.Jbig2Settings.Lossy = ConfigNumbers.GetInt(10616) != 0;
            mrcSettings.CreateFrontLayer = ConfigNumbers.GetInt(10620) != 0;
            mrcSettings.HiQualityFrontLayer = ConfigNumbers.GetInt(10624) != 0;
            mrcSettings.FrontLayerCompression = (PdfCompression)ConfigNumbers.GetInt(10628);
            // This entry is read as a double, since a JPEG 2000 ratio can be fractional; the
            // neighbouring entries are integers or flags.
            mrcSettings.FrontLayerCompressionSettings.Jpeg2000Settings.CompressionRatio = ConfigNumbers.GetDouble(10632);
            mrcSettings.FrontLayerCompressionSettings.Jpeg2000Settings.CompressionType = (Jpeg2000CompressionType)ConfigNumbers.GetInt(10640);
        }
        /// <summary>
        /// Variant MRC profile that installs a fresh ImageSegmentationCommand and gives the front
        /// layer a JPEG quality instead of JPEG 2000 ratio and type. It leaves EnableMrcCompression
        /// untouched, so whatever value the settings object already had is kept.
        /// </summary>
        private static void ApplyMrcSettingsWithSegmentation(PdfMrcCompressionSettings mrcSettings)
        {
            mrcSettings.CreateBackgroundLayer = ConfigNumbers.GetInt(10644) != 0;
            mrcSettings.BackgroundLayerCompression = (PdfCompression)ConfigNumbers.GetInt(10648);
            mrcSettings.BackgroundLayerCompressionSettings.JpegQuality = ConfigNumbers.GetInt(10652);
            // A new command is created on every call, so segmentation always starts from the
            // library's default command settings and no state is shared between settings objects.
            mrcSettings.ImageSegmentation = new ImageSegmentationCommand();
            mrcSettings.CreateImagesLayer = ConfigNumbers.GetInt(10656) != 0;
            mrcSettings.HiQualityMask = ConfigNumbers.GetInt(10660) != 0;
            mrcSettings.MaskCompression = (PdfCompression)ConfigNumbers.GetInt(10664);
            mrcSettings.MaskCompressionSettings.Jbig2Settings.Lossy = ConfigNumbers.GetInt(10668) != 0;
            mrcSettings.CreateFrontLayer = ConfigNumbers.GetInt(10672) != 0;
            mrcSettings.HiQualityFrontLayer = ConfigNumbers.GetInt(10676) != 0;
            mrcSettings.FrontLayerCompression = (PdfCompression)ConfigNumbers.GetInt(10680);
            mrcSettings.FrontLayerCompressionSettings.JpegQuality = ConfigNumbers.GetInt(10684);
        }

        /// <summary>
        /// Resaves an image file as TIFF with the specified rendering resolution
        /// using the Vintasoft framework.
        /// </summary>
        /// <param name="filenamePathInputFile">is a string representing the filename path
        /// of the input file, which is used as the file to be resaved.</param>
        /// <param name="filenamePathOutputFile">is the file path where the output will be saved.</param>
        /// <param name="dpiValue">rendering resolution</param>
        /// <returns>true or false depending if the operation was successful</returns>
        private static bool ResaveWithResolutionAndCompression(string filenamePathInputFile, string filenamePathOutputFile, float dpiValue)
        {
            Log.Debug(StringTable.Get(74201));
            // The stopwatch only feeds the elapsed-time trace line written after a successful
            // save.
            Stopwatch sw = new Stopwatch();
            sw.Start();

            Log.Trace(StringTable.Get(74272) + filenamePathInputFile);
            Log.Trace(StringTable.Get(74309) + filenamePathOutputFile);
            Log.Trace(string.Format(StringTable.Get(74348), dpiValue));

            // A missing input ends the method before any collection or output file is created, and
            // the configured flag is returned.
            if (!File.Exists(filenamePathInputFile))
            {
                Log.Error(StringTable.Get(74387));
                //input file does not exist
                return ConfigNumbers.GetInt(10688) != 0;
            }
            using (ImageCollection images = new ImageCollection())
            {
                Log.Trace(StringTable.Get(74440));
                // The whole input file is added to the collection, so multi-page inputs are
                // resaved with all their pages.
                images.Add(filenamePathInputFile);
                Log.Trace(StringTable.Get(74479));
                // The same dpi is used horizontally and vertically, so rendered pages get square
                // pixels at that resolution. Interpolation and smoothing modes are cast from
                // configured integers.
                images.SetRenderingSettings(new RenderingSettings(dpiValue, dpiValue, (ImageInterpolationMode)ConfigNumbers.GetInt(10692), (Vintasoft.Imaging.Drawing.DrawingSmoothingMode)ConfigNumbers.GetInt(10696)));

                Log.Trace(StringTable.Get(74534));
                try
                {
                    // The encoder's constructor flag comes from configuration. The using block
                    // disposes the encoder even when SaveSync throws.
                    using (TiffEncoder encoder = new TiffEncoder(ConfigNumbers.GetInt(10700) != 0))
                    {
                        // The TIFF compression is cast from a configured integer and logged before
                        // being set, so the trace shows which compression was attempted even if
                        // saving fails.
                        TiffCompression compression = (TiffCompression)ConfigNumbers.GetInt(10704);
                        Log.Trace(StringTable.Get(74569) + compression.ToString());
                        encoder.Settings.Compression = compression;

                        Log.Trace(StringTable.Get(74620));
                        // SaveSync finishes writing the output before the encoder is disposed, so
                        // the file is complete when the using block ends.
                        images.SaveSync(filenamePathOutputFile, encoder);
                    }
                }
                catch (Exception e)
                {
                    // The catch returns the configured failure flag, but the finally block still
                    // runs first: images are disposed and the stopwatch is stopped again, which
                    // does no harm.
                    sw.Stop();
                    Log.Error(e);
                    //something went wrong
                    return ConfigNumbers.GetInt(10708) != 0;
                }
                finally
                {
                    Log.Trace(StringTable.Get(74679));
                    // Disposing each image frees its pixel data; the surrounding using then
                    // disposes the now-empty collection.
                    images.ClearAndDisposeItems();
                    sw.Stop();
                }

                // These size lines run only after a successful save, because the catch has already
                // returned. They need both files to exist, or FileInfo.Length throws
                // FileNotFoundException outside the try.
                string sizeOfInput = FileSizeFormatter.Format(new FileInfo(filenamePathInputFile).Length);
                string sizeOfOutput = FileSizeFormatter.Format(new FileInfo(filenamePathOutputFile).Length);
                Log.Trace(StringTable.Get(74722) + TimeSpan.FromMilliseconds(sw.ElapsedMilliseconds).ToString());
                Log.Trace(StringTable.Get(74759) + sizeOfInput);
                Log.Trace(StringTable.Get(74804) + sizeOfOutput);

                // The success result also comes from configuration, which keeps the same
                // convention as the other branches.
                return ConfigNumbers.GetInt(10712) != 0;
            }
        }

        /// <summary>
        /// Executes an image processing command on an image.
        /// </summary>
        /// <param name="command">command to execute</param>
        /// <param name="image">image which is processed in place</param>
        private static void ExecuteImageCommand(ProcessingCommandBase command, VintasoftImage image)
        {
            // The handler is attached only while the command runs. Every caller creates a new
            // command, so handlers cannot pile up on a shared instance even when ExecuteInPlace
            // throws and the detach is skipped.
            command.Progress += ImageCommandProgress;
            command.ExecuteInPlace(image);
            // Detaching after the run leaves the command object holding no reference to this
            // class's handler.
            command.Progress -= ImageCommandProgress;
        }

        /// <summary>
        /// Progress events are received and ignored; the handler exists so each command has a
        /// subscriber during its run.
        /// </summary>
        private static void ImageCommandProgress(object sender, ImageProcessingProgressEventArgs e)
        {
        }

        /// <summary>
        /// Applies the selected cleanup commands to every page of an image file and
        /// saves the result. If the cleanup fails, the input file is copied to the output path.
        /// </summary>
        /// <param name="filenamePathInputFile">file to clean up</param>
        /// <param name="filenamePathOutputFile">path of the cleaned file</param>
        /// <param name="autoInvert">invert pages automatically</param>
        /// <param name="borderClear">clear borders</param>
        /// <param name="holePunchRemoval">remove hole punches</param>
        /// <param name="despeckle">remove speckles</param>
        /// <param name="deskew">deskew pages and correct text orientation</param>
        /// <param name="colorNoiseClear">clear color noise</param>
        /// <param name="blackWhite">convert pages to black and white</param>
        /// <param name="grayscale">convert pages to grayscale</param>
        /// <returns>true or false depending if the cleanup was successful</returns>
        private static bool CleanupImagePages(string filenamePathInputFile, string filenamePathOutputFile, bool autoInvert, bool borderClear, bool holePunchRemoval, bool despeckle, bool deskew, bool colorNoiseClear, bool blackWhite, bool grayscale)
        {
            Log.Debug(StringTable.Get(74859));
            Stopwatch sw = new Stopwatch();
            sw.Start();

            Log.Trace(StringTable.Get(74272) + filenamePathInputFile);
            Log.Trace(StringTable.Get(74309) + filenamePathOutputFile);
            Log.Trace(string.Format(StringTable.Get(74906), deskew));
            Log.Trace(string.Format(StringTable.Get(74965), autoInvert));
            Log.Trace(string.Format(StringTable.Get(75028), borderClear));
            Log.Trace(string.Format(StringTable.Get(75075), holePunchRemoval));
            Log.Trace(string.Format(StringTable.Get(75126), despeckle));
            Log.Trace(string.Format(StringTable.Get(75167), colorNoiseClear));
            Log.Trace(string.Format(StringTable.Get(75216), blackWhite));
            Log.Trace(string.Format(StringTable.Get(75281), grayscale));

            // A missing input returns the configured flag before the try, so the copy-through
            // fallback in the catch is never reached and no output file is created.
            if (!File.Exists(filenamePathInputFile))
            {
                Log.Error(StringTable.Get(74387));
                return ConfigNumbers.GetInt(10716) != 0;
            }
            try
            {
                using (ImageCollection images = new ImageCollection())
                {
                    Log.Trace(StringTable.Get(74440));
                    // Adding the file loads all of its pages into the collection; each is then
                    // changed in place by the loop below.
                    images.Add(filenamePathInputFile);

                    // Start index and step both come from configuration, so which pages are
                    // visited depends on those two entries; the page number in the log adds
                    // another configured offset to i.
                    for (int i = ConfigNumbers.GetInt(10720); i < images.Count; i += ConfigNumbers.GetInt(10728))
                    {
                        Log.Debug(string.Format(StringTable.Get(75324), i + ConfigNumbers.GetInt(10724), images.Count));
                        // Commands run in a fixed order on each page: auto-invert, border clear,
                        // deskew with text orientation, hole punch removal, despeckle, colour
                        // noise clearing, then the pixel format changes. Reordering these blocks
                        // changes the result.
                        if (autoInvert)
                        {
                            Log.Trace(StringTable.Get(75379));
                            ExecuteImageCommand(new AutoInvertCommand(), images[i]);
                        }
                        if (borderClear)
                        {
                            Log.Trace(StringTable.Get(75438));
                            ExecuteImageCommand(new BorderClearCommand(), images[i]);
                        }
                        if (deskew)
                        {
                            Log.Trace(StringTable.Get(75507));
                            ExecuteImageCommand(new DeskewCommand(), images[i]);
                            // Text orientation correction always follows a deskew and has no flag
                            // of its own, so turning deskew on also rotates pages to their
                            // detected orientation.
                            ExecuteImageCommand(new AutoTextOrientationCommand(), images[i]);
                        }
                        if (holePunchRemoval)
                        {
                            Log.Trace(StringTable.Get(75596));
                            ExecuteImageCommand(new HolePunchRemovalCommand(), images[i]);
                        }
                        if (despeckle)
                        {
                            Log.Trace(StringTable.Get(75679));
                            ExecuteImageCommand(new DespeckleCommand(), images[i]);
                        }
                        if (colorNoiseClear)
                        {
                            Log.Trace(StringTable.Get(75744));
                            ExecuteImageCommand(new ColorNoiseClearCommand(), images[i]);
                        }
                        if (blackWhite)
                        {
                            Log.Trace(StringTable.Get(75827));
                            // If both blackWhite and grayscale are set, the page is first made
                            // black and white and then converted to grayscale, because the two
                            // checks are independent.
                            ExecuteImageCommand(new ChangePixelFormatToBlackWhiteCommand(), images[i]);
                        }
                        if (grayscale)
                        {
                            Log.Trace(StringTable.Get(75926));
                            ExecuteImageCommand(new ChangePixelFormatToGrayscaleCommand(), images[i]);
                        }
                    }

                    Log.Trace(StringTable.Get(76013));
                    // No encoder is passed, so the library chooses the output format itself rather
                    // than this method forcing TIFF or PDF.
                    images.SaveSync(filenamePathOutputFile);
                    Log.Trace(StringTable.Get(76082));
                    // The items are disposed here inside the try; there is no finally, so a
                    // failure before this line leaves them to be released when the collection is
                    // disposed by the using.
                    images.ClearAndDisposeItems();
                    sw.Stop();

                    // The size lines need both files to exist. They sit inside the try, so a
                    // failure here also sends control to the copy-through fallback.
                    string sizeOfInput = FileSizeFormatter.Format(new FileInfo(filenamePathInputFile).Length);
                    string sizeOfOutput = FileSizeFormatter.Format(new FileInfo(filenamePathOutputFile).Length);
                    Log.Trace(StringTable.Get(74722) + TimeSpan.FromMilliseconds(sw.ElapsedMilliseconds).ToString());
                    Log.Trace(StringTable.Get(74759) + sizeOfInput);
                    Log.Trace(StringTable.Get(74804) + sizeOfOutput);

                    return ConfigNumbers.GetInt(10732) != 0;
                }
            }
            catch (Exception exc)
            {
                Log.Trace(StringTable.Get(76123) + exc.ToString());
                // On any failure a partial output is deleted first. File.Copy without the
                // overwrite argument throws IOException when the target exists, so this delete is
                // what lets the copy succeed.
                if (File.Exists(filenamePathOutputFile))
                {
                    Log.Trace(StringTable.Get(76196) + filenamePathOutputFile);
                    File.Delete(filenamePathOutputFile);
                }
                Log.Trace(StringTable.Get(76267) + filenamePathOutputFile);
                // The untouched input is copied to the output path, so later steps still find a
                // file there. If this copy throws, the exception leaves the method, because a
                // catch block does not handle its own exceptions.
                File.Copy(filenamePathInputFile, filenamePathOutputFile);
                // This flag is the only way a caller can tell that the cleanup failed, since a
                // file now exists at the output path on both paths.
                return ConfigNumbers.GetInt(10736) != 0;
            }
        }

        /// <summary>
        /// Compresses a PDF document with the Vintasoft document compressor. The
        /// image resolutions are changed as defined in the configuration data.
        /// </summary>
        /// <param name="queueData">configuration data for the compression</param>
        /// <param name="filenamePathInputFile">PDF file to compress</param>
        /// <param name="filenamePathOutputFile">path of the compressed PDF file</param>
        /// <param name="jpegQuality">JPEG quality of color images</param>
        /// <returns>true or false depending if the compression was successful</returns>
        private static bool CompressPdfDocument(QueueData queueData, string filenamePathInputFile, string filenamePathOutputFile, int jpegQuality)
        {
            Log.Debug(StringTable.Get(76336));
            Stopwatch sw = new Stopwatch();
            sw.Start();

            Log.Trace(StringTable.Get(74272) + filenamePathInputFile);
            Log.Trace(StringTable.Get(74309) + filenamePathOutputFile);

            // A missing input returns the configured flag before any compressor or document is
            // created.
            if (!File.Exists(filenamePathInputFile))
            {
                Log.Error(StringTable.Get(74387));
                return ConfigNumbers.GetInt(10740) != 0;
            }

            PdfDocumentCompressorCommand compressor = new PdfDocumentCompressorCommand();
            Log.Trace(StringTable.Get(76383));
            // Each removal and cleanup option has its own configuration entry, so the set of
            // things stripped from the document is driven entirely by configuration.
            compressor.SubsetFonts = ConfigNumbers.GetInt(10744) != 0;
            compressor.RemoveEmbeddedThumbnails = ConfigNumbers.GetInt(10748) != 0;
            compressor.RemoveEmbeddedFiles = ConfigNumbers.GetInt(10752) != 0;
            compressor.RemoveMetadata = ConfigNumbers.GetInt(10756) != 0;
            compressor.RemoveDocumentInformation = ConfigNumbers.GetInt(10760) != 0;
            compressor.RemoveBookmarks = ConfigNumbers.GetInt(10764) != 0;
            compressor.RemoveInvalidBookmarks = ConfigNumbers.GetInt(10768) != 0;
            compressor.RemoveAnnotations = ConfigNumbers.GetInt(10772) != 0;
            compressor.RemoveInvalidLinks = ConfigNumbers.GetInt(10776) != 0;
            compressor.RemoveUnusedPages = ConfigNumbers.GetInt(10780) != 0;
            compressor.RemoveUnusedNames = ConfigNumbers.GetInt(10784) != 0;
            compressor.RemoveUnusedNamedResources = ConfigNumbers.GetInt(10788) != 0;
            compressor.RemoveDuplicateResources = ConfigNumbers.GetInt(10792) != 0;
            compressor.CleanupContentStreams = ConfigNumbers.GetInt(10796) != 0;
            compressor.RemoveInteractiveForm = ConfigNumbers.GetInt(10800) != 0;
            compressor.RemoveStructureTree = ConfigNumbers.GetInt(10804) != 0;

            Log.Trace(StringTable.Get(76432));
            // These detection switches let the compressor reclassify image resources by actual
            // colour depth; the inaccuracy threshold is read as a single-precision float.
            compressor.DetectBlackWhiteImageResources = ConfigNumbers.GetInt(10808) != 0;
            compressor.DetectGrayscaleImageResources = ConfigNumbers.GetInt(10812) != 0;
            compressor.DetectBitonalImageResources = ConfigNumbers.GetInt(10816) != 0;
            compressor.DetectIndexed8ImageResources = ConfigNumbers.GetInt(10820) != 0;
            compressor.ColorDepthDetectionMaxInaccuracy = ConfigNumbers.GetSingle(10824);

            // The jpegQuality argument is applied only to colour images. The grayscale settings
            // below leave JpegQuality at the library default.
            PdfCompressionSettings colorSettings = new PdfCompressionSettings
            {
                JpegSettings = { GenerateOptimalHuffmanTables = ConfigNumbers.GetInt(10828) != 0 },
                JpegQuality = jpegQuality,
                Jpeg2000Settings =
                {
                    CompressionType = (Jpeg2000CompressionType)ConfigNumbers.GetInt(10832),
                    CompressionRatio = ConfigNumbers.GetDouble(10836)
                }
            };
            // The compression type is set separately from its settings object; both must be
            // assigned for the colour settings built above to take effect.
            compressor.ColorImagesCompression = (PdfCompression)ConfigNumbers.GetInt(10844);
            compressor.ColorImagesCompressionSettings = colorSettings;
            Log.Trace(StringTable.Get(76497) + compressor.ColorImagesCompression.ToString());

            PdfCompressionSettings grayscaleSettings = new PdfCompressionSettings
            {
                JpegSettings = { GenerateOptimalHuffmanTables = ConfigNumbers.GetInt(10848) != 0 },
                Jpeg2000Settings =
                {
                    CompressionType = (Jpeg2000CompressionType)ConfigNumbers.GetInt(10852),
                    CompressionRatio = ConfigNumbers.GetDouble(10856)
                }
            };
            compressor.GrayscaleImagesCompression = (PdfCompression)ConfigNumbers.GetInt(10864);
            compressor.GrayscaleImagesCompressionSettings = grayscaleSettings;
            Log.Trace(StringTable.Get(76592) + compressor.GrayscaleImagesCompression.ToString());

            // Bitonal settings cover only JBIG2 lossiness and the use of global symbol data; JPEG
            // and JPEG 2000 values keep their defaults.
            PdfCompressionSettings bitonalSettings = new PdfCompressionSettings
            {
                Jbig2Settings = { Lossy = ConfigNumbers.GetInt(10868) != 0 },
                Jbig2UseGlobals = ConfigNumbers.GetInt(10872) != 0
            };
            compressor.BitonalImagesCompression = (PdfCompression)ConfigNumbers.GetInt(10876);
            compressor.BitonalImagesCompressionSettings = bitonalSettings;
            Log.Trace(StringTable.Get(76687) + compressor.BitonalImagesCompression.ToString());

            // Resampling is opt-in for each image class. The 'larger than' value becomes the
            // minimum resolution and the 'change to' value the target, both square. Example: with
            // 300 and 150 configured, the target is 150×150 and the minimum 300×300.
            if (queueData.ConfigData.CompressionChangeColor)
            {
                float largerThan = queueData.ConfigData.CompressionChangeColorLargerThan;
                float changeTo = queueData.ConfigData.CompressionChangeColorTo;
                compressor.ColorImagesCompressionResolution = new Resolution(changeTo, changeTo);
                compressor.ColorImagesCompressionMinResolution = new Resolution(largerThan, largerThan);
                Log.Trace(string.Format(StringTable.Get(76782), compressor.ColorImagesCompressionResolution, compressor.ColorImagesCompressionMinResolution));
            }
            // Same mapping for grayscale images, taken from the grey entries of the configuration
            // data.
            if (queueData.ConfigData.CompressionChangeGrey)
            {
                float largerThan = queueData.ConfigData.CompressionChangeGreyLargerThan;
                float changeTo = queueData.ConfigData.CompressionChangeGreyTo;
                compressor.GrayscaleImagesCompressionResolution = new Resolution(changeTo, changeTo);
                compressor.GrayscaleImagesCompressionMinResolution = new Resolution(largerThan, largerThan);
                Log.Trace(string.Format(StringTable.Get(76920), compressor.GrayscaleImagesCompressionResolution, compressor.GrayscaleImagesCompressionMinResolution));
            }
            // Same mapping for bitonal images, taken from the black-and-white entries.
            if (queueData.ConfigData.CompressionChangeBw)
            {
                float largerThan = queueData.ConfigData.CompressionChangeBwLargerThan;
                float changeTo = queueData.ConfigData.CompressionChangeBwTo;
                compressor.BitonalImagesCompressionResolution = new Resolution(changeTo, changeTo);
                compressor.BitonalImagesCompressionMinResolution = new Resolution(largerThan, largerThan);
                Log.Trace(string.Format(StringTable.Get(77058), compressor.BitonalImagesCompressionResolution, compressor.BitonalImagesCompressionMinResolution));
            }

            // The Flate level is a plain integer from configuration; the three flags control
            // recompressing existing Flate streams and replacing LZW or uncompressed streams with
            // Flate.
            compressor.FlateCompressionLevel = ConfigNumbers.GetInt(10880);
            compressor.RecompressFlateCompression = ConfigNumbers.GetInt(10884) != 0;
            compressor.UseFlateInsteadLzwCompression = ConfigNumbers.GetInt(10888) != 0;
            compressor.UseFlateInsteadNoneCompression = ConfigNumbers.GetInt(10892) != 0;

            // This array exists only to format one trace line. Its size and the four indices all
            // come from configuration, so the size must be larger than every index or the
            // assignments throw IndexOutOfRangeException.
            object[] flateArgs = new object[ConfigNumbers.GetInt(10896)];
            flateArgs[ConfigNumbers.GetInt(10900)] = compressor.FlateCompressionLevel;
            flateArgs[ConfigNumbers.GetInt(10904)] = compressor.RecompressFlateCompression;
            flateArgs[ConfigNumbers.GetInt(10908)] = compressor.UseFlateInsteadLzwCompression;
            flateArgs[ConfigNumbers.GetInt(10912)] = compressor.UseFlateInsteadNoneCompression;
            Log.Trace(string.Format(StringTable.Get(77196), flateArgs));

            Log.Trace(StringTable.Get(77432));
            compressor.PackDocument = ConfigNumbers.GetInt(10916) != 0;

            Log.Trace(StringTable.Get(77463));
            // The document is opened with a second constructor flag from configuration rather than
            // the one-argument form used elsewhere in this class.
            PdfDocument document = new PdfDocument(filenamePathInputFile, ConfigNumbers.GetInt(10920) != 0);
            Log.Trace(StringTable.Get(77578) + document.Format.Version);
            // Packing uses the source's own format, so the output keeps the input's PDF version.
            // Setting the output filename makes the compressor write there instead of back into
            // the input file.
            compressor.DocumentPackFormat = document.Format;
            compressor.DocumentPackOutputFilename = filenamePathOutputFile;

            Log.Trace(StringTable.Get(77619));
            // No catch surrounds this call, so an exception from Execute propagates to the caller
            // and the dispose below does not run.
            compressor.Execute(document);

            Log.Trace(StringTable.Get(77650));
            document.Dispose();
            sw.Stop();

            // Both files are measured after the document is disposed, so the input file has been
            // released by this point.
            string sizeOfInput = FileSizeFormatter.Format(new FileInfo(filenamePathInputFile).Length);
            string sizeOfOutput = FileSizeFormatter.Format(new FileInfo(filenamePathOutputFile).Length);
            Log.Trace(StringTable.Get(74722) + TimeSpan.FromMilliseconds(sw.ElapsedMilliseconds).ToString());
            Log.Trace(StringTable.Get(74759) + sizeOfInput);
            Log.Trace(StringTable.Get(74804) + sizeOfOutput);

            return ConfigNumbers.GetInt(10924) != 0;
        }

        /// <summary>
        /// Converts an image file to PDF using the Vintasoft framework.
        /// </summary>
        /// <param name="filenamePathInputFile"> is the input file to convert.</param>
        /// <param name="filenamePathOutputFile"> is the output path for the converted
        /// file.</param>
        internal static void ConvertImageToPdf(string filenamePathInputFile, string filenamePathOutputFile)
        {
            Log.Debug(StringTable.Get(77671));
            Stopwatch sw = new Stopwatch(); sw.Start();

            Log.Trace(StringTable.Get(77726));
            // The collection initializer calls Add with the path, so every page of the input
            // becomes a page of the PDF.
            ImageCollection ic = new ImageCollection() { filenamePathInputFile };
            // The encoder's constructor flag and its image compression are both taken from
            // configuration.
            PdfEncoder encoder = new PdfEncoder(ConfigNumbers.GetInt(10928) != 0);
            encoder.Settings.Compression = (PdfImageCompression)ConfigNumbers.GetInt(10932); // set PDF image compression method

            Log.Trace(StringTable.Get(77650));
            ic.SaveSync(filenamePathOutputFile, encoder);

            Log.Trace(StringTable.Get(77767));
            // The encoder is disposed before the images, and the collection itself is disposed
            // last, after its items.
            encoder.Dispose();
            ic.ClearAndDisposeItems();
            ic.Dispose();
            sw.Stop();

            string sizeOfInput = FileSizeFormatter.Format(new FileInfo(filenamePathInputFile).Length);
            string sizeOfOutput = FileSizeFormatter.Format(new FileInfo(filenamePathOutputFile).Length);
            Log.Trace(StringTable.Get(74722) + TimeSpan.FromMilliseconds(sw.ElapsedMilliseconds).ToString());
            Log.Trace(StringTable.Get(74759) + sizeOfInput);
            Log.Trace(StringTable.Get(74804) + sizeOfOutput);
        }

        /// <summary>
        /// Converts a PDF file to the PDF/A standard defined in the configuration data.
        /// On success the input file is replaced by the converted file; otherwise the
        /// failed checks are logged and the output file is deleted.
        /// </summary>
        /// <param name="filenamePathInputFile">PDF file to convert</param>
        /// <param name="filenamePathOutputFile">path of the converted PDF file</param>
        /// <param name="queueData">configuration data for the conversion</param>
        internal static void ConvertToPdfA(string filenamePathInputFile, string filenamePathOutputFile, QueueData queueData)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            // FileInfo objects are created before conversion; when logged with string.Format they
            // print the paths they were built from.
            FileInfo inputFileInfo = new FileInfo(filenamePathInputFile);
            FileInfo outputFileInfo = new FileInfo(filenamePathOutputFile);
            Log.Debug(StringTable.Get(77804));

            PdfAConverter converter;
            string pdfAStandard = queueData.ConfigData.PdfAStandard;
            // Eleven standard names each select their own converter and their own LZW fix-up
            // compression entry. An unrecognised or empty value falls to the else branch and
            // converts to PDF/A-3b.
            if (pdfAStandard == StringTable.Get(77873))
            {
                converter = new PdfA1aConverter { LzwFixupCompression = (PdfCompression)ConfigNumbers.GetInt(10956) };
            }
            else if (pdfAStandard == StringTable.Get(77924))
            {
                converter = new PdfA1bConverter { LzwFixupCompression = (PdfCompression)ConfigNumbers.GetInt(10960) };
            }
            else if (pdfAStandard == StringTable.Get(77890))
            {
                converter = new PdfA2aConverter { LzwFixupCompression = (PdfCompression)ConfigNumbers.GetInt(10964) };
            }
            else if (pdfAStandard == StringTable.Get(77975))
            {
                converter = new PdfA2uConverter { LzwFixupCompression = (PdfCompression)ConfigNumbers.GetInt(10968) };
            }
            else if (pdfAStandard == StringTable.Get(77941))
            {
                converter = new PdfA2bConverter { LzwFixupCompression = (PdfCompression)ConfigNumbers.GetInt(10972) };
            }
            else if (pdfAStandard == StringTable.Get(77907))
            {
                converter = new PdfA3aConverter { LzwFixupCompression = (PdfCompression)ConfigNumbers.GetInt(10976) };
            }
            else if (pdfAStandard == StringTable.Get(77992))
            {
                converter = new PdfA3uConverter { LzwFixupCompression = (PdfCompression)ConfigNumbers.GetInt(10980) };
            }
            else if (pdfAStandard == StringTable.Get(77958))
            {
                converter = new PdfA3bConverter { LzwFixupCompression = (PdfCompression)ConfigNumbers.GetInt(10984) };
            }
            else if (pdfAStandard == StringTable.Get(78043))
            {
                converter = new PdfA4Converter { LzwFixupCompression = (PdfCompression)ConfigNumbers.GetInt(10988) };
            }
            else if (pdfAStandard == StringTable.Get(78009))
            {
                converter = new PdfA4eConverter { LzwFixupCompression = (PdfCompression)ConfigNumbers.GetInt(10992) };
            }
            else if (pdfAStandard == StringTable.Get(78026))
            {
                converter = new PdfA4fConverter { LzwFixupCompression = (PdfCompression)ConfigNumbers.GetInt(10996) };
            }
            else
            {
                converter = new PdfA3bConverter { LzwFixupCompression = (PdfCompression)ConfigNumbers.GetInt(11000) };
            }

            // The processing state is disposed when the using block ends, after the result has
            // been examined.
            using (ProcessingState state = new ProcessingState())
            {
                Log.Trace(StringTable.Get(78058));
                // The converter reads the input path and writes the converted document to the
                // output path; the input is not modified by this call.
                ConversionProfileResult result = converter.Convert(filenamePathInputFile, filenamePathOutputFile, state);
                Log.Trace(string.Format(StringTable.Get(78131), result.IsSuccessful));
                if (result.IsSuccessful)
                {
                    // On success the input is replaced by deleting it and copying the output over
                    // it. The output file is kept as well, so both paths hold the converted
                    // document afterwards.
                    if (File.Exists(filenamePathInputFile))
                    {
                        File.Delete(filenamePathInputFile);
                    }
                    File.Copy(filenamePathOutputFile, filenamePathInputFile);
                }
                else
                {
                    Log.Trace(StringTable.Get(78184));
                    // On failure each triggered check is logged with its number of occurrences,
                    // then the output is deleted so only the unchanged input remains.
                    foreach (IProcessingCommandInfo commandInfo in result.ActivatedTriggers.Keys)
                    {
                        Log.Trace(string.Format(StringTable.Get(78291), commandInfo, result.ActivatedTriggers[commandInfo].Count));
                    }
                    File.Delete(filenamePathOutputFile);
                }
            }

            // The stopwatch is never stopped, so this reads the time elapsed up to this line,
            // including the file replacement.
            Log.Trace(StringTable.Get(74722) + TimeSpan.FromMilliseconds(sw.ElapsedMilliseconds).ToString());
            Log.Trace(string.Format(StringTable.Get(78328), inputFileInfo));
            Log.Trace(string.Format(StringTable.Get(78379), outputFileInfo));
        }

        /// <summary>
        /// Signs a PDF file with the certificate defined in the configuration data.
        /// Existing signature fields are removed, the document is converted with a
        /// PDF/A-3b converter and a visible signature field is added to the first page.
        /// A timestamp server is used when one is configured.
        /// </summary>
        /// <param name="inputPdfFormat"> is the input PDF file to be signed.</param>
        /// <param name="outputPdfFormat"> is the output path for the
        /// signed PDF file.</param>
        /// <param name="pdfDocument">conformance of the output document</param>
        /// <param name="queueData">configuration data for the signing</param>
        public static void SignPdfDocument(string inputPdfFormat, string outputPdfFormat, PdfDocumentConformance pdfDocument, QueueData queueData)
        {
            // Certificate loading and converter creation run before the try, so their exceptions
            // reach the caller instead of being logged by the catch blocks at the end of this
            // method.
            Log.Debug(StringTable.Get(78440));
            Log.Trace(StringTable.Get(78509));

            // Get the code signing certificate with the private key.
            X509Certificate2 signingCertificate = new X509Certificate2();
            // The stored password is decrypted and wrapped in a SecureString through
            // NetworkCredential with an empty user name; only its SecurePassword is used.
            SecureString certificatePassword = new NetworkCredential("", SecretDecryptor.Decrypt(queueData.ConfigData.PassForCertificateEncrypted)).SecurePassword;
            Log.Trace(StringTable.Get(78562));
            // The certificate is loaded from the configured path with key storage flags cast from
            // configuration; it must contain a private key for signing to succeed.
            signingCertificate.Import(queueData.ConfigData.PathToCertificate, certificatePassword, (X509KeyStorageFlags)ConfigNumbers.GetInt(11004));

            PdfDocumentConverter pdfDocumentConverter = null;

            // An undefined conformance leaves the converter null, and that null is what later
            // selects the PDF 1.7 signature format and the in-place save. Any other conformance
            // must produce a converter or an ArgumentOutOfRangeException is thrown.
            if (pdfDocument != PdfDocumentConformance.Undefined)
            {
                pdfDocumentConverter = PdfDocumentConverter.Create(pdfDocument);
                if (pdfDocumentConverter == null)
                    throw new ArgumentOutOfRangeException(string.Format(StringTable.Get(78615), pdfDocument));
            }
            try
            {
                // The input document stays open for all of the signing steps; output is written
                // only by the saves at the end of this block.
                using (PdfDocument document = new PdfDocument(inputPdfFormat))
                {
                    // A missing form is created. An existing one has its signature fields removed
                    // so that only the field added below remains.
                    if (document.InteractiveForm == null)
                    {
                        document.InteractiveForm = new PdfDocumentInteractiveForm(document);
                    }
                    else
                    {
                        Log.Trace(StringTable.Get(78672));
                        var signatureFields = document.InteractiveForm.GetSignatureFields();
                        // The loop bounds come from configuration and the array is read once
                        // before removal, so removing fields does not shift the indices being
                        // visited.
                        for (int i = ConfigNumbers.GetInt(11008); i < signatureFields.Length; i += ConfigNumbers.GetInt(11012))
                            signatureFields[i].Remove();
                    }
                    // Signature flags and NeedAppearances are set on the form whether it existed
                    // before or was just created.
                    document.InteractiveForm.SignatureFlags = (PdfDocumentSignatureFlags)ConfigNumbers.GetInt(11016);
                    document.InteractiveForm.NeedAppearances = ConfigNumbers.GetInt(11020) != 0;

                    // This converter's output filename is the signing output path. The
                    // conformance-based converter from above is not used to convert; it only
                    // selects the signature format and the save path.
                    PdfA3bConverter pdfConverter = new PdfA3bConverter { OutputFilename = outputPdfFormat, LzwFixupCompression = (PdfCompression)ConfigNumbers.GetInt(11024) };

                    Log.Trace(StringTable.Get(78751));
                    ProcessingState state = new ProcessingState();
                    // The state object is created for this call only. The result is checked just
                    // for logging.
                    ConversionProfileResult result = pdfConverter.Convert(document, state);

                    Log.Trace(StringTable.Get(78766) + result.IsSuccessful.ToString());
                    // A failed PDF/A-3b conversion is logged check by check, but signing continues
                    // with the same document regardless.
                    if (!result.IsSuccessful)
                    {
                        foreach (IProcessingCommandInfo commandInfo in result.ActivatedTriggers.Keys)
                        {
                            Log.Trace(
                                StringTable.Get(78825) +
                                string.Format(StringTable.Get(78848), commandInfo, result.ActivatedTriggers[commandInfo].Count));
                        }
                    }

                    #region Signing Document

                    //page where sig is applied
                    PdfPage pageWithVisibleSignatureField = document.Pages[ConfigNumbers.GetInt(11028)];

                    //rect where sig is applied
                    RectangleF sigRectPdf = new RectangleF
                    {
                        Width = ConfigNumbers.GetSingle(11032),
                        Height = ConfigNumbers.GetSingle(11036),
                        X = ConfigNumbers.GetSingle(11040),
                        Y = ConfigNumbers.GetSingle(11044)
                    };

                    // One of three ways fills the parameters: a timestamp server with credentials,
                    // a timestamp server without credentials, or no timestamp server at all.
                    PdfPkcsSignatureCreationParams creationParams;

                    // The timestamp hash name falls back to a StringTable default when empty; that
                    // same string is the first name matched by the hash provider chain further
                    // down.
                    if (!string.IsNullOrEmpty(queueData.ConfigData.CertificateTimeStampingServer))
                    {
                        string hashAlgo = queueData.ConfigData.CertificateTimeStampingHash;
                        if (string.IsNullOrEmpty(hashAlgo))
                            hashAlgo = StringTable.Get(78887);

                        if (!string.IsNullOrEmpty(queueData.ConfigData.CertificateTimeStampingUsername))
                        {
                            // With a configured user name, the timestamp password is decrypted and
                            // passed to the web client along with the server and user.
                            Log.Trace(StringTable.Get(78896));
                            TimestampAuthorityWebClient timestampAuthorityClient = new TimestampAuthorityWebClient(
                                queueData.ConfigData.CertificateTimeStampingServer,
                                queueData.ConfigData.CertificateTimeStampingUsername,
                                SecretDecryptor.Decrypt(queueData.ConfigData.CertificateTimeStampingPassword))
                            { HashAlgorithmName = hashAlgo };

                            creationParams = new PdfPkcsSignatureCreationParams(
                                signingCertificate,
                                ConfigNumbers.GetInt(11048) != 0)
                            {
                                TimestampAuthorityClient = timestampAuthorityClient
                            };
                        }
                        else
                        {
                            // Without a user name, the timestamp client is built from the server
                            // address alone.
                            Log.Trace(StringTable.Get(78985));
                            TimestampAuthorityWebClient timestampAuthorityClient = new TimestampAuthorityWebClient(queueData.ConfigData.CertificateTimeStampingServer) { HashAlgorithmName = hashAlgo };

                            creationParams = new PdfPkcsSignatureCreationParams(
                                signingCertificate,
                                ConfigNumbers.GetInt(11052) != 0)
                            {
                                TimestampAuthorityClient = timestampAuthorityClient
                            };
                        }
                    }
                    else
                    {
                        // Without a timestamp server the parameters carry a null client, so the
                        // signature has no timestamp.
                        Log.Trace(StringTable.Get(79080));
                        creationParams = new PdfPkcsSignatureCreationParams(
                            signingCertificate,
                            ConfigNumbers.GetInt(11056) != 0)
                        {
                            TimestampAuthorityClient = null
                        };
                    }

                    // Five provider names and a fallback each map to a configured hash algorithm
                    // value; an unknown name logs its own message and uses the fallback entry.
                    string hashProvider = queueData.ConfigData.FileSigningHashProvider;
                    if (hashProvider == StringTable.Get(78887))
                    {
                        Log.Trace(StringTable.Get(79240));
                        creationParams.HashAlgorithm = (PdfPkcsSignatureHashAlgorithm)ConfigNumbers.GetInt(11060);
                    }
                    else if (hashProvider == StringTable.Get(79173))
                    {
                        Log.Trace(StringTable.Get(79275));
                        creationParams.HashAlgorithm = (PdfPkcsSignatureHashAlgorithm)ConfigNumbers.GetInt(11064);
                    }
                    else if (hashProvider == StringTable.Get(79186))
                    {
                        Log.Trace(StringTable.Get(79314));
                        creationParams.HashAlgorithm = (PdfPkcsSignatureHashAlgorithm)ConfigNumbers.GetInt(11068);
                    }
                    else if (hashProvider == StringTable.Get(79199))
                    {
                        Log.Trace(StringTable.Get(79353));
                        creationParams.HashAlgorithm = (PdfPkcsSignatureHashAlgorithm)ConfigNumbers.GetInt(11072);
                    }
                    else if (hashProvider == StringTable.Get(79212))
                    {
                        Log.Trace(StringTable.Get(79392));
                        creationParams.HashAlgorithm = (PdfPkcsSignatureHashAlgorithm)ConfigNumbers.GetInt(11076);
                    }
                    else if (hashProvider == StringTable.Get(79231))
                    {
                        Log.Trace(StringTable.Get(79437));
                        creationParams.HashAlgorithm = (PdfPkcsSignatureHashAlgorithm)ConfigNumbers.GetInt(11080);
                    }
                    else
                    {
                        Log.Trace(StringTable.Get(79472));
                        creationParams.HashAlgorithm = (PdfPkcsSignatureHashAlgorithm)ConfigNumbers.GetInt(11084);
                    }

                    PdfPkcsSignature signature;
                    // A null converter, meaning undefined conformance, gives a PDF 1.7 signature;
                    // any other conformance gives a PDF/A signature.
                    if (pdfDocumentConverter == null)
                    {
                        signature = PdfPkcsSignature.CreatePkcs7Signature(PdfFormat.Pdf_17, creationParams);
                    }
                    else
                    {
                        signature = PdfPkcsSignature.CreatePkcs7Signature(PdfFormat.Pdf_A, creationParams);
                    }

                    //set signInfo
                    PdfSignatureInformation signatureInfo = new PdfSignatureInformation(document, signature)
                    {
                        SignerName = signingCertificate.GetNameInfo((X509NameType)ConfigNumbers.GetInt(11088), ConfigNumbers.GetInt(11092) != 0),
                        SigningTime = DateTime.Now
                    };

                    //create sig fields
                    PdfInteractiveFormSignatureField signatureField = new PdfInteractiveFormSignatureField(document, string.Concat(StringTable.Get(79523), Guid.NewGuid().ToString(StringTable.Get(69149)).Substring(ConfigNumbers.GetInt(11096), ConfigNumbers.GetInt(11100))), sigRectPdf);

                    //set sig info to PDF sig
                    signatureField.SignatureInfo = signatureInfo;
                    // The signer name logged here is also the text drawn into the visible field
                    // below.
                    Log.Trace(StringTable.Get(79544) + signatureInfo.SignerName);

                    // The appearance graphics are disposed at the end of the block, which finishes
                    // the field's appearance before the field is added to the form.
                    using (PdfGraphics g = signatureField.CreateAppearanceGraphics())
                    {
                        string text = signatureInfo.SignerName;
                        // The drawing rectangle starts at the origin because appearance
                        // coordinates are local to the annotation, and it takes the annotation's
                        // size.
                        RectangleF appRect = new RectangleF(PointF.Empty, signatureField.Annotation.Rectangle.Size);

                        // fill background of appearance
                        g.FillRectangle(new PdfBrush(Color.FromArgb(ConfigNumbers.GetInt(11104), Color.Transparent)), appRect);

                        // calculate rect for signer name
                        appRect.Inflate(-appRect.Height / ConfigNumbers.GetSingle(11108), -appRect.Height / ConfigNumbers.GetSingle(11112));

                        // set text font
                        PdfFont font = document.FontManager.GetStandardFont((PdfStandardFontType)ConfigNumbers.GetInt(11116));
                        // The standard font is embedded into the document, not just referenced,
                        // before it is used for drawing.
                        document.FontManager.EmbedFont(font);

                        // calculate font size for text
                        var fontSize = g.MeasureFontSize(text, font, appRect.Width, appRect.Height);
                        // draw text
                        g.DrawString(text, font, fontSize, new PdfBrush(Color.Black), appRect, (PdfContentAlignment)ConfigNumbers.GetInt(11120), ConfigNumbers.GetInt(11124) != 0);
                    }

                    // The field must be both in the form's field list and in the page's
                    // annotations: the first makes it a signature field, the second makes it
                    // visible on the page.
                    document.InteractiveForm.Fields.Add(signatureField);

                    // Pages without annotations have a null list, so one is created before the
                    // signature widget is added.
                    if (pageWithVisibleSignatureField.Annotations == null)
                    {
                        pageWithVisibleSignatureField.Annotations = new PdfAnnotationList(document);
                    }
                    pageWithVisibleSignatureField.Annotations.Add(signatureField.Annotation);

                    // Without a converter, signing the file in place uses SaveChanges and any
                    // other target uses Save. With a converter the document is always saved to the
                    // output path.
                    if (pdfDocumentConverter == null)
                    {
                        if (inputPdfFormat == outputPdfFormat)
                        {
                            Log.Trace(StringTable.Get(79573));
                            document.SaveChanges();
                        }
                        else
                        {
                            Log.Trace(StringTable.Get(79573));
                            document.Save(outputPdfFormat);
                        }
                    }
                    else
                    {
                        Log.Trace(StringTable.Get(79604));
                        document.Save(outputPdfFormat);
                    }
                    #endregion
                }
            }
            catch (System.Security.Cryptography.CryptographicException cryptoExc)
            {
                // Certificate and signing crypto failures log only the message. Nothing is
                // rethrown, so callers see failure only through logs and a missing or unchanged
                // output.
                Log.Error(StringTable.Get(79665) + cryptoExc.Message);
            }
            catch (Exception exc)
            {
                // Other exceptions log the message at error level and the full exception at debug
                // level; they are not rethrown either.
                Log.Error(StringTable.Get(79971) + exc.Message);
                Log.Debug(StringTable.Get(79971) + exc?.ToString());
            }
        }

        /// <summary>
        /// checks if a PDF file is encrypted by opening the file and reading its
        /// encryption status. The check can be skipped by a stored setting or by the
        /// configuration data.
        /// </summary>
        /// <param name="filenamePathInputFile"></param>
        /// <param name="queueData"></param>
        /// <returns>true if the file is encrypted, and false otherwise.</returns>
        internal static bool IsInputFileEncrypted(string filenamePathInputFile, QueueData queueData)
        {
            try
            {
                Log.Trace(StringTable.Get(80062));

                // The license check runs first, so a failure there is handled by the catch clauses
                // below before any setting or file is read.
                FileSizeFormatter.CheckLicense();
                Localizer.LogDebug(StringTable.Get(12438));

                // When the stored setting matches, the file is never opened and the configured
                // result is returned. A missing setting that comes back null would throw on
                // ToLower and end in the general catch.
                if (KeyValueStore.GetString(StringTable.Get(80153)).ToLower() == StringTable.Get(12855))
                {
                    Log.Trace(StringTable.Get(80220));
                    return ConfigNumbers.GetInt(11128) != 0;
                }

                //Checks if the queueData configData has deactivated the input file password check
                if (queueData.ConfigData.DeactivateInputFilePasswordCheck)
                {
                    Log.Trace(StringTable.Get(80350));
                    return ConfigNumbers.GetInt(11132) != 0;
                }

                // The preset only matters if the using block fails to assign it, and any such
                // failure leaves through the catch clauses anyway.
                bool isEncrypted = ConfigNumbers.GetInt(11136) != 0;
                using (PdfDocument document = new PdfDocument(filenamePathInputFile))
                {
                    // IsEncrypted is read while the document is open; the file is released when
                    // the using block ends.
                    isEncrypted = document.IsEncrypted;
                }
                Log.Trace(StringTable.Get(80477) + isEncrypted.ToString());

                return isEncrypted;
            }
            catch (TypeInitializationException exc)
            {
                // Type initialization failures are handled by logging the registration user and
                // part of the registration code, running the license check again, and retrying.
                Log.Trace(StringTable.Get(80514) + exc.Message);

                // Start and length of the registration code substring come from configuration.
                // Substring throws if the code is shorter, and an exception thrown inside this
                // catch is not handled by the general catch below.
                Log.Trace(StringTable.Get(80587) + ImagingGlobalSettings.RegUser + StringTable.Get(80608) + ImagingGlobalSettings.RegCodeImaging.Substring(ConfigNumbers.GetInt(11140), ConfigNumbers.GetInt(11144)));
                Log.Trace(StringTable.Get(80627));
                FileSizeFormatter.CheckLicense();

                Log.Trace(StringTable.Get(80692) + ImagingGlobalSettings.RegUser + StringTable.Get(80608) + ImagingGlobalSettings.RegCodeImaging.Substring(ConfigNumbers.GetInt(11148), ConfigNumbers.GetInt(11152)));

                // The method retries by calling itself with the same arguments only when a
                // registration user is now set; otherwise the configured result is returned.
                if (!string.IsNullOrEmpty(ImagingGlobalSettings.RegUser))
                {
                    Log.Trace(StringTable.Get(80751));
                    return IsInputFileEncrypted(filenamePathInputFile, queueData);
                }
                else
                {
                    return ConfigNumbers.GetInt(11156) != 0;
                }
            }
            catch (Exception)
            {
                // Every other exception, including file open failures, returns a configured flag,
                // so an unreadable file does not stop the caller.
                return ConfigNumbers.GetInt(11160) != 0;
            }
        }

        /// <summary>
        /// creates a temporary working directory for the configuration below the
        /// temp path.
        /// </summary>
        /// <param name="queueData"></param>
        /// <param name="splitCommand"></param>
        /// <param name="customBarcodes"></param>
        /// <returns> true or false</returns>
        internal bool CreateTempWorkingDirectory(QueueData queueData, SplitCommandTableModel splitCommand, CustomBarcode[] customBarcodes)
        {
            // The directory path is built from six pieces placed by configured indices: temp path,
            // fixed text, configuration GUID, fixed text, a fresh GUID and trailing text,
            // concatenated in index order.
            string[] expr = new string[ConfigNumbers.GetInt(11816)];
            expr[ConfigNumbers.GetInt(11820)] = Path.GetTempPath();
            expr[ConfigNumbers.GetInt(11824)] = StringTable.Get(80908);
            expr[ConfigNumbers.GetInt(11828)] = queueData.ConfigData.ConfigurationGuid.ToString(StringTable.Get(69149));
            expr[ConfigNumbers.GetInt(11832)] = StringTable.Get(12864);
            // A new GUID makes each call's directory distinct even for the same configuration.
            expr[ConfigNumbers.GetInt(11836)] = Guid.NewGuid().ToString(StringTable.Get(69149));
            expr[ConfigNumbers.GetInt(11840)] = StringTable.Get(35055);
            string directoryname = string.Concat(expr);

            // Directory.CreateDirectory does nothing if the path already exists and creates any
            // missing parents. Its exceptions, such as access errors, propagate to the caller.
            Directory.CreateDirectory(directoryname);

            // The path that was built is not returned; only the configured flag is.
            return ConfigNumbers.GetInt(11844) != 0;
        }

        /// <summary>
        /// checks if a file is locked or not accessible by the service by
        /// attempting to open the file and closing the file stream.
        /// </summary>
        /// <param name="filenamePathInputFile"></param>
        /// <returns>true if the file is locked or not accessible, and false otherwise.</returns>
        internal static bool IsFileLocked(string filenamePathInputFile)
        {
            FileInfo file = new FileInfo(filenamePathInputFile);
            FileStream stream = null;

            try
            {
                // Mode, access and share are cast from configuration, so what counts as locked
                // depends on how restrictive that combination is.
                stream = file.Open((FileMode)ConfigNumbers.GetInt(11848), (FileAccess)ConfigNumbers.GetInt(11852), (FileShare)ConfigNumbers.GetInt(11856));
            }
            catch (IOException)
            {
                //the file is unavailable because it is:
                //still being written to
                //or being processed by another thread
                //or does not exist (has already been processed)
                return ConfigNumbers.GetInt(11860) != 0;
            }
            finally
            {
                // The finally block closes the stream even when the catch returns early, so this
                // probe never keeps the file open.
                if (stream != null)
                    stream.Close();
            }

            //file is not locked
            return ConfigNumbers.GetInt(11864) != 0;
        }

        /// <summary>
        /// moves the processed file to the error path.
        /// </summary>
        /// <param name="queueData"></param>
        /// <param name="errorReason"></param>
        /// <returns>(true or false)</returns>
        internal static bool MoveToErrorFolder(QueueData queueData, ErrorReason errorReason)
        {
            try
            {
                // The error path is built from the queue data and reason, with null as the third
                // argument.
                string newPath = ErrorFileNamer.GetErrorFilePath(queueData, errorReason, null);
                Localizer.LogDebug(StringTable.Get(86535) + newPath);

                // Copy then delete instead of move. File.Copy does not overwrite, so an existing
                // target throws and the source stays; if the delete fails, both copies remain and
                // the failure flag is returned.
                File.Copy(queueData.FilePath, newPath);
                File.Delete(queueData.FilePath);

                return ConfigNumbers.GetInt(11868) != 0;
            }
            catch (Exception exc)
            {
                // All exceptions are logged in full and turned into the configured failure result.
                Localizer.LogDebug(StringTable.Get(86612) + exc.ToString());
                return ConfigNumbers.GetInt(11872) != 0;
            }
        }

        /// <summary>
        /// Converts a PDF document to PDF/A-3b and reports the result to the
        /// configuration.
        /// </summary>
        /// <param name="document">PDF document to convert</param>
        /// <param name="queueData">configuration data for the conversion</param>
        internal static void ConvertDocumentToPdfA3b(ref PdfDocument document, QueueData queueData)
        {
            try
            {
                Localizer.LogDebug(StringTable.Get(86659));
                // The LZW fix-up compression is cast from configuration, as in the other PDF/A-3b
                // converters in this class.
                PdfA3bConverter converter = new PdfA3bConverter { LzwFixupCompression = (PdfCompression)ConfigNumbers.GetInt(11876) };
                // The boolean result decides which message is written into the configuration's
                // log. The ref parameter is never reassigned, so the caller keeps the same
                // document.
                if (converter.Convert(document))
                {
                    ConfigUpdater.LogInfo(queueData.ConfigData, StringTable.Get(86740));
                    Localizer.LogDebug(StringTable.Get(86821));
                }
                else
                {
                    // A failed conversion and an exception both report the same error text to the
                    // configuration; the exception is additionally logged in full.
                    ConfigUpdater.LogError(queueData.ConfigData, "", StringTable.Get(86914));
                }
            }
            catch (Exception ex)
            {
                ConfigUpdater.LogError(queueData.ConfigData, "", StringTable.Get(86914));
                Localizer.LogError(StringTable.Get(87054), ex);
            }
        }

        /// <summary>
        /// Encrypts a PDF file with a user and an owner password if it is not
        /// encrypted yet.
        /// </summary>
        /// <param name="filePath">PDF file to encrypt</param>
        /// <param name="userPassword">password for opening the document</param>
        /// <param name="ownerPassword">password for the owner permissions</param>
        internal static void EncryptPdfDocument(string filePath, string userPassword, string ownerPassword)
        {
            try
            {
                using (PdfDocument document = new PdfDocument(filePath))
                {
                    // Documents that are already encrypted are left untouched, so existing
                    // passwords and permissions are never replaced.
                    if (!document.IsEncrypted)
                    {
                        Log.Debug(StringTable.Get(87200));
                        UserAccessPermissions permissions = (UserAccessPermissions)ConfigNumbers.GetInt(11880);
                        // Algorithm, key length and user permissions all come from configuration;
                        // the two passwords are passed through as given.
                        EncryptionSystem encryption = new EncryptionSystem((EncryptionAlgorithm)ConfigNumbers.GetInt(11884), ConfigNumbers.GetInt(11888), userPassword, ownerPassword, permissions);
                        // Packing keeps the document's current format and applies encryption, then
                        // SaveChanges writes the result back to the source file.
                        document.Pack(document.Format, encryption);
                        document.SaveChanges();
                    }
                    else
                    {
                        Localizer.LogDebug(StringTable.Get(87422));
                    }
                }
            }
            catch (Exception exc)
            {
                // Failures log only the message and are not rethrown, so a file that could not be
                // encrypted stays as it was without the caller being told.
                Log.Error(StringTable.Get(87543) + exc.Message);
            }
        }

        internal static void ProcessPage(ref Document doc,
            int processedPage, QueueData queueData)
        {
        }

        /// <summary>
        /// checks that a document is given and has pages.
        /// </summary>
        /// <param name="document">document to check</param>
        /// <returns>true if the document has pages</returns>
        /// <exception cref="NullReferenceException"></exception>
        internal static bool ValidateDocumentPages(ref Document document, string value1, string value2, string value3, string value4, string value5, string value6)
        {
            // A null document and an empty document both throw NullReferenceException with the
            // same message, so callers cannot tell the two cases apart by exception type.
            if (document == null)
            {
                throw new NullReferenceException(StringTable.Get(87644));
            }
            if (document.Pages.Count == 0)
            {
                throw new NullReferenceException(StringTable.Get(87644));
            }
            // Only reached when the document has at least one page; the returned value itself
            // comes from configuration.
            return ConfigNumbers.GetInt(11892) != 0;
        }

        internal static bool IsDocumentValid(ref PdfDocument document, string value1, string value2, string value3, string value4, string value5, string value6, string value7)
        {
            return ConfigNumbers.GetInt(11896) != 0;
        }

        /// <summary>
        /// Writes a message when the given file does not exist.
        /// </summary>
        /// <param name="filePath">file to check</param>
        /// <param name="document">document being processed</param>
        internal static void WarnIfFileMissing(string filePath, ref Document document)
        {
            // Only a debug line is written for a missing file; nothing is thrown and the document
            // is not changed.
            if (!File.Exists(filePath))
            {
                Localizer.LogDebug(String.Format(StringTable.Get(87661), filePath));
                return;
            }
        }

        /// <summary>
        /// Writes one debug line always and a second only when the licence manager reports a
        /// licensed state; the document is not read.
        /// </summary>
        internal static void LogDocumentStatus(ref Document document)
        {
            Localizer.LogDebug(StringTable.Get(87742));
            if (LicenceManager.IsLicensed)
            {
                Localizer.LogDebug(StringTable.Get(87863));
            }
        }

        /// <summary>
        /// Returns the configured watermark text directly, without looking at the document.
        /// </summary>
        internal static string GetWatermarkText(ref Document document, QueueData queueData)
        {
            return queueData.ConfigData.TextWatermarkContent;
        }

        /// <summary>
        /// Only logs whether a text watermark is enabled in the configuration; nothing is drawn on
        /// the document here.
        /// </summary>
        internal static void CheckTextWatermark(ref Document document, QueueData queueData)
        {
            Localizer.LogDebug(StringTable.Get(87952));
            if (queueData.ConfigData.AddTextWatermark)
            {
                Localizer.LogDebug(StringTable.Get(88082));
            }
        }
    }
}
