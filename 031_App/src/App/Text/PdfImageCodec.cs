using System;
using System.IO;
using Vintasoft.Imaging;
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Utils;

namespace App.Text
{
    /// <summary>
    /// Abstract codec for PDF compressions JBIG2 and Jpeg2000.
    /// </summary>
    internal abstract class PdfImageCodec : IDisposable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfImageCodec"/> class.
        /// </summary>
        protected PdfImageCodec()
        {
        }

        /// <summary>
        /// Gets the PDF compression available in codec.
        /// </summary>
        /// <returns>
        /// The PDF compression available in codec.
        /// </returns>
        internal abstract PdfCompression GetAvailableCompression();

        /// <summary>
        /// Gets the PDF compression supported by codec.
        /// </summary>
        /// <returns>
        /// The PDF compression supported by codec.
        /// </returns>
        internal abstract PdfCompression GetSupportedCompression();

        /// <summary>
        /// Converts the PDF compressed data to VintasoftImage object.
        /// </summary>
        /// <param name="compressedStream">The PDF compressed data.</param>
        /// <param name="pdfCompression">The PDF compression.</param>
        /// <param name="imageSource">The image source.</param>
        /// <param name="eventHandler">The progress event handler.</param>
        /// <returns>
        /// The decompressed image.
        /// </returns>
        internal abstract VintasoftImage DecodeImage(
            Stream compressedStream,
            PdfCompression pdfCompression,
            PdfImageSource imageSource,
            EventHandler<ProgressEventArgs> eventHandler);

        /// <summary>
        /// Tries to compress the image to the stream.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="stream">The output stream.</param>
        /// <param name="pdfCompression">The PDF compression.</param>
        /// <param name="options">The encoding options.</param>
        /// <param name="progressController">The progress controller.</param>
        /// <returns>
        /// true if the image is compressed; otherwise, false.
        /// </returns>
        internal abstract bool TryEncodeImage(
            VintasoftImage image,
            Stream stream,
            PdfCompression pdfCompression,
            ImageEncodingOptions options,
            IProgressController progressController);

        /// <summary>
        /// Releases all resources used by current instance of the <see cref="PdfImageCodec"/> class.
        /// </summary>
        public abstract void Dispose();
    }
}
