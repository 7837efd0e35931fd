using System;

namespace Vintasoft.Ftp
{
    /// <summary>
    /// Represents the data for a ProgressChanged event.
    /// </summary>
    public sealed class ProgressChangedEventArgs : EventArgs
    {

        private StatusCode statusCode;

        private string statusString;


        /// <summary>
        /// Both counts are int, so sizes above 2147483647 bytes cannot be represented.
        /// </summary>
        private int bytesUploaded;

        /// <summary>
        /// For a percentage, 512 uploaded of 2048 total gives 25; a total of 0 must be handled by
        /// the reader to avoid dividing by zero.
        /// </summary>
        private int bytesTotal;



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
        /// <value>
        /// The description of the status code.
        /// </value>
        public string StatusString
        {
            get
            {
                return statusString;
            }
        }


        /// <summary>
        /// Gets the bytes uploaded.
        /// </summary>
        /// <value>The bytes uploaded.</value>
        public int BytesUploaded
        {
            get
            {
                return bytesUploaded;
            }
        }

        /// <summary>
        /// Gets the total bytes to upload.
        /// </summary>
        /// <value>The total bytes to upload.</value>
        public int BytesTotal
        {
            get
            {
                return bytesTotal;
            }
        }


        /// <summary>
        /// The parameters run total then uploaded, the reverse of the property order; both are int,
        /// so swapped arguments still compile. No check keeps uploaded at or below total.
        /// </summary>
        public ProgressChangedEventArgs(StatusCode statusCode, string statusString, int bytesTotal, int bytesUploaded)
        {
            this.statusCode = statusCode;
            this.statusString = statusString;

            this.bytesTotal = bytesTotal;
            this.bytesUploaded = bytesUploaded;
        }
    }
}
