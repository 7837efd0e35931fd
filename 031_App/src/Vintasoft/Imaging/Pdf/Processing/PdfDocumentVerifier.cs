using System;
using System.Collections.Generic;
using System.IO;

using Vintasoft.Imaging.Processing;

namespace Vintasoft.Imaging.Pdf.Processing
{
    /// <summary>
    /// Base class for a PDF document verification profile.
    /// </summary>
    public abstract class PdfDocumentVerifier : VerificationProfile<PdfDocument>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDocumentVerifier"/> class.
        /// </summary>
        /// <param name="name">The name of verification profile.</param>
        /// <param name="processingCommands">The commands.</param>
        public PdfDocumentVerifier(string name, params IProcessingCommand<PdfDocument>[] processingCommands)
            : base(name, processingCommands)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDocumentVerifier"/> class.
        /// </summary>
        /// <param name="name">The name of verification profile</param>
        /// <param name="commands">The commands.</param>
        protected PdfDocumentVerifier(string name, IEnumerable<IProcessingCommand<PdfDocument>> commands)
            : base(name, commands)
        {
        }

        #endregion



        #region Methods

        #region PUBLIC

        /// <summary>
        /// Verifies the PDF document.
        /// </summary>
        /// <param name="filename">The path of PDF document.</param>
        /// <returns>
        /// <b>True</b> if PDF document is passed of verification; otherwise, <b>false</b>.
        /// </returns>
        public bool Verify(string filename)
        {
            // The state is disposed when this call returns, so only the pass or fail flag leaves
            // the method.
            using (ProcessingState processingState = new ProcessingState())
            {
                // Makes an activated trigger raise an exception instead of only being recorded in
                // the result.
                processingState.ThrowTriggerActivatedException = true;
                using (VerificationProfileResult result = Verify(filename, processingState))
                {
                    return result.IsPassed;
                }
            }
        }

        /// <summary>
        /// Verifies the PDF document.
        /// </summary>
        /// <param name="filename">The path of PDF document.</param>
        /// <param name="progressHandler">
        /// The event handler, which indicates the progress of PDF document verification.
        /// </param>
        /// <returns>
        /// <b>True</b> if PDF document is passed of verification; otherwise, <b>false</b>.
        /// </returns>
        public bool Verify(string filename, EventHandler<ProgressEventArgs> progressHandler)
        {
            // Same flow as the overload without a handler, but progress is reported to the given
            // handler.
            using (ProcessingState processingState = new ProcessingState(progressHandler))
            {
                processingState.ThrowTriggerActivatedException = true;
                using (VerificationProfileResult result = Verify(filename, processingState))
                {
                    return result.IsPassed;
                }
            }
        }

        /// <summary>
        /// Verifies the PDF document.
        /// </summary>
        /// <param name="filename">The path to PDF document.</param>
        /// <param name="processingState">The state of processing.</param>
        public VerificationProfileResult Verify(string filename, ProcessingState processingState)
        {
            // The file is opened read-only and closed after verification, so the document must not
            // be used after this returns.
            using (Stream stream = File.Open(filename, FileMode.Open, FileAccess.Read))
            {
                return Verify(stream, processingState);
            }
        }

        /// <summary>
        /// Verifies the PDF document.
        /// </summary>
        /// <param name="stream">The <see cref="Stream"/> with PDF document.</param>
        /// <param name="processingState">The state of processing.</param>
        public VerificationProfileResult Verify(Stream stream, ProcessingState processingState)
        {
            // Rewinds the stream so a stream that has already been read is verified from its
            // start; the stream must therefore be seekable.
            stream.Position = 0;
            // The document is disposed on return, so the result must not depend on the document
            // staying open.
            using (PdfDocument pdfDocument = new PdfDocument(stream))
            {
                return base.Verify(pdfDocument, processingState);
            }
        }

        #endregion


        #region INTERNAL

        /// <summary>
        /// Returns <see cref="PdfDocumentVerifier"/> object, which corresponds the specified PDF document conformance.
        /// </summary>
        /// <param name="conformance">PDF document conformance.</param>
        /// <returns>
        /// <see cref="PdfDocumentVerifier"/> object, which corresponds the specified PDF document conformance.
        /// </returns>
        internal static PdfDocumentVerifier CreateVerifier(PdfDocumentConformance conformance)
        {
            // Only the three "b" conformance levels have a verifier here.
            switch (conformance)
            {
                case PdfDocumentConformance.PdfA1b:
                    return new PdfA.PdfA1bVerifier();

                case PdfDocumentConformance.PdfA2b:
                    return new PdfA.PdfA2bVerifier();

                case PdfDocumentConformance.PdfA3b:
                    return new PdfA.PdfA3bVerifier();

                default:
                    // Any other conformance gives null, so callers must check the result.
                    return null;
            }
        }

        #endregion

        #endregion

    }
}
