using System;
using System.IO;

using Vintasoft.Imaging.Pdf.Processing.PdfA;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Processing;

namespace Vintasoft.Imaging.Pdf.Processing
{
    /// <summary>
    /// Replaces the data of an embedded file by a PDF document the converter makes: an embedded
    /// PDF document is converted, an embedded image becomes a document with one page an image.
    /// </summary>
    public class ConvertEmbeddedFileToPdfDocument : ProcessingCommand<PdfEmbeddedFile>
    {

        #region Fields

        PdfAConverter _converter;

        PdfCompression _imageCompression = PdfCompression.Auto;

        PdfCompressionSettings _imageCompressionSettings;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ConvertEmbeddedFileToPdfDocument"/> class.
        /// </summary>
        /// <param name="converter">The converter of embedded documents.</param>
        public ConvertEmbeddedFileToPdfDocument(PdfAConverter converter)
        {
            _converter = converter;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the name of the command.
        /// </summary>
        public override string Name
        {
            get
            {
                return "Conversion of embedded file";
            }
        }

        /// <summary>
        /// Gets a value indicating whether the command can change its target.
        /// </summary>
        public override bool CanModifyTarget
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the converter of embedded documents.
        /// </summary>
        public PdfAConverter Converter
        {
            get
            {
                return _converter;
            }
        }

        /// <summary>
        /// Gets or sets the compression of images, which become PDF documents.
        /// </summary>
        public PdfCompression ImageCompression
        {
            get
            {
                return _imageCompression;
            }
            set
            {
                _imageCompression = value;
            }
        }

        /// <summary>
        /// Gets or sets the compression settings of images, which become PDF documents.
        /// </summary>
        public PdfCompressionSettings ImageCompressionSettings
        {
            get
            {
                return _imageCompressionSettings;
            }
            set
            {
                _imageCompressionSettings = value;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Converts the embedded file.
        /// </summary>
        public override ProcessingResult Execute(PdfEmbeddedFile target, ProcessingState processingState)
        {
            byte[] data = target.Data;
            using (MemoryStream source = new MemoryStream(data))
            using (PdfDocument document = IsPdf(data) ? new PdfDocument(source) : CreateImageDocument(source))
            using (MemoryStream output = new MemoryStream())
            {
                string oldOutputFilename = _converter.OutputFilename;
                Stream oldOutputStream = _converter.OutputStream;
                _converter.OutputStream = output;
                ConversionProfileResult result;
                try
                {
                    result = _converter.Convert(document, processingState);
                }
                finally
                {
                    _converter.OutputStream = oldOutputStream;
                    _converter.OutputFilename = oldOutputFilename;
                }
                if (!result.IsSuccessful)
                    return new ProcessingErrorResult(this, target, result.CreateConversionException());
                target.SetBytes(output.ToArray());
            }
            return new ProcessingTargetChangedResult(this, target);
        }

        static bool IsPdf(byte[] data)
        {
            return data.Length > 4 && data[0] == '%' && data[1] == 'P' && data[2] == 'D' && data[3] == 'F';
        }

        /// <summary>
        /// Returns a new document with one page that shows the image of the stream.
        /// </summary>
        PdfDocument CreateImageDocument(Stream stream)
        {
            PdfDocument document = new PdfDocument();
            using (VintasoftImage image = new VintasoftImage(stream))
                document.Pages.Add(new PdfPage(document, image, _imageCompression, _imageCompressionSettings, null));
            return document;
        }

        #endregion

    }
}
