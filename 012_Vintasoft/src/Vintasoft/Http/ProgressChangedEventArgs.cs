using System;

namespace Vintasoft.Http
{
    /// <summary>
    /// Represents the event data for the ProgressChanged event.
    /// </summary>
    public sealed class ProgressChangedEventArgs : EventArgs
    {
	    #region Fields

        StatusCode _transactionStatusCode;
        string _statusString;

        int _bytesUploaded;
        int _bytesTotal;

	    #endregion
        
        
        #region Properties

        /// <summary>
        /// Gets the status code of transaction state.
        /// </summary>
        public StatusCode StatusCode
        {
            get
            {
                return _transactionStatusCode;
            }
        }

        /// <summary>
        /// Gets the string representation of transaction state.
        /// </summary>
        public string StatusString
        {
            get
            {
                return _statusString;
            }
        }

        /// <summary>
        /// Gets the number of bytes upload to a remote HTTP server.
        /// </summary>
        public int BytesUploaded
        {
            get
            {
                return _bytesUploaded;
            }
        }

        /// <summary>
        /// Gets the number of bytes to upload to a remote HTTP server.
        /// </summary>
        public int BytesTotal
        {
            get
            {
                return _bytesTotal;
            }
        }

        #endregion


        #region Constructors		
		
        /// <summary>
        /// Initializes a new instance of the ProgressChangedEventArgs class.
        /// </summary>
        /// <param name="statusCode">Current transaction state</param>
        /// <param name="statusString">Textual transaction represenataion of transaction state</param>
        /// <param name="bytesTotal">Number of bytes to upload to a remote HTTP server</param>
        /// <param name="bytesUploaded">Number of bytes upload to a remote HTTP server</param>
        public ProgressChangedEventArgs(StatusCode statusCode, string statusString, int bytesTotal, int bytesUploaded)
            : base()
        {
            // Both counts are byte counts of the request body as produced by the form reader, so
            // they include multipart boundaries and field headers, not just file sizes.
            _transactionStatusCode = statusCode;
            _statusString = statusString;

            // BytesTotal is taken from the form content length when posting starts; progress
            // events report values between 0 and this total.
            _bytesTotal = bytesTotal;
            // BytesUploaded grows in steps of the 1024-byte upload buffer; for a 2500-byte body
            // the reported values are 0, 1024, 2048 and then 2500.
            _bytesUploaded = bytesUploaded;
        }

	    #endregion

        
    }
}
