/*
 * Describes one output document of a split: the barcode text, the pages it takes, its error status
 * and reason, removed-page count and output location. ToString builds a one-line log form and uses
 * ToStringList to join the page numbers.
 */
using System.Collections.Generic;
using System.Text;

namespace BarcodeOCR.Contracts.Models
{
    public class SplitCommandTableModel
    {
        /// <summary>
        /// Stores the given list reference itself, so later changes by the caller show up here, and
        /// a null list stays null; the parameterless constructor starts with an empty list instead.
        /// </summary>
        public SplitCommandTableModel(string barcodeText, List<int> pageNumbers, bool isErrorDocument)
        {
            this.BarcodeText = barcodeText;
            this.PageNumbers = pageNumbers;
            this.IsErrorDocument = isErrorDocument;
        }
        public SplitCommandTableModel()
        {
            this.PageNumbers = new List<int>();
        }

        public string BarcodeText { get; set; }
        public List<int> PageNumbers { get; set; }
        public int CountOfRemovedPages { get; set; }
        public bool IsErrorDocument { get; set; }
        public string OutputSubFolder { get; set; }
        public string FileNameWithExtension { get; set; }

        public string FullOutputPath { get; set; }
        public Renaming.ErrorReason ErrorReason { get; set; }

        public override string ToString()
        {
            return "SplitCommand: '" + BarcodeText + "' [" + IsErrorDocument + "], [" + OutputSubFolder + "], [" + FileNameWithExtension + "] => " +
                ToStringList(this.PageNumbers, ",");
        }

        /// <summary>
        /// Puts the delimiter only between elements: [1,2,3] with "," gives "1,2,3", and an empty
        /// list gives "". A null list throws, which also makes ToString throw when PageNumbers is
        /// null.
        /// </summary>
        public string ToStringList<T>(IEnumerable<T> list, string delimiter)
        {
            StringBuilder sb = new StringBuilder();
            string separator = string.Empty;
            foreach (T element in list)
            {
                sb.Append(separator).Append(element);
                separator = delimiter;
            }
            return sb.ToString();
        }
    }
}
