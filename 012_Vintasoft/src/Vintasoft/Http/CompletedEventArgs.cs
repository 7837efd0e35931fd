using System;
using System.Net;

namespace Vintasoft.Http
{
    /// <summary>
    /// Represents the event data for the Completed event.
    /// </summary>
    public sealed class CompletedEventArgs : EventArgs
    {
	    #region Fields

        StatusCode _transactionStatusCode;
        string _statusString;
        int _error;
        string _errorString;
        HttpStatusCode _responseCode;
        string _responseString;
        string _responseContent;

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
        /// Gets the error code.
        /// </summary>
        public int ErrorCode
        {
            get
            {
                return _error;
            }
        }

        /// <summary>
        /// Gets the string description of an HTTP transaction error.
        /// </summary>
        public string ErrorString
        {
            get
            {
                return _errorString;
            }
        }

        /// <summary>
        /// Gets the server provided status code.
        /// </summary>
        public HttpStatusCode ResponseCode
        {
            get
            {
                return _responseCode;
            }
        }

        /// <summary>
        /// Gets the URI of the server response.
        /// </summary>
        public string ResponseString
        {
            get
            {
                return _responseString;
            }
        }

        /// <summary>
        /// Gets the server response content.
        /// </summary>
        public string ResponseContent
        {
            get
            {
                return _responseContent;
            }
        }

        #endregion


        #region Constructors		
		
        /// <summary>
        /// Initializes a new instance of the CompletedEventArgs class.
        /// </summary>
        /// <param name="statusCode">Current transaction state</param>
        /// <param name="statusString">Textual transaction represenataion of transaction state</param>
        /// <param name="responseCode">HTTP status code</param>
        /// <param name="responseString">URI of the server response</param>
        /// <param name="responseContent">Server response content</param>
        /// <param name="errorCode">Error code when encountered error during operation other than HTTP status</param>
        /// <param name="errorString">Error text when encountered error during operation other than HTTP status</param>
        public CompletedEventArgs( StatusCode statusCode, 
                                    string statusString,
                                    HttpStatusCode responseCode, 
                                    string responseString,
                                    string responseContent,
                                    int errorCode, 
                                    string errorString                                    
                                    )
            : base()
        {
            // The instance is immutable once built: every value is fixed here and only read
            // through getters, so handlers on the UI thread see the state as it was when the event
            // was queued.
            _transactionStatusCode = statusCode;
            _statusString = statusString;

            // ResponseCode stays HttpStatusCode.Unused when no response was received, for example
            // after a failure or an abort before the server replied.
            _responseCode = responseCode;
            _responseString = responseString;
            // ResponseContent is the response body decoded as UTF-8; it is empty when the
            // transaction failed before the body was stored.
            _responseContent = responseContent;

            // ErrorCode is 1 whenever the transaction ended with an exception and 0 otherwise;
            // ErrorString then holds the exception message.
            _error = errorCode;
            _errorString = errorString;
        }

	    #endregion
	        
    }
}
