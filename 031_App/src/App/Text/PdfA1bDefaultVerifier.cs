using System;

using Vintasoft.Imaging.Processing;
using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.Processing.Analyzers;
using Vintasoft.Imaging.Pdf.Processing.PdfA;

namespace App.Text
{
    /// <summary>
    /// The verification profile used for verification of PDF/A-1b document conformance. 
    /// </summary>
    internal class PdfA1bDefaultVerifier : PdfA1bVerifier
    {
        #region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfA1bDefaultVerifier"/> class.
		/// </summary>
        public PdfA1bDefaultVerifier()
            : base(@"PDF/A-1b Verifier", StringTable.DecodeVerifierText())
        {
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns the verification commands for specified stage.
        /// </summary>
        /// <param name="stageIndex">Index of verification stage.</param>
        /// <returns>Generated verification commands.</returns>
        /// <param name="stageName">Name of the stage.</param>
        protected override IProcessingCommandInfo[] GetVerificationCommands(int stageIndex, out string stageName)
        {
            // Stage name and commands are both null here, so this verifier defines no verification
            // stages of its own.
            stageName = null;
            return null;
        }

        /// <summary>
        /// Returns the trigger 'PDF/A Identification schema conformance is not A'.
        /// </summary>
        /// <returns>Trigger.</returns>
        protected override Trigger<PdfXmpMetadata> GetPdfAIdentificationSchemaConformanceTrigger()
        {
            // The A-1b profile rejects XMP metadata whose PDF/A identification conformance is not
            // A.
            return PdfTriggers.XmpMetadataPdfAIdentificationSchemaConformanceIsNotA;
        }

        #endregion

    }
}
