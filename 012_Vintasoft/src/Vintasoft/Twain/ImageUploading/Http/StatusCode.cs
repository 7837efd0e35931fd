namespace Vintasoft.Twain.ImageUploading.Http
{
    /// <summary>
    /// Status code of the upload.
    /// </summary>
    public enum StatusCode
    {
        /// <summary>
        /// No action.
        /// </summary>
        None = 0,

        /// <summary>
        /// Sending request.
        /// </summary>
        SendingRequest = 1,

        /// <summary>
        /// Waiting response.
        /// </summary>
        WaitingResponse = 2,

        /// <summary>
        /// Sending.
        /// </summary>
        Sending = 3,

        /// <summary>
        /// Receiving.
        /// </summary>
        Receiving = 4,

        /// <summary>
        /// Request complete.
        /// </summary>
        Completed = 5,

        /// <summary>
        /// Aborting uploading.
        /// </summary>
        Aborting = 6       
    };
}
