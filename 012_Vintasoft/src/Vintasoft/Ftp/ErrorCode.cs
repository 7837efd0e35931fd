namespace Vintasoft.Ftp
{
    /// <summary>
    /// Defines the error code.
    /// </summary>
    public enum ErrorCode
    {
        /// <summary>
        /// No errors.
        /// </summary>
        None,

        /// <summary>
        /// Illegal log on type.
        /// </summary>
        IllegalLogOnType,

        /// <summary>
        /// Cannot open control channel.
        /// </summary>
        CannotOpenControlChannel,

        /// <summary>
        /// Cannot get initial message.
        /// </summary>
        CannotGetInitialMessage,
        
        /// <summary>
        /// Error in sending log on command to server.
        /// </summary>
        ErrorToSendLogOnCommandToServer,

        /// <summary>
        /// Error to get response on log on command from server.
        /// </summary>
        ErrorToGetRespnseOnLogOnCommandFromServer,

        /// <summary>
        /// Error in logging to server.
        /// </summary>
        ErrorToLoggingOnServer,

        /// <summary>
        /// Error in file input data.
        /// </summary>
        ErrorInInputFileData,

        /// <summary>
        /// Error in setting bynary transfer mode on server.
        /// </summary>
        ErrorToSetBinaryTransferMode,

        /// <summary>
        /// Error in creating path on server.
        /// </summary>
        ErrorToCreatePathOnServer,

        /// <summary>
        /// Error in setting passive transfer mode on server.
        /// </summary>
        ErrorToSetPassiveTransferMode,

        /// <summary>
        /// Error in setting active transfer mode on server.
        /// </summary>
        ErrorToSetActiveTransferMode,

        /// <summary>
        /// Error in inint of storing command.
        /// </summary>
        ErrorToInitStoreCommand,

        /// <summary>
        /// Error in getting response from server about storing command.
        /// </summary>
        ErrorToGetResponseOntoStoreCommand,

        /// <summary>
        /// Error in inint of data socket.
        /// </summary>
        ErrorToInitDataSocket,

        /// <summary>
        /// Error in transfer of data on server.
        /// </summary>
        ErrorAtTransferringImageOntoServer,

        /// <summary>
        /// Transfer is canceled by user.
        /// </summary>
        TransferCanceledByUser
    }
}
