/*
 * Extracts selected pages of a TIFF into a new output file, and checks whether a PDF's embedded
 * images can be decoded. Both split methods copy the queued file to a temp input, let
 * SubfolderResolver and ErrorFileNamer settle splitCommand's destination, copy the pages listed in
 * splitCommand.PageNumbers into a temp TIFF, then copy that temp file to FullOutputPath. They then
 * record the split with FileSizeFormatter, run the PowerShell hook and delete both temp files.
 * SplitTiff also writes a barcode report and an info log entry, which the barcode-less variant
 * skips.
 */
using System;
using System.ComponentModel.Composition;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BarcodeOCR.Contracts.Configuration;
using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.Codecs.ImageFiles;
using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.Tree;
using NLog;
using BarcodeOCR.Contracts;
using BarcodeOCR.Contracts.Models;

namespace Licensing
{
    internal static class DocumentSplitter
    {
        // Fields
        private static Logger logger = LogManager.GetCurrentClassLogger();


        #region methods

        /// <summary>
        /// Each temp path is the system temp folder, the configuration GUID, a separator, a fresh
        /// GUID and a suffix. The fresh GUID keeps concurrent splits of the same configuration from
        /// colliding, and the page work runs on a copy so the queued file stays open to no one.
        /// </summary>
        internal static bool SplitTiff(QueueData queueData, SplitCommandTableModel splitCommand, CustomBarcode[] barcodes)
        {
            string pathBuilder = string.Empty;
            pathBuilder = pathBuilder + Path.GetTempPath();
            pathBuilder = pathBuilder + queueData.ConfigData.ConfigurationGuid.ToString(StringTable.Get(69149));
            pathBuilder = pathBuilder + StringTable.Get(69152);
            pathBuilder = pathBuilder + Guid.NewGuid().ToString(StringTable.Get(69149));
            pathBuilder = pathBuilder + StringTable.Get(69155);
            string tempInputPath = pathBuilder;
            string pathBuilder2 = string.Empty;
            pathBuilder2 = pathBuilder2 + Path.GetTempPath();
            pathBuilder2 = pathBuilder2 + queueData.ConfigData.ConfigurationGuid.ToString(StringTable.Get(69149));
            pathBuilder2 = pathBuilder2 + StringTable.Get(69152);
            pathBuilder2 = pathBuilder2 + Guid.NewGuid().ToString(StringTable.Get(69149));
            pathBuilder2 = pathBuilder2 + StringTable.Get(69182);
            string tempOutputPath = pathBuilder2;
            // File.Copy without an overwrite flag throws if the target exists, so this relies on
            // the fresh GUID in tempInputPath.
            File.Copy(queueData.FilePath, tempInputPath);
            // splitCommand is passed by ref, so the resolver may replace it, and every later read
            // uses the resolved command.
            SubfolderResolver.ResolveOutputSubfolder(queueData, barcodes, ref splitCommand);
            // FullOutputPath is rebuilt only when a subfolder or file name was resolved. Otherwise
            // the value already on splitCommand is used unchanged, and no directory is created for
            // it.
            if (!String.IsNullOrEmpty(splitCommand.OutputSubFolder) || !String.IsNullOrEmpty(splitCommand.FileNameWithExtension))
            {
                splitCommand.FullOutputPath = ErrorFileNamer.ResolveOutputPath(queueData, splitCommand, ConfigNumbers.Get(9769) != 0).FullOutputPath;
                Directory.CreateDirectory(Path.GetDirectoryName(splitCommand.FullOutputPath));
            }
            Localizer.LogDebug(StringTable.Get(69219));
            FileStream sourceStream = new FileStream(tempInputPath, FileMode.Open);
            // FileMode.CreateNew fails if tempOutputPath already exists rather than appending to
            // an old file.
            FileStream targetStream = new FileStream(tempOutputPath, FileMode.CreateNew);
            TiffFile sourceTiff = new TiffFile(sourceStream);
            TiffFile targetTiff = new TiffFile(targetStream);
            Localizer.LogDebug(StringTable.Get(69322));
            // The start index, the step and the offsets added to i all come from ConfigNumbers. A
            // page is kept only when its shifted index appears in PageNumbers, so those values
            // must match the numbering PageNumbers uses.
            for (int i = ConfigNumbers.Get(9781); i < sourceTiff.Pages.Count; i += ConfigNumbers.Get(9793))
            {
                if (splitCommand.PageNumbers.Contains(i + ConfigNumbers.Get(9785)))
                {
                    Localizer.LogDebug(StringTable.Get(69482) + (i + ConfigNumbers.Get(9789)).ToString() + StringTable.Get(69571));
                    // SaveChanges runs after each added page, so the target stream holds every
                    // page written so far.
                    targetTiff.Pages.Add(sourceTiff.Pages[i]);
                    targetTiff.SaveChanges();
                }
            }
            Localizer.LogDebug(StringTable.Get(69582));
            // Both TiffFile objects are disposed before their underlying streams are closed, and
            // the streams are closed before the temp output is copied.
            sourceTiff.Dispose();
            targetTiff.Dispose();
            sourceStream.Close();
            sourceStream.Dispose();
            targetStream.Close();
            targetStream.Dispose();
            // The report path is FullOutputPath plus a suffix, and it is written before the TIFF
            // itself is copied to the destination.
            BarcodeReportWriter.WriteReport(barcodes, splitCommand.FullOutputPath + StringTable.Get(69697), splitCommand, queueData);
            // The log entry names the entries of PageNumbers at two positions derived from config
            // values, one counted from the end of the list.
            ConfigUpdater.LogInfo(queueData.ConfigData, StringTable.Get(69706) + splitCommand.PageNumbers[ConfigNumbers.Get(9809)].ToString() + StringTable.Get(20164) + splitCommand.PageNumbers[splitCommand.PageNumbers.Count - ConfigNumbers.Get(9821)].ToString() + StringTable.Get(69733) + Path.GetFileName(splitCommand.FullOutputPath));
            // File.Copy does not overwrite here, so an existing file at FullOutputPath makes the
            // split throw at this point, after the report has already been written.
            File.Copy(tempOutputPath, splitCommand.FullOutputPath);
            // The recorded range is the minimum and maximum of PageNumbers, not its first and last
            // entries.
            FileSizeFormatter.Record(queueData.ConfigData, ConfigNumbers.Get(9833) != 0, queueData.FilePath, splitCommand.FullOutputPath, splitCommand.PageNumbers.Min(), splitCommand.PageNumbers.Max(), ErrorFileNamer.GetErrorReasonName(splitCommand.ErrorReason), splitCommand.BarcodeText);
            // The script runs after the output file is in place but before the temp files are
            // removed.
            ScriptRunner.RunPowerShellScript(queueData, barcodes, splitCommand);
            File.Delete(tempOutputPath);
            File.Delete(tempInputPath);
            // The result is a config-derived flag and is returned the same way on every completed
            // run; failures surface only as exceptions.
            return ConfigNumbers.Get(9837) != 0;
        }


        /// <summary>
        /// Follows the same steps as SplitTiff, but writes no barcode report and no page-range info
        /// log, uses its own temp output suffix and records an empty barcode text.
        /// </summary>
        internal static bool SplitTiffWithoutBarcode(QueueData queueData, SplitCommandTableModel splitCommand, CustomBarcode[] barcodes)
        {
            string sourcePath = queueData.FilePath;
            Localizer.LogDebug(StringTable.Get(69762));
            string pathBuilder = string.Empty;
            pathBuilder = pathBuilder + Path.GetTempPath();
            pathBuilder = pathBuilder + queueData.ConfigData.ConfigurationGuid.ToString(StringTable.Get(69149));
            pathBuilder = pathBuilder + StringTable.Get(69152);
            pathBuilder = pathBuilder + Guid.NewGuid().ToString(StringTable.Get(69149));
            pathBuilder = pathBuilder + StringTable.Get(69155);
            string tempInputPath = pathBuilder;
            string pathBuilder2 = string.Empty;
            pathBuilder2 = pathBuilder2 + Path.GetTempPath();
            pathBuilder2 = pathBuilder2 + queueData.ConfigData.ConfigurationGuid.ToString(StringTable.Get(69149));
            pathBuilder2 = pathBuilder2 + StringTable.Get(69152);
            pathBuilder2 = pathBuilder2 + Guid.NewGuid().ToString(StringTable.Get(69149));
            pathBuilder2 = pathBuilder2 + StringTable.Get(69867);
            string tempOutputPath = pathBuilder2;
            File.Copy(sourcePath, tempInputPath);
            SubfolderResolver.ResolveOutputSubfolder(queueData, barcodes, ref splitCommand);
            if (!String.IsNullOrEmpty(splitCommand.OutputSubFolder) || !String.IsNullOrEmpty(splitCommand.FileNameWithExtension))
            {
                splitCommand.FullOutputPath = ErrorFileNamer.ResolveOutputPath(queueData, splitCommand, ConfigNumbers.Get(9889) != 0).FullOutputPath;
                Directory.CreateDirectory(Path.GetDirectoryName(splitCommand.FullOutputPath));
            }
            Localizer.LogDebug(StringTable.Get(69900));
            FileStream sourceStream = new FileStream(tempInputPath, FileMode.Open);
            FileStream targetStream = new FileStream(tempOutputPath, FileMode.CreateNew);
            TiffFile sourceTiff = new TiffFile(sourceStream);
            TiffFile targetTiff = new TiffFile(targetStream);
            Localizer.LogDebug(StringTable.Get(69993));
            for (int i = ConfigNumbers.Get(9901); i < sourceTiff.Pages.Count; i += ConfigNumbers.Get(9913))
            {
                if (splitCommand.PageNumbers.Contains(i + ConfigNumbers.Get(9905)))
                {
                    Localizer.LogDebug(StringTable.Get(69482) + (i + ConfigNumbers.Get(9909)).ToString() + StringTable.Get(69571));
                    targetTiff.Pages.Add(sourceTiff.Pages[i]);
                    targetTiff.SaveChanges();
                }
            }
            Localizer.LogDebug(StringTable.Get(70157));
            sourceTiff.Dispose();
            targetTiff.Dispose();
            sourceStream.Close();
            sourceStream.Dispose();
            targetStream.Close();
            targetStream.Dispose();
            File.Copy(tempOutputPath, splitCommand.FullOutputPath);
            // An empty string takes the barcode-text slot because this split has no barcode to
            // report.
            FileSizeFormatter.Record(queueData.ConfigData, ConfigNumbers.Get(9917) != 0, queueData.FilePath, splitCommand.FullOutputPath, splitCommand.PageNumbers.Min(), splitCommand.PageNumbers.Max(), ErrorFileNamer.GetErrorReasonName(splitCommand.ErrorReason), "");
            ScriptRunner.RunPowerShellScript(queueData, barcodes, splitCommand);
            File.Delete(tempOutputPath);
            File.Delete(tempInputPath);
            return ConfigNumbers.Get(9921) != 0;
        }


        /// <summary>
        /// Throws when AvailableEncoders has no encoder for filePath. Otherwise it walks the PDF's
        /// image resources and returns one config-derived flag as soon as an image cannot get a
        /// decoder, and another flag once every image has one. A PDF with no images goes straight
        /// to the final return.
        /// </summary>
        internal static bool HasDecodableImages(string filePath)
        {
            if (AvailableEncoders.CreateEncoder(filePath) == null)
            {
                Exception exception = new Exception(StringTable.Get(70262));
                throw exception;
            }
            using (PdfDocument document = new PdfDocument(filePath))
            {
                PdfImageResource[] images = document.GetImages();
                for (int index = ConfigNumbers.Get(9925); index < images.Length; index += ConfigNumbers.Get(9937))
                {
                    PdfImageResource image = images[index];
                    DecoderBase decoder;
                    try
                    {
                        // Each image is read back as a stream and handed to the decoder factory. A
                        // DecoderException is logged with its message and ends the scan rather
                        // than propagating.
                        decoder = AvailableDecoders.CreateDecoder(image.GetAsStream());
                    }
                    catch (DecoderException decoderException)
                    {
                        Localizer.LogDebug(StringTable.Get(70363) + decoderException.Message);
                        return ConfigNumbers.Get(9929) != 0;
                    }
                    // The factory can also return null without throwing, and that case ends the
                    // scan with its own log line and flag.
                    if (decoder == null)
                    {
                        Localizer.LogDebug(StringTable.Get(70420));
                        return ConfigNumbers.Get(9933) != 0;
                    }
                }
                // This is reached only after every image produced a decoder. The using block
                // disposes the document on this path and on both early returns.
                return ConfigNumbers.Get(9941) != 0;
            }
        }

        #endregion
    }
}
