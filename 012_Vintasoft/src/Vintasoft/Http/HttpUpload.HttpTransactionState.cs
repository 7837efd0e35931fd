using System;

using System.Net;
using System.IO;

namespace Vintasoft.Http
{
    partial class HttpUpload
    {
        /// <summary>
        /// Represents the HTTP transaction state.
        /// </summary>
        class HttpTransactionState : IDisposable
        {
            #region Fields

            /// <summary>
            /// Holds the body of the message.
            /// </summary>
            private readonly Byte[] _transactionData;
            /// <summary>
            /// Holds the length of the transaction data.
            /// </summary>
            private readonly int transactionDataLenth;
            /// <summary>
            /// Holds the HTTP web request.
            /// </summary>
            readonly HttpWebRequest _httpRequest;
            /// <summary>
            /// Holds the response memory stream.
            /// </summary>
            readonly MemoryStream _responseMemoryStream;
            /// <summary>
            /// Holds the form message to send.
            /// </summary>
            readonly FormContentMessage _formTypeData;
            /// <summary>
            /// Holds the reader of the form message content.
            /// </summary>
            FormContentMessageReader _formReader;
            /// <summary>
            /// Holds the content length of the HTTP response.
            /// </summary>
            int _httpResponseLength = 0;
            /// <summary>
            /// Number of bytes downloaded.
            /// </summary>
            int _byteDownloaded;
            /// <summary>
            /// Number of bytes read from response.
            /// </summary>
            int bytesUploaded;
            /// <summary>
            /// Holds a whole HTTP response for current HTTP transaction.
            /// </summary>
            HttpWebResponse httpResponse;
            /// <summary>
            /// Holds the http request stream.
            /// </summary>
            Stream _httpRequestStream;
            /// <summary>
            /// Holds the http response stream.
            /// </summary>
            Stream _httpResponseStream;
            /// <summary>
            /// Length of the request content.
            /// </summary>
            int requestLength;
            /// <summary>
            /// Number of allready sent bytes, can vary during sending procedure.
            /// </summary>
            int _byteSent;

            #endregion


            #region Properties

            public byte[] TransactionData
            {
                get { return _transactionData; }
            }
            public HttpWebRequest HttpRequest
            {
                get { return _httpRequest; }
            }
            public MemoryStream ResponseMemoryStream
            {
                get { return _responseMemoryStream; }
            }
            public FormContentMessage FormTypeData
            {
                get { return _formTypeData; }
            }

            public FormContentMessageReader FormReader
            {
                get { return _formReader; }
                set { _formReader = value; }
            }

            public int RequestLength
            {
                get { return requestLength; }
                set { requestLength = value; }
            }

            public int ByteDownloaded
            {
                get { return _byteDownloaded; }
                set { _byteDownloaded = value; }
            }

            public int BytesUploaded
            {
                get { return bytesUploaded; }
                set { bytesUploaded = value; }
            }

            public HttpWebResponse HttpResponse
            {
                get { return httpResponse; }
                set { httpResponse = value; }
            }

            public Stream HttpRequestStream
            {
                get { return _httpRequestStream; }
                set { _httpRequestStream = value; }
            }
            public Stream HttpResponseStream
            {
                get { return _httpResponseStream; }
                set { _httpResponseStream = value; }
            }

            public int ByteSent
            {
                get { return _byteSent; }
                set { _byteSent = value; }
            }

            public int HttpHeaderResponseLength
            {
                get { return _httpResponseLength; }
                set { _httpResponseLength = value; }
            }
            #endregion

            #region Constructors

            /// <summary>
            /// The form constructor runs the base constructor first, which sets the form to null
            /// before this line sets it.
            /// </summary>
            public HttpTransactionState(HttpWebRequest httpRequest, FormContentMessage formTypeData, int dataSize)
                : this(httpRequest, dataSize)
            {
                _formTypeData = formTypeData;
            }

            public HttpTransactionState(HttpWebRequest httpRequest, int dataSize)
            {
                _formTypeData = null;

                _httpRequest = httpRequest;
                // The buffer size fixes the largest chunk used for each write and each read;
                // HttpUpload passes 1024.
                transactionDataLenth = dataSize;
                _transactionData = new byte[transactionDataLenth];

                // The whole response body is kept in memory, so a large reply uses as much memory
                // as its size.
                _responseMemoryStream = new MemoryStream();
                _httpResponseStream = null; 

                bytesUploaded = 0;
            }

            #endregion

            #region IDisposable Members

            /// <summary>
            /// Clean up any resources being used.
            /// </summary>
            public void Dispose()
            {
                // Dispose runs on the failure path and must not throw, so every error in cleanup
                // is swallowed to make sure Completed is still raised.
                try
                {
                    if (_formReader != null)
                    {
                        _formReader.Dispose();
                        _formReader = null;
                    }

                    // The response buffer is closed even on success, since the body has been
                    // copied into the stored server response by then.
                    _responseMemoryStream.Close();

                    if (httpResponse != null)
                    {
                        httpResponse.Close();
                    }

                    if (_httpRequestStream != null)
                    {
                        try
                        {
                            // Closing a request stream that did not get its full body throws
                            // WebException, which is expected after an abort or a failed write.
                            _httpRequestStream.Close();
                        }
                        catch (WebException)
                        {
                        }

                        _httpRequestStream = null;
                    }

                    if (_httpResponseStream != null)
                    {
                        _httpResponseStream.Close();
                        _httpResponseStream = null;
                    }

                }
                catch (Exception)
                {
                }
            }

            #endregion
        }
    }
}
