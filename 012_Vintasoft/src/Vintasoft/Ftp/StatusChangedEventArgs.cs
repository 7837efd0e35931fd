using System;

namespace Vintasoft.Ftp
{
    /// <summary>
    /// StatusChanged event data.
    /// </summary>
    public sealed class StatusChangedEventArgs : EventArgs
    {

        /// <summary>
        /// All four values are fixed by the constructor and have no setters.
        /// </summary>
        private StatusCode statusCode;

        private string statusString;


        /// <summary>
        /// Error code and status code are stored side by side; the constructor does not check that
        /// they agree.
        /// </summary>
        private ErrorCode errorCode;

        private string errorString;



        
        /// <summary>
        /// Gets the status code of the file uploading.
        /// </summary>
        /// <value>The status code of the file uploading.</value>
        public StatusCode StatusCode
        {
            get
            {
                return statusCode;
            }
        }

        /// <summary>
        /// Gets the description of the status code.
        /// </summary>
        /// <value>The description of the status code.</value>
        public string StatusString
        {
            get
            {
                return statusString;
            }
        }


        /// <summary>
        /// Gets the error code of the file uploading.
        /// </summary>
        /// <value>The error code of the file uploading.</value>
        public ErrorCode ErrorCode
        {
            get
            {
                return errorCode;
            }
        }

        /// <summary>
        /// Gets the description of the error code.
        /// </summary>
        /// <value>The description of the error code.</value>
        public string ErrorString
        {
            get
            {
                return errorString;
            }
        }



        /// <summary>
        /// Both strings are stored as given, so either may be null.
        /// </summary>
        public StatusChangedEventArgs(StatusCode statusCode, string statusString, ErrorCode errorCode, string errorString)
        {
            this.statusCode = statusCode;
            this.statusString = statusString;

            this.errorCode = errorCode;
            this.errorString = errorString;
        }
    }
}
