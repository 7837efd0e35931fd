namespace Vintasoft.Http
{
    /// <summary>
    /// Defines the status code.
    /// </summary>
    public enum StatusCode
    {
        /// <summary>
        /// No information.
        /// </summary>
        None,

        /// <summary>
        /// Sending request.
        /// </summary>
        SendingRequest,

        /// <summary>
        /// Getting response.
        /// </summary>
        WaitingResponse,

        /// <summary>
        /// Sending of data.
        /// </summary>
        Sending,

        /// <summary>
        /// Receiving of data.
        /// </summary>
        Receiving,

        /// <summary>
        /// Transfer is completed successfully.
        /// </summary>
        Completed,

        /// <summary>
        /// Aborting.
        /// </summary>
        Aborting,
    }
}
