using System;

using Vintasoft.Barcode.BarcodeInfo;

namespace Vintasoft.Barcode.BarcodeInfo
{
    /// <summary>
    /// Represents a Structured Append character of Aztec barcode.
    /// </summary>
    public sealed class AztecStructureAppendCharacter : StructureAppendCharacter
    {

        #region Fields

        /// <summary>
        /// Stays empty when the two-argument constructor is used.
        /// </summary>
        private string _messageID;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AztecStructureAppendCharacter"/> class.
        /// </summary>
        /// <param name="symbolPosition">Symbol position value of Structured Append barcode.</param>
        /// <param name="symbolCount">Total number of Structured Append barcodes.</param>
        public AztecStructureAppendCharacter(int symbolPosition, int symbolCount):
            this(symbolPosition, symbolCount, "")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AztecStructureAppendCharacter"/> class.
        /// </summary>
        /// <param name="symbolPosition">Symbol position value of Structured Append barcode.</param>
        /// <param name="symbolCount">Total number of Structured Append barcodes.</param>
        /// <param name="messageID">Message ID.</param>
        public AztecStructureAppendCharacter(int symbolPosition, int symbolCount, string messageID) :
            base(symbolPosition, symbolCount)
        {
            // A message ID that contains the ReadText305 text is rejected. Null and empty IDs pass
            // this check.
            if (messageID != null && messageID.Contains(App.Strings.BlobTextReader.ReadText305()))
                throw new ArgumentOutOfRangeException(App.Strings.BlobTextReader.ReadText306());
            this._messageID = messageID;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the message ID.
        /// </summary>
        /// <value>
        /// Message ID.
        /// </value>
        public string MessageID
        {
            get
            {
                return _messageID;
            }
        }

        #endregion

    }
}
