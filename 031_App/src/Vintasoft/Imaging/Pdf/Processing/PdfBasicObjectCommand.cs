using System.Collections.Generic;

using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Processing;

namespace Vintasoft.Imaging.Pdf.Processing
{
    /// <summary>
    /// Executes the commands on a basic object and on every object it holds directly
    /// (dictionary values, array items; references are not followed).
    /// </summary>
    public class PdfBasicObjectCommand : CompositeProcessingCommand<PdfBasicObject>,
        IProcessingCommand<PdfIndirectObject>, IProcessingCommand<PdfObjectTarget>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfBasicObjectCommand"/> class.
        /// </summary>
        public PdfBasicObjectCommand(string name, IEnumerable<IProcessingCommand<PdfBasicObject>> commands)
            : base(name, commands)
        {
        }

        /// <summary>
        /// Executes the commands on the value of the indirect object and the objects it holds.
        /// </summary>
        public ProcessingResult Execute(PdfIndirectObject target, ProcessingState processingState)
        {
            ICollection<ProcessingResult> results = null;
            ExecuteOnTree(target.Value, ref results, processingState);
            if (results == null)
                return null;
            return CreateCompositeResult(target, results);
        }

        /// <summary>
        /// Executes the commands on the values of all indirect objects of the document.
        /// </summary>
        public ProcessingResult Execute(PdfObjectTarget target, ProcessingState processingState)
        {
            ICollection<ProcessingResult> results = null;
            foreach (PdfIndirectObject indirectObject in target.Document.CollectReachableObjects())
                ExecuteOnTree(indirectObject.Value, ref results, processingState);
            if (results == null)
                return null;
            return CreateCompositeResult(target, results);
        }

        void ExecuteOnTree(PdfBasicObject value, ref ICollection<ProcessingResult> results, ProcessingState processingState)
        {
            if (value == null || value is PdfIndirectReference)
                return;
            ExecuteCommands(value, ref results, processingState);
            PdfDictionary dictionary = value as PdfDictionary;
            if (dictionary != null)
            {
                foreach (string key in dictionary.Keys)
                    ExecuteOnTree(dictionary[key], ref results, processingState);
                return;
            }
            PdfArray array = value as PdfArray;
            if (array != null)
                for (int i = 0; i < array.Count; i++)
                    ExecuteOnTree(array[i], ref results, processingState);
        }
    }
}
