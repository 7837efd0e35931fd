/*
 * Hook receiving the input and output paths, queue data, filtered barcodes and one split entry; it
 * returns nothing.
 */
using System.ComponentModel.Composition;
using BarcodeOCR.Contracts.Models;

namespace BarcodeOCR.Contracts.Interfaces
{
    public interface IPostSaveFile
    {
        void PostSaveFile(string inputFile, string outputFile, QueueData qd, CustomBarcode[] filteredBarcodes,
            SplitCommandTableModel splitEntry);
    }
}
