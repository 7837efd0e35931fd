using System.Collections.Generic;

using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Processing;

namespace Vintasoft.Imaging.Pdf.Processing
{
    /// <summary>
    /// Executes the commands on the content streams of a PDF document: the content of every page
    /// and of the form XObjects the pages use.
    /// </summary>
    public partial class PdfContentStreamCommand : CompositeProcessingCommand<PdfContentStreamProcessingParams>, IProcessingCommand<PdfDocument>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfContentStreamCommand"/> class.
        /// </summary>
        public PdfContentStreamCommand(string name, IEnumerable<IProcessingCommand<PdfContentStreamProcessingParams>> commands)
            : base(name, commands)
        {
        }

        /// <summary>
        /// Executes the commands on every content stream of the document.
        /// </summary>
        public ProcessingResult Execute(PdfDocument target, ProcessingState processingState)
        {
            ICollection<ProcessingResult> results = null;
            HashSet<object> forms = new HashSet<object>();
            processingState.ProgressController.Start(Name, target.Pages.Count, this);
            try
            {
                foreach (PdfPage page in target.Pages)
                {
                    if (!processingState.ProgressController.Next(true))
                        break;
                    ExecuteCommands(new PdfContentStreamProcessingParams(page, page.Resources, page.GetContentData()), ref results, processingState);
                    ExecuteOnForms(page.Resources, forms, ref results, processingState);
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

        /// <summary>
        /// Executes the commands on the form XObjects of the resources and of their resources.
        /// </summary>
        void ExecuteOnForms(PdfResources resources, HashSet<object> forms,
            ref ICollection<ProcessingResult> results, ProcessingState processingState)
        {
            if (resources == null)
                return;
            Vintasoft.Imaging.Pdf.BasicTypes.PdfDictionary xObjects = resources.GetDictionary().GetDictionary("XObject");
            if (xObjects == null)
                return;
            foreach (string name in xObjects.Keys)
            {
                Vintasoft.Imaging.Pdf.BasicTypes.PdfDictionary xObject = xObjects.GetDictionary(name);
                if (xObject == null || xObject.GetName("Subtype") != "Form" || !forms.Add(xObject))
                    continue;
                PdfFormXObjectResource form = new PdfFormXObjectResource(resources.Document, xObjects[name]);
                PdfResources formResources = form.GetResources();
                ExecuteCommands(new PdfContentStreamProcessingParams(form, formResources, form.GetBytes()), ref results, processingState);
                if (formResources != resources)
                    ExecuteOnForms(formResources, forms, ref results, processingState);
            }
        }
    }
}
