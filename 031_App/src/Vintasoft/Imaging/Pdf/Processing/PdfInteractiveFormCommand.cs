using System.Collections.Generic;

using Vintasoft.Imaging.Pdf.Tree.InteractiveForms;
using Vintasoft.Imaging.Processing;

namespace Vintasoft.Imaging.Pdf.Processing
{
    /// <summary>
    /// Executes the commands on every field of an interactive form.
    /// </summary>
    public class PdfInteractiveFormCommand : CompositeProcessingCommand<PdfInteractiveFormField>, IProcessingCommand<PdfDocumentInteractiveForm>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfInteractiveFormCommand"/> class.
        /// </summary>
        public PdfInteractiveFormCommand(string name, IEnumerable<IProcessingCommand<PdfInteractiveFormField>> commands)
            : base(name, commands)
        {
        }

        /// <summary>
        /// Executes the commands on every field of the form.
        /// </summary>
        public ProcessingResult Execute(PdfDocumentInteractiveForm target, ProcessingState processingState)
        {
            ICollection<ProcessingResult> results = null;
            foreach (PdfInteractiveFormField field in target.GetFields())
                ExecuteCommands(field, ref results, processingState);
            if (results == null)
                return null;
            return CreateCompositeResult(target, results);
        }
    }
}
