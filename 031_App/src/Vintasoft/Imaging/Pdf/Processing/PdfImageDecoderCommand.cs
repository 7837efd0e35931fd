using System.Collections.Generic;

using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Processing;

namespace Vintasoft.Imaging.Pdf.Processing
{
    /// <summary>
    /// Executes the commands, which read the image data of an image resource through its decoder.
    /// </summary>
    public class PdfImageDecoderCommand : CompositeProcessingCommand<PdfImageResourceAsImageDecoderProcessingParams>, IProcessingCommand<PdfImageResource>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfImageDecoderCommand"/> class.
        /// </summary>
        public PdfImageDecoderCommand(string name, IEnumerable<IProcessingCommand<PdfImageResourceAsImageDecoderProcessingParams>> commands)
            : base(name, commands)
        {
        }

        /// <summary>
        /// Executes the commands on the image resource.
        /// </summary>
        public ProcessingResult Execute(PdfImageResource target, ProcessingState processingState)
        {
            ICollection<ProcessingResult> results = null;
            ExecuteCommands(new PdfImageResourceAsImageDecoderProcessingParams(target), ref results, processingState);
            if (results == null)
                return null;
            return CreateCompositeResult(target, results);
        }
    }
}
