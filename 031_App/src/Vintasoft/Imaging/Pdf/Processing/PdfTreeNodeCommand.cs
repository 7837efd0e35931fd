using System.Collections.Generic;

using PdfObjectFactories;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Pdf.Tree.ColorSpaces;
using Vintasoft.Imaging.Processing;

namespace Vintasoft.Imaging.Pdf.Processing
{
    /// <summary>
    /// Executes the commands on the tree nodes of a PDF document: the objects of the document are
    /// walked and each one that is a tree node kind the commands look at becomes a node (image and
    /// form XObjects, graphics state parameters, colour spaces of resources, actions, transparency
    /// groups, metadata streams, embedded files and embedded file specifications).
    /// </summary>
    public class PdfTreeNodeCommand : CompositeProcessingCommand<PdfTreeNodeBase>, IProcessingCommand<PdfDocument>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfTreeNodeCommand"/> class.
        /// </summary>
        public PdfTreeNodeCommand(string name, IEnumerable<IProcessingCommand<PdfTreeNodeBase>> commands)
            : base(name, commands)
        {
        }

        /// <summary>
        /// Executes the commands on every tree node of the document.
        /// </summary>
        public ProcessingResult Execute(PdfDocument target, ProcessingState processingState)
        {
            ICollection<ProcessingResult> results = null;
            Dictionary<PdfBasicObject, bool> visited = new Dictionary<PdfBasicObject, bool>();
            foreach (PdfIndirectObject indirectObject in target.CollectReachableObjects())
            {
                Visit(target, indirectObject.Reference, null, null, visited, ref results, processingState);
                VisitItems(target, indirectObject.Value, null, null, visited, ref results, processingState);
            }
            if (results == null)
                return null;
            return CreateCompositeResult(target, results);
        }

        /// <summary>
        /// Executes the commands on the node of an object (when it is one) and visits the objects
        /// it holds directly; a referenced object is only looked at here with the key it is held
        /// under, it is visited as an indirect object of the document.
        /// </summary>
        void Visit(PdfDocument document, PdfBasicObject value, string key, string parentKey,
            Dictionary<PdfBasicObject, bool> visited, ref ICollection<ProcessingResult> results, ProcessingState processingState)
        {
            if (value == null)
                return;
            PdfBasicObject resolved = PdfBasicObject.Extract(value);
            if (resolved != null && !visited.ContainsKey(resolved))
            {
                PdfTreeNodeBase node = GetTreeNode(document, value, resolved, key, parentKey);
                if (node != null)
                {
                    visited[resolved] = true;
                    ExecuteCommands(node, ref results, processingState);
                }
            }
            if (!(value is PdfIndirectReference))
                VisitItems(document, value, key, parentKey, visited, ref results, processingState);
        }

        /// <summary>
        /// Visits the objects a dictionary or an array holds.
        /// </summary>
        void VisitItems(PdfDocument document, PdfBasicObject value, string key, string parentKey,
            Dictionary<PdfBasicObject, bool> visited, ref ICollection<ProcessingResult> results, ProcessingState processingState)
        {
            PdfDictionary dictionary = value as PdfDictionary;
            if (dictionary != null)
            {
                foreach (string entryKey in dictionary.Keys)
                    Visit(document, dictionary[entryKey], entryKey, key, visited, ref results, processingState);
                return;
            }
            PdfArray array = value as PdfArray;
            if (array != null)
                for (int i = 0; i < array.Count; i++)
                    Visit(document, array[i], key, parentKey, visited, ref results, processingState);
        }

        /// <summary>
        /// Returns the tree node of an object held under the specified key, or <b>null</b>.
        /// </summary>
        static PdfTreeNodeBase GetTreeNode(PdfDocument document, PdfBasicObject value, PdfBasicObject resolved, string key, string parentKey)
        {
            PdfTreeNodeBase node;
            PdfIndirectReference reference = value as PdfIndirectReference;
            if (reference != null && document.TryGetFromReferenceTable(reference, out node))
                return node;
            if (parentKey == "ColorSpace" && (resolved is PdfArray || resolved is PdfName))
                return PdfColorSpace.Create(document, value);
            PdfDictionary dictionary = resolved as PdfDictionary;
            if (dictionary == null)
                return null;
            string type = dictionary.GetName("Type");
            string subtype = dictionary.GetName("Subtype");
            if (dictionary is PdfStream && (type == null || type == "XObject") && subtype == "Image")
                return new PdfImageResource(document, value);
            if (dictionary is PdfStream && (type == null || type == "XObject") && subtype == "Form")
                return new PdfFormXObjectResource(document, value);
            if (dictionary is PdfStream && type == "Metadata")
                return new PdfMetadataResource(document, value);
            if (dictionary is PdfStream && type == "EmbeddedFile" && reference != null)
                return new PdfEmbeddedFile(document, reference);
            if (type == "Filespec" && dictionary.ContainsKey("EF"))
                return new PdfEmbeddedFileSpecification(document, value);
            if (type == "ExtGState" || parentKey == "ExtGState")
                return new PdfGraphicsStateParameters(document, value);
            if (key == "Group" && dictionary.GetName("S") == "Transparency")
                return new PdfTransparencyGroupAttributes(document, value);
            if ((type == "Action" || key == "A" || key == "OpenAction" || key == "Next" || parentKey == "AA") && dictionary.GetName("S") != null)
                return ActionFactory.CreateAction(document, value, null);
            return null;
        }
    }
}
