using System;

namespace Vintasoft.Barcode.BarcodeInfo
{
    /// <summary>
    /// Represents a Structured Append character of DataMatrix barcode.
    /// </summary>
    public sealed class DataMatrixStructureAppendCharacter : StructureAppendCharacter
    {

        #region Fields

        private int _fileID;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DataMatrixStructureAppendCharacter"/> class.
        /// </summary>
        /// <param name="symbolPosition">Symbol position value of Structured Append barcode.</param>
        /// <param name="symbolCount">Total number of Structured Append barcodes.</param>
        public DataMatrixStructureAppendCharacter(int symbolPosition, int symbolCount):
            this(symbolPosition, symbolCount, 0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataMatrixStructureAppendCharacter"/> class.
        /// </summary>
        /// <param name="symbolPosition">Symbol position value of Structured Append barcode.</param>
        /// <param name="symbolCount">Total number of Structured Append barcodes.</param>
        /// <param name="fileID">File ID of Structured Append barcodes.</param>
        public DataMatrixStructureAppendCharacter(int symbolPosition, int symbolCount, int fileID)
            : base(symbolPosition, symbolCount)
        {
            // The accepted file ID range is 0 to 64515 inclusive. Zero is the default.
            if (fileID < 0 || fileID > 64515)
                throw new ArgumentOutOfRangeException(App.Strings.BlobTextReader.ReadText302());

            this._fileID = fileID;
        }

        #endregion



        #region Properties


        /// <summary>
        /// Gets the file ID.
        /// </summary>
        /// <value>
        /// File ID.
        /// </value>
        public int FileID
        {
            get 
            { 
                return _fileID; 
            }
        }
        #endregion

    }
}
