namespace Vintasoft.Twain.ImageUploading.Http
{
    /// <summary>
    /// Kind of a part of the HTTP method body.
    /// </summary>
    internal enum PartKind
    {
        /// <summary>
        /// Unknown is first, so default(PartKind) is Unknown. CreatePart treats every kind other
        /// than File, Unknown included, as text.
        /// </summary>
        Unknown,
        Text,
        File
    }
}
namespace EncodedStrings
{
    /// <summary>
    /// Method of the HTTP operation.
    /// </summary>
    internal enum RequestKind
    {
        /// <summary>
        /// Get is first, so default(RequestKind) is Get.
        /// </summary>
        Get,
        Head,
        PostApplicationForm,
        PostMultiPart
    }

    internal partial class BufferedRequestBody
    {
        internal override System.IO.Stream GetStream()
        {
            return this.stream;
        }

        internal override void SetStream(System.IO.Stream stream)
        {
            this.stream = stream;
        }

        internal override string GetFileName()
        {
            return this.fileName;
        }

        internal override void SetFileName(string fileName)
        {
            this.fileName = fileName;
        }

        internal override int GetLength()
        {
            // A null stream throws here, so check IsEnabled first. The stream length must fit in
            // int.
            return (int)this.stream.Length;
        }

        internal override System.IO.Stream OpenStream()
        {
            // This hands out the stored stream itself, not a copy, at whatever position it was
            // left, so a second read continues from there.
            return this.stream;
        }

        internal override bool IsEnabled()
        {
            return this.stream != null;
        }
    }
}
namespace Models
{
    internal partial class ContentInfo
    {
        internal string GetMessage()
        {
            return this.message;
        }

        internal string GetDetails()
        {
            return this.details;
        }

        internal Vintasoft.Twain.ImageUploading.Http.PartKind GetKind()
        {
            return this.kind;
        }
    }
}
namespace Streams
{
    internal partial class CompositeByteSource
    {
        /// <summary>
        /// Kept across calls, so a source that has been passed over is never read again.
        /// </summary>
        private int current = 0;

        /// <summary>
        /// Reads the sources one after another; a source that gives no more bytes is left behind.
        /// </summary>
        internal override int Read(byte[] buffer, int offset, int end)
        {
            // Here end is a buffer index, not a count, and it is passed to each source as such.
            // The return value is the number of bytes written, and 0 once every source is done.
            int position = offset;
            while (position < end && this.current < this.sources.Length)
            {
                int count = this.sources[this.current].Read(buffer, position, end);
                if (count <= 0)
                {
                    this.current++;
                }
                position += count;
            }
            return position - offset;
        }
    }
}
namespace Content
{
    internal partial class ContentContext
    {
        /// <summary>
        /// Multipart bodies close with the trailer; the other kinds have no body wrapper.
        /// </summary>
        internal PartContent CreateBodyContent()
        {
            if (this.requestKind == EncodedStrings.RequestKind.PostMultiPart)
            {
                return new TrailerContent(this.encoding);
            }
            return new EmptyPartContent();
        }

        /// <summary>
        /// Multipart bodies frame a named part as a file part; other kinds encode it as form data.
        /// </summary>
        internal PartContent CreatePartContent(Parts.NamedFormPart part)
        {
            if (this.requestKind == EncodedStrings.RequestKind.PostMultiPart)
            {
                return new PlainFileContent(part, this.encoding);
            }
            return new FormDataContent(part, this.encoding);
        }

        internal PartContent CreatePartContent(Parts.FilePart part)
        {
            if (this.requestKind == EncodedStrings.RequestKind.PostMultiPart)
            {
                return new FileContent(part, this.encoding);
            }
            // Outside a multipart body, a file part has no header or footer.
            return new EmptyPartContent();
        }
    }

    internal partial class TrailerContent
    {
        internal override int GetLength()
        {
            // The header is empty, so the whole length is the footer. It depends on the encoding,
            // not on the number of characters.
            return this.GetFooterBytes().Length;
        }

        internal override byte[] GetHeaderBytes()
        {
            return new byte[0];
        }

        internal override byte[] GetFooterBytes()
        {
            // The invariant culture keeps the boundary text the same whatever the thread culture
            // is.
            return this.encoding.GetBytes(string.Format(System.Globalization.CultureInfo.InvariantCulture, trailerFormat, this.boundary));
        }

        internal override string GetBoundary()
        {
            return this.boundary;
        }
    }
}
namespace Parts
{
    internal partial class RequestBodyBuilder
    {
        /// <summary>
        /// A text part gets the encoder of the request kind; a file part gets its own data container.
        /// </summary>
        internal FormPart CreatePart(Models.ContentInfo info)
        {
            if (info.GetKind() == Vintasoft.Twain.ImageUploading.Http.PartKind.File)
            {
                // The new body has no stream, so the part has no data until SetStream is called.
                return new StreamFormPart(info.GetMessage(), new EncodedStrings.BufferedRequestBody(), this.context, this.encoding);
            }
            return new TextFormPart(info.GetMessage(), info.GetDetails(), this.context, this.encoderFactory.CreateEncoder(), this.encoding);
        }
    }

    internal partial class StreamFormPart
    {
        internal override string GetName()
        {
            return this.name;
        }

        internal override void SetName(string name)
        {
            this.name = name;
        }

        internal override long GetLength()
        {
            // This sum should match what CreateByteSource yields: the header, then the body
            // stream, then the footer.
            return this.content.GetLength() + this.requestBody.GetLength();
        }

        internal override bool IsEnabled()
        {
            return this.enabled;
        }

        internal override void SetEnabled(bool enabled)
        {
            this.enabled = enabled;
        }

        internal override Streams.ByteSource CreateByteSource()
        {
            return new Streams.FramedStreamSource(this.content.GetHeaderBytes(), this.requestBody.OpenStream(), this.content.GetFooterBytes());
        }

        internal override string GetFileName()
        {
            return this.fileName;
        }

        internal override void SetFileName(string fileName)
        {
            this.fileName = fileName;
        }

        internal override System.IO.Stream GetStream()
        {
            return this.requestBody.GetStream();
        }

        internal override void SetStream(System.IO.Stream stream)
        {
            this.requestBody.SetStream(stream);
        }
    }
}
