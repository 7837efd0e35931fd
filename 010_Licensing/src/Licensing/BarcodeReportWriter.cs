/*
 * Writes an XML report for one split output of a queued file, covering its paths, its page list
 * and the barcodes and recognized text tied to it. A single static method builds the document from
 * top to bottom with XmlTextWriter. Element and comment names come from StringTable ids, and
 * writer settings come from ConfigNumbers, so those ids rather than literals fix the output's
 * shape. Data comes from three sources: the barcode array passed in, the split table describing
 * the output's pages, and the queue entry, which supplies paths, configuration, start time,
 * accumulated recognition results and text per page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using BarcodeOCR.Contracts.Models;
using System.Xml;
using System.IO;
using System.Globalization;
using Vintasoft.Imaging;
using System.Drawing.Imaging;
using Vintasoft.Imaging.Pdf;

namespace Licensing
{
    internal static class BarcodeReportWriter {
        /// <summary>
        /// Returns at once, without touching the disk, when the queue entry's configuration turns
        /// the info file off.
        /// </summary>
        internal static void WriteReport(CustomBarcode[] barcodes, string infoFilePath, SplitCommandTableModel splitTable, QueueData queueData)
        {
            try
            {
                if (!queueData.ConfigData.WriteInfoFile)
                {
                    return;
                }
                Localizer.LogDebug(StringTable.Get(60561));
                // Any earlier report at the same path is removed before the writer creates the
                // file, and a debug entry records the deletion.
                if (File.Exists(infoFilePath))
                {
                    Localizer.LogDebug(StringTable.Get(60674));
                    File.Delete(infoFilePath);
                }
                XmlTextWriter xmlTextWriter = new XmlTextWriter(infoFilePath, Encoding.UTF8);
                // The formatting mode and the standalone flag of the XML declaration both come
                // from numeric config; a nonzero value for id 9621 writes standalone as yes, zero
                // writes no.
                xmlTextWriter.Formatting = (Formatting)ConfigNumbers.Get(9617);
                xmlTextWriter.WriteStartDocument(ConfigNumbers.Get(9621) != 0);
                xmlTextWriter.WriteComment(StringTable.Get(60799));
                // Appends the executing assembly's version to the comment text; if the version is
                // null, the null-conditional yields null and only the prefix is written.
                xmlTextWriter.WriteComment(StringTable.Get(60854) + Assembly.GetExecutingAssembly().GetName().Version?.ToString());
                // The root element opened here stays open until near the end, and every later
                // section is written inside it.
                xmlTextWriter.WriteStartElement(StringTable.Get(60903));
                xmlTextWriter.WriteElementString(StringTable.Get(60912), queueData.FilePath);
                xmlTextWriter.WriteElementString(StringTable.Get(60941), queueData.FullBackupPath);
                xmlTextWriter.WriteElementString(StringTable.Get(60970), splitTable.FullOutputPath);
                // Counts and numbers are formatted with the invariant culture, so the text does
                // not change with the machine's locale.
                xmlTextWriter.WriteElementString(StringTable.Get(61009), splitTable.PageNumbers.Count.ToString(CultureInfo.InvariantCulture));
                xmlTextWriter.WriteElementString(StringTable.Get(61058), queueData.ConfigData.ConfigurationGuid.ToString());
                // The start time is converted to UTC before formatting; for example, a local 10:00
                // start in a UTC+2 zone is written as 08:00.
                xmlTextWriter.WriteElementString(StringTable.Get(61093), queueData.FileProcessStartTime.ToUniversalTime().ToString(CultureInfo.InvariantCulture));
                xmlTextWriter.WriteElementString(StringTable.Get(61132), splitTable.OutputSubFolder);
                // Writes one child element per page number in the split table, each holding only
                // that number.
                xmlTextWriter.WriteStartElement(StringTable.Get(61151));
                foreach (int pageNumber in splitTable.PageNumbers)
                {
                    xmlTextWriter.WriteStartElement(StringTable.Get(61192));
                    xmlTextWriter.WriteElementString(StringTable.Get(61201), pageNumber.ToString(CultureInfo.InvariantCulture));
                    xmlTextWriter.WriteEndElement();
                }
                xmlTextWriter.WriteEndElement();
                xmlTextWriter.WriteElementString(StringTable.Get(61009), splitTable.PageNumbers.Count.ToString(CultureInfo.InvariantCulture));
                xmlTextWriter.WriteStartElement(StringTable.Get(61230));
                CustomBarcode[] array = barcodes;
                // The loop starts at an index read from config and advances by a step that is read
                // again on every pass. Each visited barcode becomes an element holding its text,
                // page, type, angle, checksum and left and top position.
                int num = ConfigNumbers.Get(9625);
                while (num < array.Length)
                {
                    CustomBarcode customBarcode = array[num];
                    xmlTextWriter.WriteStartElement(StringTable.Get(61295));
                    xmlTextWriter.WriteElementString(StringTable.Get(61310), customBarcode.BarcodeString);
                    xmlTextWriter.WriteElementString(StringTable.Get(61319), customBarcode.Page.ToString(CultureInfo.InvariantCulture));
                    xmlTextWriter.WriteElementString(StringTable.Get(61340), customBarcode.SourceInformation.TypeString);
                    xmlTextWriter.WriteElementString(StringTable.Get(61349), customBarcode.SourceInformation.Angle.ToString(CultureInfo.InvariantCulture));
                    xmlTextWriter.WriteElementString(StringTable.Get(61360), customBarcode.SourceInformation.Checksum.ToString(CultureInfo.InvariantCulture));
                    xmlTextWriter.WriteElementString(StringTable.Get(61377), customBarcode.SourceInformation.Left.ToString(CultureInfo.InvariantCulture));
                    xmlTextWriter.WriteElementString(StringTable.Get(61396), customBarcode.SourceInformation.Top.ToString(CultureInfo.InvariantCulture));
                    xmlTextWriter.WriteEndElement();
                    num += ConfigNumbers.Get(9629);
                }
                xmlTextWriter.WriteEndElement();
                // Repeats the same per-barcode fields for every result accumulated on the queue
                // entry, independent of both the barcodes argument and the split table.
                xmlTextWriter.WriteStartElement(StringTable.Get(61415));
                foreach (CustomBarcode recognitionResults in queueData.RecognitionResultsTotal)
                {
                    xmlTextWriter.WriteStartElement(StringTable.Get(61295));
                    xmlTextWriter.WriteElementString(StringTable.Get(61310), recognitionResults.BarcodeString);
                    xmlTextWriter.WriteElementString(StringTable.Get(61319), recognitionResults.Page.ToString(CultureInfo.InvariantCulture));
                    xmlTextWriter.WriteElementString(StringTable.Get(61340), recognitionResults.SourceInformation.TypeString);
                    xmlTextWriter.WriteElementString(StringTable.Get(61349), recognitionResults.SourceInformation.Angle.ToString(CultureInfo.InvariantCulture));
                    xmlTextWriter.WriteElementString(StringTable.Get(61360), recognitionResults.SourceInformation.Checksum.ToString(CultureInfo.InvariantCulture));
                    xmlTextWriter.WriteElementString(StringTable.Get(61377), recognitionResults.SourceInformation.Left.ToString(CultureInfo.InvariantCulture));
                    xmlTextWriter.WriteElementString(StringTable.Get(61396), recognitionResults.SourceInformation.Top.ToString(CultureInfo.InvariantCulture));
                    xmlTextWriter.WriteEndElement();
                }
                xmlTextWriter.WriteEndElement();
                xmlTextWriter.WriteStartElement(StringTable.Get(61484));
                // Keeps only barcodes whose page is in this split's page list: with pages {2,3}
                // and barcodes on pages 1, 2 and 3, the page-1 barcode is left out. Here top is
                // written before left, the reverse of the two lists above.
                foreach (CustomBarcode item in barcodes.Where((CustomBarcode barcode) => splitTable.PageNumbers.Contains(barcode.Page)))
                {
                    xmlTextWriter.WriteStartElement(StringTable.Get(61295));
                    xmlTextWriter.WriteElementString(StringTable.Get(61310), item.BarcodeString);
                    xmlTextWriter.WriteElementString(StringTable.Get(61319), item.Page.ToString(CultureInfo.InvariantCulture));
                    xmlTextWriter.WriteElementString(StringTable.Get(61340), item.SourceInformation.TypeString);
                    xmlTextWriter.WriteElementString(StringTable.Get(61349), item.SourceInformation.Angle.ToString(CultureInfo.InvariantCulture));
                    xmlTextWriter.WriteElementString(StringTable.Get(61360), item.SourceInformation.Checksum.ToString(CultureInfo.InvariantCulture));
                    xmlTextWriter.WriteElementString(StringTable.Get(61396), item.SourceInformation.Top.ToString(CultureInfo.InvariantCulture));
                    xmlTextWriter.WriteElementString(StringTable.Get(61377), item.SourceInformation.Left.ToString(CultureInfo.InvariantCulture));
                    xmlTextWriter.WriteEndElement();
                }
                // Recognized text is added inside the same section as a page key plus its text,
                // for every page in the dictionary and not only the split's pages.
                foreach (KeyValuePair<int, string> recognizedTextOnPage in queueData.RecognizedTextOnPages)
                {
                    xmlTextWriter.WriteStartElement(StringTable.Get(61543));
                    xmlTextWriter.WriteElementString(StringTable.Get(61192), recognizedTextOnPage.Key.ToString());
                    xmlTextWriter.WriteElementString(StringTable.Get(61310), recognizedTextOnPage.Value);
                    xmlTextWriter.WriteEndElement();
                }
                xmlTextWriter.WriteEndElement();
                xmlTextWriter.WriteEndElement();
                // Flush and Close write out buffered content and release the file; the success log
                // entry follows only when both return.
                xmlTextWriter.Flush();
                xmlTextWriter.Close();
                Localizer.LogDebug(StringTable.Get(61572) + infoFilePath);
            }
            catch (Exception ex)
            {
                // Failures from the deletion, from creating the writer or from writing any element
                // end here; only the exception message is logged, and nothing is rethrown to the
                // caller.
                Localizer.LogDebug(StringTable.Get(61699) + ex.Message);
            }
        }
    }
}
