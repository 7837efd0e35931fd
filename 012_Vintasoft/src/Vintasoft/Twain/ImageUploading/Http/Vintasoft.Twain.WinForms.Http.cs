using System;
using Vintasoft.Twain.ImageUploading;
using Vintasoft.Twain.ImageUploading.Http;
using System.Windows.Forms;
using Vintasoft.Twain;
using System.Collections;
using System.IO;
using System.Net;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
namespace Vintasoft.Twain.ImageUploading.Http
{
    /// <summary>
    /// Contains information what should be passed from the 
    /// <see cref="T:Vintasoft.Twain.ImageUploading.Http.HttpImageUploader" /> to the
    /// <see cref="E:Vintasoft.Twain.ImageUploading.Http.HttpImageUploader.UploadCompleted" /> event.
    /// </summary>
    public sealed class CompletedEventArgs : System.EventArgs
    {
        private readonly Vintasoft.Twain.ImageUploading.Http.StatusCode statusCode = default(Vintasoft.Twain.ImageUploading.Http.StatusCode);

        private readonly string statusString = string.Empty;

        private readonly int errorCode = 0;

        private readonly string errorString = string.Empty;

        private readonly System.Net.HttpStatusCode responseCode = default(System.Net.HttpStatusCode);

        private readonly string responseString = string.Empty;

        private readonly string responseContent = string.Empty;

        /// <summary>
        /// Gets the result status code of uploading.
        /// </summary>
        /// <value>Result status code of uploading.</value>
        public Vintasoft.Twain.ImageUploading.Http.StatusCode StatusCode
        {
            get
            {
                return this.statusCode;
            }
        }

        /// <summary>
        /// Gets the result state of uploading.
        /// </summary>
        /// <value>Result state of uploading.</value>
        /// <seealso cref="P:Vintasoft.Twain.ImageUploading.Http.CompletedEventArgs.StatusCode" />
        public string StatusString
        {
            get
            {
                return this.statusString;
            }
        }

        /// <summary>
        /// If this <see cref="P:Vintasoft.Twain.ImageUploading.Http.CompletedEventArgs.StatusCode" /> property is <b>ServerError</b> or <b>Aborted</b>,
        /// gets the error code of socket operation, that caused the failure.
        /// </summary>
        /// <value>Error code of socket operation, that caused the failure.</value>
        public int ErrorCode
        {
            get
            {
                return this.errorCode;
            }
        }

        /// <summary>
        /// If <see cref="P:Vintasoft.Twain.ImageUploading.Http.CompletedEventArgs.StatusCode" /> property is <b>ServerError</b> or <b>Aborted</b>,
        /// gets the error message of socket operation, that caused the failure.
        /// </summary>
        /// <value>Error message of socket operation, that caused the failure.</value>
        public string ErrorString
        {
            get
            {
                return this.errorString;
            }
        }

        /// <summary>
        /// Gets the code of HTTP response.
        /// </summary>
        /// <value>HTTP response code.</value>
        public System.Net.HttpStatusCode ResponseCode
        {
            get
            {
                return this.responseCode;
            }
        }

        /// <summary>
        /// Gets the message, which the connected HTTP server uses to explain <see cref="P:Vintasoft.Twain.ImageUploading.Http.CompletedEventArgs.ResponseCode" />.
        /// </summary>
        /// <value>HTTP response message.</value>
        public string ResponseString
        {
            get
            {
                return this.responseString;
            }
        }

        /// <summary>
        /// Gets the HTTP response content.
        /// </summary>
        /// <value>HTTP response content.</value>
        /// <remarks>
        /// This property contains actual resulting data of the uploading,
        /// it is HTML code of HTTP response.
        /// Usually this html code contains simple response like <b>OK</b>
        /// word, a sequence of characters, that say that uploading was
        /// successfully done. Very often, however, server receiving data,
        /// respond with some HTML, in which case this property should
        /// be analyzed to determine what part of this HTML actually
        /// gives information about uploading status.
        /// If <see cref="P:Vintasoft.Twain.ImageUploading.Http.CompletedEventArgs.StatusCode" /> property is <b>ServerError</b> or <b>Aborted</b>,
        /// property gives no useful information and therefore it content
        /// is <b>null</b>.
        /// </remarks>
        public string ResponseContent
        {
            get
            {
                return this.responseContent;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <b>CompletedEventArgs</b> class.
        /// </summary>
        /// <param name="statusCode">Result status code of uploading.</param>
        /// <param name="statusString">Result state of uploading.</param>
        /// <param name="responseCode">Code of HTTP response.</param>
        /// <param name="responseString">Message, which the connected HTTP server uses to explain <paramref name="responseCode" />.</param>
        /// <param name="responseContent">Content of HTTP response.</param>
        /// <param name="errorCode">Code of an socket error, that caused the failure.</param>
        /// <param name="errorString">Message of an socket error, that caused the failure.</param>
        public CompletedEventArgs(Vintasoft.Twain.ImageUploading.Http.StatusCode statusCode, string statusString, System.Net.HttpStatusCode responseCode, string responseString, string responseContent, int errorCode, string errorString)
            :
            base()
        {
            this.statusCode = statusCode;
            this.statusString = statusString;
            this.responseCode = responseCode;
            this.responseString = responseString;
            this.responseContent = responseContent;
            this.errorCode = errorCode;
            this.errorString = errorString;
        }
    }
}
namespace Vintasoft.Twain.ImageUploading.Http
{
    /// <summary>
    /// Contains information what should be passed from the 
    /// <see cref="T:Vintasoft.Twain.ImageUploading.Http.HttpImageUploader" /> to the
    /// <see cref="E:Vintasoft.Twain.ImageUploading.Http.HttpImageUploader.UploadProgressChanged" /> event.
    /// </summary>
    public sealed class ProgressChangedEventArgs : System.EventArgs
    {
        private readonly Vintasoft.Twain.ImageUploading.Http.StatusCode statusCode = default(Vintasoft.Twain.ImageUploading.Http.StatusCode);

        private readonly string statusString = string.Empty;

        private readonly int bytesUploaded = 0;

        private readonly int bytesTotal = 0;

        /// <summary>
        /// Gets the status code of uploading.
        /// </summary>
        /// <value>Status code of uploading.</value>
        public Vintasoft.Twain.ImageUploading.Http.StatusCode StatusCode
        {
            get
            {
                return this.statusCode;
            }
        }

        /// <summary>
        /// Gets the state of uploading.
        /// </summary>
        /// <value>State of uploading.</value>
        /// <remarks>
        /// Value of this property represents the text of the <see cref="P:Vintasoft.Twain.ImageUploading.Http.ProgressChangedEventArgs.StatusCode" /> property.
        /// </remarks>
        public string StatusString
        {
            get
            {
                return this.statusString;
            }
        }

        /// <summary>
        /// Gets the amount of data that has been uploaded.
        /// </summary>
        /// <value>Amount of data that has been uploaded.</value>
        /// <remarks>
        /// <para>Value of this property represents the number of bytes of data,
        /// that have already been uploaded by the <see cref="T:Vintasoft.Twain.ImageUploading.Http.HttpImageUploader" />.
        /// This ratio denotes what part of all data (see <see cref="P:Vintasoft.Twain.ImageUploading.Http.ProgressChangedEventArgs.BytesTotal" />)
        /// has been uploaded.</para>
        /// <para>When <see cref="P:Vintasoft.Twain.ImageUploading.Http.ProgressChangedEventArgs.StatusCode" /> property has <b>Prepared</b> or <b>Connecting</b> values,
        /// value of this property will always be <b>0</b>. However it will always be &gt; 0, if this property has
        /// other values (that is other action were begun and are proceeding).</para>
        /// </remarks>
        public int BytesUploaded
        {
            get
            {
                return this.bytesUploaded;
            }
        }

        /// <summary>
        /// Gets the amount of all data which is supposed to be uploaded by the <see cref="T:Vintasoft.Twain.ImageUploading.Http.HttpImageUploader" />.
        /// </summary>
        /// <value>Amount of all data that is supposed to be uploaded.</value>
        /// <remarks>
        /// <para>Value of this property represents the number of bytes of the data, that is prepared to be uploaded
        /// by the <see cref="T:Vintasoft.Twain.ImageUploading.Http.HttpImageUploader" />.
        /// Together with a value of the <see cref="P:Vintasoft.Twain.ImageUploading.Http.ProgressChangedEventArgs.BytesUploaded" /> property,
        /// this property can be used to calculate the ratio of the data which is already uploaded.</para>
        /// <para>Value of this property is &gt;= 0.</para>
        /// </remarks>
        public int BytesTotal
        {
            get
            {
                return this.bytesTotal;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <b>ProgressChangedEventArgs</b> class.
        /// </summary>
        /// <param name="statusCode">Status code of uploading.</param>
        /// <param name="statusString">State of uploading.</param>
        /// <param name="bytesTotal">Amount of all data that is supposed to be uploaded.</param>
        /// <param name="bytesUploaded">Amount of data that has been uploaded.</param>
        public ProgressChangedEventArgs(Vintasoft.Twain.ImageUploading.Http.StatusCode statusCode, string statusString, int bytesTotal, int bytesUploaded)
        {
            this.statusCode = statusCode;
            this.statusString = statusString;
            this.bytesTotal = bytesTotal;
            this.bytesUploaded = bytesUploaded;
        }
    }
}
namespace Vintasoft.Twain.ImageUploading.Http
{
    /// <summary>
    /// Contains information what should be passed from the 
    /// <see cref="T:Vintasoft.Twain.ImageUploading.Http.HttpImageUploader" /> to the
    /// <see cref="E:Vintasoft.Twain.ImageUploading.Http.HttpImageUploader.StatusChanged" /> event.
    /// </summary>
    public sealed class StatusChangedEventArgs : System.EventArgs
    {
        private readonly Vintasoft.Twain.ImageUploading.Http.StatusCode statusCode = default(Vintasoft.Twain.ImageUploading.Http.StatusCode);

        private readonly string statusString = string.Empty;

        private readonly int errorCode = 0;

        private readonly string errorString = string.Empty;

        private readonly System.Net.HttpStatusCode responseCode = default(System.Net.HttpStatusCode);

        private readonly string responseString = string.Empty;

        private readonly string responseContent = string.Empty;

        /// <summary>
        /// Gets the status code of uploading.
        /// </summary>
        /// <value>Status code of uploading.</value>
        public Vintasoft.Twain.ImageUploading.Http.StatusCode StatusCode
        {
            get
            {
                return this.statusCode;
            }
        }

        /// <summary>
        /// Gets the state of uploading.
        /// </summary>
        /// <value>State of uploading.</value>
        /// <seealso cref="P:Vintasoft.Twain.ImageUploading.Http.StatusChangedEventArgs.StatusCode" />
        public string StatusString
        {
            get
            {
                return this.statusString;
            }
        }

        /// <summary>
        /// If this <see cref="P:Vintasoft.Twain.ImageUploading.Http.StatusChangedEventArgs.StatusCode" /> property is <b>ServerError</b> or <b>Aborted</b>,
        /// gets the error code of socket operation, that caused the failure.
        /// </summary>
        /// <value>Error code of socket operation, that caused the failure.</value>
        public int ErrorCode
        {
            get
            {
                return this.errorCode;
            }
        }

        /// <summary>
        /// If <see cref="P:Vintasoft.Twain.ImageUploading.Http.StatusChangedEventArgs.StatusCode" /> property is <b>ServerError</b> or <b>Aborted</b>,
        /// gets the error message of socket operation, that caused the failure.
        /// </summary>
        /// <value>Error message of socket operation, that caused the failure.</value>
        public string ErrorString
        {
            get
            {
                return this.errorString;
            }
        }

        /// <summary>
        /// Gets the code of HTTP response.
        /// </summary>
        /// <value>HTTP response code.</value>
        public System.Net.HttpStatusCode ResponseCode
        {
            get
            {
                return this.responseCode;
            }
        }

        /// <summary>
        /// Gets the message, which the connected HTTP server uses to explain <see cref="P:Vintasoft.Twain.ImageUploading.Http.StatusChangedEventArgs.ResponseCode" />.
        /// </summary>
        /// <value>HTTP response message.</value>
        public string ResponseString
        {
            get
            {
                return this.responseString;
            }
        }

        /// <summary>
        /// Gets the HTTP response content.
        /// </summary>
        /// <value>HTTP response content.</value>
        /// <remarks>
        /// This property contains actual resulting data of the uploading,
        /// it is HTML code of HTTP response.
        /// Usually this html code contains simple response like <b>OK</b>
        /// word, a sequence of characters, that say that uploading was
        /// successfully done. Very often, however, server receiving data,
        /// respond with some HTML, in which case this property should
        /// be analyzed to determine what part of this HTML actually
        /// gives information about uploading status.
        /// If <see cref="P:Vintasoft.Twain.ImageUploading.Http.StatusChangedEventArgs.StatusCode" /> property is <b>ServerError</b> or <b>Aborted</b>,
        /// property gives no useful information and therefore it content
        /// is <b>null</b>.
        /// </remarks>
        public string ResponseContent
        {
            get
            {
                return this.responseContent;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <b>StatusChangedEventArgs</b> class.
        /// </summary>
        /// <param name="statusCode">Status code of uploading.</param>
        /// <param name="statusString">State of uploading.</param>
        /// <param name="errorCode">Code of an socket error, that caused the failure.</param>
        /// <param name="errorString">Message of an socket error, that caused the failure.</param>
        /// <param name="responseCode">Code of HTTP response.</param>
        /// <param name="responseString">Message, which the connected HTTP server uses to explain <paramref name="responseCode" />.</param>
        /// <param name="responseContent">Content of HTTP response.</param>
        public StatusChangedEventArgs(Vintasoft.Twain.ImageUploading.Http.StatusCode statusCode, string statusString, int errorCode, string errorString, System.Net.HttpStatusCode responseCode, string responseString, string responseContent)
            :
            base()
        {
            this.statusCode = statusCode;
            this.statusString = statusString;
            this.errorCode = errorCode;
            this.errorString = errorString;
            this.responseCode = responseCode;
            this.responseString = responseString;
            this.responseContent = responseContent;
        }
    }
}
namespace Exceptions
{
    /// <summary>
    /// Base exception for the HTTP subsystem.
    /// </summary>
    internal class UploadException : System.Exception
    {
        /// <summary>
        /// Initializes a new instance of the <b>UploadException</b> class.
        /// </summary>
        /// <param name="message">Error message.</param>
        internal UploadException(string message)
            :
            base(message)
        {
        }
    }
}

namespace Failures
{
    /// <summary>
    /// HTTP operation error exception.
    /// </summary>
    internal class TransportException : Exceptions.UploadException
    {
        /// <summary>
        /// Initializes a new instance of the <b>TransportException</b> class.
        /// </summary>
        /// <param name="message">Error message.</param>
        internal TransportException(string message)
            :
            base(message)
        {
        }
    }
}

namespace Failures
{
    internal class TransportReadException : TransportException
    {
        /// <summary>
        /// Initializes a new instance of the <b>TransportReadException</b> class.
        /// </summary>
        /// <param name="message">Error message.</param>
        internal TransportReadException(string message)
            :
            base(message)
        {
        }
    }
}

namespace Failures
{
    internal class TransportWriteException : TransportException
    {
        /// <summary>
        /// Initializes a new instance of the <b>TransportWriteException</b> class.
        /// </summary>
        /// <param name="message">Error message.</param>
        internal TransportWriteException(string message)
            :
            base(message)
        {
        }
    }
}

namespace Rejections
{
    internal class ValidationException : Exceptions.UploadException
    {
        /// <summary>
        /// Initializes a new instance of the <b>ValidationException</b> class.
        /// </summary>
        /// <param name="message">Error message.</param>
        internal ValidationException(string message)
            :
            base(message)
        {
        }
    }
}

namespace Streams
{
    /// <summary>
    /// Provides the common methods for data packs uploaded through the HTTP subsystem.
    /// </summary>
    internal abstract class ByteSource : System.IDisposable
    {
        /// <summary>
        /// Extracts the block of bytes from data array.
        /// </summary>
        /// <param name="buffer">Buffer to store extracted block of bytes.</param>
        /// <param name="offset">Offset in <paramref name="buffer" /> buffer at which to begin writing.</param>
        /// <param name="end">Position in <paramref name="buffer" /> buffer at which to stop writing.</param>
        /// <returns>The number of bytes read to the buffer or zero if the end of the data stream is reached.</returns>
        internal abstract int Read(byte[] buffer, int offset, int end);

        /// <summary>
        /// Releases the resources used by this <b>ByteSource</b> object.
        /// </summary>
        public abstract void Dispose();
    }
}
namespace Streams
{
    /// <summary>
    /// Data container the data contents of which are set by the series of byte arrays.
    /// </summary>
    internal class ConcatenatedByteSource : ByteSource
    {
        private readonly System.Collections.ArrayList chunks;

        private int position = 0;

        private int chunkStart = 0;

        private byte[] currentChunk = null;

        /// <summary>
        /// Initializes a new instance of the <b>ConcatenatedByteSource</b> class.
        /// </summary>
        /// <param name="arrays">Series of the byte arrays.</param>
        /// <exception cref="T:System.ArgumentException">No byte arrays provided.</exception>
        internal ConcatenatedByteSource(params byte[][] arrays)
            :
            base()
        {
            // At least one array is needed, because arrays[0] becomes the starting chunk. Empty
            // arrays are accepted as arguments but are left out of the chunk list.
            if (arrays.Length < 1)
            {
                throw new System.ArgumentException(EncodedStrings.EncodedStringTable.NoArraysMessage());
            }
            // The first array is the starting chunk even when it is empty. When no chunk is
            // non-empty, Read finds zero bytes left and returns 0.
            this.currentChunk = arrays[0];
            this.chunks = new System.Collections.ArrayList();
            for (int index = 0; index < arrays.Length; index++)
            {
                byte[] array = arrays[index];
                if (array.Length > 0)
                {
                    this.chunks.Add(array);
                }
            }
        }

        /// <summary>
        /// Copies bytes into buffer[offset..end) and may cross chunk boundaries. It returns 0 once
        /// the buffer is full or every chunk is used up. Here end is an exclusive position, not a
        /// count.
        /// </summary>
        internal override int Read(byte[] buffer, int offset, int end)
        {
            int total = 0;
            while (true)
            {
                this.SelectCurrentChunk();
                // This is the number of bytes left in the current chunk. position is a global
                // offset across all chunks, and chunkStart is where the current chunk begins.
                int count = this.currentChunk.Length - (this.position - this.chunkStart);
                count = count < end - offset ? count : end - offset;
                // The loop stops when either the buffer or the data runs out. After the last
                // chunk, SelectCurrentChunk keeps the last chunk, so count becomes 0.
                if (count <= 0)
                {
                    return total;
                }
                System.Buffer.BlockCopy(currentChunk, this.position - this.chunkStart, buffer, offset, count);
                offset += count;
                this.position += count;
                total += count;
            }
        }

        /// <summary>
        /// Finds the chunk that contains position by scanning from the start on every call, so the
        /// cost grows with the number of chunks. If position is past the end, currentChunk and
        /// chunkStart stay on the last chunk.
        /// </summary>
        private void SelectCurrentChunk()
        {
            int chunkEnd = 0;
            for (int index = 0; index < this.chunks.Count; index++)
            {
                byte[] chunk = (byte[]) this.chunks[index];
                this.chunkStart = chunkEnd;
                chunkEnd += chunk.Length;
                if (chunkEnd > this.position)
                {
                    this.currentChunk = chunk;
                    return;
                }
            }
        }

        public override void Dispose()
        {
        }
    }
}
namespace Streams
{
    /// <summary>
    /// Data pack supporting extracting content of a data stream.
    /// </summary>
    internal class FramedStreamSource : ByteSource
    {
        private int headerPosition = 0;

        private int footerPosition = 0;

        private readonly byte[] header = null;

        private readonly byte[] footer = null;

        private readonly System.IO.Stream stream = null;

        /// <summary>
        /// Initializes a new instance of the <b>FramedStreamSource</b> class.
        /// </summary>
        /// <param name="header">Data pack header.</param>
        /// <param name="stream">A data stream from which to read the data block.</param>
        /// <param name="footer">Data pack footer.</param>
        internal FramedStreamSource(byte[] header, System.IO.Stream stream, byte[] footer)
            :
            base()
        {
            this.header = header;
            this.stream = stream;
            this.footer = footer;
            this.headerPosition = 0;
            this.footerPosition = 0;
        }

        /// <summary>
        /// Fills from header, then stream, then footer, in one call. Each step writes only into the
        /// space the earlier steps left, so the header always goes out first.
        /// </summary>
        internal override int Read(byte[] buffer, int offset, int end)
        {
            int position = offset;
            this.ReadHeader(buffer, ref position, end);
            int streamStart = position;
            this.ReadStream(buffer, ref position, end);
            if (position == streamStart)
            {
                this.ReadFooter(buffer, ref position, end);
            }
            return position - offset;
        }

        private void ReadHeader(byte[] buffer, ref int position, int end)
        {
            int count = this.header.Length - this.headerPosition;
            count = count < end - position ? count : end - position;
            // Once the header has been fully sent, count is 0 and later calls add nothing more.
            if (count <= 0)
            {
                return;
            }
            System.Buffer.BlockCopy(header, this.headerPosition, buffer, position, count);
            this.headerPosition += count;
            position = position + count;
        }

        private void ReadFooter(byte[] buffer, ref int position, int end)
        {
            int count = this.footer.Length - this.footerPosition;
            count = count < end - position ? count : end - position;
            if (count <= 0)
            {
                return;
            }
            System.Buffer.BlockCopy(footer, this.footerPosition, buffer, position, count);
            this.footerPosition += count;
            position = position + count;
        }

        /// <summary>
        /// Reads at most once per call, so a short read from the stream ends this call early. The
        /// footer is written only after the stream has nothing more to give.
        /// </summary>
        private void ReadStream(byte[] buffer, ref int position, int end)
        {
            if (end - position > 0)
            {
                // Stream.Read returns 0 at the end of the stream. The footer then starts at the
                // same position.
                position = position + this.stream.Read(buffer, position, end - position);
            }
        }

        /// <summary>
        /// Disposing also closes the wrapped stream, so the caller must not use that stream
        /// afterwards.
        /// </summary>
        public override void Dispose()
        {
            this.stream.Close();
        }
    }
}
namespace Streams
{
    /// <summary>
    /// Data pack that contains data from multiple data packs.
    /// </summary>
    internal partial class CompositeByteSource : ByteSource
    {
        private ByteSource[] sources = null;

        /// <summary>
        /// Initializes a new instance of the <b>CompositeByteSource</b> class.
        /// </summary>
        /// <param name="sources">Series of data packs.</param>
        internal CompositeByteSource(params ByteSource[] sources)
            :
            base()
        {
            this.sources = sources;
        }

        public override void Dispose()
        {
            // Every source is disposed in order. If one throws, the sources after it are not
            // disposed.
            for (int index = 0; index < this.sources.Length; index++)
            {
                this.sources[index].Dispose();
            }
        }
    }
}
namespace Content
{
    /// <summary>
    /// Provides helper strings.
    /// </summary>
    internal class StringHelper
    {
        private StringHelper()
        {
        }

        /// <summary>
        /// Gets the default boundary.
        /// </summary>
        /// <returns>Boundary.</returns>
        internal static string GetDefaultBoundary()
        {
            return EncodedStrings.EncodedStringTable.DefaultBoundary();
        }
    }
}
namespace Content
{
    /// <summary>
    /// Represents a box of HTTP artifacts that are produced during Post operation.
    /// </summary>
    internal partial class ContentContext
    {
        private readonly System.Text.Encoding encoding;

        private readonly EncodedStrings.RequestKind requestKind;

        /// <summary>
        /// Initializes a new instance of the <b>ContentContext</b> class.
        /// </summary>
        /// <param name="requestKind">Method of HTTP Post operation.</param>
        /// <param name="encoding">Type of text encoding.</param>
        internal ContentContext(EncodedStrings.RequestKind requestKind, System.Text.Encoding encoding)
        {
            this.requestKind = requestKind;
            this.encoding = encoding;
        }
    }
}
namespace Content
{
    /// <summary>
    /// Represents content of a part of HTTP method body.
    /// </summary>
    internal abstract class PartContent
    {
        /// <summary>
        /// Gets the length of HTTP part header.
        /// </summary>
        /// <returns>Length of HTTP part header.</returns>
        internal abstract int GetLength();

        /// <summary>
        /// Gets part main header.
        /// </summary>
        /// <returns>Part header.</returns>
        internal abstract byte[] GetHeaderBytes();

        /// <summary>
        /// Gets part footer.
        /// </summary>
        /// <returns>Part footer.</returns>
        internal abstract byte[] GetFooterBytes();

        /// <summary>
        /// Gets boundary.
        /// </summary>
        /// <returns>Boundary.</returns>
        internal abstract string GetBoundary();
    }
}
namespace Parts
{
    /// <summary>
    /// Represents HTTP parameter.
    /// </summary>
    internal abstract class FormPart
    {
        /// <summary>
        /// Gets the name of HTTP parameter.
        /// </summary>
        internal abstract string GetName();

        /// <summary>
        /// Sets the name of HTTP parameter.
        /// </summary>
        internal abstract void SetName(string name);

        /// <summary>
        /// Gets the size of HTTP parameter.
        /// </summary>
        internal abstract long GetLength();

        /// <summary>
        /// Gets a value indicating is parameter relevant or not.
        /// </summary>
        internal abstract bool IsEnabled();

        /// <summary>
        /// Sets a value indicating is parameter relevant or not.
        /// </summary>
        internal abstract void SetEnabled(bool enabled);

        /// <summary>
        /// Get a data capsule with HTTP parameter.
        /// </summary>
        /// <returns>Data capsule.</returns>
        internal abstract Streams.ByteSource CreateByteSource();
    }
}
namespace Content
{
    /// <summary>
    /// Represents empty part content.
    /// </summary>
    internal class EmptyPartContent : PartContent
    {
        /// <summary>
        /// Gets the length of HTTP part header.
        /// </summary>
        /// <returns>Length of HTTP part header.</returns>
        internal override int GetLength()
        {
            return 0;
        }

        /// <summary>
        /// Gets part main header.
        /// </summary>
        /// <returns>Part header.</returns>
        internal override byte[] GetHeaderBytes()
        {
            return new byte[0];
        }

        /// <summary>
        /// Gets part footer.
        /// </summary>
        /// <returns>Part footer.</returns>
        internal override byte[] GetFooterBytes()
        {
            return new byte[0];
        }

        /// <summary>
        /// Gets boundary.
        /// </summary>
        /// <returns>Boundary.</returns>
        internal override string GetBoundary()
        {
            return string.Empty;
        }
    }
}
namespace Parts
{
    /// <summary>
    /// Represents HTTP parameter which contains string value.
    /// </summary>
    internal abstract class NamedFormPart : FormPart
    {
        /// <summary>
        /// Gets the value of HTTP parameter.
        /// </summary>
        internal abstract string GetValue();

        /// <summary>
        /// Sets the value of HTTP parameter.
        /// </summary>
        internal abstract void SetValue(string value);
    }
}
namespace Content
{
    /// <summary>
    /// Represents a begin part of multipart.
    /// </summary>
    internal class FormDataContent : PartContent
    {
        internal readonly Parts.NamedFormPart part;

        private readonly System.Text.Encoding encoding;

        /// <summary>
        /// Initializes a new instance of the <b>FormDataContent</b> class.
        /// </summary>
        /// <param name="part">Parameter.</param>
        /// <param name="encoding">Encoding.</param>
        internal FormDataContent(Parts.NamedFormPart part, System.Text.Encoding encoding)
            :
            base()
        {
            this.part = part;
            this.encoding = encoding;
        }

        /// <summary>
        /// Gets the length of HTTP part header.
        /// </summary>
        /// <returns>Length of HTTP part header.</returns>
        internal override int GetLength()
        {
            // The header is built twice, once here and once when sending. Both use the invariant
            // culture, so the two results are the same.
            return this.GetHeaderBytes().Length;
        }

        /// <summary>
        /// Gets part main header.
        /// </summary>
        /// <returns>Part header.</returns>
        internal override byte[] GetHeaderBytes()
        {
            string format = EncodedStrings.EncodedStringTable.FormDataHeaderFormat();
            System.Text.Encoding textEncoding = this.encoding;
            CultureInfo culture = CultureInfo.InvariantCulture;
            string headerFormat = format;
            object[] args = new object[1]
            {
                    this.part.GetName()
            };
            return textEncoding.GetBytes(string.Format(culture, headerFormat, args));
        }

        /// <summary>
        /// Gets part footer.
        /// </summary>
        /// <returns>Part footer.</returns>
        internal override byte[] GetFooterBytes()
        {
            return new byte[0];
        }

        /// <summary>
        /// Gets boundary.
        /// </summary>
        /// <returns>Boundary.</returns>
        internal override string GetBoundary()
        {
            return string.Empty;
        }
    }
}
namespace Parts
{
    /// <summary>
    /// Represents HTTP parameter which contains stream value.
    /// </summary>
    internal abstract class FilePart : FormPart
    {
        /// <summary>
        /// Gets the file name of HTTP stream parameter to be uploaded.
        /// </summary>
        /// <seealso cref="P:Vintasoft.Twain.ImageUploading.Http.HttpImageUploaderSettings.StreamValueName" />
        internal abstract string GetFileName();

        /// <summary>
        /// Sets the file name of HTTP stream parameter to be uploaded.
        /// </summary>
        /// <seealso cref="P:Vintasoft.Twain.ImageUploading.Http.HttpImageUploaderSettings.StreamValueName" />
        internal abstract void SetFileName(string fileName);

        /// <summary>
        /// Gets a data stream that should be sent.
        /// </summary>
        internal abstract System.IO.Stream GetStream();

        /// <summary>
        /// Sets a data stream that should be sent.
        /// </summary>
        internal abstract void SetStream(System.IO.Stream stream);
    }
}
namespace Content
{
    /// <summary>
    /// Represents a main continued part of multipart.
    /// </summary>
    internal class FileContent : PartContent
    {
        private System.Text.Encoding encoding = null;

        private readonly Parts.FilePart part = null;

        /// <summary>
        /// Each instance takes the default boundary. It has to be the boundary that the body
        /// content places in the Content-Type header.
        /// </summary>
        private string boundary = StringHelper.GetDefaultBoundary();

        /// <summary>
        /// Initializes a new instance of the <b>FileContent</b> class.
        /// </summary>
        /// <param name="part">File parameter.</param>
        /// <param name="encoding">Type of text encoding.</param>
        internal FileContent(Parts.FilePart part, System.Text.Encoding encoding)
            :
            base()
        {
            this.part = part;
            this.encoding = encoding;
        }

        /// <summary>
        /// Gets the length of HTTP part header.
        /// </summary>
        /// <returns>Length of HTTP part header.</returns>
        internal override int GetLength()
        {
            int length = 0;
            // The length covers only the header and footer text around the file. The file bytes
            // are counted elsewhere. Header and footer are measured with the same encoding used to
            // send them.
            length += this.encoding.GetByteCount(this.BuildHeader());
            length += this.encoding.GetByteCount(this.BuildFooter());
            return length;
        }

        /// <summary>
        /// Gets part main header.
        /// </summary>
        /// <returns>Part header.</returns>
        internal override byte[] GetHeaderBytes()
        {
            return this.encoding.GetBytes(this.BuildHeader());
        }

        /// <summary>
        /// Gets part footer.
        /// </summary>
        /// <returns>Part footer.</returns>
        internal override byte[] GetFooterBytes()
        {
            return this.encoding.GetBytes(this.BuildFooter());
        }

        /// <summary>
        /// Gets boundary.
        /// </summary>
        /// <returns>Boundary.</returns>
        internal override string GetBoundary()
        {
            return this.boundary;
        }

        private string BuildHeader()
        {
            CultureInfo culture = CultureInfo.InvariantCulture;
            string format = headerFormat;
            object[] args = new object[3]
            {
            this.boundary,
            this.part.GetName(),
            this.part.GetFileName()
            };
            return string.Format(culture, format, args);
        }

        private string BuildFooter()
        {
            return EncodedStrings.EncodedStringTable.PartFooter();
        }

        private static string headerFormat = EncodedStrings.EncodedStringTable.FileHeaderFormat();
    }
}
namespace Content
{
    /// <summary>
    /// Represents begin and end parts of multipart.
    /// </summary>
    internal class PlainFileContent : PartContent
    {
        private readonly Parts.NamedFormPart part = null;

        private readonly System.Text.Encoding encoding = null;

        /// <summary>
        /// Each instance takes the default boundary. It has to be the boundary that the body
        /// content places in the Content-Type header.
        /// </summary>
        private string boundary = StringHelper.GetDefaultBoundary();

        /// <summary>
        /// Initializes a new instance of the <b>PlainFileContent</b> class.
        /// </summary>
        /// <param name="part">Parameter.</param>
        /// <param name="encoding">Type of text encoding.</param>
        internal PlainFileContent(Parts.NamedFormPart part, System.Text.Encoding encoding)
            :
            base()
        {
            this.part = part;
            this.encoding = encoding;
        }

        /// <summary>
        /// Gets the length of HTTP part header.
        /// </summary>
        /// <returns>Length of HTTP part header.</returns>
        internal override int GetLength()
        {
            // The length covers the header and footer text around the field value. The value
            // itself is counted by the part.
            int length = 0;
            length += this.encoding.GetByteCount(this.BuildHeader());
            length += this.encoding.GetByteCount(this.BuildFooter());
            return length;
        }

        /// <summary>
        /// Gets part main header.
        /// </summary>
        /// <returns>Part header.</returns>
        internal override byte[] GetHeaderBytes()
        {
            return this.encoding.GetBytes(this.BuildHeader());
        }

        /// <summary>
        /// Gets part footer.
        /// </summary>
        /// <returns>Part footer.</returns>
        internal override byte[] GetFooterBytes()
        {
            return this.encoding.GetBytes(this.BuildFooter());
        }

        /// <summary>
        /// Gets boundary.
        /// </summary>
        /// <returns>Boundary.</returns>
        internal override string GetBoundary()
        {
            return this.boundary;
        }

        private string BuildHeader()
        {
            CultureInfo culture = CultureInfo.InvariantCulture;
            string format = headerFormat;
            object[] args = new object[2]
            {
            this.boundary,
            this.part.GetName()
            };
            return string.Format(culture, format, args);
        }

        private string BuildFooter()
        {
            return EncodedStrings.EncodedStringTable.PartFooter();
        }

        private static string headerFormat = EncodedStrings.EncodedStringTable.FieldHeaderFormat();
    }
}
namespace Content
{
    /// <summary>
    /// Represents end of multipart.
    /// </summary>
    internal partial class TrailerContent : PartContent
    {
        private readonly System.Text.Encoding encoding = null;

        private string boundary = StringHelper.GetDefaultBoundary();

        /// <summary>
        /// Initializes a new instance of the <b>TrailerContent</b> class.
        /// </summary>
        /// <param name="encoding">Type of text encoding.</param>
        internal TrailerContent(System.Text.Encoding encoding)
            :
            base()
        {
            this.encoding = encoding;
        }

        private static string trailerFormat = EncodedStrings.EncodedStringTable.TrailerFormat();
    }
}
namespace Parts
{
    /// <summary>
    /// Represents HTTP parameters.
    /// </summary>
    internal partial class RequestBodyBuilder
    {
        private readonly Content.ContentContext context;

        private readonly Encoders.EncoderFactory encoderFactory;

        private readonly System.Text.Encoding encoding;

        private EncodedStrings.RequestBody requestBody;

        /// <summary>
        /// Initializes a new instance of the <b>RequestBodyBuilder</b> class.
        /// </summary>
        /// <param name="context">Factory of general part of multipart.</param>
        /// <param name="encoderFactory">Coder.</param>
        /// <param name="encoding">Text encoding.</param>
        /// <param name="requestBody">Data stream.</param>
        internal RequestBodyBuilder(Content.ContentContext context, Encoders.EncoderFactory encoderFactory, System.Text.Encoding encoding, EncodedStrings.RequestBody requestBody)
            :
            base()
        {
            this.context = context;
            this.encoderFactory = encoderFactory;
            this.requestBody = requestBody;
            this.encoding = encoding;
        }
    }
}
namespace Encoders
{
    /// <summary>
    /// Factory of coder.
    /// </summary>
    internal class EncoderFactory
    {
        private readonly EncodedStrings.RequestKind requestKind;

        /// <summary>
        /// Initializes a new instance of the <b>EncoderFactory</b> class.
        /// </summary>
        /// <param name="requestKind">Method of HTTP Post operation.</param>
        internal EncoderFactory(EncodedStrings.RequestKind requestKind)
            :
            base()
        {
            this.requestKind = requestKind;
        }

        /// <summary>
        /// Generates coder.
        /// </summary>
        /// <returns>Coder.</returns>
        /// <exception cref="T:Exceptions.UploadException">Method of HTTP Post operation has invalid value.</exception>
        internal UrlEncoder CreateEncoder()
        {
            EncodedStrings.RequestKind kind = this.requestKind;
            // GET and URL-encoded POST percent-encode their values. Multipart POST sends values
            // unchanged. Any other value throws UploadException.
            switch (kind)
            {
                case EncodedStrings.RequestKind.Get:
                    return new PercentUrlEncoder();
                case EncodedStrings.RequestKind.PostApplicationForm:
                    return new PercentUrlEncoder();
                case EncodedStrings.RequestKind.PostMultiPart:
                    return new PassthroughEncoder();
                default:
                    CultureInfo culture = CultureInfo.InvariantCulture;
                    string format = EncodedStrings.EncodedStringTable.UnknownRequestKindMessage();
                    object[] args = new object[1]
                    {
                    this.requestKind.GetType().Name
                    };
                    throw new Exceptions.UploadException(string.Format(culture, format, args));
            }
        }
    }
}
namespace EncodedStrings
{
    /// <summary>
    /// Represents a data container intended to send exactly one file.
    /// </summary>
    internal abstract class RequestBody
    {
        /// <summary>
        /// Gets data stream.
        /// </summary>
        internal abstract System.IO.Stream GetStream();

        /// <summary>
        /// Sets data stream.
        /// </summary>
        internal abstract void SetStream(System.IO.Stream stream);

        /// <summary>
        /// Gets the name of the value of stream containing the file.
        /// </summary>
        internal abstract string GetFileName();

        /// <summary>
        /// Sets the name of the value of stream containing the file.
        /// </summary>
        internal abstract void SetFileName(string fileName);

        /// <summary>
        /// Gets data stream length.
        /// </summary>
        /// <returns>Data stream length.</returns>
        internal abstract int GetLength();

        /// <summary>
        /// Gets data stream.
        /// </summary>
        /// <returns>Data stream.</returns>
        internal abstract System.IO.Stream OpenStream();

        /// <summary>
        /// Gets a value indicating whether <see cref="P:Vintasoft.Twain.ImageUploading.Http.GenericDataContainer.DataStream" /> should
        /// be automatically closed when the data upload has been completed (either successfully or with an error).
        /// </summary>
        internal abstract bool IsEnabled();
    }
}
namespace Models
{
    /// <summary>
    /// Represents variables for storing status of post operations.
    /// </summary>
    internal partial class ContentInfo
    {
        private PartKind kind = PartKind.Unknown;

        private string message = string.Empty;

        private string details = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <b>ContentInfo</b> class.
        /// </summary>
        internal ContentInfo()
            :
            base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <b>ContentInfo</b> class.
        /// </summary>
        /// <param name="message">Message.</param>
        /// <param name="details">Details.</param>
        /// <param name="kind">Status code.</param>
        internal ContentInfo(string message, string details, PartKind kind)
            :
            base()
        {
            this.message = message;
            this.details = details;
            this.kind = kind;
        }
    }
}
namespace Parts
{
    /// <summary>
    /// Represents HTTP parameter which contains file.
    /// </summary>
    internal partial class StreamFormPart : FilePart
    {
        private readonly Content.PartContent content = null;

        private readonly EncodedStrings.RequestBody requestBody = null;

        private string name = null;

        private string fileName = null;

        private bool enabled = false;

        internal StreamFormPart(string name, EncodedStrings.RequestBody requestBody, Content.ContentContext context, System.Text.Encoding encoding)
            :
            base()
        {
            this.name = name;
            this.requestBody = requestBody;
            // Part content is created last, after the name is set, so the context can read this
            // part's fields.
            this.content = context.CreatePartContent(this);
            // A new part starts enabled, so it is counted and sent until SetEnabled(false) is
            // called.
            this.enabled = true;
        }
    }
}
namespace Encoders
{
    /// <summary>
    /// Encodes the values of stream to be sent.
    /// </summary>
    internal abstract class UrlEncoder
    {
        /// <summary>
        /// Gets a value determining whether the coder handles the data intended for HTTP Post method in <b>multipart/form-data MIME</b> format.
        /// </summary>
        /// <value>
        /// <b>True</b> if the coder handles the data intended for HTTP Post method in <b>multipart/form-data MIME</b> format.
        /// </value>
        internal abstract bool IsPassthrough();

        /// <summary>
        /// Encode string.
        /// </summary>
        /// <param name="value">String to encode.</param>
        /// <returns>String encoded.</returns>
        internal abstract string Encode(string value);
    }
}
namespace Parts
{
    /// <summary>
    /// Represents HTTP parameter which contains string value.
    /// </summary>
    internal class TextFormPart : NamedFormPart
    {
        private readonly Content.PartContent content = null;

        private readonly System.Text.Encoding encoding = null;

        private string name = null;

        private string value = null;

        private bool enabled = false;

        private readonly Encoders.UrlEncoder encoder = null;

        /// <summary>
        /// Initializes a new instance of the <b>TextFormPart</b> class.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="value">Value.</param>
        /// <param name="context">Factory of general part of multipart.</param>
        /// <param name="encoder">Coder.</param>
        /// <param name="encoding">Encoding.</param>
        internal TextFormPart(string name, string value, Content.ContentContext context, Encoders.UrlEncoder encoder, System.Text.Encoding encoding)
            :
            base()
        {
            this.name = name;
            this.value = value;
            this.encoder = encoder;
            this.encoding = encoding;
            // Content is created after name, value, encoder and encoding are set, so the context
            // can read them.
            this.content = context.CreatePartContent(this);
            // A new part starts enabled, so it is counted and sent until SetEnabled(false) is
            // called.
            this.enabled = true;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal override string GetName()
        {
            return this.name;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal override void SetName(string name)
        {
            this.name = name;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal override long GetLength()
        {
            // In multipart mode the value is counted raw. Otherwise it is counted after
            // percent-encoding. This must use the same choice as CreateByteSource, or the declared
            // length will be wrong.
            string encodedValue = this.encoder.IsPassthrough() ? this.GetValue() : this.encoder.Encode(this.GetValue());
            // The byte count comes from the part encoding. With a multi-byte encoding, a non-ASCII
            // raw value counts more bytes than characters.
            return this.content.GetLength() + this.encoding.GetByteCount(encodedValue);
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal override bool IsEnabled()
        {
            return this.enabled;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal override void SetEnabled(bool enabled)
        {
            this.enabled = enabled;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal override string GetValue()
        {
            return this.value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal override void SetValue(string value)
        {
            this.value = value;
        }

        /// <summary>
        /// Get a data capsule with HTTP parameter.
        /// </summary>
        /// <returns>Data capsule.</returns>
        internal override Streams.ByteSource CreateByteSource()
        {
            // This makes the same encode choice as GetLength, so the bytes sent match the bytes
            // counted.
            string encodedValue = this.encoder.IsPassthrough() ? this.GetValue() : this.encoder.Encode(this.GetValue());
            // ConcatenatedByteSource drops empty arrays, so an empty header or footer from
            // EmptyPartContent or FormDataContent adds nothing.
            return new Streams.ConcatenatedByteSource(new byte[][]
            {
            this.content.GetHeaderBytes(),
            this.encoding.GetBytes(encodedValue),
            this.content.GetFooterBytes()
            });
        }
    }
}
namespace Footers
{
    /// <summary>
    /// Creates the separator placed between HTTP parameters.
    /// </summary>
    internal class FooterFactory
    {
        private readonly EncodedStrings.RequestKind requestKind = default(EncodedStrings.RequestKind);

        private readonly System.Text.Encoding encoding = null;

        internal FooterFactory(EncodedStrings.RequestKind requestKind, System.Text.Encoding encoding)
        {
            this.requestKind = requestKind;
            this.encoding = encoding;
        }

        internal Footer CreateFooter()
        {
            // Only URL-encoded form bodies put a separator between fields. Every other kind joins
            // its parts with no bytes between them.
            if (this.requestKind == EncodedStrings.RequestKind.PostApplicationForm)
            {
                return new UrlEncodedFooter(this.encoding);
            }

            return new EmptyFooter();
        }
    }
}
namespace Footers
{
    /// <summary>
    /// Represents the separator placed between HTTP parameters in method body.
    /// </summary>
    internal abstract class Footer
    {
        /// <summary>
        /// Gets the separator bytes.
        /// </summary>
        /// <returns>Part of HTTP method body.</returns>
        internal abstract byte[] GetFooterBytes();

        /// <summary>
        /// Gets length of the separator.
        /// </summary>
        internal abstract int GetLength();
    }
}
namespace Footers
{
    /// <summary>
    /// Represents the separator of HTTP parameters in URL-encoded method body.
    /// </summary>
    internal class UrlEncodedFooter : Footer
    {
        private readonly System.Text.Encoding encoding = null;

        internal UrlEncodedFooter(System.Text.Encoding encoding)
            :
            base()
        {
            this.encoding = encoding;
        }

        internal override byte[] GetFooterBytes()
        {
            return this.encoding.GetBytes(EncodedStrings.EncodedStringTable.FieldSeparator());
        }

        internal override int GetLength()
        {
            // The length is taken from the encoded bytes, not from the string, so it matches what
            // is sent even with a multi-byte encoding.
            return this.GetFooterBytes().Length;
        }
    }
}
namespace Footers
{
    /// <summary>
    /// Represents an empty separator of HTTP parameters.
    /// </summary>
    internal class EmptyFooter : Footer
    {
        internal override byte[] GetFooterBytes()
        {
            return new byte[0];
        }

        internal override int GetLength()
        {
            return 0;
        }
    }
}
namespace Encoders
{
    /// <summary>
    /// Implements the coder class.
    /// </summary>
    internal class PassthroughEncoder : UrlEncoder
    {
        /// <summary>
        /// Gets a value determining whether the coder handles the data intended for HTTP Post method in <b>multipart/form-data MIME</b> format.
        /// </summary>
        /// <value>
        /// <b>True</b> if the coder handles the data intended for HTTP Post method in <b>multipart/form-data MIME</b> format.
        /// </value>
        [System.Runtime.CompilerServices.SpecialName]
        internal override bool IsPassthrough()
        {
            return true;
        }

        /// <summary>
        /// Encode string.
        /// </summary>
        /// <param name="value">String to encode.</param>
        /// <returns>String encoded.</returns>
        internal override string Encode(string value)
        {
            return value;
        }
    }
}
namespace Encoders
{
    /// <summary>
    /// Implements the coder class using
    /// <b>application/x-www-form-urlencoded MIME</b> format for encoding.
    /// </summary>
    internal class PercentUrlEncoder : UrlEncoder
    {
        /// <summary>
        /// Gets a value determining whether the coder handles the data intended for HTTP Post method in <b>multipart/form-data MIME</b> format.
        /// </summary>
        /// <value>
        /// <b>True</b> if the coder handles the data intended for HTTP Post method in <b>multipart/form-data MIME</b> format.
        /// </value>
        [System.Runtime.CompilerServices.SpecialName]
        internal override bool IsPassthrough()
        {
            return false;
        }

        /// <summary>
        /// Encode string.
        /// </summary>
        /// <param name="value">String to encode.</param>
        /// <returns>String encoded.</returns>
        internal override string Encode(string value)
        {
            // A null value stays null and is not turned into an empty string. A caller that
            // measures the result with Encoding.GetByteCount would throw on null.
            if (value == null)
            {
                return null;
            }
            return EncodeString(value, false);
        }

        /// <summary>
        /// Escapes one string for a URL-encoded body. Example: "a b&amp;é" becomes "a+b%26"
        /// followed by the escape prefix and "00e9". With keepAscii true, every ASCII character is
        /// copied unchanged and only non-ASCII characters are escaped.
        /// </summary>
        private static string EncodeString(string value, bool keepAscii)
        {
            int length = value.Length;
            StringBuilder builder = new StringBuilder(length);
            for (int index = 0; index < length; index++)
            {
                char character = value[index];
                // The mask 65408 (0xFF80) keeps the bits above the low seven, so a zero result
                // means the character is ASCII (0 to 127).
                if ((character & 65408) == 0)
                {
                    if (keepAscii || IsUnreserved(character))
                    {
                        builder.Append(character);
                    }
                    else if (character == ' ')
                    {
                        builder.Append('+');
                    }
                    else
                    {
                        // Any other ASCII character becomes '%' and two lowercase hex digits. For
                        // example, '&' (38 = 0x26) becomes "%26".
                        builder.Append('%');
                        builder.Append(ToHexDigit(character >> 4 & 15));
                        builder.Append(ToHexDigit(character & 15));
                    }
                    continue;
                }
                // A character outside ASCII is written as a fixed prefix and four hex digits of
                // its UTF-16 code unit, so 'é' (0xE9) gives "00e9". A surrogate pair is escaped as
                // two separate units.
                builder.Append(EncodedStrings.EncodedStringTable.UnicodeEscapePrefix());
                builder.Append(ToHexDigit(character >> 12 & 15));
                builder.Append(ToHexDigit(character >> 8 & 15));
                builder.Append(ToHexDigit(character >> 4 & 15));
                builder.Append(ToHexDigit(character & 15));
            }
            return builder.ToString();
        }

        internal static bool IsUnreserved(char character)
        {
            // The unreserved set is ASCII letters (97-122 and 65-90) and digits (48-57), plus the
            // marks in the switch below. Only these are copied without escaping.
            if (character >= 97 && character <= 122 || character >= 65 && character <= 90 || character >= 48 && character <= 57)
            {
                return true;
            }
            switch (character)
            {
                case '!':
                case '\'':
                case '(':
                case ')':
                case '*':
                case '-':
                case '.':
                case '_':
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Turns 0..15 into one lowercase hex digit: 0..9 become '0'..'9' (48 + value) and 10..15
        /// become 'a'..'f' (97 + value - 10). A value outside 0..15 gives a character that is not a
        /// hex digit. All callers here mask with &amp; 15.
        /// </summary>
        internal static char ToHexDigit(int value)
        {
            if (value <= 9)
            {
                return (char) (value + 48);
            }
            return (char) (value - 10 + 97);
        }
    }
}
namespace EncodedStrings
{
    /// <summary>
    /// Implements a data container intended to send exactly one file.
    /// </summary>
    internal partial class BufferedRequestBody : RequestBody
    {
        private System.IO.Stream stream = null;

        private string fileName = null;
    }
}
namespace EncodedStrings
{
    /// <summary>
    /// Represents collection of HTTP method parameters.
    /// </summary>
    [System.Reflection.DefaultMember("Item")]
    internal class FormPartCollection : System.Collections.CollectionBase
    {
        [System.Runtime.CompilerServices.SpecialName]
        internal Parts.FormPart GetPart(int index)
        {
            return (Parts.FormPart) this.InnerList[index];
        }

        internal void AddPart(Parts.FormPart part)
        {
            // Parts are kept in the order they were added, and that order is the order in the
            // body.
            this.InnerList.Add(part);
        }
    }
}
namespace EncodedStrings
{
    /// <summary>
    /// Represents the response from an Internet resource.
    /// </summary>
    internal class ResponseData
    {
        private readonly string characterSet = string.Empty;

        private readonly string contentEncoding = string.Empty;

        private readonly string contentType = string.Empty;

        private readonly System.Net.CookieCollection cookies = null;

        private readonly System.Net.WebHeaderCollection headers = null;

        private readonly System.DateTime lastModified = default(System.DateTime);

        private readonly string method = string.Empty;

        private readonly System.Version protocolVersion = null;

        private readonly byte[] body = null;

        private readonly System.Uri responseUri = null;

        private readonly string server = string.Empty;

        private readonly System.Net.HttpStatusCode statusCode = default(System.Net.HttpStatusCode);

        internal ResponseData(string characterSet, string contentEncoding, string contentType, System.Net.CookieCollection cookies, System.DateTime lastModified, System.Net.WebHeaderCollection headers, string method, System.Version protocolVersion, System.Uri responseUri, byte[] body, string server, System.Net.HttpStatusCode statusCode, string statusDescription)
            :
            base()
        {
            this.characterSet = characterSet;
            this.contentEncoding = contentEncoding;
            this.contentType = contentType;
            this.cookies = cookies;
            this.lastModified = lastModified;
            this.headers = headers;
            this.method = method;
            this.protocolVersion = protocolVersion;
            this.responseUri = responseUri;
            this.body = body;
            this.server = server;
            this.statusCode = statusCode;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal byte[] GetBody()
        {
            return this.body;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal System.Net.HttpStatusCode GetStatusCode()
        {
            return this.statusCode;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal System.Net.CookieCollection GetCookies()
        {
            return this.cookies;
        }
    }
}
namespace EncodedStrings
{
    /// <summary>
    /// Composes the entire HTTP method body and provides it upon request.
    /// </summary>
    internal class MultipartRequest
    {
        private readonly Content.PartContent bodyContent = null;

        private readonly Content.ContentContext context = null;

        private readonly System.Text.Encoding encoding = null;

        private readonly Parts.RequestBodyBuilder bodyBuilder = null;

        private readonly Footers.Footer footer = null;

        private readonly RequestBody requestBody = null;

        private readonly FormPartCollection parts = null;

        private readonly RequestKind requestKind = default(RequestKind);

        private System.Net.CookieContainer cookies = null;

        /// <summary>
        /// Initializes a new instance of the <b>MultipartRequest</b> class.
        /// </summary>
        /// <param name="requestKind">Method of HTTP Post operation.</param>
        /// <param name="encoding">Type of text encoding.</param>
        /// <param name="requestBody">Data container.</param>
        internal MultipartRequest(RequestKind requestKind, System.Text.Encoding encoding, RequestBody requestBody)
            :
            base()
        {
            this.requestKind = requestKind;
            this.requestBody = requestBody;
            this.encoding = encoding;
            this.context = new Content.ContentContext(this.requestKind, this.encoding);
            // The body content is created once per request and shares its boundary with the parts,
            // so the Content-Type header and the body agree.
            this.bodyContent = this.context.CreateBodyContent();
            this.bodyBuilder = new Parts.RequestBodyBuilder(this.context, new Encoders.EncoderFactory(requestKind), this.encoding, this.requestBody);
            // The separator comes from the request kind: URL-encoded POST uses the field separator
            // and every other kind uses nothing.
            this.footer = new Footers.FooterFactory(requestKind, encoding).CreateFooter();
            this.parts = new FormPartCollection();
        }

        /// <summary>
        /// Gets collection of HTTP method parameters.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal FormPartCollection GetParts()
        {
            return this.parts;
        }

        /// <summary>
        /// Gets HTTP method.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal RequestKind GetRequestKind()
        {
            return this.requestKind;
        }

        /// <summary>
        /// Gets length of HTTP method body.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal long GetContentLength()
        {
            // The sum must match the bytes that BuildByteSource produces, because it becomes
            // ContentLength. If the two ever differ, the request is cut short or the stream write
            // fails.
            long length = 0L;
            long separatorLength = this.footer.GetLength();
            for (int index = 0; index < this.GetParts().Count; index++)
            {
                Parts.FormPart part = this.GetParts().GetPart(index);
                // Disabled parts add nothing to the length. BuildByteSource skips the same parts,
                // so the two stay equal.
                if (part.IsEnabled())
                {
                    // The separator is counted only between enabled parts, never before the first
                    // one. Three enabled parts with a one-byte separator add 2 bytes, not 3.
                    if (length > 0L)
                    {
                        length += separatorLength;
                    }
                    length += part.GetLength();
                }
            }
            // The body wrapper is added once for the whole body, not once per part. For multipart
            // it covers the opening header and the closing footer.
            length += this.bodyContent.GetLength();
            return length;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal System.Net.CookieContainer GetCookies()
        {
            return this.cookies;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetCookies(System.Net.CookieContainer cookies)
        {
            this.cookies = cookies;
        }

        /// <summary>
        /// Get a data capsule with a method body.
        /// </summary>
        /// <returns>Data capsule.</returns>
        internal Streams.ByteSource BuildByteSource()
        {
            System.Collections.ArrayList sources = new System.Collections.ArrayList();
            byte[] separator = this.footer.GetFooterBytes();
            // The body header is read first and the body footer last. The order of the sources is
            // the order in which the bytes go on the wire.
            sources.Add(new Streams.ConcatenatedByteSource(this.bodyContent.GetHeaderBytes()));
            int addedCount = 0;
            for (int index = 0; index < this.parts.Count; index++)
            {
                Parts.FormPart part = this.parts.GetPart(index);
                if (!part.IsEnabled())
                {
                    continue;
                }
                // This follows the same rule as GetContentLength: the separator goes only between
                // enabled parts. An empty separator is not wrapped at all, because
                // ConcatenatedByteSource rejects a call with no arrays but accepts an empty one,
                // and skipping it keeps the list shorter.
                if (addedCount > 0 && separator.Length > 0)
                {
                    sources.Add(new Streams.ConcatenatedByteSource(separator));
                }
                sources.Add(part.CreateByteSource());
                addedCount++;
            }
            sources.Add(new Streams.ConcatenatedByteSource(this.bodyContent.GetFooterBytes()));
            // The composite takes ownership of every source. Disposing it disposes each one,
            // including any file stream inside a FramedStreamSource.
            return new Streams.CompositeByteSource((Streams.ByteSource[]) sources.ToArray(typeof(Streams.ByteSource)));
        }

        internal Parts.FormPart CreateFormPart(Models.ContentInfo info)
        {
            return this.bodyBuilder.CreatePart(info);
        }

        /// <summary>
        /// Sets HTTP parameter about sent data.
        /// </summary>
        /// <param name="request">HTTP connection.</param>
        internal void SetRequestHeaders(System.Net.HttpWebRequest request)
        {
            // For any request kind other than the two POST forms, ContentType is left unchanged,
            // but ContentLength is still set.
            if (this.GetRequestKind() == RequestKind.PostApplicationForm)
            {
                request.ContentType = EncodedStringTable.UrlEncodedContentType();
            }
            else if (this.GetRequestKind() == RequestKind.PostMultiPart)
            {
                // The boundary in this header must be the same string that the part headers write.
                // Both come from bodyContent and StringHelper.GetDefaultBoundary.
                request.ContentType = EncodedStringTable.MultipartContentTypePrefix() + this.bodyContent.GetBoundary();
            }
            // ContentLength is computed from the current parts. It must be set after the last part
            // is added or enabled and before the body is written, otherwise the declared length
            // will not match the body.
            request.ContentLength = this.GetContentLength();
        }
    }
}
