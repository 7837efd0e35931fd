using System;
using System.IO;

using Vintasoft.Imaging.Codecs.ImageFiles;

namespace Vintasoft.Imaging.Pdf
{
    public partial class PdfDocument
    {
        /// <summary>
        /// Occurs while the document is written.
        /// </summary>
        public event EventHandler<ImageFileProgressEventArgs> Progress;

        /// <summary>
        /// Reports the progress of a write; a cancel asked by a handler stops the write.
        /// </summary>
        void OnProgress(int progress)
        {
            EventHandler<ImageFileProgressEventArgs> handler = Progress;
            if (handler == null)
                return;
            ImageFileProgressEventArgs args = new ImageFileProgressEventArgs(ImageFileAction.Saving, progress, true);
            handler(this, args);
            if (args.Cancel)
                throw new OperationCanceledException();
        }

        /// <summary>
        /// Writes the document anew into its source in the specified format: unused objects and
        /// earlier updates are dropped.
        /// </summary>
        public void Pack(PdfFormat format)
        {
            if (_stream == null)
                throw new InvalidOperationException("The document has no source stream.");
            if (_isReadOnly)
                throw new InvalidOperationException("The document is opened read-only.");
            _format = format ?? _format;
            using (MemoryStream buffer = new MemoryStream())
            {
                WriteDocument(buffer, false);
                _stream.SetLength(0);
                buffer.Position = 0;
                buffer.CopyTo(_stream);
                _stream.Flush();
            }
        }

        /// <summary>
        /// Writes the document anew into a stream in the specified format; the stream becomes the
        /// source of the document.
        /// </summary>
        public void Pack(Stream stream, PdfFormat format)
        {
            if (stream == _stream)
            {
                Pack(format);
                return;
            }
            _format = format ?? _format;
            // objects not read yet are read from the old source before the source changes
            foreach (Vintasoft.Imaging.Pdf.BasicTypes.PdfIndirectObject indirectObject in CollectReachableObjects())
            {
                Vintasoft.Imaging.Pdf.BasicTypes.PdfBasicObject value = indirectObject.Value;
            }
            stream.SetLength(0);
            WriteDocument(stream, false);
            stream.Flush();
            SetSource(stream);
        }

        /// <summary>
        /// Writes the document anew into a file in the specified format.
        /// </summary>
        public void Pack(string filename, PdfFormat format)
        {
            PdfFormat oldFormat = _format;
            _format = format ?? _format;
            try
            {
                Save(filename);
            }
            finally
            {
                _format = oldFormat;
            }
        }

        /// <summary>
        /// Writes the document into another stream: the source bytes followed by the changes as an
        /// incremental update; the stream becomes the source of the document.
        /// </summary>
        public void SaveChanges(Stream stream)
        {
            if (stream == _stream)
            {
                SaveChanges();
                return;
            }
            if (_lastCrossReferenceOffset < 0 || _stream == null)
            {
                Pack(stream, _format);
                return;
            }
            stream.SetLength(0);
            _stream.Position = 0;
            _stream.CopyTo(stream);
            SetSource(stream);
            WriteIncrementalUpdate();
            stream.Flush();
        }

        void SetSource(Stream stream)
        {
            if (_ownsStream && _stream != null)
                _stream.Dispose();
            _ownsStream = false;
            _stream = stream;
            _isReadOnly = !stream.CanWrite;
            _parser = new App.Text.PdfObjectParser(stream);
            _parser.Document = this;
        }
    }
}
