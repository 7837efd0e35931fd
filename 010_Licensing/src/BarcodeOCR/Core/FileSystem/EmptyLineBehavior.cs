using System;
using System.Resources;

namespace BarcodeOCR.Core.FileSystem
{
    /// <summary>
    /// Describes the behavior to be taken when processing excel spreadsheets
    /// containting empty lines or missing entries for the row.
    /// </summary>
    public enum EmptyLineBehavior
    {
        /// <summary>
        /// Negative to the empty line/cell returns a null value
        /// </summary>
        NoColumns,

        /// <summary>
        /// Negative to the empty line/cell returns either '<see cref="String.Empty"/>' or null for numeric values
        /// </summary>
        EmptyColumn,

        /// <summary>
        /// Omit the empty line/cell as if it was not there
        /// </summary>
        Ignore,

        /// <summary>
        /// The first empty line/cell will cancel the iteration
        /// </summary>
        EndOfFile
    }
}
