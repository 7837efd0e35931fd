using System;
using System.IO;
using System.ComponentModel;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.ImageFiles;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Processing;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Utils;
using Vintasoft.Imaging.TypeConverters;

namespace Vintasoft.Imaging.Pdf.Processing
{
    /// <summary>
    /// Converts PDF document, PDF page or image to image-only PDF document or PDF page.
    /// </summary>
    public class PdfConvertToImageOnlyCommand : PdfPageProcessingCommand,
        IProcessingCommand<PdfDocument>
    {
        #region Fields

        /// <summary>
        /// Zero-based index of the page within the document; set internally and not read by the
        /// conversion methods shown.
        /// </summary>
        int _pageNumber;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfConvertToImageOnlyCommand"/> class.
        /// </summary>
        public PdfConvertToImageOnlyCommand()
        {
            // The constructor fills in rendering and compression settings, so the "default is
            // null" notes on these properties do not hold for a newly created command.
            RenderingSettings = new PdfRenderingSettings();
            RenderingSettings.Resolution = new Resolution(300, 300); // 300 dpi
            Compression = PdfCompression.Jpeg;
            CompressionSettings = new PdfCompressionSettings();
            CompressionSettings.JpegQuality = 80;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Returns the command name.
        /// </summary>
        public override string Name
        {
            get
            {
                return "Converting to image-only PDF";
            }
        }

        /// <summary>
        /// Gets or sets filename of output PDF document.
        /// </summary>
        [Description("The filename of output PDF document.")]
        [DefaultValue(null)]
        public string OutputFilename
        {
            get
            {
                return _outputFilename;
            }
            set
            {
                _outputFilename = value;
                // Output filename and output stream exclude each other: setting one clears the
                // other, so at most one output target is active.
                _outputStream = null;
            }
        }
        string _outputFilename;

        /// <summary>
        /// Gets or sets output PDF document stream, where modified PDF document should be saved.
        /// </summary>
        [Browsable(false)]
        public Stream OutputStream
        {
            get
            {
                return _outputStream;
            }
            set
            {
                // Clears the filename so the stream becomes the only output target.
                _outputFilename = null;
                _outputStream = value;
            }
        }
        Stream _outputStream;

        /// <summary>
        /// Gets or sets the rendering settings that is used for rasterizing of PDF pages.
        /// </summary>
        /// <value>
        /// Default value is null.
        /// If PdfConvertToImageOnlyCommand applies to PDF object (PDF document, PDF page), and value is null,
        /// then command uses default rendering settings.
        /// </value>
        [Description("The rendering settings that is used for rasterizing of PDF pages.")]
        [TypeConverter(typeof(SimpleTypeConverter))]
        public PdfRenderingSettings RenderingSettings
        {
            get
            {
                return _renderingSettings;
            }
            set
            {
                _renderingSettings = value;
            }
        }
        PdfRenderingSettings _renderingSettings;

        /// <summary>
        /// Gets or sets the decoding settings that are used for rasterizing of PDF pages.
        /// </summary>
        /// <value>
        /// Default value is null.
        /// If PdfConvertToImageOnlyCommand applies to PDF object (PDF document, PDF page), and value is null,
        /// then command uses default decoding settings.
        /// </value>
        [Description("The decoding settings that are used for rasterizing of PDF pages.")]
        public DecodingSettings DecodingSettings
        {
            get
            {
                return _decodingSettings;
            }
            set
            {
                _decodingSettings = value;
            }
        }
        DecodingSettings _decodingSettings;

        /// <summary>
        /// Gets or sets the compression that is used for rasterizing of PDF pages.
        /// </summary>
        /// <value>Default value is <see cref="PdfCompression.Jpeg"/>.</value>
        [Description("The compression that is used for rasterizing of PDF pages.")]
        public PdfCompression Compression
        {
            get
            {
                return _compression;
            }
            set
            {
                _compression = value;
            }
        }
        PdfCompression _compression;

        /// <summary>
        /// Gets or sets the settings for compressing the rasterized PDF pages.
        /// </summary>
        /// <value>Default value is null.</value>
        [Description("The settings for compressing the rasterized PDF pages.")]
        public PdfCompressionSettings CompressionSettings
        {
            get
            {
                return _compressionSettings;
            }
            set
            {
                _compressionSettings = value;
            }
        }
        PdfCompressionSettings _compressionSettings;

        /// <summary>
        /// Gets a value indicating whether multithreading supported by this command (false).
        /// </summary>
        public override bool IsMultithreadingSupported
        {
            get
            {
                // operation contains several steps which have indirectly interaction between them,
                // therefore messing of steps can lead to incorrect result
                return false;
            }
        }

        /// <summary>
        /// Gets or sets the page number.
        /// </summary>
        internal int PageNumber
        {
            get
            {
                return _pageNumber;
            }
            set
            {
                _pageNumber = value;
            }
        }

        #endregion



        #region Methods
        /// <summary>
        /// Executes the command for specified PDF page.
        /// </summary>
        /// <param name="target">PDF page, where command must be executed.</param>
        /// <param name="processingState">
        /// Provides processing status and progress of command execution.
        /// </param>
        /// <returns>
        /// The processing result contains the processed PDF page.
        /// If processed PDF page is the same as specified PDF page, then
        /// the <see cref="ProcessingResult.Data"/> property of the method result
        /// contains the same instance as result.
        /// If processed PDF page differs from specified PDF page, then the ProcessingResult
        /// contains a new PDF page instance.
        /// </returns>
        public override ProcessingResult Execute(PdfPage target, ProcessingState processingState)
        {
            // get index of source PDF page
            int sourcePageIndex = target.Document.Pages.IndexOf(target);
            // A page that is not found in its own document's page list cannot be replaced, so the
            // command returns null instead of a result.
            if (sourcePageIndex < 0)
                return null;

            PdfDocument pdfDocument = target.Document;
            // JPEG 2000 needs PDF 1.6 output; every other compression is written as PDF 1.4. This
            // format only applies when a new output document is created.
            PdfFormat pdfFormat = Compression == PdfCompression.Jpeg2000 ? PdfFormat.Pdf_16 : PdfFormat.Pdf_14;
            if (!string.IsNullOrEmpty(OutputFilename))
                pdfDocument = new PdfDocument(OutputFilename, pdfFormat);
            else if (OutputStream != null)
                pdfDocument = new PdfDocument(OutputStream, pdfFormat);
            // If neither an output filename nor a stream is set, pdfDocument is still the source
            // document, and the page is replaced in place rather than appended to a new file.
            bool saveToSourceDocument = pdfDocument == target.Document;

            // The finally block saves and disposes a separately created output document even when
            // conversion throws. The source document is never saved or disposed here; that is left
            // to its owner.
            try
            {
                // convert PDF page
                PdfPage convertedPage = ConvertPage(sourcePageIndex, target, pdfDocument, processingState.ProgressController);
                // if source PDF file should be modifyed
                if (saveToSourceDocument)
                    // replace PDF page
                    pdfDocument.Pages[sourcePageIndex] = convertedPage;
                else
                    // add PDF page
                    pdfDocument.Pages.Add(convertedPage);
            }
            finally
            {
                // if source PDF file should not be modifyed
                if (!saveToSourceDocument)
                {
                    // save PDF file
                    pdfDocument.SaveChanges();
                    // close PDF file
                    pdfDocument.Dispose();
                }
            }

            // if source PDF file should be modifyed
            if (saveToSourceDocument)
                return new ProcessingTargetChangedResult(this, target);
            else
                return new ProcessingResult(this, target);
        }

        /// <summary>
        /// Executes the command for all images in the specified image collection.
        /// </summary>
        /// <param name="target">The target collection.</param>
        /// <param name="processingState">
        /// Provides processing status and progress of command execution.
        /// </param>
        /// <returns>
        /// The processing result contains the images from specified image collection.
        /// </returns>
        public override ProcessingResult Execute(ImageCollection target, ProcessingState processingState)
        {
            // Progress has one step per image, and each image's conversion opens its own nested
            // progress scope.
            processingState.ProgressController.Start(Name, target.Count, this);
            try
            {
                PdfFormat pdfFormat = Compression == PdfCompression.Jpeg2000 ? PdfFormat.Pdf_16 : PdfFormat.Pdf_14;
                PdfDocument outputDocument = null;
                if (!string.IsNullOrEmpty(OutputFilename))
                    outputDocument = new PdfDocument(OutputFilename, pdfFormat);
                else if (OutputStream != null)
                    outputDocument = new PdfDocument(OutputStream, pdfFormat);
                try
                {
                    for (int i = 0; i < target.Count; i++)
                    {
                        // Next returns false on cancellation. The finally block below still saves
                        // and closes an output document that is only partly filled.
                        if (!processingState.ProgressController.Next(true))
                            return null;

                        // With no output target, only images backed by a PDF page are converted in
                        // place. Plain raster images are skipped without notice.
                        PdfPage convertedPage = PdfDocumentController.GetPageAssociatedWithImage(target[i]);
                        if (outputDocument != null)
                        {
                            convertedPage = ConvertImage(i, target[i], outputDocument, processingState.ProgressController);
                            outputDocument.Pages.Add(convertedPage);
                            // Saves every tenth appended page, at i = 10, 20 and so on, so unsaved
                            // changes never grow past about ten pages on long runs.
                            if (i > 0 && (i % 10) == 0)
                                outputDocument.SaveChanges();
                        }
                        else if (convertedPage != null)
                        {
                            // A page that is no longer in its document's page list is left
                            // unconverted.
                            int convertedPageIndex = convertedPage.Document.Pages.IndexOf(convertedPage);
                            if (convertedPageIndex >= 0)
                            {
                                PdfPage newPdfPage = ConvertPage(i, convertedPage, convertedPage.Document,
                                    processingState.ProgressController);
                                convertedPage.Document.Pages[convertedPageIndex] = newPdfPage;
                                // The image still shows the old page content until it is reloaded
                                // from the replaced PDF page.
                                target[i].Reload(true);
                            }
                        }
                    }
                }
                finally
                {
                    if (outputDocument != null)
                    {
                        outputDocument.SaveChanges();
                        outputDocument.Dispose();
                    }
                }
                // The result type tells the caller whether the target itself was modified (in
                // place) or only read (written to a separate output).
                if (outputDocument == null)
                    return new ProcessingTargetChangedResult(this, target);
                else
                    return new ProcessingResult(this, target);
            }
            finally
            {
                processingState.ProgressController.Finish();
            }
        }

        /// <summary>
        /// Executes the command for specified PDF document.
        /// </summary>
        /// <param name="target">The PDF document, where command must be executed.</param>
        /// <param name="processingState">
        /// Provides processing status and progress of command execution.
        /// </param>
        /// <returns>
        /// The processing result contains the processed PDF document.
        /// If processed PDF document is the same as specified PDF document, then
        /// the <see cref="ProcessingResult.Data"/> property of the method result
        /// contains the same instance as result.
        /// If processed PDF document differs from specified PDF document, then the ProcessingResult
        /// contains a new PDF document instance.
        /// </returns>
        public ProcessingResult Execute(PdfDocument target, ProcessingState processingState)
        {
            processingState.ProgressController.Start(Name, target.Pages.Count, this);
            try
            {
                PdfDocument pdfDocument = target;
                PdfFormat pdfFormat = Compression == PdfCompression.Jpeg2000 ? PdfFormat.Pdf_16 : PdfFormat.Pdf_14;
                if (!string.IsNullOrEmpty(OutputFilename))
                    pdfDocument = new PdfDocument(OutputFilename, pdfFormat);
                else if (OutputStream != null)
                    pdfDocument = new PdfDocument(OutputStream, pdfFormat);
                // Fixed here because pdfDocument is reassigned only above, so this flag matches
                // the pdfDocument == target test inside the loop.
                bool saveToSourceDocument = pdfDocument == target;

                try
                {
                    // The loop bound is the source document's page count. Pages are replaced one
                    // by one, so the count does not change during in-place conversion.
                    for (int i = 0; i < target.Pages.Count; i++)
                    {
                        if (!processingState.ProgressController.Next(true))
                            return null;

                        PdfPage convertedPage = ConvertPage(i, target.Pages[i], pdfDocument, processingState.ProgressController);
                        if (pdfDocument == target)
                            pdfDocument.Pages[i] = convertedPage;
                        else
                            pdfDocument.Pages.Add(convertedPage);

                        // Periodic saves apply only to a separate output document. The source
                        // document is left to its owner to save.
                        if (!saveToSourceDocument && i > 0 && (i % 10) == 0)
                            pdfDocument.SaveChanges();
                    }
                }
                finally
                {
                    // Runs on cancellation and on exceptions, so a partial output file is still
                    // written and closed.
                    if (!saveToSourceDocument)
                    {
                        pdfDocument.SaveChanges();
                        pdfDocument.Dispose();
                    }
                }
                if (saveToSourceDocument)
                    return new ProcessingTargetChangedResult(this, target);
                else
                    return new ProcessingResult(this, target);
            }
            finally
            {
                processingState.ProgressController.Finish();
            }
        }

        /// <summary>
        /// Executes the command for image, associated with specified PDF page.
        /// </summary>
        /// <param name="target">PDF page associated with image.</param>
        /// <param name="processingState">
        /// Provides processing status and progress of command execution.
        /// </param>
        /// <returns>
        /// The processing result contains the image associated with specified PDF page.
        /// </returns>
        public override ProcessingResult Execute(VintasoftImage target, ProcessingState processingState)
        {
            PdfFormat pdfFormat = Compression == PdfCompression.Jpeg2000 ? PdfFormat.Pdf_16 : PdfFormat.Pdf_14;
            PdfDocument outputDocument = null;
            if (!string.IsNullOrEmpty(OutputFilename))
                outputDocument = new PdfDocument(OutputFilename, pdfFormat);
            else if (OutputStream != null)
                outputDocument = new PdfDocument(OutputStream, pdfFormat);

            try
            {
                // Without an output target, an image that is not tied to a PDF page is left
                // unchanged, yet the result still reports the target as changed.
                PdfPage convertedPage = PdfDocumentController.GetPageAssociatedWithImage(target);
                if (outputDocument != null)
                {
                    // Index 0 is used only for the progress caption, "page 1".
                    convertedPage = ConvertImage(0, target, outputDocument, processingState.ProgressController);
                    outputDocument.Pages.Add(convertedPage);
                }
                else if (convertedPage != null)
                {
                    int convertedPageIndex = convertedPage.Document.Pages.IndexOf(convertedPage);
                    if (convertedPageIndex >= 0)
                    {
                        PdfPage newPdfPage = ConvertPage(0, convertedPage, convertedPage.Document,
                            processingState.ProgressController);
                        convertedPage.Document.Pages[convertedPageIndex] = newPdfPage;
                        // Reloads the image from the replaced PDF page so it shows the rasterized
                        // content.
                        target.Reload(true);
                    }
                }
            }
            finally
            {
                if (outputDocument != null)
                {
                    outputDocument.SaveChanges();
                    outputDocument.Dispose();
                }
            }
            if (outputDocument == null)
                return new ProcessingTargetChangedResult(this, target);
            else
                return new ProcessingResult(this, target);
        }

        /// <summary>
        /// Converts the specified source image to image-only PDF page.
        /// </summary>
        /// <param name="pageIndex">Index of PDF page.</param>
        /// <param name="sourceImage">Source image.</param>
        /// <param name="targetDocument">Target PDF document.</param>
        /// <param name="progressController">Progress controller.</param>
        /// <returns>The converted image-only PDF page.</returns>
        protected virtual PdfPage ConvertImage(int pageIndex, VintasoftImage sourceImage,
            PdfDocument targetDocument, IActionProgressController progressController)
        {
            // An image taken from a PDF page is re-rendered from that page with RenderingSettings.
            // Any other image is compressed as it is.
            PdfPage pdfPageAssociatedWithImage = PdfDocumentController.GetPageAssociatedWithImage(sourceImage);
            if (pdfPageAssociatedWithImage != null)
            {
                return ConvertPage(pageIndex, pdfPageAssociatedWithImage, targetDocument, progressController);
            }
            else
            {
                // A plain image is wrapped into a page directly, with no resolution change from
                // RenderingSettings.
                return new PdfPage(targetDocument, sourceImage, Compression, CompressionSettings,
                    new SimpleProgressController(ActionProgressHandlers.CreateProgressEventHandler(progressController)));
            }
        }

        /// <summary>
        /// Convert specified source PDF page to image-only PDF page.
        /// </summary>
        /// <param name="pageIndex">Index of PDF page.</param>
        /// <param name="sourcePage">Source PDF page.</param>
        /// <param name="targetDocument">Target PDF document.</param>
        /// <param name="progressController">Progress controller.</param>
        /// <returns>The converted image-only PDF page.</returns>
        protected virtual PdfPage ConvertPage(int pageIndex, PdfPage sourcePage,
            PdfDocument targetDocument, IActionProgressController progressController)
        {
            // Two progress steps: rendering, then compressing into the new page. The caption uses
            // the one-based page number.
            progressController.Start(string.Format("Conversion of {0} page to image-only PDF", pageIndex + 1), 2, this);
            try
            {
                progressController.Next(false);
                // The rasterized image is disposed once the new page is built. The PdfPage
                // constructor must finish using it before this using block exits.
                using (VintasoftImage rasterizedPdfPage = sourcePage.Render(
                    RenderingSettings, DecodingSettings, ActionProgressHandlers.CreateProgressEventHandler(progressController)))
                {
                    progressController.Next(false);
                    // The new page belongs to targetDocument; the caller adds it or puts it in
                    // place of the source page.
                    return new PdfPage(targetDocument, rasterizedPdfPage, Compression, CompressionSettings,
                        new SimpleProgressController(ActionProgressHandlers.CreateProgressEventHandler(progressController)));
                }
            }
            finally
            {
                progressController.Finish();
            }
        }
        #endregion
    }
}
