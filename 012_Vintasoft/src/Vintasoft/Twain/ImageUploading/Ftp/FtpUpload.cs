using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;

using EncodedStrings;

namespace Vintasoft.Twain.ImageUploading.Ftp
{
    /// <summary>
    /// Uploads images to FTP-server.
    /// </summary>
    [LicenseProvider(typeof(VintasoftLicenseProvider))]
    [ComVisible(true)]
    public sealed class FtpUpload
    {

        #region Fields

        /// <summary>
        /// This value also sets the number of rows in the logon transition table and the number of
        /// logon types accepted.
        /// </summary>
        const int ResponseBufferSize = 9;

        /// <summary>
        /// Shared by the command and data paths, which both run on the upload thread, one after the
        /// other.
        /// </summary>
        const int BufferSize = 4 * 1024;

        /// <summary>
        /// The most bytes read per reply, and the longest command accepted without its line end.
        /// </summary>
        const int CommandBufferSize = 1024;

        List<FileEntry> files = new List<FileEntry>();

        byte[] buffer = new byte[BufferSize];

        bool isAborted;

        ISynchronizeInvoke synchronizer;

        Thread thread;

        TcpClient tcpClient;
        Stream tcpClientStream;
        TcpListener tcpListener;
        TcpClient dataTcpClient;
        Stream dataTcpClientStream;

        string remoteHost;
        string response;
        int commandStatus;
        int currentState;
        LogOnType logonType;
        string host;
        int serverPort = 21;
        string user;
        string password;
        string account;
        string path;
        bool passiveMode;
        /// <summary>
        /// Used as the send and receive timeout in milliseconds on both the control and data
        /// connections.
        /// </summary>
        int timeout = 100000;
        string proxyHost;
        int proxyPort = 21;
        string proxyUser;
        string proxyPassword;

        StatusCode statusCode;
        ErrorCode errorCode;
        string systemErrorString;

        #endregion



        #region Events

        /// <summary>
        /// Occurs when the upload status is changed.
        /// </summary>
        public event EventHandler<StatusChangedEventArgs> StatusChanged;

        /// <summary>
        /// Occurs when the upload progress is changed.
        /// </summary>
        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        /// <summary>
        /// Occurs when the upload is completed.
        /// </summary>
        public event EventHandler<CompletedEventArgs> Completed;

        #endregion



        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FtpUpload"/> class.
        /// </summary>
        public FtpUpload()
            : this(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FtpUpload"/> class.
        /// </summary>
        /// <param name="eventSynchronizer">The event synchronizer.</param>
        public FtpUpload(ISynchronizeInvoke eventSynchronizer)
        {
            this.synchronizer = eventSynchronizer;

            LicenseManager.Validate(GetType(), this);
        }

        #endregion



        #region Properties

        /// <summary>
        ///  Gets or sets the type of authentification in FTP-server.
        /// </summary>
        /// <value>
        /// The type of authentification in FTP-server.
        /// </value>
        public LogOnType LogOnType
        {
            get
            {
                return logonType;
            }
            set
            {
                logonType = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the FTP-server.
        /// </summary>
        /// <value>
        /// The FTP-server name.
        /// </value>
        public string Host
        {
            get
            {
                return host;
            }
            set
            {
                host = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of server's port.
        /// </summary>
        /// <value>
        /// The number of server's port.
        /// </value>
        public int Port
        {
            get
            {
                return serverPort;
            }
            set
            {
                serverPort = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the user.
        /// </summary>
        /// <value>
        /// The user name.
        /// </value>
        public string User
        {
            get
            {
                return user;
            }
            set
            {
                user = value;
            }
        }

        /// <summary>
        /// Gets or sets the password of the user.
        /// </summary>
        /// <value>
        /// The user password.
        /// </value>
        public string Password
        {
            get
            {
                return password;
            }
            set
            {
                password = value;
            }
        }

        /// <summary>
        /// Gets the or sets the user account.
        /// </summary>
        /// <value>
        /// The user account.
        /// </value>
        public string Account
        {
            get
            {
                return account;
            }
            set
            {
                account = value;
            }
        }

        /// <summary>
        /// Gets or sets the path on FTP-server, where the images will be uploaded.
        /// </summary>
        /// <value>
        /// The path on FTP-server, where the images will be uploaded.
        /// </value>
        public string Path
        {
            get
            {
                return path;
            }
            set
            {
                path = value;
                // Local separators are changed to the server separator and a trailing '/' is
                // added, so a file name can be appended directly. For example, "scans" becomes
                // "scans/". An empty string stays empty.
                if (path != null)
                {
                    path = path.Replace(EncodedStringTable.PathSeparatorText(), EncodedStringTable.ServerPathSeparatorText());
                    if (path.Length > 0 && path[path.Length - 1] != '/')
                        path += '/';
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to use passive mode for data transfer.
        /// </summary>
        /// <value>
        /// <b>true</b> to use passive mode for data transfer; otherwise, <b>false</b>.
        /// </value>
        public bool PassiveMode
        {
            get
            {
                return passiveMode;
            }
            set
            {
                passiveMode = value;
            }
        }

        /// <summary>
        /// Gets or sets the time-out value in milliseconds.
        /// </summary>
        /// <value>
        /// The time-out value in milliseconds.
        /// The default value is 100000 milliseconds (100 seconds).
        /// </value>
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
        /// Gets or sets the name of the proxy-server.
        /// </summary>
        /// <value>
        /// The name of the proxy-server.
        /// </value>
        /// <remarks>
        /// Use this property if you need to use user-server as intermediary.
        /// </remarks>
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
        /// Gets or sets the number of proxy-server's port.
        /// </summary>
        /// <value>
        /// The number of proxy-server's port.
        /// </value>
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

        /// <summary>
        /// Gets or sets the name of the user, which will loggin on server through proxy.
        /// </summary>
        /// <value>
        ///  The name of the user, which will loggin on server through proxy.
        /// </value>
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
        /// Gets or sets the password of the user, which will loggin on server through proxy.
        /// </summary>
        /// <value>
        ///  The password of the user, which will loggin on server through proxy.
        /// </value>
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
        /// Gets the status code.
        /// </summary>
        /// <value>
        /// The status code.
        /// </value>
        public StatusCode StatusCode
        {
            get
            {
                return statusCode;
            }
        }

        /// <summary>
        /// Gets the status string.
        /// </summary>
        /// <value>
        /// The status string.
        /// </value>
        public string StatusString
        {
            get
            {
                switch (statusCode)
                {
                    case StatusCode.Idle:
                        return EncodedStringTable.IdleStatusText();
                    case StatusCode.CreatingDirectories:
                        return EncodedStringTable.LoadText025();
                    case StatusCode.OpeningControlChannel:
                        return EncodedStringTable.OpeningControlChannelStatusText();
                    case StatusCode.ConnectingToServer:
                        return EncodedStringTable.ConnectingToServerStatusText();
                    case StatusCode.LoggingOntoServer:
                        return EncodedStringTable.LoggingOntoServerStatusText();
                    case StatusCode.SettingBinaryMode:
                        return EncodedStringTable.SettingBinaryModeStatusText();
                    case StatusCode.InitConnectionForTransfer:
                        return EncodedStringTable.InitConnectionForTransferStatusText();
                    case StatusCode.SendingStoreCommand:
                        return EncodedStringTable.SendingStoreCommandStatusText();
                    case StatusCode.GettingResponseToStoreCommand:
                        return EncodedStringTable.GettingResponseToStoreCommandStatusText();
                    case StatusCode.SendingData:
                        return EncodedStringTable.SendingDataStatusText();
                    case StatusCode.DataTransferred:
                        return EncodedStringTable.DataTransferredStatusText();
                    case StatusCode.LoggingOut:
                        return EncodedStringTable.LoggingOutStatusText();
                    case StatusCode.TransferCompleted:
                        return EncodedStringTable.TransferCompletedStatusText();
                    default:
                        return EncodedStringTable.UnknownStatusText();
                }
            }
        }

        /// <summary>
        /// Gets the error code.
        /// </summary>
        /// <value>
        /// The error code.
        /// </value>
        public ErrorCode ErrorCode
        {
            get
            {
                return errorCode;
            }
        }

        /// <summary>
        /// Gets the error string.
        /// </summary>
        /// <value>
        /// The error string.
        /// </value>
        public string ErrorString
        {
            get
            {
                string errorString = EncodedStringTable.LoadText013();
                switch (errorCode)
                {
                    case Ftp.ErrorCode.IllegalLogOnType:
                        errorString = EncodedStringTable.IllegalLogOnTypeText();
                        break;
                    case Ftp.ErrorCode.CannotOpenControlChannel:
                        errorString = EncodedStringTable.CannotOpenControlChannelText();
                        break;
                    case Ftp.ErrorCode.CannotGetInitialMessage:
                        errorString = EncodedStringTable.CannotGetInitialMessageText();
                        break;
                    case Ftp.ErrorCode.ErrorToSendLogOnCommandToServer:
                        errorString = EncodedStringTable.SendLogOnCommandErrorText();
                        break;
                    case Ftp.ErrorCode.ErrorToGetRespnseOnLogOnCommandFromServer:
                        errorString = EncodedStringTable.LogOnResponseErrorText();
                        break;
                    case Ftp.ErrorCode.ErrorToLoggingOnServer:
                        errorString = EncodedStringTable.LoggingOnErrorText();
                        break;
                    case Ftp.ErrorCode.ErrorInInputFileData:
                        errorString = EncodedStringTable.InputFileDataErrorText();
                        break;
                    case Ftp.ErrorCode.ErrorToSetBinaryTransferMode:
                        errorString = EncodedStringTable.BinaryTransferModeErrorText();
                        break;
                    case Ftp.ErrorCode.ErrorToCreatePathOnServer:
                        errorString = EncodedStringTable.CreatePathErrorText();
                        break;
                    case Ftp.ErrorCode.ErrorToSetPassiveTransferMode:
                        errorString = EncodedStringTable.PassiveTransferModeErrorText();
                        break;
                    case Ftp.ErrorCode.ErrorToSetActiveTransferMode:
                        errorString = EncodedStringTable.ActiveTransferModeErrorText();
                        break;
                    case Ftp.ErrorCode.ErrorToInitStoreCommand:
                        errorString = EncodedStringTable.InitStoreCommandErrorText();
                        break;
                    case Ftp.ErrorCode.ErrorToGetResponseOntoStoreCommand:
                        errorString = EncodedStringTable.StoreCommandResponseErrorText();
                        break;
                    case Ftp.ErrorCode.ErrorToInitDataSocket:
                        errorString = EncodedStringTable.InitDataSocketErrorText();
                        break;
                    case Ftp.ErrorCode.ErrorAtTransferringImageOntoServer:
                        errorString = EncodedStringTable.TransferringImageErrorText();
                        break;
                    case Ftp.ErrorCode.TransferCanceledByUser:
                        errorString = EncodedStringTable.LoadText001();
                        break;
                }
                if (systemErrorString != null)
                    errorString += String.Format(EncodedStringTable.SystemErrorFormatText(), systemErrorString);
                return errorString;
            }
        }

        int bytesTotal = 0;
        /// <summary>
        /// Gets the total bytes to upload.
        /// </summary>
        /// <value>
        /// The total bytes to upload.
        /// </value>
        public int BytesTotal
        {
            get
            {
                return bytesTotal;
            }
        }

        int bytesUploaded = 0;
        /// <summary>
        /// Gets the bytes, which are already uploaded,
        /// </summary>
        /// <value>
        /// The bytes, which are already uploaded,
        /// </value>
        public int BytesUploaded
        {
            get
            {
                return bytesUploaded;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Gets the state value.
        /// </summary>
        /// <returns>The state value.</returns>
        internal int GetState()
        {
            return currentState;
        }

        /// <summary>
        /// Sets the state value.
        /// </summary>
        /// <param name="value">The state value.</param>
        internal void SetState(int value)
        {
            currentState = value;
        }

        /// <summary>
        /// Adds the file.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <param name="stream">The stream.</param>
        /// <returns>
        /// <see langword="true"/> if specified file is added; otherwise, <see langword="false"/>.
        /// </returns>
        public bool AddFile(string fileName, Stream stream)
        {
            if (fileName == null)
                throw new ArgumentNullException(EncodedStringTable.FileNameArgumentText(), EncodedStringTable.FileNameNullMessageText());
            if (stream == null)
                throw new ArgumentNullException(EncodedStringTable.LoadText024(), EncodedStringTable.StreamNullMessageText());
            // Empty streams are refused here, so every upload sends at least one byte.
            if (stream.Length == 0)
                throw new ArgumentException(EncodedStringTable.LoadText024(), EncodedStringTable.StreamEmptyMessageText());

            FileEntry fil;
            fil.fileName = fileName;
            fil.stream = stream;

            files.Add(fil);

            // The total is kept as an int, so the sum of all stream lengths must fit in an int.
            bytesTotal += (int)stream.Length;
            // Adding a file restarts progress counting for the batch.
            bytesUploaded = 0;
            return true;
        }

        /// <summary>
        /// Clears the files.
        /// </summary>
        public void ClearFiles()
        {
            files.Clear();
            bytesTotal = 0;
            bytesUploaded = 0;
        }

        /// <summary>
        /// Posts the files.
        /// </summary>
        /// <returns>
        /// Returns true if uploading is started.
        /// </returns>
        public bool PostData()
        {
            // A port of zero or less falls back to the standard FTP port 21.
            if (serverPort <= 0)
                serverPort = 21;
            if (host == null)
                throw new ArgumentNullException(EncodedStringTable.HostArgumentText());
            // There must be at least one file, because TransferFiles reads files[0] to build the
            // directory layout.
            if (files.Count <= 0)
                throw new InvalidOperationException(EncodedStringTable.FileListEmptyText());

            // The upload runs on a background thread, so it does not keep the process alive.
            // PostData returns as soon as that thread starts.
            thread = new Thread(ThreadHandler);
            thread.IsBackground = true;
            thread.Start();
            return true;
        }

        /// <summary>
        /// Aborts the uploading/saving of images.
        /// </summary>
        public void Abort()
        {
            thread.Abort();
            isAborted = true;
            SetErrorCode(ErrorCode.TransferCanceledByUser);
        }

        /// <summary>
        /// Updates the status code, and uploads status changed asynchronously.
        /// </summary>
        /// <param name="newStatusCode">The new status code.</param>
        void UpdateStatusCode(StatusCode newStatusCode)
        {
            // A status event is raised only when the value changes, so setting the same status
            // again is silent.
            if (statusCode != newStatusCode)
            {
                statusCode = newStatusCode;
                OnStatusChangedAsync();
                // Completed fires for success only when the status becomes TransferCompleted with
                // no error set. Failures raise it from SetErrorCode instead.
                if (newStatusCode == StatusCode.TransferCompleted && errorCode == 0)
                    CompletedAsync();
            }
        }

        /// <summary>
        /// Updates the error code, and sets isAborted to <b>false</b>.
        /// </summary>
        /// <param name="newErrorCode">The new error code.</param>
        void SetErrorCode(ErrorCode newErrorCode)
        {
            // Only a change of error code raises Completed, and only for a nonzero code. Setting
            // None at the start of each phase therefore stays silent. Any change also clears
            // isAborted.
            if (errorCode != newErrorCode)
            {
                errorCode = newErrorCode;
                isAborted = false;
                if (newErrorCode != 0)
                    CompletedAsync();
            }
        }

        /// <summary>
        /// Occurs when upload or saving is completed.
        /// </summary>
        void CompletedAsync()
        {
            // Events are raised only when a synchronizer was given. BeginInvoke queues them to its
            // thread without waiting, so the state they carry is read when they are queued.
            if (synchronizer != null)
                synchronizer.BeginInvoke(Completed, new object[] { this, new CompletedEventArgs(statusCode, StatusString, errorCode, ErrorString ) });
        }

        /// <summary>
        /// Occurs when upload progress is changed.
        /// </summary>
        void OnProgressChangedAsync()
        {
            if (synchronizer != null)
                synchronizer.BeginInvoke(ProgressChanged, new object[] { this, new ProgressChangedEventArgs(statusCode, StatusString, bytesTotal, bytesUploaded) });
        }

        /// <summary>
        /// Occurs when upload status is changed.
        /// </summary>
        void OnStatusChangedAsync()
        {
            if (synchronizer != null)
                synchronizer.BeginInvoke(StatusChanged, new object[] { this, new StatusChangedEventArgs(statusCode, StatusString, errorCode, ErrorString) });
        }

        #region Uploading files

        /// <summary>
        /// Opens control channel and logs on to the server.
        /// </summary>
        /// <returns>
        /// Returns true if control channel is opened and user is logged on.
        /// </returns>
        bool ValidateCommandChannel()
        {
            SetErrorCode(ErrorCode.None);


            int state = 0;



            string commandString = string.Empty;
            // One row per LogOnType value, so ResponseBufferSize also serves as the number of
            // logon types accepted below. Each row has 18 cells, and any cell not set here stays
            // 0.
            int[][] transitionMatrix = new int[ResponseBufferSize][];
            for (int i = 0; i < ResponseBufferSize; i++)
                transitionMatrix[i] = new int[18];


            transitionMatrix[0][0] = 0;
            transitionMatrix[0][1] = -2;
            transitionMatrix[0][2] = 3;
            transitionMatrix[0][3] = 1;
            transitionMatrix[0][4] = -2;
            transitionMatrix[0][5] = 6;
            transitionMatrix[0][6] = 2;
            transitionMatrix[0][7] = -2;
            transitionMatrix[0][8] = -1;

            transitionMatrix[1][0] = 3;
            transitionMatrix[1][1] = 6;
            transitionMatrix[1][2] = 3;
            transitionMatrix[1][3] = 4;
            transitionMatrix[1][4] = 6;
            transitionMatrix[1][5] = -1;
            transitionMatrix[1][6] = 5;
            transitionMatrix[1][7] = -1;
            transitionMatrix[1][8] = 9;
            transitionMatrix[1][9] = 0;
            transitionMatrix[1][10] = -2;
            transitionMatrix[1][11] = 12;
            transitionMatrix[1][12] = 1;
            transitionMatrix[1][13] = -2;
            transitionMatrix[1][14] = 15;
            transitionMatrix[1][15] = 2;
            transitionMatrix[1][16] = -2;
            transitionMatrix[1][17] = -1;

            transitionMatrix[2][0] = 3;
            transitionMatrix[2][1] = 6;
            transitionMatrix[2][2] = 3;
            transitionMatrix[2][3] = 4;
            transitionMatrix[2][4] = 6;
            transitionMatrix[2][5] = -1;
            transitionMatrix[2][6] = 6;
            transitionMatrix[2][7] = -2;
            transitionMatrix[2][8] = 9;
            transitionMatrix[2][9] = 1;
            transitionMatrix[2][10] = -2;
            transitionMatrix[2][11] = 12;
            transitionMatrix[2][12] = 2;
            transitionMatrix[2][13] = -2;
            transitionMatrix[2][14] = -1;

            transitionMatrix[3][0] = 7;
            transitionMatrix[3][1] = 3;
            transitionMatrix[3][2] = 3;
            transitionMatrix[3][3] = 0;
            transitionMatrix[3][4] = -2;
            transitionMatrix[3][5] = 6;
            transitionMatrix[3][6] = 1;
            transitionMatrix[3][7] = -2;
            transitionMatrix[3][8] = 9;
            transitionMatrix[3][9] = 2;
            transitionMatrix[3][10] = -2;
            transitionMatrix[3][11] = -1;

            transitionMatrix[4][0] = 3;
            transitionMatrix[4][1] = 6;
            transitionMatrix[4][2] = 3;
            transitionMatrix[4][3] = 4;
            transitionMatrix[4][4] = 6;
            transitionMatrix[4][5] = -1;
            transitionMatrix[4][6] = 0;
            transitionMatrix[4][7] = -2;
            transitionMatrix[4][8] = 9;
            transitionMatrix[4][9] = 1;
            transitionMatrix[4][10] = -2;
            transitionMatrix[4][11] = 12;
            transitionMatrix[4][12] = 2;
            transitionMatrix[4][13] = -2;
            transitionMatrix[4][14] = -1;

            transitionMatrix[5][0] = 6;
            transitionMatrix[5][1] = -2;
            transitionMatrix[5][2] = 3;
            transitionMatrix[5][3] = 1;
            transitionMatrix[5][4] = -2;
            transitionMatrix[5][5] = 6;
            transitionMatrix[5][6] = 2;
            transitionMatrix[5][7] = -2;
            transitionMatrix[5][8] = -1;

            transitionMatrix[6][0] = 8;
            transitionMatrix[6][1] = 6;
            transitionMatrix[6][2] = 3;
            transitionMatrix[6][3] = 4;
            transitionMatrix[6][4] = 6;
            transitionMatrix[6][5] = -1;
            transitionMatrix[6][6] = 0;
            transitionMatrix[6][7] = -2;
            transitionMatrix[6][8] = 9;
            transitionMatrix[6][9] = 1;
            transitionMatrix[6][10] = -2;
            transitionMatrix[6][11] = 12;
            transitionMatrix[6][12] = 2;
            transitionMatrix[6][13] = -2;
            transitionMatrix[6][14] = -1;

            transitionMatrix[7][0] = 9;
            transitionMatrix[7][1] = -1;
            transitionMatrix[7][2] = 3;
            transitionMatrix[7][3] = 1;
            transitionMatrix[7][4] = -2;
            transitionMatrix[7][5] = 6;
            transitionMatrix[7][6] = 2;
            transitionMatrix[7][7] = -2;
            transitionMatrix[7][8] = -1;

            transitionMatrix[8][0] = 10;
            transitionMatrix[8][1] = -2;
            transitionMatrix[8][2] = 3;
            transitionMatrix[8][3] = 11;
            transitionMatrix[8][4] = -2;
            transitionMatrix[8][5] = 6;
            transitionMatrix[8][6] = 2;
            transitionMatrix[8][7] = -2;
            transitionMatrix[8][8] = -1;


            //выставляем статус
            UpdateStatusCode(StatusCode.ConnectingToServer);

            //проверяем разрешение
            if (isAborted)
            {
                SetErrorCode(ErrorCode.TransferCanceledByUser);
                return false;
            }

            //проверяем попадание в область определения
            if ((int)logonType < 0 || (int)logonType >= ResponseBufferSize)
            {
                SetErrorCode(ErrorCode.IllegalLogOnType);
                return false;
            }

            //устанавливаем соединение
            // A proxy is reached at its own port; serverPort stays the server's port.
            int controlPort = serverPort;
            if (logonType == LogOnType.Direct)
                remoteHost = string.Copy(host);
            else
            {
                remoteHost = string.Copy(proxyHost);
                controlPort = proxyPort;
            }


            if (controlPort <= 0)
                controlPort = 21;
            // When the server port is not 21, the port is appended to the host field itself.
            // Proxy logon commands then carry it, and the field keeps that suffix after the run.
            if (serverPort != 21)
                host += EncodedStringTable.LoadText016() + serverPort.ToString(CultureInfo.InvariantCulture);


            UpdateStatusCode(StatusCode.OpeningControlChannel);


            //проверяем разрешение
            if (isAborted)
            {
                SetErrorCode(ErrorCode.TransferCanceledByUser);
                return false;
            }

            if (!OpenControlChannel(remoteHost, controlPort))
            {
                SetErrorCode(ErrorCode.CannotOpenControlChannel);
                return false;
            }

            //получаем приветствие
            if (!ExecuteCommand(""))
            {
                SetErrorCode(ErrorCode.CannotGetInitialMessage);
                return false;
            }


            //выставляем статус
            UpdateStatusCode(StatusCode.LoggingOntoServer);

            //проверяем разрешение
            if (isAborted)
            {
                SetErrorCode(ErrorCode.TransferCanceledByUser);
                return false;
            }


            //устанавливаем необходимую последовательность комманд
            do
            {
                // In each row, a cell at a state index holds the command id to send (0 to 11, see
                // the cases below). The two cells after it hold the next state for a 2xx and a 3xx
                // reply. -2 ends the logon successfully and -1 fails it. A command id outside 0 to
                // 11 leaves commandString as it was and sends it again.
                switch (transitionMatrix[(int)logonType][state])
                {
                    case 0:
                        commandString = EncodedStringTable.UserCommandText() + user;
                        break;
                    case 1:
                        commandString = EncodedStringTable.PassCommandText() + password;
                        break;
                    case 2:
                        commandString = EncodedStringTable.AccountCommandText() + account;
                        break;
                    case 3:
                        commandString = EncodedStringTable.UserCommandText() + proxyUser;
                        break;
                    case 4:
                        commandString = EncodedStringTable.PassCommandText() + proxyPassword;
                        break;
                    case 5:
                        commandString = EncodedStringTable.SendRemoteHostCommandText() + host;
                        break;
                    case 6:
                        commandString = EncodedStringTable.UserCommandText() + user + EncodedStringTable.HostSeparatorText() + host;
                        break;
                    case 7:
                        commandString = EncodedStringTable.OpenRemoteHostCommandText() + host;
                        break;
                    case 8:
                        commandString = EncodedStringTable.UserCommandText() + proxyUser + EncodedStringTable.HostSeparatorText() + host;
                        break;
                    case 9:
                        commandString = EncodedStringTable.UserCommandText() + user + EncodedStringTable.HostSeparatorText() + host + EncodedStringTable.ProxyUserSeparatorText() + proxyUser;
                        break;
                    case 10:
                        commandString = EncodedStringTable.UserCommandText() + user + EncodedStringTable.HostSeparatorText() + proxyUser + EncodedStringTable.HostSeparatorText() + host;
                        break;
                    case 11:
                        commandString = EncodedStringTable.PassCommandText() + password + EncodedStringTable.HostSeparatorText() + proxyPassword;
                        break;
                }
                if (!SendCommand(commandString))
                {
                    SetErrorCode(ErrorCode.ErrorToSendLogOnCommandToServer);
                    return false;
                }
                if (!GetCommandChannelResponse())
                {
                    SetErrorCode(ErrorCode.ErrorToGetRespnseOnLogOnCommandFromServer);
                    return false;
                }
                // Only 2xx and 3xx replies can move the logon forward. Any other first digit,
                // including a 1xx reply, fails the logon here before the table is read.
                if (commandStatus != 2 && commandStatus != 3)//200 or 300
                {
                    SetErrorCode(ErrorCode.ErrorToLoggingOnServer);
                    return false;
                }
                // Moves to the next state. A 2xx reply (commandStatus 2) reads the cell right
                // after the current one, and a 3xx reply (commandStatus 3) reads the cell two
                // after it. Worked through row 0: USER at state 0 gets 331, so state = [0][2] = 3.
                // Cell [0][3] is command 1, PASS. A 230 reply to that gives [0][4] = -2, which is
                // done. A 332 reply gives [0][5] = 6, which sends ACCT, and a 3xx reply to that
                // gives [0][8] = -1, which fails.
                state = transitionMatrix[(int)logonType][state + commandStatus - 1];
                if (state == -1)
                {
                    SetErrorCode(ErrorCode.ErrorToLoggingOnServer);
                    return false;
                }
            } while (state != -2);

            // After logon, remoteHost switches to the target host. Active mode later resolves this
            // name to choose the listener address.
            remoteHost = host;
            return true;
        }


        /// <summary>
        /// Transfers images to the server.
        /// </summary>
        /// <returns>
        /// Returns true if images are transferred to the server.
        /// </returns>
        bool TransferFiles()
        {
            SetErrorCode(ErrorCode.None);

            string commandString = String.Empty;
            string dataServerAddr = string.Empty;
            int dataServerPort = 0;


            //выставляем статус
            UpdateStatusCode(StatusCode.CreatingDirectories);

            //проверяем разрешение
            if (isAborted)
            {
                SetErrorCode(ErrorCode.TransferCanceledByUser);
                return false;
            }

            //создаем необходимые директории
            string fileName = path + files[0].fileName;
            string commandCWDParam = String.Empty;
            string dirName = String.Empty;
            int fileNameLength = fileName.Length;
            int codeNameState = 0;
            // Skips a leading separator so the first directory name does not start empty.
            // codeNameState then walks to the first separator, and text after the last separator
            // is the file name, for which no directory is made.
            if (fileName[0] == '\\' || fileName[0] == '/')
                codeNameState++;
            while (fileNameLength > codeNameState && (fileName[codeNameState] != '\\' && fileName[codeNameState] != '/'))
                codeNameState++;
            if (fileNameLength > codeNameState)
            {
                //переходим на уровень выше
                if (!ExecuteCommand(EncodedStringTable.ChangeToParentCommandText()))
                {
                    SetErrorCode(ErrorCode.ErrorToCreatePathOnServer);
                    return false;
                }

                // dirName is the whole prefix from the start of fileName, not just one segment.
                // For example, "a/b/x.tif" gives "a" and then "a/b". Because the path is absolute
                // from the working directory, each level only needs CDUP and not a CWD into the
                // new directory.
                dirName = fileName.Substring(0, codeNameState);
                commandString = EncodedStringTable.MakeDirectoryCommandText() + dirName;
                codeNameState++;

                //создаем текущую директорию
                if (!ExecuteCommand(commandString))
                {
                    commandString = EncodedStringTable.ChangeDirectoryCommandText() + dirName;
                    if (!ExecuteCommand(commandString))
                    {
                        SetErrorCode(ErrorCode.ErrorToCreatePathOnServer);
                        return false;
                    }
                }

            }
            while (fileNameLength > codeNameState)
            {
                while (fileNameLength > codeNameState && (fileName[codeNameState] != '\\' && fileName[codeNameState] != '/'))
                    codeNameState++;
                if (fileNameLength > codeNameState)
                {
                    //переходим на уровень выше
                    if (!ExecuteCommand(EncodedStringTable.ChangeToParentCommandText()))
                    {
                        SetErrorCode(ErrorCode.ErrorToCreatePathOnServer);
                        return false;
                    }

                    dirName = fileName.Substring(0, codeNameState);
                    commandCWDParam = EncodedStringTable.ChangeDirectoryCommandText() + dirName;
                    commandString = EncodedStringTable.MakeDirectoryCommandText() + dirName;
                    codeNameState++;

                    //создаем текущую директорию
                    if (!ExecuteCommand(commandString))
                    {
                        if (!ExecuteCommand(commandCWDParam))
                        {
                            SetErrorCode(ErrorCode.ErrorToCreatePathOnServer);
                            return false;
                        }
                    }
                }

            }

            //создаем директорию path
            if (!ExecuteCommand(EncodedStringTable.MakeDirectoryCommandText() + path))
            {
                SetErrorCode(ErrorCode.ErrorToCreatePathOnServer);
                return false;
            }


            for (int i = 0; i < files.Count; i++)
            {
                //выставляем статус
                UpdateStatusCode(StatusCode.SettingBinaryMode);


                //проверяем разрешение
                if (isAborted)
                {
                    SetErrorCode(ErrorCode.TransferCanceledByUser);
                    return false;
                }
                //переходим в бинарный режим передачи
                if (!ExecuteCommand(EncodedStringTable.BinaryModeCommandText()))
                {
                    SetErrorCode(ErrorCode.ErrorToSetBinaryTransferMode);
                    return false;
                }


                //выставляем статус
                UpdateStatusCode(StatusCode.InitConnectionForTransfer);


                //проверяем разрешение
                if (isAborted)
                {
                    SetErrorCode(ErrorCode.TransferCanceledByUser);
                    return false;
                }
                int state;
                if (passiveMode)//используем пассивный режим
                {
                    if (!ExecuteCommand(EncodedStringTable.PassiveModeCommandText()))
                    {
                        SetErrorCode(ErrorCode.ErrorToSetPassiveTransferMode);
                        return false;
                    }

                    //находим адрес сервера данных
                    int index1State = -1;
                    int index2State = -1;
                    // Only the first '(' and the first ')' in the reply are used, so text in
                    // parentheses before the address would be picked up instead.
                    for (state = 0; state < response.Length; state++)
                        if (response[state] == '(')
                        {
                            index1State = state;
                            break;
                        }
                    for (state = 0; state < response.Length; state++)
                        if (response[state] == ')')
                        {
                            index2State = state;
                            break;
                        }
                    if (index1State == -1 || index2State == -1)
                    {
                        SetErrorCode(ErrorCode.ErrorToSetPassiveTransferMode);
                        return false;
                    }


                    string dataString = response.Substring(index1State + 1, index2State - index1State - 1);
                    int dataStringState = dataString.Length - 1;
                    while (dataStringState > 0 && dataString[dataStringState] != ',')
                        dataStringState--;
                    dataStringState++;
                    dataServerPort = DecodeNumber(dataString, dataStringState);//2b port num
                    // Steps back over the comma in front of p2 so the backwards scan lands inside
                    // p1. This assumes p1 has at least one digit.
                    dataStringState -= 2;
                    while (dataStringState > 0 && dataString[dataStringState] != ',')
                        dataStringState--;
                    dataStringState++;
                    dataServerPort += DecodeNumber(dataString, dataStringState) * 256;//1b port num
                    // Takes everything before the comma that precedes p1, which is the four
                    // address numbers, and turns its commas into dots.
                    dataServerAddr = string.Copy(dataString).Substring(0, dataStringState - 1).Replace(',', '.');
                }
                else//используем активный режим
                {
                    try
                    {
                        // The listener binds to the first address that DNS returns for remoteHost.
                        // By this point ValidateCommandChannel has set remoteHost to host. Port 0
                        // lets the system pick a free port.
                        IPAddress localIPAddress = Dns.GetHostEntry(remoteHost).AddressList[0];
                        tcpListener = new TcpListener(localIPAddress, 0);
                        tcpListener.Start();
                        // LocalEndpoint prints as "a.b.c.d:port". The dots become commas, the port
                        // after ':' is split into a high and a low byte, and both are appended.
                        // For example, port 5001 gives 19 and 137.
                        dataServerAddr = EncodedStringTable.PortCommandText() + tcpListener.LocalEndpoint.ToString();
                        dataServerAddr = dataServerAddr.Replace('.', ',');
                        state = 0;
                        while (state < dataServerAddr.Length && dataServerAddr[state] != ':')
                            state++;
                        int serverPort1Port2 = DecodeNumber(dataServerAddr, state + 1);//2b port
                        int port1 = (serverPort1Port2 & 0xff00) >> 8;//1b port
                        int port2 = serverPort1Port2 & 0xff;//1b port

                        dataServerAddr = dataServerAddr.Substring(0, state);
                        dataServerAddr += EncodedStringTable.PortNumberSeparatorText() + port1.ToString(CultureInfo.InvariantCulture) +
                                                EncodedStringTable.PortNumberSeparatorText() + port2.ToString(CultureInfo.InvariantCulture);

                    }
                    catch (SocketException exc)
                    {
                        systemErrorString = exc.Message;
                        SetErrorCode(ErrorCode.ErrorToSetActiveTransferMode);
                        return false;
                    }

                    if (!ExecuteCommand(dataServerAddr))
                    {
                        SetErrorCode(ErrorCode.ErrorToSetActiveTransferMode);
                        return false;
                    }
                }


                //выставляем статус
                UpdateStatusCode(StatusCode.SendingStoreCommand);


                //проверяем разрешение
                if (isAborted)
                {
                    SetErrorCode(ErrorCode.TransferCanceledByUser);
                    return false;
                }

                //отправляем команду сохранения файла
                if (!SendCommand(EncodedStringTable.StoreCommandText() + files[i].fileName))
                {
                    SetErrorCode(ErrorCode.ErrorToInitStoreCommand);
                    return false;
                }
                // In passive mode the data connection opens after STOR is sent but before its
                // reply is read. In active mode the server connects only after its 1xx reply,
                // which is accepted further below.
                if (passiveMode)
                    if (!CreateDataChannel(dataServerAddr, dataServerPort))
                    {
                        SetErrorCode(ErrorCode.ErrorToInitStoreCommand);
                        return false;
                    }

                //выставляем статус
                UpdateStatusCode(StatusCode.GettingResponseToStoreCommand);


                //проверяем разрешение
                if (isAborted)
                {
                    SetErrorCode(ErrorCode.TransferCanceledByUser);
                    return false;
                }
                // STOR must get a 1xx preliminary reply, because the data still has to be sent. A
                // 2xx reply at this point counts as an error.
                if (!GetCommandChannelResponse() || commandStatus != 1)
                {
                    SetErrorCode(ErrorCode.ErrorToGetResponseOntoStoreCommand);
                    return false;
                }


                if (!passiveMode)
                    try
                    {
                        CloseDataChannel();
                        // This blocks until the server connects to the PORT listener. The close
                        // just before it drops any data connection left over from the previous
                        // file.
                        dataTcpClient = tcpListener.AcceptTcpClient();

                        dataTcpClient.SendBufferSize = BufferSize;
                        dataTcpClient.SendTimeout = timeout;
                        dataTcpClient.ReceiveTimeout = timeout;

                        dataTcpClientStream = dataTcpClient.GetStream();

                    }
                    catch (SocketException exc)
                    {
                        systemErrorString = exc.Message;
                        SetErrorCode(ErrorCode.ErrorToGetResponseOntoStoreCommand);
                        return false;
                    }

                //выставляем статус
                UpdateStatusCode(StatusCode.SendingData);


                //проверяем разрешение
                if (isAborted)
                {
                    SetErrorCode(ErrorCode.TransferCanceledByUser);
                    return false;
                }

                //передаем изображение на сервер
                if (!TransferData(files[i].stream) && errorCode != ErrorCode.TransferCanceledByUser)
                {
                    SetErrorCode(ErrorCode.ErrorAtTransferringImageOntoServer);
                    return false;
                }

                UpdateStatusCode(StatusCode.DataTransferred);

                CloseTcpListener();
                CloseDataChannel();


                //ждем окончания передачи
                // Unless the reply that ends the transfer is a 2xx reply, the server did not store
                // the file.
                if (!ExecuteCommand(""))
                {
                    SetErrorCode(ErrorCode.ErrorAtTransferringImageOntoServer);
                    return false;
                }

            }
            return true;
        }


        /// <summary>
        /// Closes control and data channels.
        /// </summary>
        void UploadingComplete()
        {
            UpdateStatusCode(StatusCode.LoggingOut);

            // QUIT is sent without waiting for the reply, and the connections are closed right
            // after.
            SendCommand(EncodedStringTable.QuitCommandText());

            CloseDataChannel();
            CloseTcpListener();
            CloseControlChannel();
        }

        #endregion

        #region Sending commands

        /// <summary>
        /// Gets the command channel response.
        /// </summary>
        /// <returns>
        /// <b>true</b> if response is get; otherwise, <b>false</b>..
        /// </returns>
        bool GetCommandChannelResponse()
        {
            try
            {
                //просим ответ у сервера
                if (!GetResponse())
                    return false;

                //если ответ - последняя строка принятых данных, то выходим
                if (response.Length >= 4 && response[3] == '-')//если  - то это начало многострочного ответа
                {
                    int responseStatus = DecodeNumber(response, 0);//в начале стоит код ошибки (3 цифры подряд)
                    string responseString;
                    int codePos;
                    while (true)
                    {
                        //проверяем - не последняя ли строка
                        if (response.Length > 3 && response[3] == ' ' && DecodeNumber(response, 0) == responseStatus)
                            return true;
                        responseString = responseStatus.ToString(CultureInfo.InvariantCulture) + ' ';
                        // The closing line may come in the same read as earlier lines. It counts
                        // only when "code " appears right after a line break. The check at 1315
                        // handles the case where a read starts with it. IndexOf finding the code
                        // at index 0 would look before the string.
                        codePos = response.IndexOf(responseString);
                        //проверяем - не вторая или по счету последняя
                        if (codePos != -1)
                            if (response[codePos - 1] == '\n' || response[codePos - 1] == '\r')
                            {
                                // the read may start with a line without the code
                                commandStatus = responseStatus / 100;
                                return true;
                            }

                        //иначе ждем следующей строки
                        if (!GetResponse())
                            return false;
                    }
                }
            }
            catch (IOException exc)
            {
                systemErrorString = exc.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets the response.
        /// </summary>
        /// <returns>
        /// <b>true</b> if response is read; otherwise, <b>false</b>.
        /// </returns>
        bool GetResponse()
        {
            int numberOfBytes;
            int i;
            try
            {
                // Reads at most CommandBufferSize bytes per call, so a long reply can be split
                // across calls. The text stops at the first zero byte. Zero bytes read means the
                // server closed the connection, so there is no reply.
                numberOfBytes = tcpClientStream.Read(buffer, 0, CommandBufferSize);
                if (numberOfBytes > 0)
                {
                    response = String.Empty;
                    i = 0;
                    while (i < numberOfBytes && buffer[i] != 0)
                        i++;//ищем конец строки - "0"
                    for (int j = 0; j < i; j++)
                        response += ((char)buffer[j]).ToString(CultureInfo.InvariantCulture);
                    //получаем код ответа(первую цифру)
                    commandStatus = buffer[0] - 48;
                }
                else
                    return false;
            }
            catch (IOException exc)
            {
                systemErrorString = exc.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends the command.
        /// </summary>
        /// <param name="commandString">The command string.</param>
        /// <returns>
        /// <b>true</b> if command is send; otherwise, <b>false</b>..
        /// </returns>
        bool SendCommand(string commandString)
        {
            // This limit applies to the command without its line end. The line end still fits,
            // because the shared buffer holds BufferSize bytes.
            if (commandString.Length > CommandBufferSize)
                return false;//слишком длинная строка задана в команде
            // A CR or LF inside an argument would split it into several commands, so such commands
            // are refused before anything is written.
            if (commandString.IndexOfAny(new char[] { '\r', '\n' }) != -1)
                return false;//команда должна занимать одну строку
            try
            {
                //добавляем в конец команды \r\n
                string temp = commandString + EncodedStringTable.LineEndText();

                //копируем строку в буфер
                for (int i = 0; i < temp.Length; i++)
                    buffer[i] = (byte)temp[i];

                tcpClientStream.Write(buffer, 0, temp.Length);
            }
            catch (IOException exc)
            {
                systemErrorString = exc.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends the command (if it is not empty) and checks that the server completed it successfully.
        /// </summary>
        /// <param name="commandString">The command string.</param>
        /// <returns>
        /// <b>true</b> if the server returned a success response; otherwise, <b>false</b>.
        /// </returns>
        bool ExecuteCommand(string commandString)
        {
            if (commandString.Length != 0 && !SendCommand(commandString))
                return false;
            // A command counts as done only on a 2xx reply. 1xx and 3xx replies both return false.
            if (!GetCommandChannelResponse() || commandStatus != 2)
                return false;
            return true;
        }

        /// <summary>
        /// Transfers output stream.
        /// </summary>
        /// <param name="outputStream">The output stream.</param>
        /// <returns>
        /// <b>true</b> if output stream is transferred; otherwise, <b>false</b>.
        /// </returns>
        bool TransferData(Stream outputStream)
        {
            try
            {
                int size;

                size = 0;
                // The stream is rewound before each upload, so it must be seekable. The same
                // stream sends its whole content even if it was read earlier.
                outputStream.Position = 0;

                // Loops until as many bytes as Length have been sent. Each chunk holds at most
                // BufferSize bytes and raises one progress event.
                while (outputStream.Length > size)
                {
                    //проверяем разрешение
                    if (isAborted)
                    {
                        SetErrorCode(ErrorCode.TransferCanceledByUser);
                        return false;
                    }
                    //выгружаем часть изображения
                    int count = outputStream.Read(buffer, 0, buffer.Length);

                    //выгружаем буфер в канал передачи данных
                    dataTcpClientStream.Write(buffer, 0, count);

                    //обновляем размер размещенных данных
                    size += count;

                    // bytesUploaded is summed across all files, so with bytesTotal it gives
                    // progress for the whole batch.
                    bytesUploaded += count;
                    OnProgressChangedAsync();
                }
            }
            catch (IOException exc)
            {
                systemErrorString = exc.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Decodes the number.
        /// </summary>
        /// <param name="s">The string.</param>
        /// <param name="state">The state.</param>
        /// <returns>
        /// Number in text format in the format of integer.
        /// </returns>
        static int DecodeNumber(string s, int state)
        {
            // Reads decimal digits from the given index and stops at the first non-digit. It
            // returns 0 if there are none, for example "227 Entering" at index 0 gives 227.
            int number = 0;
            for (int i = state; i < s.Length; i++)
                if (s[i] >= '0' && s[i] <= '9')
                    number = number * 10 + s[i] - 48;
                else break;
            return number;
        }

        #endregion

        #region Connecting

        /// <summary>
        /// Opens control channel.
        /// </summary>
        /// <param name="channelHost">The channel host.</param>
        /// <param name="port">The port.</param>
        /// <returns>
        /// <b>true</b> if channel was opened; otherwise, <b>false</b>.
        /// </returns>
        bool OpenControlChannel(string channelHost, int port)
        {
            try
            {
                //закрываем соединение, если оно существует
                CloseControlChannel();

                //подключаемся к серверу
                tcpClient = new TcpClient(channelHost, port);
                // The timeouts apply to every read and write on this connection. A slow reply
                // fails the step once the timeout passes.
                tcpClient.SendBufferSize = BufferSize;
                tcpClient.SendTimeout = timeout;
                tcpClient.ReceiveTimeout = timeout;


                tcpClientStream = tcpClient.GetStream();//читаем и пишем через поток клиента
            }
            catch (SocketException exc)
            {
                systemErrorString = exc.Message;
                // Clears any partly set-up client, so a later close does not touch a half-open
                // connection.
                CloseControlChannel();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Closes control channel.
        /// </summary>
        void CloseControlChannel()
        {
            if (tcpClientStream != null)
            {
                tcpClientStream.Close();
                tcpClientStream = null;
            }
            if (tcpClient != null)
            {
                tcpClient.Close();
                tcpClient = null;
            }
        }

        /// <summary>
        /// Closes listen socket, which was used for data transfer in active mode.
        /// </summary>
        void CloseTcpListener()
        {
            if (tcpListener != null)
            {
                // Stopping the listener frees the port that was announced with PORT. Each file
                // sets up its own listener.
                tcpListener.Stop();
                tcpListener = null;
            }
        }

        /// <summary>
        /// Creates the data channel.
        /// </summary>
        /// <param name="channelHost">The channel host.</param>
        /// <param name="port">The port.</param>
        /// <returns>
        /// <b>true</b> if channel was created; otherwise, <b>false</b>.
        /// </returns>
        bool CreateDataChannel(string channelHost, int port)
        {
            try
            {
                //закрываем соединение, если оно существует
                CloseDataChannel();

                //подключаемся к серверу
                dataTcpClient = new TcpClient(channelHost, port);
                dataTcpClient.SendBufferSize = BufferSize;
                dataTcpClient.SendTimeout = timeout;
                dataTcpClient.ReceiveTimeout = timeout;

                dataTcpClientStream = dataTcpClient.GetStream();//читаем и пишем через поток клиента
            }
            catch (SocketException exc)
            {
                systemErrorString = exc.Message;
                // Clears any partly set-up data client after a failed connect.
                CloseDataChannel();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Closes data channel.
        /// </summary>
        void CloseDataChannel()
        {
            if (dataTcpClientStream != null)
            {
                dataTcpClientStream.Close();
                dataTcpClientStream = null;
            }
            if (dataTcpClient != null)
            {
                dataTcpClient.Close();
                dataTcpClient = null;
            }
        }

        #endregion

        /// <summary>
        /// Handles the thread.
        /// using only for data-transferring
        /// </summary>
        void ThreadHandler()
        {
            // Set directly so that starting a run raises no Completed event for clearing an
            // earlier error.
            errorCode = ErrorCode.None;

            bool isPosted = false;

            if (ValidateCommandChannel())
            {
                isPosted = TransferFiles();
                // The file list and byte counters are cleared after any attempt that logged on,
                // whether or not it succeeded. The caller must add the files again before the next
                // PostData.
                ClearFiles();
                UploadingComplete();
            }

            // The close methods do nothing when there is nothing to close, so this also cleans up
            // when logon fails partway.
            CloseDataChannel();
            CloseTcpListener();
            CloseControlChannel();

            // TransferCompleted is set only after a full success. Through UpdateStatusCode, it
            // then raises Completed.
            if (isPosted)
                UpdateStatusCode(StatusCode.TransferCompleted);

        }
        #endregion



        #region Nested types

        /// <summary>
        /// Describes a file to upload.
        /// </summary>
        private struct FileEntry
        {
            /// <summary>
            /// The stream belongs to the caller. It is read from position 0 for each upload and is
            /// never closed here.
            /// </summary>
            internal string fileName;
            internal Stream stream;
        }

        #endregion

    }
}
