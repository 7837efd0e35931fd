using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Vintasoft.Twain;
using EncodedStrings;
using Exceptions;
using Failures;
using Models;
using Parts;
using Streams;

namespace Vintasoft.Twain.ImageUploading.Http
{
	/// <summary>
	/// Represents class that is used for uploading images or any other data to the web using
	/// HTTP POST or HTTP PUT requests.
	/// </summary>
	/// 
	/// <include file='Documentation/Classes.xml' path='Classes/HttpUpload/class/*' />
	[LicenseProvider(typeof(VintasoftLicenseProvider))]
	[ComVisible(true)]
	public sealed class HttpUpload
	{
		#region Fields

		/// <summary>
		/// Size of the single buffer used for every write of the request body and every read of the
		/// response.
		/// </summary>
		private const int DEFAULT_CHUNK_SIZE = 1024;

		#endregion

		#region Fields : Fields for Http Transaction Thread

		private ISynchronizeInvoke eventSynchronizer;

		private HttpWebRequest httpWebRequest;
		private Exception transactionException;
		private ResponseData serverResponse;
		private StatusCode currentStatus;

		#endregion

		#region Fields : Fields for Http Transaction 

		private IWebProxy httpWebProxy;
		private MultipartRequest httpPostRequest;
		private int currentCount;

		#endregion

		#region Fields : Fields for Status

		private StatusCode status;
		private int errorCode;
		private string errorString;

		#endregion

		#region Fields : Fields for UploadSettings

		private string url;
		/// <summary>
		/// Passed straight to HttpWebRequest.Timeout, which counts milliseconds, so the default is
		/// 100 ms.
		/// </summary>
		private int timeout = 100;
		private bool useDefaultCredentials;
		private ICredentials credentials;
		private bool allowAutoRedirect = true;
		private int maximumAutomaticRedirections = 5;

		#endregion

		#region Fields : Optional insformation

		private string referer;

		#endregion

		#region Fields : Proxy server settings

		private string proxyHost;
		private string proxyUser;
		private string proxyPassword;
		private int proxyPort = 80;

		#endregion

		#region Fields : Cookies data

		private string cookieHeader;

		#endregion

		#region Fields : Server response

		private HttpStatusCode responseCode;
		private string responseString;
		private string responseContent;

		#endregion

		#region Fields : Transfer information

		private int bytesTotal;
		private int bytesUploaded;

		#endregion

		#region Events

		/// <summary>
		/// Occurs when status of upload is changed.
		/// </summary>
		public event EventHandler<StatusChangedEventArgs> StatusChanged;

		/// <summary>
		/// Occurs when uploading is progressed.
		/// </summary>
		public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

		/// <summary>
		/// Occurs when uploading is completed.
		/// </summary>
		public event EventHandler<CompletedEventArgs> Completed;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of HttpUpload class.
		/// </summary>
		/// 
		/// <include file='Documentation/Classes.xml' path='HttpUpload/Constructors/HttpUpload/note' />
		public HttpUpload()
		{
			// With no synchronizer, StatusChanged, ProgressChanged and Completed are never raised,
			// and callers must poll the properties.
			this.eventSynchronizer = null;
			// The parts are buffered here until PostData. FireCompleted replaces this object after
			// every transfer, so fields must be added again before the next upload.
			this.httpPostRequest = new MultipartRequest(RequestKind.PostMultiPart, Encoding.UTF8,
				new BufferedRequestBody());

			System.ComponentModel.LicenseManager.Validate(this.GetType(), this);
		}

		/// <summary>
		/// Initializes a new instance of HttpUpload class
		/// with the specified object that marshals the event handler call on the proper thread.
		/// </summary>
		/// <param name="eventSynchronizer">The object that marshals the event handler call on the proper thread.</param>
		public HttpUpload(ISynchronizeInvoke eventSynchronizer)
		{
			// The parameterless constructor skips this call and relies on the field defaults. This
			// one sets ErrorString and ResponseCode to their reset values at once.
			ResetState();
			this.eventSynchronizer = eventSynchronizer;
			this.httpPostRequest = new MultipartRequest(RequestKind.PostMultiPart, Encoding.UTF8,
				new BufferedRequestBody());

			System.ComponentModel.LicenseManager.Validate(this.GetType(), this);
		}

		#endregion

		#region Properties : Internal

		/// <summary>
		/// Gets the current count.
		/// </summary>
		internal int GetCurrentCount()
		{
			return currentCount;
		}

		/// <summary>
		/// Sets the current count.
		/// </summary>
		/// <param name="value">
		/// New value of the current count.
		/// </param>
		internal void SetCurrentCount(int value)
		{
			currentCount = value;
		}

		/// <summary>
		/// Gets the internal state.
		/// </summary>
		private StatusCode InternalState
		{
			get
			{
				// currentStatus is written from the callback threads, so it is read under the same
				// lock they use.
				lock (this)
				{
					return currentStatus;
				}
			}
		}

		#endregion

		#region Properties : Upload settings

		/// <summary>
		/// Gets or sets URL to which request is sent.
		/// </summary>
		public string Url
		{
			get
			{
				return url;
			}
			set
			{
				url = value;
			}
		}

		/// <summary>
		/// Gets or sets URL, used to access the requested resource.
		/// </summary>
		public string Referer
		{
			get
			{
				return referer;
			}
			set
			{
				referer = value;
			}
		}

		#endregion

		#region Properties : Proxy server settings

		/// <summary>
		/// Gets the name of proxy server.
		/// </summary>
		public string ProxyHost
		{
			get
			{
				return proxyHost;
			}
			set
			{
				proxyHost = value;
			}
		}

		/// <summary>
		/// Gets or sets user name for authentication on proxy server.
		/// </summary>
		public string ProxyUser
		{
			get
			{
				return proxyUser;
			}
			set
			{
				proxyUser = value;
			}
		}

		/// <summary>
		/// Gets or sets password for authentication on proxy server.
		/// </summary>
		public string ProxyPassword
		{
			get
			{
				return proxyPassword;
			}
			set
			{
				proxyPassword = value;
			}
		}

		/// <summary>
		/// Gets or sets port number on proxy server.
		/// </summary>
		public int ProxyPort
		{
			get
			{
				return proxyPort;
			}
			set
			{
				proxyPort = value;
			}
		}

		#endregion

		#region Properties : Cookies data

		/// <summary>
		/// Gets or sets the cookie header data.
		/// </summary>
		public string CookieHeader
		{
			get
			{
				return cookieHeader;
			}
			set
			{
				cookieHeader = value;

				// CookieContainer.SetCookies takes several cookies separated by commas, while a
				// browser-style Cookie header separates them with semicolons. The separators are
				// converted when the value is set, so the getter returns the converted text.
				if (cookieHeader != null)
					cookieHeader = cookieHeader.Replace(';', ',');
			}
		}

		/// <summary>
		/// Gets or sets the timeout value of HTTP request.
		/// </summary>
		public int Timeout
		{
			get
			{
				return timeout;
			}
			set
			{
				timeout = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the default credentials are sent with the request.
		/// </summary>
		public bool UseDefaultCredentials
		{
			get
			{
				return useDefaultCredentials;
			}
			set
			{
				useDefaultCredentials = value;
			}
		}

		/// <summary>
		/// Gets or sets the credentials of the request.
		/// </summary>
		public ICredentials Credentials
		{
			get
			{
				return credentials;
			}
			set
			{
				credentials = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the request should follow redirection responses.
		/// </summary>
		public bool AllowAutoRedirect
		{
			get
			{
				return allowAutoRedirect;
			}

			set
			{
				allowAutoRedirect = value;
			}
		}

		/// <summary>
		/// Gets or sets the maximum number of redirections to be followed.
		/// </summary>
		public int MaximumAutomaticRedirections
		{
			get
			{
				return maximumAutomaticRedirections;
			}

			set
			{
				// HttpWebRequest rejects values of zero or below, so these fall back to the
				// default of 5. Values above 50 are capped, so 80 is stored as 50.
				if (value <= 0)
					value = 5;
				if (value > 50)
					value = 50;

				this.maximumAutomaticRedirections = value;
			}
		}

		#endregion

		#region Properties : Status

		/// <summary>
		/// Gets the status of uploading.
		/// </summary>
		public StatusCode StatusCode
		{
			get
			{
				// The state turns Completed before FireCompleted copies the response code out of
				// the stored response. Until that copy runs, callers see WaitingResponse rather
				// than a Completed with no server code.
				if (status == StatusCode.Completed && responseCode == HttpStatusCode.Unused)
					return StatusCode.WaitingResponse;
				else
					return status;
			}
		}

		/// <summary>
		/// Gets the string representation of the StatusCode property.
		/// </summary>
		public string StatusString
		{
			get
			{
				// This reads the internal state, not the adjusted value from StatusCode, so the
				// two can briefly disagree at completion.
				switch (InternalState)
				{
					case StatusCode.SendingRequest:
						return EncodedStringTable.LoadText025();
					case StatusCode.Sending:
						return EncodedStringTable.LoadText026();
					case StatusCode.WaitingResponse:
						return EncodedStringTable.LoadText027();
					case StatusCode.Receiving:
						return EncodedStringTable.LoadText028();
					case StatusCode.Completed:
						return EncodedStringTable.LoadText029();
					case StatusCode.Aborting:
						return EncodedStringTable.LoadText030();
					default:
						return EncodedStringTable.LoadText031();
				}
			}
		}

		#endregion

		#region Properties : ErrorInfo

		/// <summary>
		/// Gets the error code (0 - no error).
		/// </summary>
		public int ErrorCode
		{
			get
			{
				return errorCode;
			}
		}
		/// <summary>
		/// Gets the description of error.
		/// </summary>
		public string ErrorString
		{
			get
			{
				return errorString;
			}
		}

		#endregion

		#region Properties : Server Response

		/// <summary>
		/// Gets the server status code.
		/// </summary>
		public HttpStatusCode ResponseCode
		{
			get
			{
				return responseCode;
			}
		}
		/// <summary>
		/// Gets the server status description.
		/// </summary>
		public string ResponseString
		{
			get
			{
				return responseString;
			}
		}
		/// <summary>
		/// Gets the text of server response.
		/// </summary>
		public string ResponseContent
		{
			get
			{
				return responseContent;
			}
		}

		#endregion

		#region Properties : Transfer information

		/// <summary>
		/// Gets the number of bytes to be uploaded.
		/// </summary>
		public int BytesTotal
		{
			get
			{
				return bytesTotal;
			}
		}

		/// <summary>
		/// Gets the number of bytes were uploaded.
		/// </summary>
		public int BytesUploaded
		{
			get
			{
				return bytesUploaded;
			}
		}

		#endregion

		#region Methods : Data manipulation

		/// <summary>
		/// Adds the buffer with text data.
		/// </summary>
		/// <param name="fieldName">
		/// Value of 'name' tag of HTTP-header for this text data.
		/// For HTML form fields this parameter must have the same value as 'name' attribute of HTML form element.
		/// </param>
		/// <param name="fieldValue">Text data.</param>
		public bool AddTextField(
			string fieldName,
			string fieldValue
		)
		{
			if (fieldName == null)
				throw new ArgumentNullException(EncodedStringTable.LoadText022());
			if (fieldValue == null)
				throw new ArgumentNullException(EncodedStringTable.LoadText023());

			// The cast relies on CreateFormPart returning a NamedFormPart for PartKind.Text.
			NamedFormPart textField = (NamedFormPart)httpPostRequest.CreateFormPart(new ContentInfo(fieldName,
				fieldValue, PartKind.Text));

			// Parts are sent in the order they are added. Adding the same field name twice sends
			// both parts.
			httpPostRequest.GetParts().AddPart(textField);
			return true;
		}

		/// <summary>
		/// Clears the buffer with text data.
		/// </summary>
		public void ClearTextFields()
		{
			// Only the NamedFormPart entries are dropped. All other parts are put back in their
			// original relative order.
			List<FormPart> savedFields = new List<FormPart>();
			for (int i = 0; i < httpPostRequest.GetParts().Count; i++)
				if (!(httpPostRequest.GetParts().GetPart(i) is NamedFormPart))
					savedFields.Add(httpPostRequest.GetParts().GetPart(i));

			httpPostRequest.GetParts().Clear();

			for (int i = 0; i < savedFields.Count; i++)
				httpPostRequest.GetParts().AddPart(savedFields[i]);
		}

		/// <summary>
		/// Adds the buffer with binary data.
		/// </summary>
		/// <param name="fieldName">
		/// Value of 'name' tag of HTTP-header for this binary data.
		/// For HTML form fields this parameter must have the same value as 'name' attribute of HTML form element.
		/// </param>
		/// <param name="fieldValue">
		/// Value of 'filename' tag of HTTP-header for this binary data.
		/// Usually, the file name (without path) is set here.
		/// </param>
		/// <param name="stream">Stream containing data.</param>
		public bool AddFileField(
			string fieldName,
			string fieldValue,
			Stream stream
		)
		{
			if (fieldName == null)
				throw new ArgumentNullException(EncodedStringTable.LoadText022());
			if (fieldValue == null)
				throw new ArgumentNullException(EncodedStringTable.LoadText023());
			if (stream == null)
				throw new ArgumentNullException(EncodedStringTable.LoadText024());

			// The cast relies on CreateFormPart returning a FilePart for PartKind.File.
			FilePart binaryField = (FilePart)httpPostRequest.CreateFormPart(new ContentInfo(fieldName,
				fieldValue, PartKind.File));

			binaryField.SetFileName(fieldValue);

			// The stream is read only when the transfer runs, so it must stay open and positioned
			// until Completed is raised.
			binaryField.SetStream(stream);

			httpPostRequest.GetParts().AddPart(binaryField);
			return true;
		}

		/// <summary>
		/// Clears the buffer with binary data.
		/// </summary>
		public void ClearFileFields()
		{
			// Only the FilePart entries are dropped. All other parts are put back in their
			// original relative order.
			List<FormPart> savedFields = new List<FormPart>();
			for (int i = 0; i < httpPostRequest.GetParts().Count; i++)
				if (!(httpPostRequest.GetParts().GetPart(i) is FilePart))
					savedFields.Add(httpPostRequest.GetParts().GetPart(i));

			httpPostRequest.GetParts().Clear();

			for (int i = 0; i < savedFields.Count; i++)
				httpPostRequest.GetParts().AddPart(savedFields[i]);
		}

		#endregion

		#region Methods : Data transfer control

		/// <summary>
		/// Starts the upload of data.
		/// </summary>
		public bool PostData()
		{
			// Clears the results of any earlier transfer before validation, so a failed call still
			// leaves ErrorCode at 0 and ResponseCode at Unused.
			ResetState();

			string urlErrorMessage = EncodedStringTable.LoadText014();
			if (url == null)
				throw new Exception(urlErrorMessage);
			if (url.Length == 0)
				throw new Exception(urlErrorMessage);

			httpWebProxy = null;
			if (this.proxyHost != null)
			{
				// A port of zero or less falls back to 80, and the corrected value is also written
				// back to ProxyPort.
				if (proxyPort <= 0)
					proxyPort = 80;
				// Port 443 uses the host-and-port constructor. Every other port builds an address
				// string, where the second argument makes the proxy bypass local addresses.
				if (proxyPort == 443)
					httpWebProxy = new WebProxy(proxyHost, 443);
				else
					httpWebProxy = new WebProxy(EncodedStringTable.LoadText015() + proxyHost + EncodedStringTable.LoadText016() + proxyPort.ToString(CultureInfo.InvariantCulture),true);

				if (proxyUser != null)
					httpWebProxy.Credentials = new NetworkCredential(proxyUser, proxyPassword, EncodedStringTable.LoadText017());
			}

			// The container is rebuilt for each post, so cookies from an earlier post are not
			// carried over. new Uri throws here if the URL is not absolute.
			if (cookieHeader != null)
			{
				httpPostRequest.SetCookies(new CookieContainer());
				httpPostRequest.GetCookies().SetCookies(new Uri(url), cookieHeader);
			}

			// The length is taken here for progress reporting. BeginAsynchronousSend measures it
			// again for the body actually sent.
			this.bytesTotal = (int)httpPostRequest.GetContentLength();
			this.bytesUploaded = 0;

			if (TwainEnvironment.IsDebuggingEnabled && TwainEnvironment.DebugLevel == DebugLevel.Debug)
			{
				TwainEnvironment.Trace(EncodedStringTable.LoadText018() + url);
				if (proxyHost != null)
				{
					TwainEnvironment.Trace(EncodedStringTable.LoadText019() + proxyHost);
					TwainEnvironment.Trace(EncodedStringTable.LoadText020() + proxyPort);
				}
				TwainEnvironment.Trace(EncodedStringTable.LoadText021() + (cookieHeader != null ? "***" : ""));
			}

			// This must run before DoHttpTransaction, which accepts only the None state. It
			// returns to None after a completed or failed transfer. If a transfer is still running
			// without an error, it throws instead of starting a second one.
			ReleaseResourcesAfterTransaction();
			DoHttpTransaction(url, httpPostRequest);
			return true;
		}

		/// <summary>
		/// Aborts the data uploading.
		/// </summary>
		/// 
		/// <remarks>
		/// Abort due to current transfer operation and change to ready status.
		/// All internal resources are released.
		/// </remarks>
		public void Abort()
		{
			// The check and the switch to Aborting are done together under the lock, so a second
			// Abort call, or an Abort on an idle or finished upload, does nothing.
			lock (this)
			{
				if (InternalState == StatusCode.None ||
					InternalState == StatusCode.Completed || 
					InternalState == StatusCode.Aborting)
					return;

				ChangeInternalState(StatusCode.Aborting);
			}

			// HttpWebRequest.Abort runs on a thread-pool thread, so this method returns without
			// waiting. The pending callback then fails and goes through
			// ProcessTransationException, which raises Completed with the error.
			AbortHandler beginAbortTransaction = new AbortHandler(AbortTransaction);
			beginAbortTransaction.BeginInvoke(httpWebRequest, null, null);
		}

		#endregion

		#region Methods

		/// <summary>
		/// Resets the HttpUpload.
		/// </summary>
		private void ResetState()
		{
			status = StatusCode.None;
			errorCode = 0;
			errorString = EncodedStringTable.LoadText013();
			responseCode = HttpStatusCode.Unused;
			responseString = "";
			responseContent = "";
			bytesTotal = 0;
			bytesUploaded = 0;
		}

		/// <summary>
		/// Update the number of uploaded bytes.
		/// </summary>
		/// <param name="bytes">
		/// Number of uploaded bytes.
		/// </param>
		private void ChangeProgress(int bytes)
		{
			// Sets the value and raises ProgressChanged, unlike the places that assign
			// bytesUploaded directly without an event.
			this.bytesUploaded = bytes;
			FireProgressChanged();
		}

		/// <summary>
		/// Releases the request resources.
		/// </summary>
		private void ReleaseResourcesAfterTransaction()
		{
			lock (this)
			{
				if (InternalState == StatusCode.None)
					return;

				// This amounts to: the state is Completed, or any earlier transfer stored an
				// exception.
				if (InternalState == StatusCode.Completed || (InternalState != StatusCode.Completed && transactionException != null))
				{
					ChangeProgress(0);
					// Raises StatusChanged with None, both here and below, when a synchronizer is
					// set.
					ChangeInternalState(StatusCode.None);
					transactionException = null;

					if (httpWebRequest != null)
					{
						httpWebRequest = null;
					}

					ChangeInternalState(StatusCode.None);
				}
				else
					throw new TransportWriteException(string
						.Format(CultureInfo.InvariantCulture, EncodedStringTable.LoadText012()));
			}
		}

		/// <summary>
		/// Changes the internal state to the specified state.
		/// </summary>
		/// <param name="newState">
		/// Specifies internal state for set.
		/// </param>
		private void ChangeInternalState(StatusCode newState)
		{
			lock (this)
			{
				currentStatus = newState;
				// status is the public copy and currentStatus the locked internal copy. Both must
				// change together.
				status = newState;
				// BeginInvoke only queues the event, so raising it while holding the lock does not
				// wait for the UI thread.
				FireStatusChanged();
			}
		}

		/// <summary>
		/// Starts the HTTP transition processing.
		/// </summary>
		/// <param name="url">
		/// Request URL.
		/// </param>
		/// <param name="httpPostRequest">
		/// Specifies the request.
		/// </param>
		private void DoHttpTransaction(string url, MultipartRequest httpPostRequest)
		{
			lock (this)
			{
				// Reached only through PostData after ReleaseResourcesAfterTransaction, which has
				// already returned the state to None.
				if (InternalState != StatusCode.None)
					throw new TransportWriteException(string
						.Format(CultureInfo.InvariantCulture, EncodedStringTable.LoadText011(),
							StatusCode.None));

				try
				{
					this.httpWebRequest = CreateHttpWebRequest(url);
					this.httpWebRequest.UseDefaultCredentials = useDefaultCredentials;

					if (credentials != null)
						this.httpWebRequest.Credentials = credentials;
				}
				catch (Exception exception)
				{
					// A failure while the request is being built is reported through Completed
					// rather than thrown, so PostData still returns true.
					ProcessTransationException(null, exception);
					return;
				}

				HttpTransactionState transactionState;

				if (httpPostRequest != null)
					transactionState = new HttpTransactionState(this.httpWebRequest, httpPostRequest,
						DEFAULT_CHUNK_SIZE);
				else
					transactionState = new HttpTransactionState(this.httpWebRequest, DEFAULT_CHUNK_SIZE);

				// The first step of the transfer runs on a thread-pool thread. Later steps
				// continue from the HttpWebRequest async callbacks.
				TransactionHandler beginDelegate = new TransactionHandler(StartAsynchronousSend);
				beginDelegate.BeginInvoke(transactionState, null, null);
			}
		}

		/// <summary>
		/// Get the HTTP response from server.
		/// </summary>
		private ResponseData GetServerResponse()
		{
			// Returns null while the state is not Completed. FireCompleted calls this only after a
			// successful finish.
			if (InternalState != StatusCode.Completed)
				return null;
			if (transactionException != null)
				throw transactionException;

			return serverResponse;
		}

		/// <summary>
		/// Create HTTP request.
		/// </summary>
		/// <param name="httpUrl">
		/// URL of the HTTP request.
		/// </param>
		/// <returns>
		/// <see cref="System.Net.WebRequest"/> object that represents single HTTP request.
		/// </returns>
		private HttpWebRequest CreateHttpWebRequest(String httpUrl)
		{
			HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(httpUrl);

			httpWebRequest.Method = EncodedStringTable.LoadText008();
			httpWebRequest.Accept = EncodedStringTable.LoadText009();
			httpWebRequest.UserAgent = EncodedStringTable.LoadText010();
			httpWebRequest.AllowAutoRedirect = allowAutoRedirect;
			httpWebRequest.MaximumAutomaticRedirections = maximumAutomaticRedirections;

			if (httpWebProxy != null)
				httpWebRequest.Proxy = httpWebProxy;

			return httpWebRequest;
		}

		/// <summary>
		/// Fire the StatusChanged event.
		/// </summary>
		private void FireStatusChanged()
		{
			// Completed is not reported here because the Completed event carries that state
			// together with the final results.
			if (eventSynchronizer != null && status != StatusCode.Completed)
				eventSynchronizer.BeginInvoke(StatusChanged, new object[] { this, new StatusChangedEventArgs(status,
					StatusString, errorCode, errorString, responseCode,
					responseString, responseContent) });
		}

		/// <summary>
		/// Fire the ProgressChanged event.
		/// </summary>
		private void FireProgressChanged()
		{
			if (eventSynchronizer != null)
				eventSynchronizer.BeginInvoke(ProgressChanged, new object[] { this,
					new ProgressChangedEventArgs(
						status, StatusString, bytesTotal, bytesUploaded) });
		}

		/// <summary>
		/// Fire the Completed event.
		/// </summary>
		private void FireCompleted()
		{
			try
			{
				// If the response is null because another thread changed the state, the
				// NullReferenceException lands in the general catch and becomes ErrorCode 1.
				if (transactionException == null)
				{
					ResponseData response = GetServerResponse();
					responseCode = response.GetStatusCode();
					responseContent = Encoding.UTF8.GetString(response.GetBody());

					if (TwainEnvironment.IsDebuggingEnabled && TwainEnvironment.DebugLevel == DebugLevel.Debug)
					{
						TwainEnvironment.Trace(EncodedStringTable.LoadText006() + responseCode);
						TwainEnvironment.Trace(EncodedStringTable.LoadText007() + responseContent);
					}
				}
				else
				{
					// Every failure, whether a network error, an abort or a state violation, is
					// reported with code 1 and the exception message.
					errorCode = 1;
					errorString = transactionException.Message;
				}
			}
			catch (UploadException exception)
			{
				errorCode = 1;
				errorString = exception.Message;
			}
			catch (Exception exception)
			{
				errorCode = 1;
				errorString = exception.Message;
			}
			finally
			{
				// Replaced whether the transfer succeeded or failed. Any parts that were added are
				// dropped, and so are the cookies set in PostData.
				httpPostRequest = new MultipartRequest(RequestKind.PostMultiPart, Encoding.UTF8,
					new BufferedRequestBody());
			}
			if (eventSynchronizer != null)
				eventSynchronizer.BeginInvoke(Completed, new object[] { this,
					new CompletedEventArgs(
						status, StatusString, responseCode,
						responseString, responseContent, errorCode, errorString) });
		}

		#endregion

		#region Methods : Callbacks

		/// <summary>
		/// Begin the request asynchronously.
		/// </summary>
		/// <param name="httpRequest">
		/// Specifies the request.
		/// </param>
		private void StartAsynchronousSend(HttpTransactionState httpRequest)
		{
			try
			{
				CheckForAbort();

				// A body is sent only for a multipart request that is not a HEAD. Otherwise the
				// method goes straight to waiting for the response, with an empty cookie
				// container.
				if (httpRequest.GetMultiPartData() != null && httpRequest.GetMultiPartData().GetRequestKind() != RequestKind.Head)
				{
					httpRequest.GetRequest().Method = EncodedStringTable.LoadText005();
					httpRequest.GetRequest().Timeout = this.timeout;
					httpRequest.GetRequest().Referer = referer;

					httpRequest.GetRequest().CookieContainer = httpRequest.GetMultiPartData().GetCookies();
					// Applies the headers from the multipart request, such as the content type
					// with its boundary, before the request stream is opened. HttpWebRequest does
					// not accept header changes after that.
					httpRequest.GetMultiPartData().SetRequestHeaders(httpRequest.GetRequest());

					PrepareSendingData(httpRequest);
				}
				else
				{
					httpRequest.GetRequest().CookieContainer = new CookieContainer();
					PrepareReceiveResponse(httpRequest);
				}
			}
			catch (Exception exception)
			{
				ProcessTransationException(httpRequest, exception);
			}
		}

		/// <summary>
		/// Prepares the request for sending data.
		/// </summary>
		/// <param name="httpRequest">
		/// Specifies the request.
		/// </param>
		private void PrepareSendingData(HttpTransactionState httpRequest)
		{
			lock (this)
			{
				// Sending may start only from None, and an Abort issued in the meantime turns this
				// check into the abort exception.
				CheckState(InternalState, StatusCode.None);

				ChangeInternalState(StatusCode.SendingRequest);
				bytesUploaded = 0;
			}

			httpRequest.GetRequest().BeginGetRequestStream(
				new AsyncCallback(GetRequestStream), httpRequest);
		}

		/// <summary>
		/// Get request stream.
		/// </summary>
		/// <param name="asyncResult">
		/// Indicates the status of an asynchronous request.
		/// </param>
		private void GetRequestStream(IAsyncResult asyncResult)
		{
			HttpTransactionState httpRequest = (HttpTransactionState)asyncResult.AsyncState;
			try
			{
				CheckForAbort();

				httpRequest.SetRequestStream(httpRequest.GetRequest().EndGetRequestStream(asyncResult));

				BeginAsynchronousSend(httpRequest);
			}
			catch (Exception exception)
			{
				ProcessTransationException(httpRequest, exception);
			}
		}

		/// <summary>
		/// Prepare for sending data.
		/// </summary>
		/// <param name="httpRequest">
		/// Specifies the request.
		/// </param>
		private void BeginAsynchronousSend(HttpTransactionState httpRequest)
		{
			bytesUploaded = 0;
			httpRequest.SetInputStream(httpRequest.GetMultiPartData().BuildByteSource());
			httpRequest.SetTotalLength((int)httpRequest.GetMultiPartData().GetContentLength());
			// The first chunk is read before the state changes to Sending. An empty body gives 0
			// here, so the first write sends nothing.
			int availSendBytes = httpRequest.GetInputStream().Read(httpRequest.GetBuffer(), 0, httpRequest.GetBuffer().Length);
			httpRequest.SetBytesInChunk(availSendBytes);

			lock (this)
			{
				CheckState(InternalState, StatusCode.SendingRequest);

				ChangeInternalState(StatusCode.Sending);
				ChangeProgress(0);
			}

			if (TwainEnvironment.IsDebuggingEnabled && TwainEnvironment.DebugLevel == DebugLevel.Debug)
			{
				StringBuilder sb = new StringBuilder();
				// Traces the whole buffer, including any bytes beyond the number just read.
				for (int i = 0; i < httpRequest.GetBuffer().Length; i++)
					sb.Append((char)httpRequest.GetBuffer()[i]);

				TwainEnvironment.Trace(EncodedStringTable.LoadText004() + sb.ToString());
			}

			// Each completed write schedules the next one from its callback, so no more than one
			// write is pending at a time.
			httpRequest.GetRequestStream().BeginWrite(httpRequest.GetBuffer(), 0, availSendBytes,
				new AsyncCallback(RequestWriteCompletedCallback), httpRequest);
		}

		/// <summary>
		/// Sends the data.
		/// </summary>
		/// <param name="asyncResult">
		/// Indicates the status of an asynchronous request.
		/// </param>
		private void RequestWriteCompletedCallback(IAsyncResult asyncResult)
		{
			HttpTransactionState httpRequest = (HttpTransactionState)asyncResult.AsyncState;

			try
			{
				CheckForAbort();

				// bytesInChunk is the running total of bytes read so far, not the size of one
				// chunk. For a body of 2500 bytes, progress is reported at 1024, 2048 and 2500.
				if (httpRequest.GetTotalLength() != 0)
					ChangeProgress(httpRequest.GetBytesInChunk());

				httpRequest.GetRequestStream().EndWrite(asyncResult);

				int availSendBytes = httpRequest.GetInputStream().Read(httpRequest.GetBuffer(), 0, httpRequest.GetBuffer().Length);
				httpRequest.SetBytesInChunk(httpRequest.GetBytesInChunk() + availSendBytes);

				// A read of 0 means the body is finished. Closing the request stream completes the
				// upload before the response is requested.
				if (availSendBytes > 0)
				{
					httpRequest.GetRequestStream().BeginWrite(httpRequest.GetBuffer(), 0,
						availSendBytes, new AsyncCallback(RequestWriteCompletedCallback), httpRequest);
				}
				else
				{
					httpRequest.GetInputStream().Dispose();
					httpRequest.GetRequestStream().Close();

					PrepareReceiveResponse(httpRequest);
				}
			}
			catch (Exception exception)
			{
				ProcessTransationException(httpRequest, exception);
			}
		}

		/// <summary>
		/// Prepares the data for receiving the response.
		/// </summary>
		/// <param name="httpRequest">
		/// Specifies the request.
		/// </param>
		private void PrepareReceiveResponse(HttpTransactionState httpRequest)
		{
			lock (this)
			{
				// None is accepted for the no-body path from StartAsynchronousSend, which never
				// enters the sending states.
				CheckState(InternalState, StatusCode.Sending, StatusCode.None);

				bytesUploaded = 0;
				ChangeInternalState(StatusCode.WaitingResponse);
			}

			httpRequest.GetRequest().BeginGetResponse(
				new AsyncCallback(ResponseReadCompletedCallback), httpRequest);
		}

		/// <summary>
		/// Receives the response.
		/// </summary>
		/// <param name="asyncResult">
		/// Indicates the status of an asynchronous request.
		/// </param>
		private void ResponseReadCompletedCallback(IAsyncResult asyncResult)
		{
			HttpTransactionState httpRequest = (HttpTransactionState)asyncResult.AsyncState;
			try
			{
				CheckForAbort();
				httpRequest.SetResponse((HttpWebResponse)httpRequest.GetRequest().EndGetResponse(asyncResult));
				BeginAsynchronousReceive(httpRequest);
			}
			catch (Exception exception)
			{
				ProcessTransationException(httpRequest, exception);
			}
		}

		/// <summary>
		/// Begin the receiving of response.
		/// </summary>
		/// <param name="httpRequest">
		/// Specifies the request.
		/// </param>
		private void BeginAsynchronousReceive(HttpTransactionState httpRequest)
		{
			// The cast copies ContentLength, which is -1 when the server sends no length. The
			// value only counts bytes and does not limit the reads.
			httpRequest.SetContentLength((int)httpRequest.GetResponse().ContentLength);
			httpRequest.SetResponseStream(httpRequest.GetResponse().GetResponseStream());

			lock (this)
			{
				CheckState(InternalState, StatusCode.WaitingResponse);

				bytesUploaded = 0;
				ChangeInternalState(StatusCode.Receiving);
			}

			// The read starts before the debug trace, so the trace shows whatever the buffer holds
			// at that moment, and the callback may already be filling it.
			httpRequest.GetResponseStream().BeginRead(httpRequest.GetBuffer(), 0, httpRequest.GetBuffer().Length,
				new AsyncCallback(ResponseWriteCompletedCallback), httpRequest);

			if (TwainEnvironment.IsDebuggingEnabled && TwainEnvironment.DebugLevel == DebugLevel.Debug)
			{
				StringBuilder sb = new StringBuilder();
				for (int i = 0; i < httpRequest.GetBuffer().Length; i++)
					sb.Append((char)httpRequest.GetBuffer()[i]);

				TwainEnvironment.Trace(EncodedStringTable.LoadText003() + sb.ToString());
			}
		}

		/// <summary>
		/// Receives the data.
		/// </summary>
		/// <param name="asyncResult">
		/// Indicates the status of an asynchronous request.
		/// </param>
		private void ResponseWriteCompletedCallback(IAsyncResult asyncResult)
		{
			HttpTransactionState httpRequest = (HttpTransactionState)asyncResult.AsyncState;
			try
			{
				CheckForAbort();

				int availReceiveBytes = httpRequest.GetResponseStream().EndRead(asyncResult);
				httpRequest.SetBytesRead(httpRequest.GetBytesRead() + availReceiveBytes);

				// A read of 0 marks the end of the response body. Until then every chunk is added
				// to responseBuffer and the next read is issued.
				if (availReceiveBytes > 0)
				{
					httpRequest.GetResponseBuffer().Write(httpRequest.GetBuffer(), 0, availReceiveBytes);
					httpRequest.SetBytesWritten(httpRequest.GetBytesWritten() + availReceiveBytes);

					httpRequest.GetResponseStream().BeginRead(httpRequest.GetBuffer(), 0,
						httpRequest.GetBuffer().Length, new AsyncCallback(ResponseWriteCompletedCallback), httpRequest);
				}
				else
				{
					httpRequest.GetResponseStream().Close();
					FinishReceiveResponse(httpRequest);
				}
			}
			catch (Exception exception)
			{
				ProcessTransationException(httpRequest, exception);
			}
		}

		/// <summary>
		/// Finish receiving of response.
		/// </summary>
		/// <param name="httpRequest">
		/// Specifies the request.
		/// </param>
		private void FinishReceiveResponse(HttpTransactionState httpRequest)
		{
			// The stream is closed a second time here. The response is stored before the response
			// is closed because StoreResponse reads its properties.
			httpRequest.GetResponseStream().Close();

			StoreResponse(httpRequest);
			httpRequest.GetResponse().Close();

			lock (this)
			{
				CheckState(InternalState, StatusCode.Receiving);
				// The state turns Completed before FireCompleted fills in ResponseCode, which is
				// why the StatusCode getter adjusts for this gap.
				ChangeInternalState(StatusCode.Completed);
			}

			FireCompleted();
		}
		/// <summary>
		/// Processes the exception.
		/// </summary>
		/// <param name="httpRequest">
		/// Specifies the request.
		/// </param>
		/// <param name="exception">
		/// Specifies the exception.
		/// </param>
		private void ProcessTransationException(HttpTransactionState httpRequest, Exception exception)
		{
			// The state is null when the failure happened before a transaction state existed.
			if(httpRequest != null)
				httpRequest.Dispose();
			
			// A non-null transactionException is what lets ReleaseResourcesAfterTransaction accept
			// a state other than Completed on the next PostData.
			transactionException = exception;
			FireCompleted();
		}

		/// <summary>
		/// Check status of the HttpUpload.
		/// </summary>
		private void CheckForAbort()
		{
			lock (this)
			{
				if (InternalState == StatusCode.Aborting)
					throw new TransportReadException(EncodedStringTable.LoadText001());
			}
		}

		/// <summary>
		/// Check status of the HttpUpload.
		/// </summary>
		/// <param name="state">
		/// Specifies the state for checking.
		/// </param>
		/// <param name="allowableState">
		/// Specifies the allowed states.
		/// </param>
		private void CheckState(StatusCode state, params StatusCode[] allowableState)
		{
			bool isFind = false;

			foreach (StatusCode checkingState in allowableState)
			{
				if (checkingState == state)
				{
					isFind = true;
					break;
				}
			}

			if (!isFind)
			{
				// If the state differs because of an Abort, the abort exception is thrown instead,
				// so the reported error says the transfer was aborted. The other message names
				// only the first allowed state.
				if (InternalState == StatusCode.Aborting)
					throw new TransportReadException(EncodedStringTable.LoadText001());
				else
					throw new TransportWriteException(string.Format(CultureInfo.InvariantCulture,
						EncodedStringTable.LoadText002(), allowableState[0]));
			}
		}

		/// <summary>
		/// Sends the abort command to the server.
		/// </summary>
		/// <param name="httpWebRequest">
		/// Specifies the request.
		/// </param>
		private void AbortTransaction(HttpWebRequest httpWebRequest)
		{
			lock (this)
			{
				// The request is aborted only while the state is still Aborting, so nothing
				// happens if the transfer has already finished or been reset.
				if (httpWebRequest != null && InternalState == StatusCode.Aborting)
					httpWebRequest.Abort();
			}
		}

		/// <summary>
		/// Store the server response.
		/// </summary>
		/// <param name="httpRequest">
		/// Specifies the stored data.
		/// </param>
		private void StoreResponse(HttpTransactionState httpRequest)
		{
			serverResponse = new ResponseData(
				httpRequest.GetResponse().CharacterSet,
				httpRequest.GetResponse().ContentEncoding,
				httpRequest.GetResponse().ContentType,
				httpRequest.GetResponse().Cookies,
				httpRequest.GetResponse().LastModified,
				httpRequest.GetResponse().Headers,
				httpRequest.GetResponse().Method,
				httpRequest.GetResponse().ProtocolVersion,
				httpRequest.GetResponse().ResponseUri,
				httpRequest.GetResponseBuffer().ToArray(),
				httpRequest.GetResponse().Server,
				httpRequest.GetResponse().StatusCode,
				httpRequest.GetResponse().StatusDescription);

			// ResponseString holds the server's status description.
			responseString = httpRequest.GetResponse().StatusDescription;
		}
		#endregion

		#region HttpTransactionState

		/// <summary>
		/// Contains data of HTTP request.
		/// </summary>
		private class HttpTransactionState : IDisposable
		{
			#region Fields

			private readonly byte[] buffer;
			private readonly int chunkSize;
			private readonly HttpWebRequest httpWebRequest;
			private readonly MemoryStream responseBuffer;
			private readonly MultipartRequest httpPostRequest;
			private ByteSource inputStream;
			private int contentLength;
			private int bytesRead;
			private int bytesWritten;
			private HttpWebResponse response;
			private Stream requestStream;
			private Stream responseStream;
			private int totalLength;
			private int bytesInChunk;

			#endregion

			#region Properties

			/// <summary>
			/// Gets the buffer.
			/// </summary>
			internal byte[] GetBuffer()
			{
				return buffer;
			}

			/// <summary>
			/// Gets the HTTP request.
			/// </summary>
			internal HttpWebRequest GetRequest()
			{
				return httpWebRequest;
			}

			/// <summary>
			/// Gets the buffer of the response data.
			/// </summary>
			internal MemoryStream GetResponseBuffer()
			{
				return responseBuffer;
			}

			/// <summary>
			/// Gets the multipart request data.
			/// </summary>
			internal MultipartRequest GetMultiPartData()
			{
				return httpPostRequest;
			}

			/// <summary>
			/// Gets the stream with the data to send.
			/// </summary>
			internal ByteSource GetInputStream()
			{
				return inputStream;
			}

			/// <summary>
			/// Sets the stream with the data to send.
			/// </summary>
			internal void SetInputStream(ByteSource value)
			{
				inputStream = value;
			}

			/// <summary>
			/// Gets the content length of the response.
			/// </summary>
			internal int GetContentLength()
			{
				return contentLength;
			}

			/// <summary>
			/// Sets the content length of the response.
			/// </summary>
			internal void SetContentLength(int value)
			{
				contentLength = value;
			}

			/// <summary>
			/// Gets the number of read bytes.
			/// </summary>
			internal int GetBytesRead()
			{
				return bytesRead;
			}

			/// <summary>
			/// Sets the number of read bytes.
			/// </summary>
			internal void SetBytesRead(int value)
			{
				bytesRead = value;
			}

			/// <summary>
			/// Gets the number of written bytes.
			/// </summary>
			internal int GetBytesWritten()
			{
				return bytesWritten;
			}

			/// <summary>
			/// Sets the number of written bytes.
			/// </summary>
			internal void SetBytesWritten(int value)
			{
				bytesWritten = value;
			}

			/// <summary>
			/// Gets the response.
			/// </summary>
			internal HttpWebResponse GetResponse()
			{
				return response;
			}

			/// <summary>
			/// Sets the response.
			/// </summary>
			internal void SetResponse(HttpWebResponse value)
			{
				response = value;
			}

			/// <summary>
			/// Gets the request stream.
			/// </summary>
			internal Stream GetRequestStream()
			{
				return requestStream;
			}

			/// <summary>
			/// Sets the request stream.
			/// </summary>
			internal void SetRequestStream(Stream value)
			{
				requestStream = value;
			}

			/// <summary>
			/// Gets the response stream.
			/// </summary>
			internal Stream GetResponseStream()
			{
				return responseStream;
			}

			/// <summary>
			/// Sets the response stream.
			/// </summary>
			internal void SetResponseStream(Stream value)
			{
				responseStream = value;
			}

			/// <summary>
			/// Gets the total length of the data to send.
			/// </summary>
			internal int GetTotalLength()
			{
				return totalLength;
			}

			/// <summary>
			/// Sets the total length of the data to send.
			/// </summary>
			internal void SetTotalLength(int value)
			{
				totalLength = value;
			}

			/// <summary>
			/// Gets the number of sent bytes.
			/// </summary>
			internal int GetBytesInChunk()
			{
				return bytesInChunk;
			}

			/// <summary>
			/// Sets the number of sent bytes.
			/// </summary>
			internal void SetBytesInChunk(int value)
			{
				bytesInChunk = value;
			}

			#endregion

			#region Constructors

			/// <summary>
			/// Initializes a new instance of HttpTransactionState class.
			/// </summary>
			/// <param name="httpWebRequest">
			/// Specifies the request.
			/// </param>
			/// <param name="httpPostRequest">
			/// Specifies the http post request.
			/// </param>
			/// <param name="chunkSize">
			/// Specifies the chunk size.
			/// </param>
			internal HttpTransactionState(HttpWebRequest httpWebRequest, MultipartRequest httpPostRequest, int chunkSize)
				: this(httpWebRequest, chunkSize)
			{
				this.httpPostRequest = httpPostRequest;
			}

			/// <summary>
			/// Initializes a new instance of HttpTransactionState class.
			/// </summary>
			/// <param name="httpWebRequest">
			/// Specifies the request.
			/// </param>
			/// <param name="chunkSize">
			/// Specifies the chunk size.
			/// </param>
			internal HttpTransactionState(HttpWebRequest httpWebRequest, int chunkSize)
			{
				httpPostRequest = null;
				this.httpWebRequest = httpWebRequest;
				this.chunkSize = chunkSize;
				// One buffer serves both the request writes and the response reads. The two phases
				// never overlap, so they can share it.
				buffer = new byte[this.chunkSize];
				responseBuffer = new MemoryStream();
				responseStream = null;
				bytesWritten = 0;
			}
			#endregion

			#region Methods
			/// <summary>
			/// Closes streams and releases all resources.
			/// </summary>
			public void Dispose()
			{
				try
				{
					if (inputStream != null)
					{
						inputStream.Dispose();
						inputStream = null;
					}
					// Disposed after a failure, so it first releases the source stream of the
					// request body.
					responseBuffer.Close();
					if (response != null)
						response.Close();
					if (requestStream != null)
					{
						try
						{
							// Closing a request stream before all of its declared bytes were
							// written throws a WebException, which is expected after an abort.
							requestStream.Close();
						}
						catch (WebException)
						{
						}
						requestStream = null;
					}
					if (responseStream != null)
					{
						responseStream.Close();
						responseStream = null;
					}
				}
				catch (Exception)
				{
				}
			}
			#endregion
		}

		#endregion

		#region Delegates

		private delegate void TransactionHandler(HttpTransactionState httpTransactionState);

		private delegate void AbortHandler(HttpWebRequest request);

		#endregion
	}
}
