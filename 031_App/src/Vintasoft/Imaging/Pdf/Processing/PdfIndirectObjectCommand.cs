using System.Collections.Generic;

using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Processing;

namespace Vintasoft.Imaging.Pdf.Processing
{
    /// <summary>
    /// Executes the commands on every indirect object of a PDF document.
    /// </summary>
    public class PdfIndirectObjectCommand : CompositeProcessingCommand<PdfIndirectObject>, IProcessingCommand<PdfDocument>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfIndirectObjectCommand"/> class.
        /// </summary>
        public PdfIndirectObjectCommand(string name, IEnumerable<IProcessingCommand<PdfIndirectObject>> commands)
            : base(name, commands)
        {
        }

        /// <summary>
        /// Executes the commands on every indirect object, which is reachable from the file trailer.
        /// </summary>
        public ProcessingResult Execute(PdfDocument target, ProcessingState processingState)
        {
            ICollection<ProcessingResult> results = null;
            List<PdfIndirectObject> objects = target.CollectReachableObjects();
            processingState.ProgressController.Start(Name, objects.Count, this);
            try
            {
                foreach (PdfIndirectObject indirectObject in objects)
                {
                    if (!processingState.ProgressController.Next(true))
                        break;
                    ExecuteCommands(indirectObject, ref results, processingState);
                }
            }
            finally
            {
                processingState.ProgressController.Finish();
            }
            if (results == null)
                return null;
            return CreateCompositeResult(target, results);
        }
    }
}
