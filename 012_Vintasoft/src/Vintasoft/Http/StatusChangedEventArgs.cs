using System;

using System.Net;

namespace Vintasoft.Http
{
    /// <summary>
    /// Represents the event data for the StatusChanged event.
    /// </summary>
    public sealed class StatusChangedEventArgs : EventArgs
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
        /// Initializes a new instance of the StatusChangedEventArgs class
        /// </summary>
        /// <param name="statusCode">Current transaction state</param>
        /// <param name="statusString">Textual transaction represenataion of transaction state</param>
        /// <param name="responseCode">HTTP status code</param>
        /// <param name="responseString">URI of the server response</param>
        /// <param name="responseContent">Server response content</param>
        /// <param name="errorCode">Error code when encountered error during operation other than HTTP status</param>
        /// <param name="errorString">Error text when encountered error during operation other than HTTP status</param>
        public StatusChangedEventArgs(  StatusCode statusCode, 
                                        string statusString, 
                                        int errorCode, 
                                        string errorString, 
                                        HttpStatusCode responseCode, 
                                        string responseString, 
                                        string responseContent)
            : base()
        {
            // Unlike CompletedEventArgs, the error values come before the response values in this
            // constructor's parameter list, so callers must pass arguments in this order.
            _transactionStatusCode = statusCode;
            _statusString = statusString;

            // This event is raised on every state change except Completed, so the response values
            // are normally still the reset values: Unused and empty strings.
            _responseCode = responseCode;
            _responseString = responseString;
            _responseContent = responseContent;

            // The error values here are the ones left from the last reset; an error is reported
            // through the Completed event, not through this one.
            _error = errorCode;
            _errorString = errorString;
        }

	    #endregion
	    
    }
}
