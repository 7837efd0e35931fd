using System;
using System.Collections.Generic;
using System.IO;

using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Pdf.Tree;

namespace Vintasoft.Imaging.Pdf
{
    /// <summary>
    /// Shares one <see cref="PdfDocument"/> between all users of a stream
    /// (decoders, encoders, processing commands): a document is opened once per stream
    /// and closed when its last user closes it.
    /// </summary>
    public static partial class PdfDocumentController
    {

        #region Nested class

        /// <summary>
        /// A document opened for a stream, and the number of its users.
        /// </summary>
        sealed class DocumentEntry
        {
            internal PdfDocument Document;
            internal int UserCount;
        }

        #endregion



        #region Fields

        /// <summary>
        /// The open documents, by the stream they are read from.
        /// </summary>
        static Dictionary<Stream, DocumentEntry> _documents = new Dictionary<Stream, DocumentEntry>();

        #endregion



        #region Methods

        /// <summary>
        /// Returns the document of the specified stream; opens it if no one uses it yet.
        /// </summary>
        /// <param name="stream">A stream with a PDF document.</param>
        /// <returns>The document, which must be closed with <see cref="CloseDocument"/>.</returns>
        public static PdfDocument OpenDocument(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");

            lock (_documents)
            {
                DocumentEntry entry;
                if (!_documents.TryGetValue(stream, out entry))
                {
                    entry = new DocumentEntry();
                    entry.Document = new PdfDocument(stream);
                    _documents.Add(stream, entry);
                }
                entry.UserCount++;
                return entry.Document;
            }
        }

        /// <summary>
        /// Closes the specified document for one of its users; the document is disposed
        /// when it has no users left.
        /// </summary>
        /// <param name="document">The document.</param>
        public static void CloseDocument(PdfDocument document)
        {
            if (document == null)
                throw new ArgumentNullException("document");

            lock (_documents)
            {
                foreach (KeyValuePair<Stream, DocumentEntry> pair in _documents)
                {
                    if (pair.Value.Document == document)
                    {
                        pair.Value.UserCount--;
                        if (pair.Value.UserCount <= 0)
                        {
                            _documents.Remove(pair.Key);
                            document.Dispose();
                        }
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether a document of the specified stream is open.
        /// </summary>
        /// <param name="stream">The stream.</param>
        public static bool IsLockedDocument(Stream stream)
        {
            if (stream == null)
                return false;
            lock (_documents)
                return _documents.ContainsKey(stream);
        }

        #endregion

    }
}
