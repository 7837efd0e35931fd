/*
 * Hook that may reassign the queue data, split table and page count by ref, and returns a bool.
 */
using System.Collections.Generic;
using BarcodeOCR.Contracts.Models;

namespace BarcodeOCR.Contracts.Interfaces
{
    public interface IPreSplitTable
    {
        bool CreateSplitTable(ref QueueData qd, ref List<SplitCommandTableModel> splitTable, ref int pageCount);
    }
}
