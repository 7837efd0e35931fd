using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using Vintasoft.Imaging.Pdf.BasicTypes;

namespace App.Text
{
    /// <summary>
    /// Writes PDF syntax to a stream, with a separator between tokens where the syntax needs one.
    /// </summary>
    internal class PdfObjectWriter
    {
        /// <summary>
        /// One byte per character (ISO 8859-1).
        /// </summary>
        internal static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

        Stream _stream;

        int _lastByte = ' ';

        internal PdfObjectWriter(Stream stream, Dictionary<PdfIndirectObject, int> objectNumberMap)
        {
            _stream = stream;
            ObjectNumberMap = objectNumberMap;
        }

        /// <summary>
        /// New object numbers of the objects written (full save renumbers); null keeps the numbers.
        /// </summary>
        internal Dictionary<PdfIndirectObject, int> ObjectNumberMap;

        /// <summary>
        /// Encrypts the string bytes of the object being written (null: no encryption).
        /// </summary>
        internal Func<byte[], byte[]> StringEncryptor;

        /// <summary>
        /// Encrypts the stream data of the object being written (null: no encryption).
        /// </summary>
        internal Func<byte[], PdfStream, byte[]> StreamEncryptor;

        /// <summary>
        /// Gets the position in the stream.
        /// </summary>
        internal long Position
        {
            get { return _stream.Position; }
        }

        internal byte[] EncryptString(byte[] bytes)
        {
            return StringEncryptor == null ? bytes : StringEncryptor(bytes);
        }

        internal byte[] EncryptStream(byte[] bytes, PdfStream stream)
        {
            return StreamEncryptor == null ? bytes : StreamEncryptor(bytes, stream);
        }

        /// <summary>
        /// Writes a token, with a space before it when it would join the previous one.
        /// </summary>
        internal void WriteToken(string token)
        {
            if (token.Length == 0)
                return;
            char first = token[0];
            bool firstRegular = !ObjectReaderBase.IsWhiteSpace(first) && !ObjectReaderBase.IsDelimiter(first);
            bool lastRegular = !ObjectReaderBase.IsWhiteSpace(_lastByte) && !ObjectReaderBase.IsDelimiter(_lastByte);
            if (firstRegular && lastRegular)
                WriteRaw(" ");
            WriteRaw(token);
        }

        /// <summary>
        /// Writes bytes that start and end with a delimiter.
        /// </summary>
        internal void WriteDelimited(byte[] bytes)
        {
            WriteBytes(bytes);
        }

        internal void WriteRaw(string text)
        {
            WriteBytes(Latin1.GetBytes(text));
        }

        internal void WriteBytes(byte[] bytes)
        {
            if (bytes.Length == 0)
                return;
            _stream.Write(bytes, 0, bytes.Length);
            _lastByte = bytes[bytes.Length - 1];
        }
    }
}
