namespace Vintasoft.Ftp
{
    /// <summary>
    /// Defines the status codes.
    /// </summary>
    public enum StatusCode
    {
        /// <summary>
        /// No information.
        /// </summary>
        None,

        /// <summary>
        /// Connecting to server.
        /// </summary>
        ConnectingToServer,

        /// <summary>
        /// Opening control channel.
        /// </summary>
        OpeningControlChannel,

        /// <summary>
        /// Logging onto server.
        /// </summary>
        LoggingOntoServer,

        /// <summary>
        /// Setting binary mode.
        /// </summary>
        SettingBinaryMode,

        /// <summary>
        /// Creating directories.
        /// </summary>
        CreatingDirectories,

        /// <summary>
        /// Initialization of data connection.
        /// </summary>
        InitConnectionForTransfer,

        /// <summary>
        /// Sending of STORE command.
        /// </summary>
        SendingStoreCommand,

        /// <summary>
        /// Geting response of STORE command.
        /// </summary>
        GettingResponseToStoreCommand,

        /// <summary>
        /// Sending data.
        /// </summary>
        SendingData,

        /// <summary>
        /// Data is transferred.
        /// </summary>
        DataTransferred,

        /// <summary>
        /// Log off.
        /// </summary>
        LoggingOut,

        /// <summary>
        /// All operations are successfully completed.
        /// </summary>
        TransferCompleted,

        /// <summary>
        /// Opening the data channel.
        /// </summary>
        OpeningDataChannel
    }
}
