using System;
using System.IO;
using System.Drawing;
using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.Drawing;
using Vintasoft.Imaging.Pdf.Tree;

//contract library
using BarcodeOCR.Contracts.Models;

namespace Licensing
{
    internal partial class PdfProcessor
    {
        /// <summary>
        /// Writes the pages of one split row of an image file as a PDF document at the row's output
        /// path, after the barcode rules had their say on subfolder and file name.
        /// </summary>
        /// <param name="queueData">the queued image file and its configuration</param>
        /// <param name="splitCommand">the row: its pages and output path</param>
        /// <param name="barcodes">the barcodes of the file, for the rules and the info file</param>
        /// <param name="firstPage">whether the row holds the first page, for the rename templates</param>
        /// <param name="writeInfoFile">whether the barcode info file is written next to the output</param>
        /// <returns>true when the PDF document was written</returns>
        internal bool ConvertToPdf(QueueData queueData, SplitCommandTableModel splitCommand, CustomBarcode[] barcodes, bool firstPage, bool writeInfoFile)
        {
            return WriteSplitPdf(queueData, splitCommand, barcodes, firstPage, writeInfoFile, path =>
            {
                using (ImageCollection source = new ImageCollection())
                using (PdfDocument document = new PdfDocument())
                {
                    source.Add(queueData.FilePath);
                    // Page numbers are 1-based; a row without page numbers takes every page.
                    for (int i = 0; i < source.Count; i++)
                    {
                        if (splitCommand.PageNumbers.Count > 0 && !splitCommand.PageNumbers.Contains(i + 1))
                            continue;
                        VintasoftImage image = source[i];
                        PdfPage page = new PdfPage(document, ImageSize.FromPixels(image.Width, image.Height, image.Resolution));
                        document.Pages.Add(page);
                        PdfImageResource resource = new PdfImageResource(document, image, PdfCompression.Zip);
                        using (PdfGraphics graphics = page.GetGraphics())
                            graphics.DrawImage(resource, new RectangleF(PointF.Empty, page.Size));
                    }
                    document.Save(path);
                    source.ClearAndDisposeItems();
                }
            });
        }

        /// <summary>
        /// Writes one split row as a PDF document (written by <paramref name="write"/> to the path it
        /// is given) at the row's output path, after the barcode rules had their say on subfolder and
        /// file name; then the info file, the size record and the script.
        /// </summary>
        internal static bool WriteSplitPdf(QueueData queueData, SplitCommandTableModel splitCommand, CustomBarcode[] barcodes, bool firstPage, bool writeInfoFile, Action<string> write)
        {
            try
            {
                SubfolderResolver.ResolveOutputSubfolder(queueData, barcodes, ref splitCommand);
                if (!string.IsNullOrEmpty(splitCommand.OutputSubFolder) || !string.IsNullOrEmpty(splitCommand.FileNameWithExtension))
                {
                    splitCommand.FullOutputPath = ErrorFileNamer.ResolveOutputPath(queueData, splitCommand, firstPage).FullOutputPath;
                }
                if (!string.Equals(Path.GetExtension(splitCommand.FullOutputPath), ".pdf", StringComparison.OrdinalIgnoreCase))
                {
                    splitCommand.FullOutputPath = Path.ChangeExtension(splitCommand.FullOutputPath, ".pdf");
                }
                Directory.CreateDirectory(Path.GetDirectoryName(splitCommand.FullOutputPath));

                write(splitCommand.FullOutputPath);
                string temp = splitCommand.FullOutputPath + ".tmp";
                if (queueData.ConfigData.CompressDocument)
                {
                    CompressPdfDocument(queueData, splitCommand.FullOutputPath, temp, queueData.ConfigData.NewQualityAfterCompression);
                    File.Delete(splitCommand.FullOutputPath);
                    File.Move(temp, splitCommand.FullOutputPath);
                }
                if (queueData.ConfigData.ConvertOutputFileToPdfA)
                {
                    ConvertToPdfA(splitCommand.FullOutputPath, temp, queueData);
                    File.Delete(temp);
                }
                Log.Info("PDF document written: " + splitCommand);

                if (writeInfoFile)
                    BarcodeReportWriter.WriteReport(barcodes, splitCommand.FullOutputPath + ".xml", splitCommand, queueData);
                FileSizeFormatter.Record(queueData.ConfigData, splitCommand.IsErrorDocument, queueData.FilePath, splitCommand.FullOutputPath,
                    splitCommand.PageNumbers.Count > 0 ? splitCommand.PageNumbers[0] : 1,
                    splitCommand.PageNumbers.Count > 0 ? splitCommand.PageNumbers[splitCommand.PageNumbers.Count - 1] : 1,
                    ErrorFileNamer.GetErrorReasonName(splitCommand.ErrorReason), splitCommand.BarcodeText);
                ScriptRunner.RunPowerShellScript(queueData, barcodes, splitCommand);
                return true;
            }
            catch (Exception exc)
            {
                Log.Error("Cannot write the PDF document: " + exc.Message);
                return false;
            }
        }
    }
}
