namespace Vintasoft.Twain.ImageUploading.Ftp
{
    /// <summary>
    /// Status code (used to create messages on each status).
    /// </summary>
    public enum StatusCode
    {
        /// <summary>
        /// No action.
        /// </summary>
        None = 0,

        /// <summary>
        /// Connecting to server.
        /// </summary>
        ConnectingToServer = 1,

        /// <summary>
        /// Opening control channel.
        /// </summary>
        OpeningControlChannel = 2,

        /// <summary>
        /// Logging onto server.
        /// </summary>
        LoggingOntoServer = 3,

        /// <summary>
        /// Setting up binary mode.
        /// </summary>
        SettingBinaryMode = 4,

        /// <summary>
        /// Creating directory on server.
        /// </summary>
        CreatingDirectories = 5,

        /// <summary>
        /// Initializing connection for ftp transfer.
        /// </summary>
        InitConnectionForTransfer = 6,

        /// <summary>
        /// Sending store command.
        /// </summary>
        SendingStoreCommand = 7,

        /// <summary>
        /// Getting response to store command.
        /// </summary>
        GettingResponseToStoreCommand = 8,

        /// <summary>
        /// Sending data.
        /// </summary>
        SendingData = 9,

        /// <summary>
        /// Data transferred.
        /// </summary>
        DataTransferred = 10,

        /// <summary>
        /// Logging out.
        /// </summary>
        LoggingOut = 11,

        /// <summary>
        /// Transferring completed.
        /// </summary>
        TransferCompleted = 12        
    };

    /// <summary>
    /// Error code (useful to alert on connection problems).
    /// </summary>
    public enum ErrorCode
    {        
        /// <summary>
        /// No error.
        /// </summary>
        None = 0,

        /// <summary>
        /// Incorrect log on type parameter.
        /// </summary>
        IllegalLogOnType = 1,

        /// <summary>
        /// Unable to  open control channel.
        /// </summary>
        CannotOpenControlChannel = 2,

        /// <summary>
        /// Unable to  get initial message.
        /// </summary>
        CannotGetInitialMessage = 3,       

        /// <summary>
        /// Unable to  send logon command to server.
        /// </summary>
        ErrorToSendLogOnCommandToServer = 4,

        /// <summary>
        /// Unable to  get logon response from server.
        /// </summary>
        ErrorToGetRespnseOnLogOnCommandFromServer = 5,
              
        /// <summary>
        /// Unable to log on server.
        /// </summary>
        ErrorToLoggingOnServer = 6,

        /// <summary>
        /// Incorrect input file.
        /// </summary>
        ErrorInInputFileData = 7,

        /// <summary>
        /// Unable to set binary transfer mode.
        /// </summary>
        ErrorToSetBinaryTransferMode = 8,

        /// <summary>
        /// Unable to create path on server.
        /// </summary>
        ErrorToCreatePathOnServer = 9,

        /// <summary>
        /// Unable to set passive transfer mode.
        /// </summary>
        ErrorToSetPassiveTransferMode = 10,

        /// <summary>
        /// Unable to set active transfer mode.
        /// </summary>
        ErrorToSetActiveTransferMode = 11,

        /// <summary>
        /// Unable to init store command.
        /// </summary>
        ErrorToInitStoreCommand = 12,

        /// <summary>
        /// Unable to get response onto store command.
        /// </summary>
        ErrorToGetResponseOntoStoreCommand = 13,

        /// <summary>
        /// Unable to init data socket.
        /// </summary>
        ErrorToInitDataSocket = 14,

        /// <summary>
        /// Unable to transfer image data onto server.
        /// </summary>
        ErrorAtTransferringImageOntoServer = 15,

        /// <summary>
        /// Transfer was canceled by user.
        /// </summary>
        TransferCanceledByUser = 16        
    };

    /// <summary>
    /// The log on type (useful to describe connection to ftp server).
    /// </summary>
    public enum LogOnType
    {        
        /// <summary>
        /// No firewall.
        /// </summary>
        NoFirewall = 0,

        /// <summary>
        /// Site at hostname.
        /// </summary>
        SiteHostname = 1,

        /// <summary>
        /// User after log on.
        /// </summary>
        UserAfterLogOn = 2,

        /// <summary>
        /// Proxy open.
        /// </summary>
        ProxyOpen = 3,

        /// <summary>
        /// Transparent.
        /// </summary>
        Transparent = 4,

        /// <summary>
        /// User with no log on.
        /// </summary>
        UserWithNoLogOn = 5,
      
        /// <summary>
        /// User firewall id, remote host.
        /// </summary>
        UserFireIdRemoteHost = 6,

        /// <summary>
        /// User remote id, remote host firewall id.
        /// </summary>
        UserRemoteIdRemoteHostFireId = 7,

        /// <summary>
        /// User remote id, firewall id, remote host.
        /// </summary>
        UserRemoteIdFireIdRemoteHost = 8,       
    };
}
