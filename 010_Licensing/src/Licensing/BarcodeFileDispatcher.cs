/*
 * Sends a queued file to its output location according to the barcodes found in it. When barcodes
 * exist, the file is copied once per selected barcode to a path built by ErrorFileNamer and
 * SubfolderResolver, and each copy not flagged as failed is passed to FileSizeFormatter.Record.
 * The source is kept if any copy threw. With no barcodes, the file is copied to an error path and
 * then deleted. Both branches are bracketed by PipeNotifier notifications, and the return value
 * comes from a configured number rather than from the outcome.
 */
using System;
using System.IO;
using System.Linq;
using BarcodeOCR.Contracts.Models;
using BarcodeOCR.Contracts.Models.Renaming;
using NLog;

namespace Licensing
{
    internal static class BarcodeFileDispatcher
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        internal static bool ProcessBarcodes(QueueData queueData, CustomBarcode[] barcodes)
        {
            // A null array throws here; an empty one takes the error branch below.
            if (barcodes.Any<CustomBarcode>())
            {
                // The barcode count is appended to the notification text.
                PipeNotifier.SendNotification(Path.GetFileName(queueData.FilePath), ConfigNumbers.Get(9513), ConfigNumbers.Get(9517), StringTable.Get(60167) + barcodes.Length);
                var list = new System.Collections.Generic.List<CustomBarcode>();
                // Set by any copy that throws in the loop, so one failed barcode keeps the source
                // file for all of them.
                bool anyCopyFailed = false;
                if (queueData.ConfigData.ProcessEachValidBarcode)
                {
                    list.AddRange(barcodes);
                }
                else
                {
                    // The branch above guarantees at least one element, and a configured index
                    // picks the single barcode to use.
                    list.Add(barcodes[ConfigNumbers.Get(9521)]);
                }
                foreach (CustomBarcode customBarcode in list)
                {
                    // A first output path is built from the barcode text alone.
                    var splitCommandTableModel = ErrorFileNamer.ResolveOutputPath(queueData, new SplitCommandTableModel(customBarcode.BarcodeString, new System.Collections.Generic.List<int> { ConfigNumbers.Get(9525) }, ConfigNumbers.Get(9529) != 0), ConfigNumbers.Get(9533) != 0);
                    // Passed by ref so the resolver can replace the model. It receives the whole
                    // barcodes array, not just the current barcode.
                    SubfolderResolver.ResolveOutputSubfolder(queueData, barcodes, ref splitCommandTableModel);
                    // The path is resolved a second time only when a subfolder or file name was
                    // set, and its parent directory is created before the copy. CreateDirectory
                    // does nothing if the directory already exists.
                    if (!string.IsNullOrEmpty(splitCommandTableModel.OutputSubFolder) || !string.IsNullOrEmpty(splitCommandTableModel.FileNameWithExtension))
                    {
                        splitCommandTableModel.FullOutputPath = ErrorFileNamer.ResolveOutputPath(queueData, splitCommandTableModel, ConfigNumbers.Get(9537) != 0).FullOutputPath;
                        Directory.CreateDirectory(Path.GetDirectoryName(splitCommandTableModel.FullOutputPath));
                    }
                    // Seeded from configuration, then reassigned in the catch, so Record below
                    // depends on both values.
                    bool failed = ConfigNumbers.Get(9541) != 0;
                    try
                    {
                        Log.Info(StringTable.Get(60172) + Path.GetFileName(splitCommandTableModel.FullOutputPath) + StringTable.Get(60219));
                        // Copy does not overwrite, so an existing destination throws IOException,
                        // which is caught and marks the source as kept.
                        File.Copy(queueData.FilePath, splitCommandTableModel.FullOutputPath);
                    }
                    catch (Exception exception)
                    {
                        // The short message is logged as an error and the full exception with its
                        // stack is logged at trace level.
                        Log.Error(StringTable.Get(60260) + exception.Message);
                        Log.Trace(StringTable.Get(60260) + exception);
                        failed = ConfigNumbers.Get(9545) != 0;
                        anyCopyFailed = true;
                    }
                    if (!failed)
                    {
                        // Records the source and destination paths, the reason name from the
                        // resolved model, and the barcode text.
                        FileSizeFormatter.Record(queueData.ConfigData, ConfigNumbers.Get(9549) != 0, queueData.FilePath, splitCommandTableModel.FullOutputPath, ConfigNumbers.Get(9553), ConfigNumbers.Get(9557), ErrorFileNamer.GetErrorReasonName(splitCommandTableModel.ErrorReason),
                            customBarcode.BarcodeString);
                    }
                }
                Log.Info(StringTable.Get(60321));
                // The source is deleted after the loop only when every copy succeeded.
                if (!anyCopyFailed)
                {
                    File.Delete(queueData.FilePath);
                }
                // The closing notification carries an empty file name and message.
                PipeNotifier.SendNotification("", ConfigNumbers.Get(9561), ConfigNumbers.Get(9565), "");
            }
            else
            {
                PipeNotifier.SendNotification(Path.GetFileName(queueData.FilePath), ConfigNumbers.Get(9569), ConfigNumbers.Get(9573), StringTable.Get(15589));
                // The error path uses a reason cast from a configured number, with no barcode
                // model.
                string path = ErrorFileNamer.GetErrorFilePath(queueData, (ErrorReason)ConfigNumbers.Get(9577), null);
                Log.Debug(StringTable.Get(60432) + path);
                bool failed = ConfigNumbers.Get(9581) != 0;
                try
                {
                    Log.Info(StringTable.Get(60471) + Path.GetFileName(path) + StringTable.Get(60522));
                    // Copy and delete share one try, so a failed copy skips the delete and the
                    // source stays. A failed delete leaves both files in place.
                    File.Copy(queueData.FilePath, path);
                    File.Delete(queueData.FilePath);
                }
                catch (Exception exception)
                {
                    Log.Error(StringTable.Get(60260) + exception.Message);
                    Log.Trace(StringTable.Get(60260) + exception);
                    failed = ConfigNumbers.Get(9585) != 0;
                }
                if (!failed)
                {
                    FileSizeFormatter.Record(queueData.ConfigData, ConfigNumbers.Get(9589) != 0, queueData.FilePath, path,
                        ConfigNumbers.Get(9593), ConfigNumbers.Get(9597),
                        ErrorFileNamer.GetErrorReasonName((ErrorReason)ConfigNumbers.Get(9601)),
                        "");
                    Log.Info(StringTable.Get(60321));
                    File.Delete(queueData.FilePath);
                }
                // The closing notification is sent whether or not the move failed.
                PipeNotifier.SendNotification("", ConfigNumbers.Get(9605), ConfigNumbers.Get(9609), "");
            }
            return ConfigNumbers.Get(9613) != 0;
        }
    }
}
