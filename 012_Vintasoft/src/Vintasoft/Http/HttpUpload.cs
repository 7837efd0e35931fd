using System;
using System.ComponentModel;
using System.Text;
using System.Net;
using System.IO;
using System.Globalization;
using System.Runtime.InteropServices;

using Vintasoft.Twain;

namespace Vintasoft.Http
{
    /// <summary>
    /// Provides asynchronous support for submitting form data to remote HTTP server.
    /// </summary>
    [ComVisible(true)]
    [LicenseProvider(typeof(Vintasoft.Twain.VintasoftLicenseProvider))]
    public sealed partial class HttpUpload
    {
        #region Fields

        /// <summary>
        /// Defines the controls (ProgressChanged, StatusChanged and Completed) events invoker.
        /// </summary>
        ISynchronizeInvoke _eventSynchronizer;

        /// <summary>
        /// Defines the size of the data buffer.
        /// </summary>
        const int UploadBufferSize = 1024;

        /// <summary>
        /// Defines the default HTTP port.
        /// </summary>
        const int DefaultHttpPort = 80;

        /// <summary>
        /// Defines the default HTTPS port.
        /// </summary>
        const int DefaultHttpsPort = 443;

        /// <summary>
        /// Defines the default time-out value.
        /// </summary>
        const int DefaultHttpTimeout = 100;

        /// <summary>
        /// Defines the default number of automatic redirections.
        /// </summary>
        const int DefaultHttpMaximumAutomaticRedirections = 5;

        /// <summary>
        /// Defines the maximum number of automatic redirections.
        /// </summary>
        const int MaximumHttpRedirections = 50;

        /// <summary>
        /// Holds the URL where the data will be posted.
        /// </summary>
        string _url;


        /// <summary>
        /// Holds the referer URL.	
        /// </summary>
        string _referer;
        
        /// <summary>
        /// Holds the HTTP proxy host address.
        /// </summary>
        string _proxyHost = null;
        /// <summary>
        /// Holds the HTTP proxy port.
        /// </summary>
        int _proxyPort = DefaultHttpPort;

        /// <summary>
        /// Holds the HTTP proxy user name.
        /// </summary>
        string _proxyUser = null;
        /// <summary>
        /// Holds the HTTP proxy password.
        /// </summary>
        string _proxyPassword = null;

        /// <summary>
        /// Holds the cookies that came back from the server as a http string.
        /// </summary>
        string _cookieHeader = null;


        /// <summary>
        /// Holds the time-out value.
        /// </summary>
        int _timeout = DefaultHttpTimeout;

        /// <summary>
        /// Holds a value indicating whether default credentials are used.
        /// </summary>
        bool _useDefaultCredentials = false;
        /// <summary>
        /// Holds the credentials for HTTP server.
        /// </summary>
        ICredentials _credentials = null;
        /// <summary>
        /// Holds a value indicating whether the request follows redirection response.
        /// </summary>
        Boolean _allowAutoRedirect = true;
        /// <summary>
        /// Holds the maximum number of redirections.
        /// </summary>
        int _maximumAutomaticRedirections = DefaultHttpMaximumAutomaticRedirections;


        /// <summary>
        /// Holds the last know transaction status message.
        /// </summary>
        StatusCode _transactionStatusCode = StatusCode.None;

        /// <summary>
        /// Holds the HTTP error code.
        /// </summary>
        int _error = 0;

        /// <summary>
        /// Holds the HTTP error text.
        /// </summary>
        string _errorString;


        /// <summary>
        /// Holds the the http status code.
        /// </summary>
        System.Net.HttpStatusCode _responseCode;

        /// <summary>
        /// Holds the URI of the http response.
        /// </summary>
        string _responseString;

        /// <summary>
        /// Holds the http response string.	
        /// </summary>
        string _responseContent;


        /// <summary>
        /// Holds the total amount of bytes to upload.
        /// </summary>
        int _bytesTotal = 0;
        /// <summary>
        /// Holds the amount of bytes already uploaded.
        /// </summary>
        int _bytesUploaded = 0;


        /// <summary>
        /// Holds the exception which is thrown during previous http transaction.
        /// </summary>
        Exception _transactionException;
        /// <summary>
        /// Holds the http request of last http transaction.
        /// </summary>    
        HttpWebRequest _lastHttpRequest = null;
        /// <summary>
        /// Holds the server response of last http transaction.
        /// </summary>
        HttpServerResponse _lastServerResponse;
        /// <summary>
        /// Holds the message parts of last http message.
        /// </summary>        
        FormContentMessage _lastHttpMessage;
        /// <summary>
        /// The current transaction state.
        /// </summary>
	    StatusCode _httpTransactionState = StatusCode.None;
        /// <summary>
        /// Holds the HTTP proxy.
        /// </summary>
        IWebProxy _httpProxy = null;

        /// <summary>
        /// Holds the combined length of the user-defined HTTP headers of the request,
        /// plus the lengths of the separating colons and white space 
        /// but not including the carriage returns and line feed after each header.
        /// </summary>
        int _httpHeaderLength = 0;

        #endregion


        #region Properties

        /// <summary>
        /// Gets or sets the URL to upload data.
        /// </summary>
        /// <value>Holds the URL to upload data.</value>
        public string Url
        {
            get
            {
                return _url;
            }
            set
            {
                _url = value;
            }
        }


        /// <summary>
        /// Gets or sets the URL of resource that linked to requested resource.
        /// </summary>
        /// <value>Holds the referer URL.</value>
        public string Referer
        {
            get
            {
                return _referer;
            }
            set
            {
                _referer = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the host or IP address of HTTP proxy to use.
        /// </summary>
        /// <value>Holds the host or IP address of HTTP proxy to use.</value>
        public string ProxyHost
        {
            get
            {
                return _proxyHost;
            }
            set
            {
                _proxyHost = value;
            }
        }

        /// <summary>
        /// Gets or sets the TCP port of HTTP proxy to use.
        /// </summary>
        /// <value>Holds the TCP port of HTTP proxy to use.</value>
        public int ProxyPort
        {
            get
            {
                return _proxyPort;
            }
            set
            {
                _proxyPort = value;
            }
        }

        /// <summary>
        /// Gets or sets the user name to proxy authentication.
        /// </summary>
        /// <value>Holds the user name for proxy authentication.</value>
        /// <remarks>
        /// Can be null.
        /// <para><b>Warning:</b> If user name is incorrect, the result of HTTP proxy authentication is undefined.</para>		
        /// </remarks>
        public string ProxyUser
        {
            get
            {
                return _proxyUser;
            }
            set
            {
                _proxyUser = value;
            }
        }

        /// <summary>
        /// Gets or sets the password to proxy authentication.
        /// </summary>
        /// <value>Holds the password for proxy authentication.</value>
        /// <remarks>
        /// Can be null. 
        /// <para><b>Warning:</b> If password is incorrect, the result of HTTP proxy authentication is undefined.</para>	
        /// </remarks>
        public string ProxyPassword
        {
            get
            {
                return _proxyPassword;
            }
            set
            {
                _proxyPassword = value;
            }
        }

        /// <summary>
        /// Gets or sets the Cookie in http string format.
        /// </summary>
        /// <value>Holds the Cookie in http string format.</value>
        public string CookieHeader
        {
            get { return _cookieHeader; }
            // Semicolons are turned into commas because CookieContainer.SetCookies splits multiple
            // cookies on commas; a null value throws NullReferenceException here.
            set { _cookieHeader = value.Replace(';', ','); }
        }


        /// <summary>
        /// Gets or sets the amount of time, in milliseconds, to wait for a response after a form has
        /// been sent to the Internet resource.
        /// </summary>
        /// <value>Holds the time-out value.</value>
        public int Timeout
        {
            get
            {
                return _timeout;
            }
            set
            {
                _timeout = value;
            }
        }

        /// <summary>
        /// Gets or sets a Boolean value that indicates whether default credentials
        /// are used for HTTP authentication.
        /// </summary>
        /// <value>
        /// <b>True</b> if the default credentials are used to communication with HTTP server; <b>false</b> otherwise?
        /// </value>
        public bool UseDefaultCredentials
        {
            get
            {
                return _useDefaultCredentials;
            }
            set
            {
                _useDefaultCredentials = value;
            }
        }

        /// <summary>
        /// Gets or sets authentication information for HTTP server.
        /// </summary>
        /// <value>Holds the credentials.</value>
        /// <remarks>
        /// Can be null.
        /// </remarks>
        public ICredentials Credentials
        {
            get
            {
                return _credentials;
            }
            set
            {
                _credentials = value;
            }
        }

        /// <summary>
        /// Gets or sets a Boolean value indicating whether the request
        /// follows redirection response. 
        /// </summary>
        /// <value>
        /// True if the request should automatically follow redirections that are returned
        /// by the server to which this request is sent; otherwise, false. 
        /// The default is true.
        /// </value>
        public bool AllowAutoRedirect
        {
            get
            {
                return _allowAutoRedirect;
            }
            set
            {
                _allowAutoRedirect = value;
            }
        }

        /// <summary>
        /// Gets or sets maximum amout of accessed through HTTP redirection. 
        /// </summary>
        /// <value>
        /// Maximum number of redirection the request follows. 
        /// This property is ignored if the AllowAutoRedirect property is false. 
        /// The default is 5.
        /// </value>
        public int MaximumAutomaticRedirections
        {
            get
            {
                return _maximumAutomaticRedirections;
            }
            set
            {
                // Zero or negative values fall back to the default of 5 rather than being
                // rejected, and values above 50 are capped, so the request is always given a count
                // between 1 and 50.
                if (value <= 0)
                    value = DefaultHttpMaximumAutomaticRedirections;

                if (value > MaximumHttpRedirections)
                    value = MaximumHttpRedirections;

                _maximumAutomaticRedirections = value;
            }
        }


        /// <summary>
        /// Gets current status of data uploading.
        /// </summary>
        /// <remarks>
        /// If the transaction is completed, but no response code is received from the server, 
        /// the property returns <see cref="StatusCode.WaitingResponse"/>.
        /// </remarks>
        public StatusCode StatusCode
        {
            get
            {
                // Completed with Unused means the transaction ended without a server status, such
                // as after an error or abort, so callers are told it is still waiting for a
                // response.
                if (_transactionStatusCode == StatusCode.Completed &&
                    _responseCode == HttpStatusCode.Unused)
                    return StatusCode.WaitingResponse;

                return _transactionStatusCode;
            }
        }

        /// <summary>
        /// Gets the status string.
        /// </summary>
        public string StatusString
        {
            get
            {
                // The text follows the internal transaction state, which can differ from
                // StatusCode above in the Completed-without-response case.
                switch (this.CurrentHttpTransactionState)
                {
                        case StatusCode.SendingRequest:
                            return Resources.Sentence2;
                        case StatusCode.Sending:
                            return Resources.Sentence3;

                        case StatusCode.WaitingResponse:
                            return Resources.Sentence4;
                        case StatusCode.Receiving:
                            return Resources.Sentence5;

                        case StatusCode.Completed:
                            return Resources.Sentence6;

                        case StatusCode.Aborting:
                            return Resources.Sentence7;

                        default:
                            return Resources.Sentence8;

                }
            }
        }

        /// <summary>
        /// Gets the error code.
        /// </summary>
        /// <value>Holds an error code.</value>
        public int ErrorCode
        {
            get
            {
                return _error;
            }
        }

        /// <summary>
        /// Gets the string definituion of an error which was happend during posting.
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
        /// <value>Holds the server status code.</value>
        public System.Net.HttpStatusCode ResponseCode
        {
            get
            {
                return _responseCode;
            }
        }

        /// <summary>
        /// Gets the URI of the server response.
        /// </summary>
        /// <value>Holds the URI of the server response.</value>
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
        /// <value>Holds the server response content.</value>
        public string ResponseContent
        {
            get
            {
                return _responseContent;
            }
        }


        /// <summary>
        /// Gets the total amount of bytes 
        /// which posted to remote HTTP server.
        /// </summary>
        public int BytesTotal
        {
            get { return _bytesTotal; }
        }

        /// <summary>
        /// Gets the total amount of bytes 
        /// which uploaded to remote HTTP server.
        /// </summary>
        public int BytesUploaded
        {
            get { return _bytesUploaded; }
        }

        /// <summary>
        /// Gets or sets the combined length of the user-defined HTTP headers of the request.
        /// </summary>
        internal int HttpHeaderLength
        {
            get { return _httpHeaderLength; }
            set { _httpHeaderLength = value; }
        }

        #endregion
		
	    
        #region Constructor

        /// <summary>
        ///	Initializes a new instance of the HttpUpload class.
        /// </summary>
        public HttpUpload()
        {
            // With no synchronizer, no StatusChanged, ProgressChanged or Completed event is ever
            // raised, because every fire method returns early on null.
            _eventSynchronizer = null;  
            // Each instance starts with an empty multipart form encoded as UTF-8; fields are
            // appended to it until the next post completes.
            _lastHttpMessage = new FormContentMessage(ContentMessageRepresentation.PostMultiPart, Encoding.UTF8, new FormContentMessageProcessorComponentCreator());

            // try to lock interface
            try
            {
                // License validation is done under the global lock, and Unlock in finally runs
                // even when Validate throws, so a failed validation does not leave the lock held.
                TwainGlobalSettings.Lock();

                //  throws an exception, if a license is not found
                LicenseManager.Validate(this.GetType(), this);
            }
            finally
            {
                TwainGlobalSettings.Unlock();
            }
        }



        /// <summary>
        /// Initializes a new instance of the HttpUpload class.
        /// </summary>
        /// <param name="eventSynchronizer">The object that used for controls events invoking.</param>
        /// <remarks>
        /// If null is provided, no events are fired.
        /// </remarks>
        public HttpUpload( ISynchronizeInvoke eventSynchronizer )
        {
            // Unlike the parameterless constructor, this one resets the public result values right
            // away, so ErrorString and the response values are defined before the first post.
            PrivateResetTransactionState();
            _eventSynchronizer = eventSynchronizer;
            _lastHttpMessage = new FormContentMessage(ContentMessageRepresentation.PostMultiPart, Encoding.UTF8, new FormContentMessageProcessorComponentCreator());

            // try to lock interface
            try
            {
                TwainGlobalSettings.Lock();

                //  throws an exception, if a license is not found
                LicenseManager.Validate(this.GetType(), this);
            }
            finally
            {
                TwainGlobalSettings.Unlock();
            }
        }

        #endregion


        #region Methods

        /// <summary>
        /// Adds a text field with the specified name and value to the message.
        /// </summary>		
        /// <param name="fieldName">Name of field.</param>
        /// <param name="fieldValue">Value of field.</param>
        /// <returns>True.</returns>
        public bool AddTextField(string fieldName, string fieldValue)
        {
            // Null names or values are rejected before the field is created; empty strings are
            // accepted.
            if (fieldName == null || fieldValue == null)
                throw new Exception(Resources.Sentence11);

            // Fields are sent in the order they are added, because each one is appended to the end
            // of the message.
            FormContentMessageComponent field = (FormContentMessageComponent)_lastHttpMessage.CreateFormField(new FieldInfo(fieldName, fieldValue, FieldType.Text));

            _lastHttpMessage.Components.AddComponentToEnd(field);

            return true;
        }

        /// <summary>
        /// Adds a file field with the specified name and value to the message.
        /// </summary>		
        /// <param name="fieldName">Name of field.</param>
        /// <param name="fieldValue">Value of field.</param>
        /// <param name="memoryStream">Memory stream that contains actual file contents.</param>
        /// <returns>True.</returns>
        public bool AddFileField(string fieldName, string fieldValue, MemoryStream memoryStream)
        {
            if (fieldName == null || fieldValue == null || memoryStream == null)
                throw new Exception(Resources.Sentence10);

            // The cast requires the message's component creator to return a file component for
            // FieldType.File.
            FormContentMessageComponentFile field = (FormContentMessageComponentFile)_lastHttpMessage.CreateFormField(new FieldInfo(fieldName, fieldValue, FieldType.File));

            field.FileName = fieldValue;
            // The stream is kept by reference and read at send time, so the caller must not
            // dispose or change it until Completed is raised.
            field.MemoryStream = memoryStream;

            _lastHttpMessage.Components.AddComponentToEnd(field);

            return true;
        }


        /// <summary>
        /// Sends a text and files (all the files that was added by method <see cref=" AddFileField "/>) 
        /// to the Internet resource specified by a Url asynchronously.
        /// </summary>
        /// <returns>True if all required information exists; false otherwise.</returns>
        public bool PostData()
        {
            // Results of the previous transaction are cleared before validation, so a post that
            // throws here still leaves the public results reset.
            PrivateResetTransactionState();

            string errorString = Resources.Sentence12;

            if (_url == null)
                throw new Exception(errorString);

            if (_url.Length == 0)
                throw new Exception(errorString);

            _httpProxy = null;
            // A proxy is rebuilt on every post from the current properties; with ProxyHost null
            // the request uses the default system proxy behaviour.
            if (_proxyHost != null)
            {
                // A zero or negative port is replaced with 80 and written back to the property.
                if (_proxyPort <= 0)
                    _proxyPort = HttpUpload.DefaultHttpPort;

                // Port 443 uses the host-and-port constructor, while any other port builds a proxy
                // address string and bypasses the proxy for local addresses.
                if (_proxyPort == HttpUpload.DefaultHttpsPort)
                    _httpProxy = new WebProxy(_proxyHost, HttpUpload.DefaultHttpsPort);
                else
                    _httpProxy = new WebProxy(Resources.Sentence13 + _proxyHost + Resources.Sentence14 + _proxyPort.ToString(CultureInfo.InvariantCulture), true);				

                // Proxy credentials are set only when a user name is given; the password may be
                // null.
                if (_proxyUser != null)
                {
                    _httpProxy.Credentials = new NetworkCredential(_proxyUser, _proxyPassword, Resources.Sentence9);
                }
            }

            if (_cookieHeader != null)
            {
                _lastHttpMessage.CookieContainer = new CookieContainer();
                // Cookies are bound to the target URL, so an invalid Url throws UriFormatException
                // here, before any request is made.
                _lastHttpMessage.CookieContainer.SetCookies(new Uri(_url), _cookieHeader);
            }

            // The body length is cast to int, so a form longer than int.MaxValue bytes would give
            // a wrong total.
            _bytesTotal = (int)_lastHttpMessage.ContentLength;
            _bytesUploaded = 0;

            // This throws InvalidHttpTransactionStateException if another transaction is still
            // running, so one instance can handle only one post at a time.
            PrivateBeforePostingDataClearBuffers();

            // The request is only started here; errors from the network are reported through
            // Completed and not thrown to the caller.
            PrivateSendPostRequest(_url, _lastHttpMessage);

            return true;
        }

        /// <summary>
        /// Terminates current HTTP transaction.
        /// </summary>
        public void Abort()
        {
            // If object is in initial, aborting or completed state,
            // then transaction is considered complete already and
            // abort request does not perform anything.
            lock (this)
            {
                // Abort does nothing unless a transaction is in progress; setting Aborting under
                // the lock makes concurrent Abort calls act only once.
                if (this.CurrentHttpTransactionState == StatusCode.None 
                    || this.CurrentHttpTransactionState == StatusCode.Completed 
                    || this.CurrentHttpTransactionState == StatusCode.Aborting)
                    return;

                // Setting Aborting makes each async callback throw on its next check, which ends
                // the transaction through the failure path.
                this.CurrentHttpTransactionState = StatusCode.Aborting;
            }


            // Create an instance of the HttpRequestAbortor method,
            // and invoke it asynchronously.

            HttpRequestAbortor httpRequestAbortor = new HttpRequestAbortor( this.PrivateAbortOfHttpRequest );
            // The request is aborted on a thread-pool thread so that Abort returns at once to the
            // caller's thread.
            httpRequestAbortor.BeginInvoke( _lastHttpRequest, null, null );
        }

        #endregion


        #region Internal methods

        /// <summary>
        /// Resets transaction state.
        /// </summary>
	    private void PrivateResetTransactionState()
	    {
            _transactionStatusCode = StatusCode.None;

            _error = 0;
            // The error string is reset to a resource text, not to null, so ErrorString never
            // returns null after a reset.
            _errorString = Resources.Sentence15;

            // Unused marks that no server status has been received; StatusCode relies on this
            // value.
            _responseCode = System.Net.HttpStatusCode.Unused;
            _responseString = string.Empty;
            _responseContent = string.Empty;

            _bytesTotal = 0;
            _bytesUploaded = 0;
	    }


        /// <summary>
        /// Sets number of bytes are already uploaded.
        /// </summary>
        /// <param name="bytesUploaded">Number of bytes are already uploaded.</param>
        private void PrivateSetProgress(int bytesUploaded)
        {
            // The progress event is raised after every update, including resets to 0.
            _bytesUploaded = bytesUploaded;
            PrivateFireProgressChanged();
        }


        /// <summary>
        /// Before posting request clear all buffers: clear the data packet and clear the 
        /// response buffers.
        /// </summary>
        private void PrivateBeforePostingDataClearBuffers()
        {
            lock( this )
            {
                // If form is already in the initial state, only the previous error needs clearing.
                if (CurrentHttpTransactionState == StatusCode.None)
                {
                    _transactionException = null;
                    return;
                }

                // Completed state, means that all read buffers are already destroyed and
                // cleared when object goes in Completed state.
                // Note, that in case of sending stage of request or receiving state of response
                // is interrupted by exception and set to appropriate state, all stream an
                // request objects are destroyed and resources are freed. Aborting state,
                // means that aborting procedure has reached its completion already, and now
                // object is waiting for destruction of HTTP request. It supposed that all needed
                // objects are destroyed both in all error cases and aborting of procedure 
                // procedure. Therefore no cleaning is required.
                if (CurrentHttpTransactionState == StatusCode.Completed || _transactionException != null)
                {
                    // Clear local transaction information.
                    PrivateSetProgress(0);                
                    CurrentHttpTransactionState = StatusCode.None;
                    _transactionException = null;
                }
                // In case form is sending some other state it then it is senseless to
                // reinitialize it because there will be no notification about previous
                // transaction and object will be filled with garbage data either stated
                // or received during processing which has nor reason anymore and what will 
                // break all object functionality.
                else
                {
                    // Throw exception that announces that this object does not 
                    // support multiple simultaneous posting.
                    throw new Exceptions.InvalidHttpTransactionStateException(
                        string.Format(CultureInfo.InvariantCulture,
                        Resources.Sentence16)
                        );
                }

                // Clear last http response.
                if (_lastHttpRequest != null)
                {
                    // The old request is dropped so that a later Abort cannot act on a finished
                    // request.
                    _lastHttpRequest = null;
                }

                // Fire change of http transaction status to notify about change of the status of the HTTP transaction.
                CurrentHttpTransactionState = StatusCode.None;
            }
        }

        /// <summary>
        /// Sends a HTTP request that contains a concatenation of all form fields
        /// now added to field. 
        /// </summary>
        /// <param name="url">The application-specific action.</param>
        /// <param name="formMessage">The form contents.</param>
        private void PrivateSendPostRequest( string url, FormContentMessage formMessage )
        {
            lock( this )
            {
                // The state must be None here, which PrivateBeforePostingDataClearBuffers has just
                // ensured; this guards against a second post slipping in.
                if( CurrentHttpTransactionState != StatusCode.None )
                    throw new Exceptions.InvalidHttpTransactionStateException(
                        string.Format( CultureInfo.InvariantCulture,
                        Resources.Sentence17,
                        StatusCode.None )
                        );

                // Initialize http object.
                try
                {
                    _lastHttpRequest = PrivateInitializeHttpWebRequest( url );					
                    // Explicit credentials, when set, are applied after UseDefaultCredentials.
                    _lastHttpRequest.UseDefaultCredentials =  _useDefaultCredentials;
                    if (_credentials != null)
                        _lastHttpRequest.Credentials = _credentials;
                }
                catch( Exception exception )
                {
                    // Errors in creating the request, such as an unsupported URL scheme, are
                    // reported through Completed like any other transaction error.
                    PrivateHandleHttpTransactionFailure( null, exception );
                    return;
                }


                // Initialize transaction state.
                HttpTransactionState httpTransactionState;
                // Without a form message the transaction skips sending and waits for a response
                // only.
                if( formMessage != null )
                    httpTransactionState = new HttpTransactionState(_lastHttpRequest, formMessage, UploadBufferSize);
                else
                    httpTransactionState = new HttpTransactionState(_lastHttpRequest, UploadBufferSize);

                // Start asynchronous operation.
                HttpSenderThreadInvoker httpSenderThreadInvoker = 
                    new HttpSenderThreadInvoker( PrivateThreadedSendPostRequest );
                // The send is started on a thread-pool thread, so PostData returns before any
                // network work is done.
                httpSenderThreadInvoker.BeginInvoke( httpTransactionState, null, null );
            }
        }


        /// <summary>
        /// Returns server response.
        /// </summary>
        /// <returns>
        /// Returns object that contains response from HTTP server.
        /// </returns>
        /// <exception cref="Exception">
        /// Throws an exception if the transaction completed with an error.
        /// </exception>
        private HttpServerResponse PrivateGetServerResponse()
        {
            // If transaction is not in the completed state, there is no
            // valid response, and spacial value (NULL) is returned.
            if( CurrentHttpTransactionState != StatusCode.Completed )
                return null;

            // If transaction completed with an error, control exception
            // to upper levels.
            if( _transactionException != null )
                throw _transactionException;

            return _lastServerResponse;
        }


        /// <summary>
        /// Creates and initializes the HTTP request.
        /// </summary>
        /// <param name="url">Web resource that will be accessed by HTTP reqeust.</param>
        /// <returns>Newly created HTTP transaction request.</returns>
        private HttpWebRequest PrivateInitializeHttpWebRequest( string url )
        {
            HttpWebRequest httpRequest = 
                (HttpWebRequest)HttpWebRequest.Create( url );

            // The method, Accept and User-Agent values come from resources; the method is set
            // again before sending when the form has fields.
            httpRequest.Method = Resources.Sentence21;
            httpRequest.Accept = Resources.Sentence22;
            httpRequest.UserAgent = Resources.Sentence23;
            // Set number of allowed redirection, in case when some of already
            // parsed redirection actually leads to the URL of already parsed
            // redirection, this will result in endless redirect loop if this value
            // is not limited.
            httpRequest.AllowAutoRedirect = _allowAutoRedirect;
            // The count is kept between 1 and 50 by the MaximumAutomaticRedirections setter.
            httpRequest.MaximumAutomaticRedirections = _maximumAutomaticRedirections;

            if (_httpProxy != null)
            {
                httpRequest.Proxy = _httpProxy;
            }

            return httpRequest;
        }


        /// <summary>
        /// Send data packet using HTTP POST method.
        /// </summary>
        /// <param name="transactionState">
        /// The transaction state.
        /// </param>
        private void PrivateThreadedSendPostRequest( HttpTransactionState transactionState )
        {
            try
            {
                PrivateThrowInAbortingState();

                // If form data exist, send them to the server.
                if (transactionState.FormTypeData != null && transactionState.FormTypeData.ComponentCount > 0)
                {
                    // Timeout, referer and cookies are set only on the path that sends a body; the
                    // path with no body uses a fresh empty cookie container and the default
                    // timeout.
                    transactionState.HttpRequest.Method = Resources.Sentence20;
                    transactionState.HttpRequest.Timeout = _timeout;
                    transactionState.HttpRequest.Referer = _referer;
                    transactionState.HttpRequest.CookieContainer = transactionState.FormTypeData.CookieContainer;

                    // The form sets its own content type and length headers, which must be done
                    // before the request stream is opened.
                    transactionState.FormTypeData.SetHttpRequestHeader(transactionState.HttpRequest);

                    PrivateSendData( transactionState );
                }
                // Otherwise, just wait for the server response.
                else
                {
                    transactionState.HttpRequest.CookieContainer = new CookieContainer();
                    PrivateBeginWaitingForServerResponse(transactionState);
                }
            }
            catch( Exception exception )
            {
                // Any exception, including the one thrown in the Aborting state, ends the
                // transaction through the single failure path that raises Completed.
                PrivateHandleHttpTransactionFailure( transactionState, exception );
            }
        }


        /// <summary>
        /// Begins sending of the HTTP request.
        /// </summary>
        /// <param name="transactionState">The current HTTP transaction state.</param>
	    private void PrivateSendData( HttpTransactionState transactionState )
	    {
            // Set transaction state at begining of procedure for sending the data
            // to remote HTTP server.
            lock (this)
            {
                StatusCode lockState = CurrentHttpTransactionState;

                // Sending may only start from None; an abort that has already begun makes this
                // check throw the termination exception.
                this.PrivateAssertCurrentTransactionState(lockState,
                    StatusCode.None
                    );

                CurrentHttpTransactionState = StatusCode.SendingRequest;
                _bytesUploaded = 0;
            }

            // The request stream is opened asynchronously, and the callback continues the
            // transaction on an I/O thread.
            transactionState.HttpRequest.BeginGetRequestStream(new AsyncCallback(PrivateGetRequestStreamCallback), transactionState);
	    }

        /// <summary>
        /// Handles obtaining of the request stream.
        /// </summary>
        /// <param name="asyncResult">
        /// Async call data.
        /// </param>
        private void PrivateGetRequestStreamCallback(IAsyncResult asyncResult)
        {
            HttpTransactionState transactionState =
                (HttpTransactionState)asyncResult.AsyncState;

            try
            {
                // Abort current transaction if request is made.
                PrivateThrowInAbortingState();

                transactionState.HttpRequestStream = transactionState.HttpRequest.EndGetRequestStream(asyncResult);

                PrivateBeginSending(transactionState);
            }
            catch (Exception exception)
            {
                PrivateHandleHttpTransactionFailure(transactionState, exception);
            }
        }

        /// <summary>
        /// Reads the first portion of the form and starts writing it to the request stream.
        /// </summary>
        /// <param name="transactionState">The current HTTP transaction state.</param>
        private void PrivateBeginSending(HttpTransactionState transactionState)
        {
            // Reset sent counter.
            _bytesUploaded = 0;

            transactionState.FormReader = transactionState.FormTypeData.CreateReader();
            // The length is read again from the form, which must not change after PostData
            // computed BytesTotal.
            transactionState.RequestLength = (int)transactionState.FormTypeData.ContentLength;

            int currentBytesRead = transactionState.FormReader.Read(
                transactionState.TransactionData,
                0,
                transactionState.TransactionData.Length
                );
            // ByteSent counts the bytes read from the form, so it runs one buffer ahead of the
            // bytes whose write has finished.
            transactionState.ByteSent = currentBytesRead;

            // Set transaction state.
            lock (this)
            {
                StatusCode lockState = CurrentHttpTransactionState;

                this.PrivateAssertCurrentTransactionState(lockState,
                    StatusCode.SendingRequest);

                // The Sending state is raised before the first write, so StatusChanged always
                // comes before the first progress event.
                CurrentHttpTransactionState = StatusCode.Sending;
                PrivateSetProgress(0);
            }

            transactionState.HttpRequestStream.BeginWrite(
                transactionState.TransactionData,
                0,
                currentBytesRead,
                new AsyncCallback(PrivateSendCallback),
                transactionState);
        }

        /// <summary>
        /// Helper method, does actual data sending.
        /// </summary>
        /// <param name="asyncResult">
        /// Async call data.
        /// </param>
        private void PrivateSendCallback(IAsyncResult asyncResult)
        {
            HttpTransactionState transactionState = 
                (HttpTransactionState)asyncResult.AsyncState;

            try
            {
                // Abort current transaction if request is made.
                PrivateThrowInAbortingState();

                // Progress is reported before EndWrite, so the value reported belongs to the write
                // that is finishing, not to the next one.
                if (transactionState.RequestLength != 0)
                {
                    PrivateSetProgress( transactionState.ByteSent );
                }

                // Finish asynchronous sending operation.
                transactionState.HttpRequestStream.EndWrite(asyncResult);


                // Read next portion from form.
                int currentBytesRead = transactionState.FormReader.Read(
                    transactionState.TransactionData, 
                    0,
                    transactionState.TransactionData.Length
                    );

                // Reading 0 bytes marks the end of the form; buffers are filled up to 1024 bytes
                // each.
                transactionState.ByteSent += currentBytesRead;

                if (currentBytesRead > 0)
                {
                    transactionState.HttpRequestStream.BeginWrite(
                        transactionState.TransactionData,
                        0,
                        currentBytesRead,
                        new AsyncCallback(PrivateSendCallback),
                        transactionState);

                    // Each write callback starts the next write, so only one write is outstanding
                    // at a time and the single buffer is not overwritten while in use.
                    return;
                }


                // Close buffers and proceed with current data readout.
                transactionState.FormReader.Dispose();
                // The request stream must be closed before calling BeginGetResponse, because the
                // request is not complete until its body is closed.
                transactionState.HttpRequestStream.Close();


                // Wait for some answer from remote side.
                PrivateBeginWaitingForServerResponse(transactionState );
            }
            catch (Exception exception)
            {
                PrivateHandleHttpTransactionFailure(transactionState, exception);
            }
        }


        /// <summary>
        /// Initializes asynchronous process of receiving reply from 
        /// remote HTTP server.
        /// </summary>
        /// <param name="transactionState">State of HTTP transaction, 
        /// that contains information about status retrieval.</param>
        private void PrivateBeginWaitingForServerResponse(HttpTransactionState transactionState)
        {
            // Set transaction state.
            lock (this)
            {
                StatusCode lockState = CurrentHttpTransactionState;

                // None is allowed because the path with no body comes here directly without going
                // through Sending.
                this.PrivateAssertCurrentTransactionState(lockState,
                    StatusCode.Sending,
                    StatusCode.None);

                // Set internal state of HTTPUpload component,
                // at this moment all data is transmitted to remote HTTP server;
                // means ,tht reply from remote HTTP server is waited.
                _bytesUploaded = 0;
                // This changes the byte counter without raising a progress event, so the last
                // progress event still shows the full upload.
                CurrentHttpTransactionState = StatusCode.WaitingResponse;
            }

            // Invoke response retrieval using BeginGetResponse() 
            // method, because of MSDN recommendations about
            // EndGetResponse() method.
            transactionState.HttpRequest.BeginGetResponse(new AsyncCallback(PrivateGetResponseCallback), transactionState);
        }


        /// <summary>
        /// Handles complete of fetching data (http status) from remote server.
        /// </summary>
        /// <param name="asyncResult">Asynchronous operation state.</param>
        private void PrivateGetResponseCallback(IAsyncResult asyncResult)
        {
            HttpTransactionState transactionState = 
                    (HttpTransactionState)asyncResult.AsyncState;

            try
            {
                // Abort current transaction if request is made.
                PrivateThrowInAbortingState();

                // Finish asynchronous receiving operation.
                transactionState.HttpResponse = 
                    (System.Net.HttpWebResponse) transactionState.HttpRequest.EndGetResponse(asyncResult);

                // An HTTP error status makes EndGetResponse throw WebException, so such replies go
                // to the failure path without reading the body.
                PrivateBeginReceiving(transactionState);
            }
            catch (Exception exception)
            {
                PrivateHandleHttpTransactionFailure(transactionState, exception);
            }
        }


        /// <summary>
        /// Starts reading of the response stream.
        /// </summary>
        /// <param name="transactionState">The current HTTP transaction state.</param>
        private void PrivateBeginReceiving(HttpTransactionState transactionState)
        {
            // Initialize receiving stream.
            transactionState.HttpHeaderResponseLength = (int)transactionState.HttpResponse.ContentLength;
            transactionState.HttpResponseStream = transactionState.HttpResponse.GetResponseStream();

            lock (this)
            {
                StatusCode lockState = CurrentHttpTransactionState;

                this.PrivateAssertCurrentTransactionState(lockState,
                    StatusCode.WaitingResponse);

                // Receiving does not report progress; the upload counter is only reset here.
                _bytesUploaded = 0;
                CurrentHttpTransactionState = StatusCode.Receiving;
            }

            // Initiate receiving process.
            transactionState.HttpResponseStream.BeginRead(
                    transactionState.TransactionData,
                    0,
                    transactionState.TransactionData.Length,
                    new AsyncCallback(PrivateReceiveCallback), transactionState);
        }


        /// <summary>
        /// Receives the response.
        /// </summary>
        /// <param name="asyncResult">A HttpTransaction object that represents an asynchronous read, which might be pending.</param>
	    private void PrivateReceiveCallback( IAsyncResult asyncResult )
	    {
            HttpTransactionState transactionState = (HttpTransactionState)asyncResult.AsyncState;

            try
            {
                // Abort current transaction if request is made.
                PrivateThrowInAbortingState();

                // Finish asynchronous receiving operation.
                int _bytesRead = transactionState.HttpResponseStream.EndRead(asyncResult);
                transactionState.ByteDownloaded += _bytesRead;

                #region Process received data
                // A read of 0 bytes marks the end of the response body; any other count is added
                // to the memory buffer and another read is started.
                if (_bytesRead > 0)
                {
                    // Put received buffer into memory.
                    transactionState.ResponseMemoryStream.Write(
                        transactionState.TransactionData, 
                        0, 
                        _bytesRead);

                    // Update transaction status.
                    transactionState.BytesUploaded += _bytesRead;

                    // Start receiving of next packet.
                    transactionState.HttpResponseStream.BeginRead(
                        transactionState.TransactionData,
                        0,
                        transactionState.TransactionData.Length,
                        new AsyncCallback(PrivateReceiveCallback),
                        transactionState);

                    // Return, will continue with next packet.
                    return;
                }
                #endregion

                // Finish asynchronous receiving operation.
                #region Finish receiving data from response

                // Close all streams.
                transactionState.HttpResponseStream.Close();

                // Finish up response stage.
                PrivateFinishHttpTransactionProcedure(transactionState);
                #endregion
            }
            catch (Exception exceptionCaught)
            {
                PrivateHandleHttpTransactionFailure(transactionState, exceptionCaught);
            }
        }

        /// <summary>
        /// Performs a finishing operations at the end of http transaction.
        /// </summary>
        /// <param name="transactionState">A HttpTransactionState object that represents an asynchronous read, which might be pending.</param>
        private void PrivateFinishHttpTransactionProcedure(HttpTransactionState transactionState)
        {
            // The response stream may already be closed by the caller; Close is allowed to be
            // called more than once.
            transactionState.HttpResponseStream.Close();
            // The response is stored before it is closed, because the stored copy reads headers,
            // cookies and the URI from the open response.
            PrivateStoreServerResponse( transactionState );
            transactionState.HttpResponse.Close();


            lock (this)
            {
                StatusCode lockState = CurrentHttpTransactionState;

                this.PrivateAssertCurrentTransactionState(lockState,
                    StatusCode.Receiving);

                // The state becomes Completed before the results are read, because
                // PrivateGetServerResponse returns null in any other state.
                CurrentHttpTransactionState = StatusCode.Completed;
            }

            PrivateCompleteHttpTransaction();
        }

        /// <summary>
        /// Processes the result of http transaction and fires the Completed event.
        /// </summary>
        private void PrivateCompleteHttpTransaction()
        {
            try
            {
                try
                {
                    // Process client data, and set it to the public interface.
                    if (_transactionException == null)
                    {
                        // On success the body is decoded as UTF-8 whatever charset the server
                        // declared.
                        HttpServerResponse serverResponse = PrivateGetServerResponse();
                        _responseCode = serverResponse.StatusCode;
                        _responseContent = Encoding.UTF8.GetString(serverResponse.Content);
                    }
                    else
                    {
                        // Notify about internal error.
                        _error = 1;
                        _errorString = _transactionException.Message;
                    }
                }
                catch (UploadStatusException ex)
                {
                    _error = 1;
                    _errorString = ex.Message;
                }
                catch (Exception ex)
                {
                    _error = 1;
                    _errorString = ex.Message;
                }
            }
            finally
            {
                // Destroy replication stream.
                _lastHttpMessage = new FormContentMessage(ContentMessageRepresentation.PostMultiPart, Encoding.UTF8, new FormContentMessageProcessorComponentCreator());
            }

            EventHandler<CompletedEventArgs> completed = Completed;
            // Completed is queued to the UI thread with a snapshot of the results; it is raised
            // even after a failure or abort.
            if (_eventSynchronizer != null && completed != null)
            {
                _eventSynchronizer.BeginInvoke(
                    completed,
                    new object[] { this, new CompletedEventArgs(_transactionStatusCode, StatusString, _responseCode, _responseString, _responseContent, _error, _errorString) });
            }
        }

        /// <summary>
        /// Handles error occured during receiving the data from remote server.
        /// </summary>
        /// <param name="transactionState">The HTTP transaction state that represents an asynchronous read, which might be pending.</param>
        /// <param name="exception">Exception detected.</param>
        private void PrivateHandleHttpTransactionFailure( HttpTransactionState transactionState, Exception exception )
        {
            // If exception has been occurred during receiving, close
            // all opened streams and uncompleted requests.
            if( transactionState != null )
                transactionState.Dispose();

            // Set internal error state as http status.
            _transactionException = exception;

            // Obtain values.
            PrivateCompleteHttpTransaction();
        }


        /// <summary>
        /// Throws an exception if CurrentHttpTransactionState is aborting.
        /// </summary>
        private void PrivateThrowInAbortingState()
        {
            // The check is done under the same lock that Abort uses, so a state change cannot
            // happen between the check and the throw.
            lock (this)
            {
                if (CurrentHttpTransactionState == StatusCode.Aborting)
                {
                    // Throw special error code annonucing that reaction on this
                    // exception should be sending an event.
                    throw new Exceptions.InvalidRequestTerminationException(Resources.Sentence18);
                }
            }
        }


        /// <summary>
        /// Checks that CurrentHttpTransactionState is one of the provided values, 
        /// and if not throws an exception.
        /// </summary>
        /// <param name="proposedState">
        /// Proposed http transaction state thats was taken from CurrentHttpTransactionState property.
        /// </param>
        /// <param name="possibleStates">
        /// Possible transaction states.
        /// </param>
        private void PrivateAssertCurrentTransactionState(StatusCode proposedState,
            params StatusCode[] possibleStates)
        {
            // Case that proposed state one of possible value, no 
            // arguments is thrown.
            bool isTransactionStateAsserted = false; 

            foreach (StatusCode stateCode in possibleStates)
            {
                if (stateCode == proposedState)
                {
                    isTransactionStateAsserted = true;
                    break;
                }
            }

            // Throw an exception in case when proposed state of HTTP transaction
            // does not match one of the valid states.
            if (!isTransactionStateAsserted)
            {
                // When a state check fails during an abort, the termination exception is thrown
                // instead of the state error, so the abort is reported as such.
                PrivateThrowInAbortingState();

                throw new Exceptions.InvalidHttpTransactionStateException(
                    string.Format(CultureInfo.InvariantCulture,
                    Resources.Sentence19,
                    possibleStates[0])
                    );
            }
        }


        /// <summary>
        /// Returns the currrent HTTP transaction state.
        /// </summary>
        private StatusCode CurrentHttpTransactionState
        {
            get
            {
                lock (this)
                {
                    return _httpTransactionState;
                }
            }
            set
            {
                lock (this)
                {
                    // Both fields are set together so StatusCode and the internal state cannot
                    // differ, apart from the special case handled in StatusCode.
                    _httpTransactionState = value;
                    _transactionStatusCode = value;

                    // Fire change of http transaction status to notify about change of the status of the HTTP transaction.
                    PrivateFireStatusChanged();
                }
            }
        }


        /// <summary>
        /// Method called in separate thread.
        /// </summary>
        /// <param name="httpRequest">
        /// The HTTP request that need to be prevent from further processing.
        /// </param>
        private void PrivateAbortOfHttpRequest(HttpWebRequest httpRequest)
        {
            lock (this)
            {
                // The state is checked again because the transaction may have finished between
                // Abort and this call; a finished request is then not aborted.
                if (httpRequest != null && CurrentHttpTransactionState == StatusCode.Aborting)
                    httpRequest.Abort();
            }
        }


        /// <summary>
        /// Stores the server response of the current HTTP transaction.
        /// </summary>
        /// <param name="transactionState">
        /// The current state of the HTTP transaction.
        /// </param>
        private void PrivateStoreServerResponse(HttpTransactionState transactionState)
        {
            HttpWebResponse httpResponse = transactionState.HttpResponse;

            _lastServerResponse = new HttpServerResponse(
                httpResponse.CharacterSet,
                httpResponse.ContentEncoding,
                httpResponse.ContentType,
                httpResponse.Cookies,
                httpResponse.LastModified,
                httpResponse.Headers,
                httpResponse.Method,
                httpResponse.ProtocolVersion,
                httpResponse.ResponseUri,
                transactionState.ResponseMemoryStream.ToArray(),
                httpResponse.Server,
                httpResponse.StatusCode,
                httpResponse.StatusDescription);

            // ResponseUri is the final address after redirects, so it can differ from Url.
            _responseString = httpResponse.ResponseUri.ToString();
        }
        #endregion

        
        #region Thread-Safe events

        #region StatusChanged

        /// <summary>
        /// Occurs when the change in request/response status has taken place.
        /// </summary>
        public event EventHandler<StatusChangedEventArgs> StatusChanged;

        /// <summary>
        /// Fires a StatusChanged event.
        /// </summary>
        private void PrivateFireStatusChanged()
        {
            EventHandler<StatusChangedEventArgs> statusChanged = StatusChanged;
            if (_eventSynchronizer == null || statusChanged == null)
                return;

            // No StatusChanged event is raised for Completed; that state is reported only through
            // the Completed event.
            if (_transactionStatusCode == StatusCode.Completed)
                return;

            // BeginInvoke queues the event without waiting, so handlers run later on the UI thread
            // while the transaction keeps going.
            _eventSynchronizer.BeginInvoke(
                statusChanged,
                new object[] { this, new StatusChangedEventArgs(_transactionStatusCode, StatusString, _error, _errorString,
                        _responseCode, _responseString, _responseContent) });
        }

        #endregion


        #region ProgressChanged

        /// <summary>
        /// Occurs when the change of data being sent has taken place and informs of the data amount in packet was accepted.
        /// </summary>
        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        /// <summary>
        /// Fires a ProgressChanged event.
        /// </summary>
        private void PrivateFireProgressChanged()
        {
            EventHandler<ProgressChangedEventArgs> progressChanged = ProgressChanged;
            if (_eventSynchronizer == null || progressChanged == null)
                return;

            // Progress values are read when the event is queued, so each event keeps the counts of
            // that moment.
            _eventSynchronizer.BeginInvoke(
                progressChanged,
                new object[] { this, new ProgressChangedEventArgs(_transactionStatusCode, StatusString, _bytesTotal, _bytesUploaded) });
        }

        #endregion


        #region Completed

        /// <summary>
        /// Occurs when an asynchronous transaction is complete.
        /// </summary>
        public event EventHandler<CompletedEventArgs> Completed;

        #endregion

        #endregion
    }
}
