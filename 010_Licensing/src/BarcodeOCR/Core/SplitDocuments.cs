using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BarcodeOCR.Contracts.Configuration;
using BarcodeOCR.Contracts.Models;
using BarcodeOCR.Contracts.Models.Renaming;
using BarcodeOCR.Core.Collection;
using Licensing;
using Vintasoft.Imaging.Pdf;

namespace BarcodeOCR.Core
{
    /// <summary>
    /// The pipeline driver: watches the folders of every configuration, queues the files that
    /// arrive by priority, reads their barcodes, splits them at the barcode pages and routes the
    /// parts to the destination folder (or the error folder).
    /// </summary>
    internal class SplitDocuments
    {
        private static readonly PriorityQueue<QueueData> queue = new PriorityQueue<QueueData>();
        private static readonly List<ConfigurationWatcher> watchers = new List<ConfigurationWatcher>();
        private static readonly AutoResetEvent fileArrived = new AutoResetEvent(false);
        private static Thread worker;
        private static bool abort;

        /// <summary>
        /// Checks that the watched, destination and error folders of every configuration are
        /// reachable; missing ones are created when asked to.
        /// </summary>
        internal bool ValidateIfAllNetworkFoldersStillExist(bool createMissing)
        {
            bool allExist = true;
            foreach (ConfigurationData cfg in ConfigurationStore.ConfigDataList)
            {
                var folders = new List<string> { cfg.DestinationFolderPath, cfg.ErrorFolderPath };
                folders.AddRange(cfg.WatcherFolderPath.Cast<string>());
                foreach (string folder in folders.Where(f => !string.IsNullOrEmpty(f) && !Directory.Exists(f)))
                {
                    if (createMissing)
                    {
                        Directory.CreateDirectory(folder);
                        continue;
                    }
                    ConfigUpdater.LogError(cfg, "", "Folder not reachable: " + folder);
                    allExist = false;
                }
            }
            return allExist;
        }

        /// <summary>
        /// Creates one watcher per watched folder of every enabled configuration, queues the files
        /// already there and starts the worker that processes the queue.
        /// </summary>
        internal void InitSplitDirectoriesFsw()
        {
            lock (watchers)
            {
                foreach (ConfigurationData cfg in ConfigurationStore.ConfigDataList.Where(c => !c.Disabled))
                {
                    foreach (string folder in cfg.WatcherFolderPath)
                    {
                        var watcher = new ConfigurationWatcher { Path = folder, Settings = cfg };
                        watcher.Created += OnFileCreated;
                        watcher.Renamed += OnFileCreated;
                        watcher.EnableRaisingEvents = true;
                        watchers.Add(watcher);
                        foreach (string file in Directory.GetFiles(folder))
                            Enqueue(file, cfg);
                    }
                }
                if (worker == null)
                {
                    worker = new Thread(ProcessQueue) { IsBackground = true, Name = "SplitDocuments" };
                    worker.Start();
                }
            }
        }

        private void OnFileCreated(object sender, FileSystemEventArgs e)
        {
            Enqueue(e.FullPath, ((ConfigurationWatcher)sender).Settings);
        }

        private static void Enqueue(string file, ConfigurationData cfg)
        {
            if (!ErrorFileNamer.IsSupportedDocumentFile(file))
                return;
            var info = new FileInfo(file);
            var queueData = new QueueData
            {
                FilePath = file,
                ConfigData = cfg,
                FileCreatedTime = info.CreationTime,
                FileLastWriteTime = info.LastWriteTime,
                CompareAbleDate = info.LastWriteTime
            };
            lock (queue)
            {
                if (queue.ToArray().Cast<QueueData>().Any(q => q.FilePath == file))
                    return;
                queue.Enqueue(queueData);
            }
            fileArrived.Set();
        }

        private void ProcessQueue()
        {
            while (true)
            {
                QueueData next = null;
                lock (queue)
                {
                    if (queue.Count > 0)
                        next = queue.Dequeue();
                }
                if (next == null)
                {
                    fileArrived.WaitOne(1000);
                    continue;
                }
                try
                {
                    ProcessFile(next);
                }
                catch (Exception ex)
                {
                    ConfigUpdater.LogError(next.ConfigData, ex.Message, "Processing failed: " + next.FilePath);
                }
            }
        }

        /// <summary>
        /// Processes one queued file: waits until the writer has let go of it, reads its barcodes
        /// and splits it.
        /// </summary>
        internal bool ProcessFile(QueueData queueData)
        {
            queueData.FileProcessStartTime = DateTime.Now;
            WaitUntilReadable(queueData.FilePath);
            int pageCount = IsPdf(queueData.FilePath) ? PdfProcessor.GetPageCount(queueData.FilePath) : ImagePageCounter.CountPages(queueData.FilePath);

            CustomBarcode[] barcodes = new CustomBarcode[0];
            if (!queueData.ConfigData.DoNotSearchForBarcodes)
            {
                // PDF pages are read page by page; images and TIFFs through the queue item reader.
                var reading = new BarcodeReadingService();
                barcodes = (IsPdf(queueData.FilePath)
                    ? reading.ScanPdfPagesWithValidation(queueData.FilePath, queueData, pageCount, queueData.ConfigData.IntelligentMultiAnalysis)
                    : reading.ReadBarcodesFromQueueItem(queueData, false, queue, ref abort, pageCount)) ?? new CustomBarcode[0];
            }
            return SplitFile(queueData, barcodes, pageCount);
        }

        /// <summary>
        /// Splits a file at the pages that carry barcodes and writes each part where its row says;
        /// a file without barcodes goes to the error folder.
        /// </summary>
        internal bool SplitFile(QueueData queueData, CustomBarcode[] barcodes, int pageCount)
        {
            queueData.RecognitionResultsTotal = barcodes.ToList();
            if (barcodes.Length == 0)
            {
                ConfigUpdater.LogInfo(queueData.ConfigData, "No barcode found: " + Path.GetFileName(queueData.FilePath));
                PdfProcessor.MoveToErrorFolder(queueData, ErrorReason.NoBarcode);
                return false;
            }

            List<SplitCommandTableModel> splitTable = CreateSplitTable(queueData, barcodes, pageCount);
            bool allWritten = true;
            for (int i = 0; i < splitTable.Count; i++)
            {
                SplitCommandTableModel row = splitTable[i];
                bool written;
                if (IsPdf(queueData.FilePath))
                    written = SplitPdf(queueData, row, barcodes, i == 0);
                else
                    written = ImageOutputRouter.SplitImageFile(queueData, row, barcodes);
                allWritten &= written;
            }
            if (allWritten)
                File.Delete(queueData.FilePath);
            return allWritten;
        }

        /// <summary>
        /// A new part starts on every page that carries a barcode; the pages before the first
        /// barcode form a part named after the file. Barcode pages are left out when the
        /// configuration skips them.
        /// </summary>
        internal List<SplitCommandTableModel> CreateSplitTable(QueueData queueData, CustomBarcode[] barcodes, int pageCount)
        {
            var table = new List<SplitCommandTableModel>();
            SplitCommandTableModel current = null;
            for (int page = 1; page <= pageCount; page++)
            {
                CustomBarcode barcode = barcodes.FirstOrDefault(b => b.Page == page);
                if (barcode != null && !queueData.ConfigData.NoSplitScanCompleteDocument || current == null)
                {
                    string name = barcode != null ? barcode.BarcodeString : Path.GetFileNameWithoutExtension(queueData.FilePath);
                    current = new SplitCommandTableModel(name, new List<int>(), false);
                    table.Add(current);
                    if (barcode != null && queueData.ConfigData.SkipBarcodePages)
                    {
                        current.CountOfRemovedPages++;
                        continue;
                    }
                }
                current.PageNumbers.Add(page);
            }
            table.RemoveAll(row => row.PageNumbers.Count == 0);
            for (int i = 0; i < table.Count; i++)
                ErrorFileNamer.ResolveOutputPath(queueData, table[i], i == 0);
            return table;
        }

        /// <summary>
        /// Writes the pages of one row as a PDF document.
        /// </summary>
        private static bool SplitPdf(QueueData queueData, SplitCommandTableModel row, CustomBarcode[] barcodes, bool firstPage)
        {
            return PdfProcessor.WriteSplitPdf(queueData, row, barcodes, firstPage, true, path =>
            {
                using (var source = new PdfDocument(queueData.FilePath, true))
                using (var part = new PdfDocument())
                {
                    foreach (int page in row.PageNumbers)
                        part.Pages.Add(source.Pages[page - 1]);
                    part.Save(path);
                }
            });
        }

        private static bool IsPdf(string file)
        {
            return string.Equals(Path.GetExtension(file), ".pdf", StringComparison.OrdinalIgnoreCase);
        }

        private static void WaitUntilReadable(string file)
        {
            for (int attempt = 0; attempt < 60; attempt++)
            {
                try
                {
                    using (File.Open(file, FileMode.Open, FileAccess.Read, FileShare.None))
                        return;
                }
                catch (IOException)
                {
                    Thread.Sleep(500);
                }
            }
        }
    }
}
