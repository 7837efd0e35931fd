/*
 * Like the post-save hook without an output path: it receives the input path, queue data, filtered
 * barcodes and one split entry.
 */
using System.ComponentModel.Composition;
using BarcodeOCR.Contracts.Models;

namespace BarcodeOCR.Contracts.Interfaces
{
    public interface IPreSaveFile
    {
        void PreSaveFile(string inputFile, QueueData qd, CustomBarcode[] filteredBarcodes,
            SplitCommandTableModel splitEntry);
    }
}
