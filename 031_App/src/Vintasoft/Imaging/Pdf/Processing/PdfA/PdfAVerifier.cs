using System.Collections.Generic;
using System.ComponentModel;

using App.Text;

using Vintasoft.Imaging.Processing;
using Vintasoft.Imaging.Pdf.ObjectModel;
using Vintasoft.Imaging.Pdf.Processing.Analyzers;


namespace Vintasoft.Imaging.Pdf.Processing.PdfA
{
    /// <summary>
    /// Base class for PDF/A verifiers.
    /// </summary>
    public abstract class PdfAVerifier : PdfDocumentVerifier
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfAVerifier"/> class.
        /// </summary>
        /// <param name="standardName">Name of this PDF/A standard.</param>
        /// <param name="partName">Part name of this PDF/A standard.</param>
        protected PdfAVerifier(string standardName, string partName)
            : this(new List<IProcessingCommand<PdfDocument>>(), standardName, partName)
        {
            // Stages are gathered first and turned into trees only afterwards, so the first stage
            // can be given extra triggers before it is built.
            List< IProcessingCommandInfo[]> stagesCommands = new List<IProcessingCommandInfo[]>();
            List<string> stagesName = new List<string>();
            int stageIndex = 0;
            // Stages are requested with indices 0, 1, 2 and so on until the derived class returns
            // null, so stage indices must be contiguous from zero. A derived class that never
            // returns null keeps this loop running forever.
            while(true)
            {
                string stageName;
                // This is a virtual call made from the base constructor, so the derived
                // constructor has not run yet and its fields are still unset.
                IProcessingCommandInfo[] stageCommands = GetVerificationCommands(stageIndex, out stageName);
                if (stageCommands == null)
                    break;
                stagesCommands.Add(stageCommands);
                stagesName.Add(stageName);
                stageIndex++;
            }
            
            // If stage 0 already returns null, no stages are added and the triggers below are
            // never added either.
            if (stagesCommands.Count > 0)
            {
                List<IProcessingCommandInfo> firstStageCommands = new List<IProcessingCommandInfo>();
                // These three triggers go ahead of the stage's own commands, so missing, changed
                // or corrupt documents are caught before any conformance checks run. They are
                // added only to the first stage.
                firstStageCommands.Add(PdfTriggers.DocumentSourceIsMissing);
                firstStageCommands.Add(PdfTriggers.DocumentIsChanged);
                firstStageCommands.Add(PdfTriggers.XrefTableCorrupt);
                firstStageCommands.AddRange(stagesCommands[0]);
                _commands.Add(CreateProcessingTree(stagesName[0], firstStageCommands.ToArray()));
                
                // The remaining stages keep the order of their indices and get no extra triggers.
                for (stageIndex = 1; stageIndex < stagesCommands.Count; stageIndex++)
                    _commands.Add(CreateProcessingTree(stagesName[stageIndex], stagesCommands[stageIndex]));
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfAVerifier"/> class.
        /// </summary>
        PdfAVerifier(List<IProcessingCommand<PdfDocument>> commands, string standardName, string partName)
            : base(string.Format(StringTable.DecodeText1874(), standardName, partName), commands)
        {
            // This is the same list that was passed to the base constructor, so trees added to
            // _commands later are also seen by the base class.
            _commands = commands;
            _pdfAFormat = string.Format(StringTable.DecodeText0443(), standardName, partName);
        }




        #region PROPERTIES

        List<IProcessingCommand<PdfDocument>> _commands;

        string _pdfAFormat;
        /// <summary>
        /// Gets the PDF/A format of this verifier.
        /// </summary>
        [Description("The PDF/A format of this verifier.")]
        public string PdfAFormat
        {
            get
            {
                return _pdfAFormat;
            }
        }

        #endregion




        #region METHODS

        /// <summary>
        /// Returns verification commands, used by verifier.
        /// </summary>
        /// <param name="stageIndex">Stage index.</param>
        /// <param name="stageName">Name of stage.</param>
        protected abstract IProcessingCommandInfo[] GetVerificationCommands(int stageIndex, out string stageName);

        /// <summary>
        /// Creates the processing tree.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="commands">The commands.</param>
        /// <returns>
        /// The created processing tree.
        /// </returns>
        protected abstract ProcessingCommandTree<PdfDocument> CreateProcessingTree(string name, params IProcessingCommandInfo[] commands);

        /// <summary>
        /// Returns trigger that is used to verify PDF/A identification schema conformance in XMP metadata.
        /// </summary>
        protected abstract Trigger<PdfXmpMetadata> GetPdfAIdentificationSchemaConformanceTrigger();

        /// <summary>
        /// Returns trigger that is used to verify PDF/A identification schema part in XMP metadata.
        /// </summary>
        protected abstract Trigger<PdfXmpMetadata> GetPdfAIdentificationSchemaPartTrigger();

        #endregion
        
        
        
        
        internal abstract IProcessingCommandInfo[] GetVerificationCommandInfos();
        
    }
}
