using System;
using System.Collections.Generic;
using System.IO;

using Vintasoft.Imaging.Pdf.Processing.PdfA;
using Vintasoft.Imaging.Processing;

namespace Vintasoft.Imaging.Pdf.Processing
{
    /// <summary>
    /// Base class for a PDF document conversion profile: runs its commands on a document,
    /// collects the activated triggers and writes the converted document when an output is set.
    /// </summary>
    public class PdfDocumentConverter : ProcessingCommand<PdfDocument>
    {

        #region Fields

        string _name;

        IEnumerable<IProcessingCommand<PdfDocument>> _commands;

        string _outputFilename;

        Stream _outputStream;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDocumentConverter"/> class.
        /// </summary>
        /// <param name="name">The name of conversion profile.</param>
        /// <param name="commands">The commands.</param>
        public PdfDocumentConverter(string name, params IProcessingCommand<PdfDocument>[] commands)
        {
            _name = name;
            _commands = commands;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the name of conversion profile.
        /// </summary>
        public override string Name
        {
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// Gets or sets the filename the converted document is written to
        /// (the output stream is cleared when it is set).
        /// </summary>
        public string OutputFilename
        {
            get
            {
                return _outputFilename;
            }
            set
            {
                _outputFilename = value;
                if (value != null)
                    _outputStream = null;
            }
        }

        /// <summary>
        /// Gets or sets the stream the converted document is written to
        /// (the output filename is cleared when it is set).
        /// </summary>
        public Stream OutputStream
        {
            get
            {
                return _outputStream;
            }
            set
            {
                _outputStream = value;
                if (value != null)
                    _outputFilename = null;
            }
        }

        #endregion



        #region Methods

        #region PUBLIC

        /// <summary>
        /// Returns the converter, which converts a document to the specified conformance.
        /// </summary>
        /// <param name="conformance">PDF document conformance.</param>
        /// <returns>The converter or <b>null</b> if the conformance has no converter.</returns>
        public static PdfDocumentConverter Create(PdfDocumentConformance conformance)
        {
            switch (conformance)
            {
                case PdfDocumentConformance.PdfA_1a:
                    return new PdfA1aConverter();
                case PdfDocumentConformance.PdfA_1b:
                    return new PdfA1bConverter();
                case PdfDocumentConformance.PdfA_2a:
                    return new PdfA2aConverter();
                case PdfDocumentConformance.PdfA_2b:
                    return new PdfA2bConverter();
                case PdfDocumentConformance.PdfA_2u:
                    return new PdfA2uConverter();
                case PdfDocumentConformance.PdfA_3a:
                    return new PdfA3aConverter();
                case PdfDocumentConformance.PdfA_3b:
                    return new PdfA3bConverter();
                case PdfDocumentConformance.PdfA_3u:
                    return new PdfA3uConverter();
            }
            return null;
        }

        /// <summary>
        /// Converts the PDF document.
        /// </summary>
        /// <param name="document">The PDF document.</param>
        /// <returns><b>True</b> if the conversion is successful; otherwise, <b>false</b>.</returns>
        public bool Convert(PdfDocument document)
        {
            using (ProcessingState processingState = new ProcessingState())
                return Convert(document, processingState).IsSuccessful;
        }

        /// <summary>
        /// Converts the PDF document from one file into another file.
        /// </summary>
        /// <param name="inputFilename">The filename of source PDF document.</param>
        /// <param name="outputFilename">The filename of converted PDF document.</param>
        /// <param name="processingState">The state of processing.</param>
        public ConversionProfileResult Convert(string inputFilename, string outputFilename, ProcessingState processingState)
        {
            string oldOutputFilename = _outputFilename;
            Stream oldOutputStream = _outputStream;
            OutputFilename = outputFilename;
            try
            {
                using (Stream stream = new MemoryStream(File.ReadAllBytes(inputFilename)))
                using (PdfDocument document = new PdfDocument(stream))
                    return Convert(document, processingState);
            }
            finally
            {
                _outputFilename = oldOutputFilename;
                _outputStream = oldOutputStream;
            }
        }

        /// <summary>
        /// Converts the PDF document.
        /// </summary>
        /// <param name="document">The PDF document.</param>
        /// <param name="processingState">The state of processing.</param>
        public ConversionProfileResult Convert(PdfDocument document, ProcessingState processingState)
        {
            List<ProcessingResult> results = new List<ProcessingResult>();
            List<TriggerActivationResult> activatedTriggers = new List<TriggerActivationResult>();
            try
            {
                VerificationProfile<PdfDocument>.ExecuteCommands(this, new List<IProcessingCommand<PdfDocument>>(GetCommands()),
                    true, GetProgressStepsWeight(), document, processingState, results, activatedTriggers);
                if (new ConversionProfileResult(this, document, results, activatedTriggers).IsSuccessful)
                    WriteOutput(document);
            }
            catch (Exception ex)
            {
                results.Add(new ProcessingErrorResult(this, document, ex));
            }
            return new ConversionProfileResult(this, document, results, activatedTriggers);
        }

        /// <summary>
        /// Converts the PDF document.
        /// </summary>
        public override ProcessingResult Execute(PdfDocument target, ProcessingState processingState)
        {
            return Convert(target, processingState);
        }

        #endregion


        #region PROTECTED

        /// <summary>
        /// Returns the commands of this conversion profile.
        /// </summary>
        protected virtual IEnumerable<IProcessingCommand<PdfDocument>> GetCommands()
        {
            return _commands;
        }

        /// <summary>
        /// Returns the weights of the progress steps (one a command), or <b>null</b> for equal steps.
        /// </summary>
        protected virtual float[] GetProgressStepsWeight()
        {
            return null;
        }

        /// <summary>
        /// Returns the format the converted document is written in.
        /// </summary>
        protected virtual PdfFormat GetOutputFormat(PdfDocument document)
        {
            return document.Format;
        }

        #endregion


        #region PRIVATE

        /// <summary>
        /// Writes the converted document to the output filename or stream, if any is set.
        /// </summary>
        void WriteOutput(PdfDocument document)
        {
            if (!string.IsNullOrEmpty(_outputFilename))
                document.Pack(_outputFilename, GetOutputFormat(document));
            else if (_outputStream != null)
                document.Pack(_outputStream, GetOutputFormat(document));
        }

        #endregion

        #endregion

    }
}
