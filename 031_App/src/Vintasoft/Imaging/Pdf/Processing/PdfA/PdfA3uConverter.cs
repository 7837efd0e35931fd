using System.Reflection;

using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Processing;

namespace Vintasoft.Imaging.Pdf.Processing.PdfA
{
    /// <summary>
    /// Converts PDF document to PDF/A-3u format (ISO 19005-3, conformance level U): the conversion of
    /// <see cref="PdfA3bConverter"/>, for a document whose fonts have Unicode mappings.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class PdfA3uConverter : PdfA3bConverter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfA3uConverter"/> class.
        /// </summary>
        public PdfA3uConverter()
            : base("PDF/A-3u Converter", "Converts PDF document to PDF/A-3u format.")
        {
        }

        /// <summary>
        /// Gets the conformance level of PDF/A standard.
        /// </summary>
        internal override string PdfAConformanceLevel
        {
            get
            {
                return "U";
            }
        }

        /// <summary>
        /// Returns the commands of the specified conversion stage; stage 0 checks the conformance level first.
        /// </summary>
        protected override IProcessingCommandInfo[] GetConversionCommands(int stageIndex, out string stageName)
        {
            IProcessingCommandInfo[] commands = base.GetConversionCommands(stageIndex, out stageName);
            if (stageIndex != 0)
                return commands;
            return AddLevelChecks(commands,
                    new CompositeProcessingCommand<PdfFontProcessingParams>("Unicode mapping", CreateUnicodeMappingCheck()));
        }
    }
}
