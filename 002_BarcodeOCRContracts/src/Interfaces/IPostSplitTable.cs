/*
 * Hook that may replace the queue data, barcode array, split table and page count, since all four
 * are passed by ref.
 */
using System.Collections.Generic;
using BarcodeOCR.Contracts.Models;

namespace BarcodeOCR.Contracts.Interfaces
{
    public interface IPostSplitTable
    {
        void ChangeSplitTable(ref QueueData qd, ref CustomBarcode[] filteredBarcodes,
            ref List<SplitCommandTableModel> splitTable, ref int pageCount);
    }
}
