using System.Net;

namespace Vintasoft.Http
{
    partial class HttpUpload
    {
        #region Thread invoker Delegates

        /// <summary>
        /// Invokes the HttpRequestAbortor method.
        /// </summary>
        /// <param name="request">The http request to abort.</param>
        private delegate void HttpRequestAbortor(HttpWebRequest request);

        /// <summary>
        /// Invokes the HttpSenderThreadInvoker method.
        /// </summary>
        /// <param name="httpTransactionState">Represents the HTTP transaction state.</param>
        private delegate void HttpSenderThreadInvoker(HttpTransactionState httpTransactionState);

        #endregion
    }
}
