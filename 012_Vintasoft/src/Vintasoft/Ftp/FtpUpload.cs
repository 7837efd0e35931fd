using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;
using System.IO;
using System.Text;

using Vintasoft.Twain;

namespace Vintasoft.Ftp
{
    /// <summary>
    /// Provides methods to upload files with File Transfer Protocol (FTP).
    /// </summary>
    [ComVisible(true)]
    [LicenseProvider(typeof(VintasoftLicenseProvider))]
    public sealed class FtpUpload
    {

        /// <summary>
        /// Count of supported types of connection to FTP-server.
        /// </summary>
        const int COUNT_OF_LOG_ON_TYPES = 9;

        /// <summary>
        /// Size of block in bytes that is used for sending/receiving data to/from FTP-server.
        /// </summary>
        const int BLOCK_SIZE = 4096;
        
        
                
        /// <summary>
        /// Type of connection to FTP-server.
        /// </summary>
        public LogOnType LogOnType
        {
            get
            {
                return _fLogOnType;
            }
            set
            {
                _fLogOnType = value;
            }
        }
        private LogOnType _fLogOnType;
        
        /// <summary>
        /// Name of FTP-server.
        /// </summary>
        public string Host
        {
            get
            {
                return _fHost;
            }
            set
            {
                _fHost = value;
            }
        }
        private string _fHost;
        
        private int _fPort = 21;
        /// <summary>
        /// The TCP/IP port of the FTP-server.
        /// </summary>
        public int Port
        {
            get
            {
                return _fPort;
            }
            set
            {
                _fPort = value;
            }
        }
        
        /// <summary>
        /// User name to log on FTP-server.
        /// </summary>
        public string User
        {
            get
            {
                return _fUser;
            }
            set
            {
                _fUser = value;
            }
        }
        private string _fUser;
        
        /// <summary>
        /// Password to log on FTP-server.
        /// </summary>
        public string Password
        {
            get
            {
                return _fPassword;
            }
            set
            {
                _fPassword = value;
            }
        }
        private string _fPassword;
        
        /// <summary>
        /// Account name to log on FTP-server.
        /// </summary>
        public string Account
        {
            get
            {
                return _fAccount;
            }
            set
            {
                _fAccount = value;
            }
        }
        private string _fAccount;
        
        /// <summary>
        /// File path on the FTP-server, e.g. C:\upload\image\ 
        /// </summary>
        public string Path
        {
            get
            {
                return _fPath;
            }
            set
            {
                _fPath = value;
            
                // A path that is not empty is normalized to forward slashes and always ends with
                // '/', so it can be joined directly with a file name.
                if (!String.IsNullOrEmpty(_fPath))
                {                    
                    //if FTP-server runs in Unix - everything need change from back slash to forward slash
                    _fPath = _fPath.Replace('\\', '/');

                    //add final slash if it not exist
                    if (_fPath[_fPath.Length - 1] != '/')
                        _fPath += '/';
                }
            }
        }
        private string _fPath;
        
        /// <summary>
        /// Value is <b>true</b> if passive FTP connection is used for uploading;
        /// Value is <b>false</b> if active FTP connection is used for uploading.
        /// </summary>
        public bool PassiveMode
        {
            get
            {
                return _fPassiveMode;
            }
            set
            {
                _fPassiveMode = value;
            }
        }
        private bool _fPassiveMode;
        
        /// <summary>
        /// Timeout  in milliseconds for FTP-operations.
        /// </summary>
        public int Timeout
        {
            get
            {
                return _fTimeout;
            }
            set
            {
                _fTimeout = value;
            }
        }
        private int _fTimeout = 100000; // in miliseconds

        /// <summary>
        /// Name of proxy-server.
        /// </summary>
        public string ProxyHost
        {
            get
            {
                return _fProxyHost;
            }
            set
            {
                _fProxyHost = value;
            }
        }
        private string _fProxyHost;
        
        private int _fProxyPort = 21;
        /// <summary>
        /// TCP/IP port of proxy-server.
        /// </summary>
        public int ProxyPort
        {
            get
            {
                return _fProxyPort;
            }
            set
            {
                _fProxyPort = value;
            }
        }
        
        /// <summary>
        /// Proxy-user name.
        /// </summary>
        public string ProxyUser
        {
            get
            {
                return _fProxyUser;
            }
            set
            {
                _fProxyUser = value;
            }
        }
        private string _fProxyUser;
        
        /// <summary>
        /// Proxy-user password.
        /// </summary>
        public string ProxyPassword
        {
            get
            {
                return _fProxyPassword;
            }
            set
            {
                _fProxyPassword = value;
            }
        }
        private string _fProxyPassword;
        
        /// <summary>
        /// Current status of transfer.
        /// </summary>
        public StatusCode StatusCode
        {
            get
            {
                return _fStatusCode;
            }
        }
        private StatusCode _fStatusCode;

        /// <summary>
        /// Description of current status of transfer.
        /// </summary>
        public string StatusString
        {
            get
            {
                switch (_fStatusCode)
                {
                    case StatusCode.OpeningControlChannel:
                        return Localizator.GetString("OpeningControlChannel");

                    case StatusCode.ConnectingToServer:
                        return Localizator.GetString("ConnectingToServer");

                    case StatusCode.OpeningDataChannel:
                        return Localizator.GetString("OpeningDataChannel");

                    case StatusCode.LoggingOntoServer:
                        return Localizator.GetString("LoggingOntoServer");

                    case StatusCode.CreatingDirectories:
                        return Localizator.GetString("CreatingDirectories");

                    case StatusCode.SettingBinaryMode:
                        return Localizator.GetString("SettingBinaryMode");

                    case StatusCode.InitConnectionForTransfer:
                        return Localizator.GetString("InitConnectionForTransfer");

                    case StatusCode.SendingStoreCommand:
                        return Localizator.GetString("SendingStoreCommand");
                   
                    case StatusCode.GettingResponseToStoreCommand:
                        return Localizator.GetString("GettingResponseToStoreCommand");

                    case StatusCode.SendingData:
                        return Localizator.GetString("SendingData");

                    case StatusCode.DataTransferred:
                        return Localizator.GetString("DataTransferred");

                    case StatusCode.LoggingOut:
                        return Localizator.GetString("LoggingOut");

                    case StatusCode.TransferCompleted:
                        return Localizator.GetString("TransferCompleted");

                    default:
                        return Localizator.GetString("None");
                }
            }
        }
        
        /// <summary>
        /// Code of error, that occurred on FTP-server connection.
        /// </summary>
        public ErrorCode ErrorCode
        {
            get
            {
                return _fErrorCode;
            }
        }
        private ErrorCode _fErrorCode;
        
        /// <summary>
        /// Description of error, that occurred on FTP-server connection.
        /// </summary>
        public string ErrorString
        {
            get
            {
                string errorString = Localizator.GetString("NoError");
                
                switch (_fErrorCode)
                {
                    case ErrorCode.IllegalLogOnType:
                        errorString = Localizator.GetString("IllegalLogOnType");
                        break;

                    case ErrorCode.CannotOpenControlChannel:
                        errorString = Localizator.GetString("CannotOpenControlChannel");
                        break;

                    case ErrorCode.CannotGetInitialMessage:
                        errorString = Localizator.GetString("CannotGetInitialMessage");
                        break;

                    case ErrorCode.ErrorToSendLogOnCommandToServer:
                        errorString = Localizator.GetString("ErrorToSendLogOnCommandToServer");
                        break;

                    case ErrorCode.ErrorToGetRespnseOnLogOnCommandFromServer:
                        errorString = Localizator.GetString("ErrorToGetRespnseOnLogOnCommandFromServer");
                        break;

                    case ErrorCode.ErrorToLoggingOnServer:
                        errorString = Localizator.GetString("ErrorToLoggingOnServer");
                        break;

                    case ErrorCode.ErrorInInputFileData:
                        errorString = Localizator.GetString("ErrorInInputFileData");
                        break;

                    case ErrorCode.ErrorToSetBinaryTransferMode:
                        errorString = Localizator.GetString("ErrorToSetBinaryTransferMode");
                        break;

                    case ErrorCode.ErrorToCreatePathOnServer:
                        errorString = Localizator.GetString("ErrorToCreatePathOnServer");
                        break;

                    case ErrorCode.ErrorToSetPassiveTransferMode:
                        errorString = Localizator.GetString("ErrorToSetPassiveTransferMode");
                        break;

                    case ErrorCode.ErrorToSetActiveTransferMode:
                        errorString = Localizator.GetString("ErrorToSetActiveTransferMode");
                        break;

                    case ErrorCode.ErrorToInitStoreCommand:
                        errorString = Localizator.GetString("ErrorToInitStoreCommand");
                        break;

                    case ErrorCode.ErrorToGetResponseOntoStoreCommand:
                        errorString = Localizator.GetString("ErrorToGetResponseOntoStoreCommand");
                        break;

                    case ErrorCode.ErrorToInitDataSocket:
                        errorString = Localizator.GetString("ErrorToInitDataSocket");
                        break;

                    case ErrorCode.ErrorAtTransferringImageOntoServer:
                        errorString = Localizator.GetString("ErrorAtTransferringImageOntoServer");
                        break;

                    case ErrorCode.TransferCanceledByUser:
                        errorString = Localizator.GetString("TransferCanceledByUser");
                        break;
                }

                // Exception text saved by a failed socket or stream call is appended to the
                // localized error text.
                if (_fErrorString != null)
                    errorString += " - " + _fErrorString;

                return errorString;
            }
        }
        
        /// <summary>
        /// Number of bytes to transfer.
        /// </summary>
        public int BytesTotal
        {
            get
            {
                return _fBytesTotal;
            }
        }
        private int _fBytesTotal;

        /// <summary>
        /// Number of bytes is transferred.
        /// </summary>
        public int BytesUploaded
        {
            get
            {
                return _fBytesUploaded;
            }
        }
        private int _fBytesUploaded;

        /// <summary>
        /// Internal identifier of the upload.
        /// </summary>
        internal int Identifier
        {
            get
            {
                return _fIdentifier;
            }
            set
            {
                _fIdentifier = value;
            }
        }
        private int _fIdentifier;

        /// <summary>
        /// Name of uploaded file.
        /// </summary>
        private string[] _fFileName = new string[MAX_COUNT_OF_UPLOADED_FILES];
        /// <summary>
        /// A stream that contains the data of uploadable file.
        /// </summary>
        private MemoryStream[] _fMemoryStream = new MemoryStream[MAX_COUNT_OF_UPLOADED_FILES];
        
        private int _fCountOfUploadedFiles;
        
        private bool _fIsTransferCanceled;
        private ISynchronizeInvoke _fEventSynchronizer;
        
        private Thread _fFtpUploadThread;
        
        private TcpClient _fTcpClient;
        private Stream _fStreamInput;
        
        private TcpListener _fTcpListener;
        private TcpClient _fTcpClient_Data;
        private Stream _fStreamInput_Data;
        
        private string _fHostName;
        private string _fResponseMessage;

        private int _fResponseCode;

        /// <summary>
        /// Additional description of the last error.
        /// </summary>
        private string _fErrorString;
        
        
        /// <summary>
        /// Buffer for sending and receiving data on FTP-server.
        /// </summary>
        private byte[] _fBuffer = new byte[BLOCK_SIZE];

        /// <summary>
        /// Maximum of count of uploaded files.
        /// </summary>
        private const int MAX_COUNT_OF_UPLOADED_FILES = 10;

        
        #region Constructor

        
        /// <summary>
        /// Initializes a new instance of the <see cref="FtpUpload"/> class.
        /// </summary>
        public FtpUpload()
        {
            _fEventSynchronizer = null;
            try
            {
                // License validation runs under the shared TwainGlobalSettings lock. Unlock runs
                // even when validation throws.
                TwainGlobalSettings.Lock();
                LicenseManager.Validate(GetType(), this);
            }
            finally
            {
                TwainGlobalSettings.Unlock();
            }
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="FtpUpload"/> class.
        /// </summary>
        /// <param name="eventSynchronizer">
        /// An <see cref="ISynchronizeInvoke"/> instance that will be used to 
        /// synchronize calls to events.
        /// If this parameter is <b>null</b> - events are not raised.
        /// </param>
        public FtpUpload(ISynchronizeInvoke eventSynchronizer)
        {
            _fEventSynchronizer = eventSynchronizer;
            try
            {
                TwainGlobalSettings.Lock();
                LicenseManager.Validate(GetType(), this);
            }
            finally
            {
                TwainGlobalSettings.Unlock();
            }
        }


        #endregion


        #region Methods


        #region PUBLIC
        
        /// <summary>
        /// Adds file into list of uploaded files (FtpUpload supports uploading up to 10 files).
        /// </summary>
        /// <param name="fileName">
        /// Name of uploaded file (e.g. "Image0.jpeg").
        /// </param>
        /// <param name="memoryStream">
        /// A stream that contains the data of uploadable file.
        /// </param>
        public bool AddFile(string fileName, MemoryStream memoryStream)
        {
            if (fileName == null)
                throw new ArgumentNullException("fileName", "Name argument must be specified!");

            if (memoryStream == null)
                throw new ArgumentNullException("memoryStream", "Stream argument must be specified!");

            // Each new file restarts progress at zero, while BytesTotal keeps adding across calls.
            _fBytesUploaded = 0;
            
            if (_fCountOfUploadedFiles < MAX_COUNT_OF_UPLOADED_FILES)
            {
                // Empty streams are skipped without an error and do not use a slot. The method
                // still returns true.
                if ((memoryStream != null) && (memoryStream.Length > 0))
                {
                    _fFileName[_fCountOfUploadedFiles] = fileName;
                    _fMemoryStream[_fCountOfUploadedFiles] = memoryStream;
                    // The length is cast to int, so the total assumes streams smaller than 2 GB.
                    _fBytesTotal += (int)memoryStream.Length;
                    _fCountOfUploadedFiles++;
                }   
            }
            else
                throw new System.InvalidOperationException("Cannot upload more than " + MAX_COUNT_OF_UPLOADED_FILES.ToString() + " files!");

            return true;
        }

         
        
        
        /// <summary>
        /// Upload the files onto FTP-server.
        /// </summary>
        public bool PostData()
        {
            // if port for server, isn't specified - port will be 21 (standart port)
            if (_fPort <= 0)
                _fPort = 21;

            if (_fHost == null)
                throw new System.ArgumentNullException("Host");

            // At least one non-empty file must have been added, because empty streams are never
            // counted.
            if (_fCountOfUploadedFiles <= 0)
                throw new System.InvalidOperationException("Must be at least 1 uploaded file!");

            _fFtpUploadThread = new Thread(new ThreadStart(__ThreadFunc));
            // As a background thread it does not keep the process alive on exit.
            _fFtpUploadThread.IsBackground = true;
            _fFtpUploadThread.Start();

            return true;
        }
        
        
        /// <summary>
        /// Aborts the uploading.
        /// </summary>
        public void Abort()
        {
            _fFtpUploadThread.Abort();

            _fIsTransferCanceled = true;

            __SetError(ErrorCode.TransferCanceledByUser);
        }


        #endregion


        #region PRIVATE

        /// <summary>
        /// Sets the status.
        /// </summary>
        /// <param name="statusCode">The status code.</param>
        private void __SetStatusCode(StatusCode statusCode)
        {
            // Setting the same status again raises no event. TransferCompleted raises Completed
            // only while no error is set.
            if (_fStatusCode == statusCode)
                return;

            _fStatusCode = statusCode;

            __OnStatusChanged();

            if ((_fStatusCode == StatusCode.TransferCompleted) && (_fErrorCode == ErrorCode.None))
                __OnCompleted();
        }
        

        /// <summary>
        /// Set the error.
        /// </summary>
        private void __SetError(ErrorCode errorCode)
        {
            // Any error other than None raises Completed once for that code. Setting the same code
            // again is ignored.
            if (_fErrorCode == errorCode)
                return;

            _fErrorCode = errorCode;
            _fIsTransferCanceled = false;

            // Resetting to None raises nothing, so each phase can clear the previous error without
            // a Completed event.
            if (errorCode != ErrorCode.None)
                __OnCompleted();
        }
        
		
		/// <summary>
        /// Raises the Completed event.
        /// </summary>
		private void __OnCompleted()
		{
            EventHandler<CompletedEventArgs> handler = Completed;
			// Events are raised only when a synchronizer was given. BeginInvoke queues them
			// asynchronously, with arguments captured at the time of the call.
			if ((_fEventSynchronizer != null) && (handler != null))
			{
				_fEventSynchronizer.BeginInvoke(handler,
					new object[] { 
						this, 
						new CompletedEventArgs(
                            _fStatusCode,
                            this.StatusString,
                            _fErrorCode, 
                            this.ErrorString) });
			}
		}

		/// <summary>
        /// Raises the ProgressChanged event.
        /// </summary>
		private void __OnProgressChanged()
		{
            EventHandler<ProgressChangedEventArgs> handler = ProgressChanged;
			if ((_fEventSynchronizer != null) && (handler != null))
			{
				_fEventSynchronizer.BeginInvoke(handler,
					new object[] { 
						this,
						new ProgressChangedEventArgs(
                            _fStatusCode,
                            this.StatusString,
                            _fBytesTotal,
                            _fBytesUploaded) });
			}
		}

		/// <summary>
        /// Raises the StatusChanged event.
        /// </summary>
		private void __OnStatusChanged()
		{
            EventHandler<StatusChangedEventArgs> handler = StatusChanged;
			if ((_fEventSynchronizer != null) && (handler != null))
			{
				_fEventSynchronizer.BeginInvoke(handler,
					new object[] { 
						this,
						new StatusChangedEventArgs(
                            _fStatusCode, 
                            this.StatusString,
                            _fErrorCode,
                            this.ErrorString)});
			}
		}
        
        
        /// <summary>
        /// Connects to FTP-server.
        /// </summary>
        /// <returns>
        /// Return <b>true</b> if connection to FTP-server is established; otherwise return <b>false</b>.
        /// </returns>
        private bool __ConnectToFtpServer()
        {
            // reset previous error
            __SetError(ErrorCode.None);

            
            int i_num_operation = 0;
            string s_request = string.Empty;
            string s_host = _fHost;
            // Each row drives the log-on sequence for one LogOnType, used as a small state
            // machine. Entries come in triples starting at index i: [i] is the command to send
            // (see the switch below), [i+1] is the next index after a 2xx reply, and [i+2] is the
            // next index after a 3xx reply. -2 means logged on and -1 means the sequence failed.
            int[][] matrix = new int[9][];
            for (int i = 0; i < 9; i++)
                matrix[i] = new int[18];
            
            // Row 0 is a direct log-on. It sends USER, and a 2xx reply finishes. On 3xx it moves
            // to index 3 (PASS): 2xx finishes, 3xx moves to index 6 (ACCT), and a 3xx after ACCT
            // fails.
            matrix[0][0] = 0;			matrix[0][1] = -2;	matrix[0][2] = 3;
            matrix[0][3] = 1;			matrix[0][4] = -2;	matrix[0][5] = 6;
            matrix[0][6] = 2;			matrix[0][7] = -2;	matrix[0][8] = -1;
            
            matrix[1][0] = 3;		    matrix[1][1] = 6;		matrix[1][2] = 3;
            matrix[1][3] = 4;			matrix[1][4] = 6;		matrix[1][5] = -1;
            matrix[1][6] = 5;			matrix[1][7] = -1;		matrix[1][8] = 9;
            matrix[1][9] = 0;		    matrix[1][10] = -2;	    matrix[1][11] = 12;
            matrix[1][12] = 1;		    matrix[1][13] = -2;	    matrix[1][14] = 15;
            matrix[1][15] = 2;		    matrix[1][16] = -2;	    matrix[1][17] = -1;
            
            matrix[2][0] = 3;		    matrix[2][1] = 6;		matrix[2][2] = 3;
            matrix[2][3] = 4;		    matrix[2][4] = 6;		matrix[2][5] = -1;
            matrix[2][6] = 6;		    matrix[2][7] = -2;	    matrix[2][8] = 9;
            matrix[2][9] = 1;		    matrix[2][10] = -2;	    matrix[2][11] = 12;
            matrix[2][12] = 2;		    matrix[2][13] = -2;	    matrix[2][14] = -1;
            
            matrix[3][0] = 7;			matrix[3][1] = 3;		matrix[3][2] = 3;
            matrix[3][3] = 0;			matrix[3][4] = -2;		matrix[3][5] = 6;
            matrix[3][6] = 1;			matrix[3][7] = -2;		matrix[3][8] = 9;
            matrix[3][9] = 2;			matrix[3][10] = -2;	    matrix[3][11] = -1;
            
            matrix[4][0] = 3;			matrix[4][1] = 6;		matrix[4][2] = 3;
            matrix[4][3] = 4;			matrix[4][4] = 6;		matrix[4][5] = -1;
            matrix[4][6] = 0;			matrix[4][7] = -2;	    matrix[4][8] = 9;
            matrix[4][9] = 1;			matrix[4][10] = -2;	    matrix[4][11] = 12;
            matrix[4][12] = 2;			matrix[4][13] = -2;	    matrix[4][14] = -1;
            
            matrix[5][0] = 6;			matrix[5][1] = -2;		matrix[5][2] = 3;
            matrix[5][3] = 1;			matrix[5][4] = -2;		matrix[5][5] = 6;
            matrix[5][6] = 2;			matrix[5][7] = -2;		matrix[5][8] = -1;
            
            matrix[6][0] = 8;			matrix[6][1] = 6;		matrix[6][2] = 3;
            matrix[6][3] = 4;			matrix[6][4] = 6;		matrix[6][5] = -1;
            matrix[6][6] = 0;			matrix[6][7] = -2;	    matrix[6][8] = 9;
            matrix[6][9] = 1;			matrix[6][10] = -2;	    matrix[6][11] = 12;
            matrix[6][12] = 2;			matrix[6][13] = -2;	    matrix[6][14] = -1;
            
            matrix[7][0] = 9;			matrix[7][1] = -1;		matrix[7][2] = 3;
            matrix[7][3] = 1;			matrix[7][4] = -2;		matrix[7][5] = 6;
            matrix[7][6] = 2;			matrix[7][7] = -2;		matrix[7][8] = -1;
            
            matrix[8][0] = 10;		    matrix[8][1] = -2;	    matrix[8][2] = 3;
            matrix[8][3] = 11;		    matrix[8][4] = -2;	    matrix[8][5] = 6;
            matrix[8][6] = 2;		    matrix[8][7] = -2;	    matrix[8][8] = -1;
            
            
            // connecting to server
            __SetStatusCode(StatusCode.ConnectingToServer);
            if (_fIsTransferCanceled)
            {
                __SetError(ErrorCode.TransferCanceledByUser);
                return false;
            }

            // determine the connection type
            if ((int)_fLogOnType < 0 || (int)_fLogOnType >= COUNT_OF_LOG_ON_TYPES)
            {
                __SetError(ErrorCode.IllegalLogOnType);
                return false;
            }

            // For every proxy type the TCP connection goes to the proxy at its own port. The real
            // server is then named in the log-on commands through s_host, with its own port.
            int i_port = _fPort;
            if (_fLogOnType == LogOnType.NoFirewall)
                _fHostName = String.Copy(_fHost);
            else
            {
                _fHostName = String.Copy(_fProxyHost);
                i_port = _fProxyPort;
            }

            if (i_port <= 0)
                i_port = 21;

            // if server runs on non-standart port
            if (_fPort != 21)
                s_host = _fHost + ":" + _fPort.ToString(CultureInfo.InvariantCulture);

            // opening of a channel of management
            __SetStatusCode(StatusCode.OpeningControlChannel);
            if (_fIsTransferCanceled)
            {
                __SetError(ErrorCode.TransferCanceledByUser);
                return false;
            }
            if (!__OpenControlDataSocket(_fHostName, i_port))
            {
                __SetError(ErrorCode.CannotOpenControlChannel);
                return false;
            }

            // The empty message means nothing is sent. Only the server's greeting is read, and it
            // must be a 2xx reply.
            if (!__CheckMessage(""))
            {
                __SetError(ErrorCode.CannotGetInitialMessage);
                return false;
            }

            __SetStatusCode(StatusCode.LoggingOntoServer);
            if (_fIsTransferCanceled)
            {
                __SetError(ErrorCode.TransferCanceledByUser);
                return false;
            }

            do
            {
                // The value read here is a command number, not a state index. The index itself is
                // advanced from the reply below.
                switch (matrix[(int)_fLogOnType][i_num_operation])
                {
                    // set the user login on FTP-server
                    case 0:
                        s_request = "USER " + _fUser;
                        break;

                    // set the user password on FTP-server
                    case 1:
                        s_request = "PASS " + _fPassword;
                        break;
                    
                    // set the user account (some servers need it)
                    case 2:
                        s_request = "ACCT " + _fAccount;
                        break;
                    
                    // set the user login on FTP-server proxy
                    case 3:
                        s_request = "USER " + _fProxyUser;
                        break;
                    
                    // set the user password on FTP-server proxy
                    case 4:
                        s_request = "PASS " + _fProxyPassword;
                        break;

                    // set the name of FTP-server
                    case 5:
                        s_request = "OPEN " + s_host;
                        break;
                    
                    // set the user login on FTP-server proxy and FTP-server
                    case 6:
                        s_request = "USER " + _fUser + "@" + s_host;
                        break;
                    
                    // open of FTP-server
                    case 7:
                        s_request = "SITE " + s_host;
                        break;
                    
                    // set the proxy user login and the name of FTP-server
                    case 8:
                        s_request = "USER " + _fProxyUser + "@" + s_host;
                        break;

                    // set the user login on FTP-server on FTP-server with user and password
                    case 9:
                        s_request = String.Concat(new string[] {
                            "USER ",
                            _fUser,
                            "@",
                            s_host,
                            " ",
                            _fProxyUser});
                        break;

                    // set the user login on FTP-server proxy and FTP-server with user
                    case 10:
                        s_request = String.Concat(new string[] {
                            "USER ",
                            _fUser,
                            "@",
                            _fProxyUser,
                            "@",
                            s_host});
                        break;

                    // set the user password on FTP-server proxy and FTP-server
                    case 11:
                        s_request = "PASS " + _fPassword + "@" + _fProxyPassword;
                        break;
                }

                // send the log on query
                if (!__SendMessage(s_request))
                {
                    __SetError(ErrorCode.ErrorToSendLogOnCommandToServer);
                    return false;
                }
                
                // wait for log on answer
                if (!__CheckMessage())
                {
                    __SetError(ErrorCode.ErrorToGetRespnseOnLogOnCommandFromServer);
                    return false;
                }

                // Only 2xx (done) and 3xx (more input needed) continue the sequence. A 1xx, 4xx or
                // 5xx reply ends the log-on with an error.
                if ((_fResponseCode != 2) && (_fResponseCode != 3))
                {
                    __SetError(ErrorCode.ErrorToLoggingOnServer);
                    return false;
                }

                // The reply's first digit selects the branch. A code of 2 reads [i+1] and a code
                // of 3 reads [i+2]. Any other code has already been rejected above, so only those
                // two cells are ever read.
                i_num_operation = matrix[(int)_fLogOnType][i_num_operation + _fResponseCode - 1];
                if (i_num_operation == -1)
                {
                    __SetError(ErrorCode.ErrorToLoggingOnServer);
                    return false;
                }
            }
            while (i_num_operation != -2);

            // From here on _fHostName names the target server, including any ":port" suffix.
            _fHostName = s_host;
            return true;
        }




        /// <summary>
        /// Creates structure of files on FTP-server, creates data channels, sends files on 
        /// FTP-server and terminates of session of transfer of files.
        /// </summary>
        private bool __UploadFilesOnFtpServer()
        {
            // reset previous error
            __SetError(ErrorCode.None);


            string s_dataHostName = string.Empty;
            string s_answerString = string.Empty;
            int i_dataPort = 0;

            
            __SetStatusCode(StatusCode.CreatingDirectories);
            if (_fIsTransferCanceled)
            {
                __SetError(ErrorCode.TransferCanceledByUser);
                return false;
            }
            
            // Folders are created from Path plus the first file name. For
            // "scans/batch/Image0.jpeg", "MKD /scans" and then "MKD /scans/batch" are sent, each
            // after "CWD /", so every MKD uses an absolute path. The last segment is taken as the
            // file name and is not created.
            string s_filePath = this._fPath + this._fFileName[0];
            string s_request = string.Empty;
            string s_directory = string.Empty;
            int i = s_filePath.Length;
            int j = 0;

            // A leading separator is skipped, so "/scans/..." and "scans/..." create the same
            // folders.
            if ((s_filePath[0] == '\\') || (s_filePath[0] == '/'))
                j++;


            while ((i > j) && (s_filePath[j] != '\\') && (s_filePath[j] != '/'))
                j++;

            // This step handles the first folder. The loop below repeats it for each further
            // separator. j is moved past the separator it found before the next search.
            if (i > j)
            {
                if (!__CheckMessage("CWD /"))
                {
                    __SetError(ErrorCode.ErrorToCreatePathOnServer);
                    return false;
                }

                s_directory = s_filePath.Substring(0, j);
                s_request = "MKD /" + s_directory;
                j++;

                // If MKD is not accepted, the older XMKD form is tried. When both are rejected,
                // the upload stops unless the folder already exists (CWD into it succeeds).
                if (!__CheckMessage(s_request))
                {
                    s_request = "XMKD /" + s_directory;

                    if (!__CheckMessage(s_request) && !__CheckMessage("CWD /" + s_directory))
                    {
                        __SetError(ErrorCode.ErrorToCreatePathOnServer);
                        return false;
                    }
                }

            }

            while (i > j)
            {
                while ((i > j) && (s_filePath[j] != '\\') && (s_filePath[j] != '/'))
                    j++;

                if (i > j)
                {
                    if (!__CheckMessage("CWD /"))
                    {
                        __SetError(ErrorCode.ErrorToCreatePathOnServer);
                        return false;
                    }

                    s_directory = s_filePath.Substring(0, j);
                    s_request = "MKD /" + s_directory;
                    j++;

                    if (!__CheckMessage(s_request))
                    {
                        s_request = "XMKD /" + s_directory;

                        if (!__CheckMessage(s_request) && !__CheckMessage("CWD /" + s_directory))
                        {
                            __SetError(ErrorCode.ErrorToCreatePathOnServer);
                            return false;
                        }
                    }
                }
            }

            // All files are stored relative to this folder, because each STOR sends only the bare
            // file name.
            if (!__CheckMessage("CWD /" + this._fPath))
            {
                __SetError(ErrorCode.ErrorToCreatePathOnServer);
                return false;
            }


            int i_file;
            for (i_file = 0; i_file < _fCountOfUploadedFiles; i_file++)
            {
                __SetStatusCode(StatusCode.SettingBinaryMode);
                if (_fIsTransferCanceled)
                {
                    __SetError(ErrorCode.TransferCanceledByUser);
                    return false;
                }
                // set the binary mode for transfer files
                if (!__CheckMessage("TYPE I"))
                {
                    __SetError(ErrorCode.ErrorToSetBinaryTransferMode);
                    return false;
                }


                __SetStatusCode(StatusCode.InitConnectionForTransfer);
                if (_fIsTransferCanceled)
                {
                    __SetError(ErrorCode.TransferCanceledByUser);
                    return false;
                }
                
                #region passive FTP connection

                if (this._fPassiveMode)
                {
                    if (!__CheckMessage("PASV"))
                    {
                        __SetError(ErrorCode.ErrorToSetPassiveTransferMode);
                        return false;
                    }

                    // The PASV reply has the form "227 Entering Passive Mode (h1,h2,h3,h4,p1,p2)".
                    // Only the text between the first '(' and the first ')' is parsed.
                    int pos1 = -1;
                    int pos2 = -1;
                    int c;
                    for (c = 0; c < _fResponseMessage.Length; c++)
                    {
                        if (_fResponseMessage[c] == '(')
                        {
                            pos1 = c;
                            break;
                        }
                    }

                    for (c = 0; c < _fResponseMessage.Length; c++)
                    {
                        if (_fResponseMessage[c] == ')')
                        {
                            pos2 = c;
                            break;
                        }
                    }

                    if ((pos1 == -1) || (pos2 == -1))
                    {
                        __SetError(ErrorCode.ErrorToSetPassiveTransferMode);
                        return false;
                    }

                    // For "192,168,1,2,19,137", the scan from the end finds the last comma, so the
                    // low port byte is 137.
                    s_answerString = _fResponseMessage.Substring(pos1 + 1, pos2 - pos1 - 1);
                    int posNum = s_answerString.Length - 1;

                    while (posNum > 0 && s_answerString[posNum] != ',')
                        posNum--;
                    
                    posNum++;
                    i_dataPort = __StringToInt(s_answerString, posNum);

                    // Stepping back 2 moves before that comma, and the next scan finds the comma
                    // before p1. The port is then 19 * 256 + 137 = 5001.
                    posNum -= 2;
                    while (posNum > 0 && s_answerString[posNum] != ',')
                        posNum--;

                    posNum++;
                    i_dataPort += 256 * __StringToInt(s_answerString, posNum);

                    s_dataHostName = (String.Copy(s_answerString)).Substring(0, posNum - 1).Replace(',', '.');
                }

                #endregion
                
                #region active FTP connection
                
                else
                {
                    try
                    {
                        // Create a new listener on the local address of the control connection
                        IPAddress ipAddress = ((IPEndPoint)_fTcpClient.Client.LocalEndPoint).Address;

                        _fTcpListener = new TcpListener(ipAddress, 0);
                        _fTcpListener.Start();
                        s_answerString = "PORT " + _fTcpListener.LocalEndpoint.ToString();
                        s_answerString = s_answerString.Replace('.', ',');

                        int posColon;
                        int length;
                        for (posColon = 0, length = s_answerString.Length; (posColon < length) && (s_answerString[posColon] != ':'); posColon++)
                        { }

                        int portNum = __StringToInt(s_answerString, posColon + 1);

                        // For port 5001 (0x1389), the high byte is 19 and the low byte is 137. The
                        // final command is "PORT 192,168,1,5,19,137".
                        int portByteH = (portNum & 0xFF00) >> 8;
                        int portByteL = portNum & 0xFF;
                        s_answerString = s_answerString.Substring(0, posColon);
                        s_answerString = s_answerString + ',' + portByteH.ToString(CultureInfo.InvariantCulture) + ',' + portByteL.ToString(CultureInfo.InvariantCulture);
                    }
                    catch (System.Net.Sockets.SocketException ex)
                    {
                        this._fErrorString = ex.Message;
                        __SetError(ErrorCode.ErrorToSetActiveTransferMode);
                        return false;
                    }

                    if (!__CheckMessage(s_answerString))
                    {
                        __SetError(ErrorCode.ErrorToSetActiveTransferMode);
                        return false;
                    }

                }
                #endregion

                
                __SetStatusCode(StatusCode.SendingStoreCommand);
                if (_fIsTransferCanceled)
                {
                    __SetError(ErrorCode.TransferCanceledByUser);
                    return false;
                }
                
                // Execute the actual transfer
                if (!__SendMessage("STOR " + _fFileName[i_file]))
                {
                    __SetError(ErrorCode.ErrorToInitStoreCommand);
                    return false;
                }

                // In passive mode the client opens the data connection itself, right after STOR
                // and before reading the 1xx reply.
                if (_fPassiveMode)
                {
                    // for passive FTP connection
                    if (!__OpenDataSocket(s_dataHostName, i_dataPort))
                    {
                        __SetError(ErrorCode.ErrorToInitStoreCommand);
                        return false;
                    }
                }


                __SetStatusCode(StatusCode.GettingResponseToStoreCommand);
                if (_fIsTransferCanceled)
                {
                    __SetError(ErrorCode.TransferCanceledByUser);
                    return false;
                }

                // STOR must answer with a 1xx preliminary reply, meaning the server is ready for
                // data. A 2xx reply or any other reply is treated as a failure here.
                if ((!__CheckMessage()) || (_fResponseCode != 1))
                {
                    __SetError(ErrorCode.ErrorToGetResponseOntoStoreCommand);
                    return false;
                }

                // In active mode the server connects to the listener only after accepting STOR.
                // AcceptTcpClient blocks until that connection arrives.
                if (!_fPassiveMode)
                {
                    // for active FTP connection
                    try
                    {
                        __CloseDataChannel();

                        _fTcpClient_Data = _fTcpListener.AcceptTcpClient();
                        // The accepted data connection gets the same buffer size and timeouts as
                        // the control connection.
                        _fTcpClient_Data.SendBufferSize = BLOCK_SIZE;
                        _fTcpClient_Data.SendTimeout = this._fTimeout;
                        _fTcpClient_Data.ReceiveTimeout = this._fTimeout;
                        _fStreamInput_Data = _fTcpClient_Data.GetStream();
                    }
                    catch (System.Net.Sockets.SocketException ex)
                    {
                        this._fErrorString = ex.Message;
                        __SetError(ErrorCode.ErrorToGetResponseOntoStoreCommand);
                        return false;
                    }
                }


                __SetStatusCode(StatusCode.SendingData);
                if (_fIsTransferCanceled)
                {
                    __SetError(ErrorCode.TransferCanceledByUser);
                    return false;
                }

                // uploading files into FTP-server
                if (!__FtpUpload(_fMemoryStream[i_file]) && (_fErrorCode != ErrorCode.TransferCanceledByUser))
                {
                    __SetError(ErrorCode.ErrorAtTransferringImageOntoServer);
                    return false;
                }

                __SetStatusCode(StatusCode.DataTransferred);

                // Closing the data connection marks the end of the file for the server. After
                // that, the final transfer reply is read from the control channel.
                __CloseDataSocket();

                __CloseDataChannel();

                // This reads the server's reply that ends the transfer without sending anything.
                // Unless it is a 2xx reply, the server did not store the file.
                if (!__CheckMessage(""))
                {
                    __SetError(ErrorCode.ErrorAtTransferringImageOntoServer);
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// Terminates of a session of log on to FTP-server ("QUIT"-command).
        /// </summary>
        private void __FtpLogOnCompleted()
        {
            // send query: "QUIT"
            __SetStatusCode(StatusCode.LoggingOut);

            __SendMessage("QUIT");

            __CloseDataChannel();

            __CloseDataSocket();

            __CloseControlDataSocket();
        }


        /// <summary>
        /// Checks the message from FTP-server.
        /// </summary>
        private bool __CheckMessage()
        {
            try
            {
                if (!__RecieveMessage())
                    return false;

                // A fourth character of '-' starts a multiline reply, for example "220-Welcome".
                // That reply ends only at a line starting with the same code followed by a space,
                // for example "220 Ready".
                if (_fResponseMessage.Length >= 4 && _fResponseMessage [3] == '-')
                {
                    // this string is part of multiline message
                    int messageCode = __StringToInt(_fResponseMessage, 0);
                    while (true)
                    {
                        if (_fResponseMessage.Length > 3 &&
                            _fResponseMessage[3] == ' ' &&
                            __StringToInt(_fResponseMessage, 0) == messageCode)
                            break;// end of message

                        // One read can contain several lines. The end line is also accepted when
                        // the reply's code and a space appear right after a line break inside the
                        // received text, even when the read starts with a line without the code.
                        string tailString = messageCode.ToString(CultureInfo.InvariantCulture) + " ";
                        int pos = _fResponseMessage.IndexOf(tailString);
                        if (pos != -1)
                            if (_fResponseMessage[pos - 1] == '\n' ||
                                _fResponseMessage[pos - 1] == '\r')
                            {
                                // the read may start with a line without the code
                                this._fResponseCode = messageCode / 100;
                                return true;// end of message
                            }

                        if (!__RecieveMessage())
                            return false;// read error
                    }
                }
            }
            catch (System.IO.IOException ex)
            {
                this._fErrorString = ex.Message;
                return false;
            }
            return true;
        }


        /// <summary>
        /// Receives a message.
        /// </summary>
        private bool __RecieveMessage()
        {
            int readBytesCount;
            try
            {
                // At most 1024 bytes are read per call. A reply longer than that comes back in
                // more than one read.
                readBytesCount = _fStreamInput.Read(_fBuffer, 0, BLOCK_SIZE / 4);
                // Zero bytes read means the server closed the connection, so there is no reply
                // and the call returns false.
                if (readBytesCount > 0)
                {
                    this._fResponseMessage = string.Empty;
                    int posNullByte = 0;
                    int length = readBytesCount;

                    // The text stops at the first zero byte. Each byte becomes one char, so
                    // non-ASCII bytes are not decoded as UTF-8.
                    while (posNullByte < length && _fBuffer[posNullByte] != 0x00)
                        posNullByte++;

                    for (int counter = 0; counter < posNullByte; counter++)
                        this._fResponseMessage += ((char)_fBuffer[counter]).ToString(System.Globalization.CultureInfo.InvariantCulture);

                    // The reply class is the first digit of the buffer. For example, "331 Password
                    // required" gives 3.
                    this._fResponseCode = _fBuffer[0] - '0';
                }
                else
                    return false;
            }
            catch (System.IO.IOException ex)
            {
                this._fErrorString = ex.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sends a message to FTP-server.
        /// </summary>
        /// <param name="message">
        /// Message that will be sent to FTP-server.
        /// </param>
        private bool __SendMessage(string message)
        {
            // if the message is too long
            if (message.Length > BLOCK_SIZE / 4)
                return false;

            // line breaks inside a message would start another command
            if ((message.IndexOf('\r') >= 0) || (message.IndexOf('\n') >= 0))
                return false;

            try
            {
                // Each command ends with a single "\n". Each char is cast to one byte, so
                // characters above 255 lose their high bits.
                string messageToSend = message + "\n";
                for (int i = 0; i < messageToSend.Length; i++)
                    _fBuffer[i] = (byte)messageToSend[i];

                _fStreamInput.Write(_fBuffer, 0, messageToSend.Length);
            }
            catch (System.IO.IOException ex)
            {
                this._fErrorString = ex.Message;
                return false;
            }

            return true;
        }


        /// <summary>
        /// Uploads the image on FTP-server over open data channel.
        /// </summary>
        /// <param name="memoryStream">
        /// A stream that contains the data of uploadable file.
        /// </param>
        private bool __FtpUpload(MemoryStream memoryStream)
        {
            try
            {
                int countOfReadedBytes;
                int transferredDataCount = 0;
                // The stream is rewound, so a stream that has already been read, or one added
                // again, is always sent from its start.
                memoryStream.Position = 0;
                while (transferredDataCount < memoryStream.Length)
                {
                    if (_fIsTransferCanceled)
                    {
                        __SetError(ErrorCode.TransferCanceledByUser);
                        return false;
                    }

                    // The reads go through the shared buffer in 4096-byte blocks. ProgressChanged
                    // is raised after every block, and _fBytesUploaded counts across all files.
                    countOfReadedBytes = memoryStream.Read(_fBuffer, 0, _fBuffer.Length);

                    _fStreamInput_Data.Write(_fBuffer, 0, countOfReadedBytes);
                    transferredDataCount += countOfReadedBytes;
                    _fBytesUploaded += countOfReadedBytes;

                    __OnProgressChanged();
                }
            }
            catch (System.IO.IOException ex)
            {
                this._fErrorString = ex.Message;
                return false;
            }
            return true;
        }

        
        /// <summary>
        /// Convert string to number.
        /// </summary>
        private static int __StringToInt(string value, int startPos)
        {
            int number = 0;

            // Digits are read from startPos until the first non-digit. For example, "19,137" read
            // from 0 gives 19. If there is no digit at startPos, the result is 0.
            for (int index = startPos; index < value.Length; index++)
            {
                if (value[index] < '0' || value[index] > '9')
                    break;
                number = number * 10 + (value[index] - '0');
            }

            return number;
        }


        /// <summary>
        /// Opens the control data socket.
        /// </summary>
        /// <param name="ipAddr">
        /// IP-address for socket connection.
        /// </param>
        /// <param name="portNumber">
        /// TCP/IP port for socket connection.
        /// </param>
        private bool __OpenControlDataSocket(string ipAddr, int portNumber)
        {
            try
            {
                // Any earlier control connection is closed before a new one is opened. A failed
                // open leaves both members null.
                __CloseControlDataSocket();
                _fTcpClient = new global::System.Net.Sockets.TcpClient(ipAddr, portNumber);
                _fTcpClient.SendBufferSize = BLOCK_SIZE;
                // _fTimeout, 100 s by default, applies to each send and receive on the socket.
                _fTcpClient.SendTimeout = this._fTimeout;
                _fTcpClient.ReceiveTimeout = this._fTimeout;
                _fStreamInput = _fTcpClient.GetStream();
            }
            catch (System.Net.Sockets.SocketException ex)
            {
                this._fErrorString = ex.Message;
                __CloseControlDataSocket();
                return false;
            }
            return true;
        }


        /// <summary>
        /// Close the control data socket.
        /// </summary>
        private void __CloseControlDataSocket()
        {
            if (_fStreamInput != null)
            {
                _fStreamInput.Close();
                _fStreamInput = null;
            }

            if (_fTcpClient != null)
            {
                _fTcpClient.Close();
                _fTcpClient = null;
            }
        }


        /// <summary>
        /// Stops the listener of the data connection.
        /// </summary>
        private void __CloseDataSocket()
        {
            if (_fTcpListener != null)
            {
                _fTcpListener.Stop();
                _fTcpListener = null;
            }
        }


        /// <summary>
        /// Open the data socket.
        /// </summary>
        /// <param name="ipAddr">
        /// IP-address for socket connection.
        /// </param>
        /// <param name="portNumber">
        /// TCP/IP port for socket connection.
        /// </param>
        private bool __OpenDataSocket(string ipAddr, int portNumber)
        {
            try
            {
                // Any previous data connection is dropped before connecting to the new passive
                // address.
                __CloseDataChannel();
                _fTcpClient_Data = new global::System.Net.Sockets.TcpClient(ipAddr, portNumber);
                _fTcpClient_Data.SendBufferSize = BLOCK_SIZE;
                _fTcpClient_Data.SendTimeout = this._fTimeout;
                _fTcpClient_Data.ReceiveTimeout = this._fTimeout;
                _fStreamInput_Data = _fTcpClient_Data.GetStream();
            }
            catch (System.Net.Sockets.SocketException ex)
            {
                this._fErrorString = ex.Message;
                __CloseDataChannel();
                return false;
            }
            return true;
        }


        /// <summary>
        /// Close the data socket.
        /// </summary>
        private void __CloseDataChannel()
        {
            if (_fStreamInput_Data != null)
            {
                _fStreamInput_Data.Close();
                _fStreamInput_Data = null;
            }

            if (_fTcpClient_Data != null)
            {
                _fTcpClient_Data.Close();
                _fTcpClient_Data = null;
            }
        }


        /// <summary>
        /// Sends a message to FTP-server and receives a response in case of success.
        /// </summary>
        /// <param name="message">
        /// Message that will be sent to FTP-server.
        /// </param>
        private bool __CheckMessage(string message)
        {
            // An empty message only reads a reply. Success always requires a 2xx reply, so a 1xx
            // or 3xx reply counts as a failure here.
            if ((message.Length != 0) && (!__SendMessage(message)))
                return false;

            if ((!__CheckMessage()) || (_fResponseCode != 2))
                return false;

            return true;
        }




        private void __ThreadFunc()
        {
            // The field is written directly so that an error left from an earlier run raises no
            // event at start.
            this._fErrorCode = ErrorCode.None;

            bool b_new_project_on_serv = false;

            
            if (__ConnectToFtpServer())
            {
                b_new_project_on_serv = __UploadFilesOnFtpServer();
                // QUIT is sent even when the upload failed, because the log-on itself succeeded.
                __FtpLogOnCompleted();
            }
            // reset data
            __CloseDataChannel();
            __CloseDataSocket();
            __CloseControlDataSocket();

            // TransferCompleted is set only after every file was sent and the session was closed.
            if (b_new_project_on_serv)
                __SetStatusCode(StatusCode.TransferCompleted);
        }


        #endregion


        #endregion


        #region Events

        /// <summary>
        /// Occurs when the status of uploading is changed.
        /// </summary>
        public event EventHandler<StatusChangedEventArgs> StatusChanged;


        /// <summary>
        /// Occurs when the progress of uploading is changed.
        /// </summary>
        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;


        /// <summary>
        /// Occurs when operation of uploading is completed.
        /// </summary>
        public event EventHandler<CompletedEventArgs> Completed;

        #endregion


    }
}
