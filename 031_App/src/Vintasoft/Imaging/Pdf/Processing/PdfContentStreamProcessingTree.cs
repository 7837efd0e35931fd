using System.Collections.Generic;

using App.Text;
using Vintasoft.Imaging.Pdf.BasicTypes;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Processing;

namespace Vintasoft.Imaging.Pdf.Processing
{
    /// <summary>
    /// Tree of processing commands that is used for processing of content streams: the commands
    /// on the content stream, on the named resources it uses and on its operators.
    /// </summary>
    public class PdfContentStreamProcessingTree : ProcessingCommandTree<PdfContentStreamProcessingParams>
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfContentStreamProcessingTree"/> class.
        /// </summary>
        public PdfContentStreamProcessingTree(string name, IEnumerable<IProcessingCommandInfo> processingCommands)
            : base(name, processingCommands)
        {
        }

        #endregion



        #region Methods

        /// <summary>
        /// Builds the commands for content streams.
        /// </summary>
        public override List<IProcessingCommand<PdfContentStreamProcessingParams>> BuildProcessingTree(IEnumerable<IProcessingCommandInfo> processingCommands)
        {
            List<IProcessingCommand<PdfContentStreamProcessingParams>> result = GetCommands<PdfContentStreamProcessingParams>(processingCommands);
            List<IProcessingCommand<PdfContentStreamResourcesProcessingParams>> resourceCommands =
                GetCommands<PdfContentStreamResourcesProcessingParams>(processingCommands);
            List<IProcessingCommand<PdfContentStreamCommandProcessingParams>> operatorCommands =
                GetCommands<PdfContentStreamCommandProcessingParams>(processingCommands);
            // The wrapper is added only when it has commands to run. Otherwise the content data is
            // never tokenized.
            if (resourceCommands.Count > 0 || operatorCommands.Count > 0)
                result.Add(new ContentStreamOperatorsCommand(resourceCommands, operatorCommands));
            return result;
        }

        /// <summary>
        /// Returns a value indicating whether this tree supports the specified processing command.
        /// </summary>
        public override bool GetIsProcessingCommandSupported(IProcessingCommandInfo processingCommand)
        {
            // Resource and operator commands are accepted here because BuildProcessingTree runs
            // them through the wrapper command.
            return base.GetIsProcessingCommandSupported(processingCommand) ||
                processingCommand is IProcessingCommand<PdfContentStreamResourcesProcessingParams> ||
                processingCommand is IProcessingCommand<PdfContentStreamCommandProcessingParams>;
        }

        #endregion



        #region Nested classes

        /// <summary>
        /// Reads the operators of a content stream and executes the operator commands on each
        /// and the resource commands on each named resource the operators use.
        /// </summary>
        class ContentStreamOperatorsCommand : ProcessingCommand<PdfContentStreamProcessingParams>
        {
            IProcessingCommand<PdfContentStreamResourcesProcessingParams>[] _resourceCommands;

            IProcessingCommand<PdfContentStreamCommandProcessingParams>[] _operatorCommands;

            internal ContentStreamOperatorsCommand(
                List<IProcessingCommand<PdfContentStreamResourcesProcessingParams>> resourceCommands,
                List<IProcessingCommand<PdfContentStreamCommandProcessingParams>> operatorCommands)
            {
                _resourceCommands = resourceCommands.ToArray();
                _operatorCommands = operatorCommands.ToArray();
            }

            public override string Name
            {
                get
                {
                    return "Content stream operators and resources";
                }
            }

            public override ProcessingResult Execute(PdfContentStreamProcessingParams target, ProcessingState processingState)
            {
                List<ProcessingResult> results = new List<ProcessingResult>();
                HashSet<string> usedResources = new HashSet<string>();
                // Null content data is read as an empty stream. No operators are found and the
                // result is null.
                ContentTokenizer tokenizer = new ContentTokenizer(target.ContentData ?? new byte[0]);
                List<object> operands = new List<object>();
                string op;
                while (tokenizer.ReadOperation(operands, out op))
                {
                    // Inline image data follows BI directly. It is read here so the tokenizer
                    // moves past it, and it becomes the last operand passed to the operator
                    // commands.
                    if (op == "BI")
                        operands.Add(tokenizer.ReadInlineImage());
                    PdfContentStreamCommandProcessingParams operatorParams =
                        new PdfContentStreamCommandProcessingParams(target, op, ToBasicObjects(operands));
                    foreach (IProcessingCommand<PdfContentStreamCommandProcessingParams> command in _operatorCommands)
                        Add(results, command.Execute(operatorParams, processingState));

                    string category = GetResourceCategory(op);
                    // Every listed operator except BDC takes its resource name from the last
                    // operand. For BDC the name is the second operand, and an inline dictionary
                    // there gives no name.
                    ContentName name = operands.Count > 0 ? operands[operands.Count - 1] as ContentName : null;
                    if (op == "BDC" && operands.Count > 1)
                        name = operands[1] as ContentName;
                    // The key joins category and name because one name may appear in several
                    // categories. Operator commands have already run for every occurrence, but
                    // each distinct resource reaches the resource commands only once per stream.
                    if (category == null || name == null || !usedResources.Add(category + "/" + name.Value))
                        continue;
                    // Device colour space names are skipped and not looked up, but they stay in
                    // the used set, so they are never checked again.
                    if (category == "ColorSpace" && PdfAnalyzers.IsDeviceColorSpace(name.Value))
                        continue;
                    PdfContentStreamResourcesProcessingParams resourceParams = new PdfContentStreamResourcesProcessingParams(
                        target, category, name.Value, GetResource(target, category, name.Value));
                    foreach (IProcessingCommand<PdfContentStreamResourcesProcessingParams> command in _resourceCommands)
                        Add(results, command.Execute(resourceParams, processingState));
                }
                // Null means no command produced a result.
                if (results.Count == 0)
                    return null;
                return new CompositeProcessingResult(this, target, results);
            }

            /// <summary>
            /// Returns the operands read by the content stream reader as basic objects.
            /// </summary>
            static PdfBasicObject[] ToBasicObjects(List<object> operands)
            {
                PdfBasicObject[] result = new PdfBasicObject[operands.Count];
                for (int i = 0; i < result.Length; i++)
                    result[i] = ToBasicObject(operands[i]);
                return result;
            }

            static PdfBasicObject ToBasicObject(object operand)
            {
                if (operand is double)
                {
                    double value = (double)operand;
                    // Whole values with magnitude below int.MaxValue become integers, so the cast
                    // to long cannot overflow. For example, 12.0 gives integer 12, while 12.5 and
                    // 3e9 stay real.
                    if (value == System.Math.Floor(value) && System.Math.Abs(value) < int.MaxValue)
                        return new PdfIntegerNumber((long)value);
                    return new PdfRealNumber(value);
                }
                if (operand is ContentName)
                    return new PdfName(((ContentName)operand).Value);
                if (operand is byte[])
                    return new PdfString((byte[])operand);
                if (operand is bool)
                    return new PdfBoolean((bool)operand);
                List<object> items = operand as List<object>;
                if (items != null)
                {
                    PdfArray array = new PdfArray();
                    foreach (object item in items)
                        array.Add(ToBasicObject(item) ?? PdfNull.Null);
                    return array;
                }
                Dictionary<string, object> entries = operand as Dictionary<string, object>;
                if (entries != null)
                {
                    PdfDictionary dictionary = new PdfDictionary();
                    foreach (KeyValuePair<string, object> entry in entries)
                        dictionary[entry.Key] = ToBasicObject(entry.Value);
                    return dictionary;
                }
                // Operand types not handled above convert to null.
                return null;
            }

            static void Add(List<ProcessingResult> results, ProcessingResult result)
            {
                if (result != null)
                    results.Add(result);
            }

            /// <summary>
            /// Returns the resource dictionary key of the named resource an operator uses, or <b>null</b>.
            /// </summary>
            static string GetResourceCategory(string op)
            {
                switch (op)
                {
                    case "Tf":
                        return "Font";
                    case "Do":
                        return "XObject";
                    case "gs":
                        return "ExtGState";
                    case "sh":
                        return "Shading";
                    case "cs":
                    case "CS":
                        return "ColorSpace";
                    case "scn":
                    case "SCN":
                        return "Pattern";
                    case "BDC":
                    case "DP":
                        return "Properties";
                }
                return null;
            }

            /// <summary>
            /// Returns the tree node of a named resource: the font, the image or form XObject,
            /// a <see cref="PdfResource"/> for other stream resources; <b>null</b> if the name is missing.
            /// </summary>
            static PdfTreeNodeBase GetResource(PdfContentStreamProcessingParams target, string category, string name)
            {
                if (target.Resources == null)
                    return null;
                // Fonts are looked up through the Fonts collection rather than the raw dictionary.
                if (category == "Font")
                    return target.Resources.Fonts[name];
                PdfDictionary categoryDictionary = target.Resources.GetDictionary().GetDictionary(category);
                PdfBasicObject value = categoryDictionary == null ? null : categoryDictionary.Get(name);
                // Returns null when the category dictionary is missing or has no entry for the
                // name.
                if (value == null)
                    return null;
                PdfDocument document = target.Resources.Document;
                PdfIndirectReference reference = categoryDictionary[name] as PdfIndirectReference;
                PdfTreeNodeBase node;
                // A node already in the document's reference table is returned instead of creating
                // a second wrapper for the same object.
                if (reference != null && document.TryGetFromReferenceTable(reference, out node))
                    return node;
                PdfBasicObject basicObject = categoryDictionary[name];
                // Only an XObject whose Subtype is Image is treated as an image. Every other
                // XObject, including one given by an indirect reference, is wrapped as a form.
                if (category == "XObject" && value is PdfDictionary && ((PdfDictionary)value).GetName("Subtype") == "Image")
                    return new PdfImageResource(document, basicObject);
                if (category == "XObject")
                    return new PdfFormXObjectResource(document, basicObject);
                if (value is PdfStream)
                    return new PdfResource(document, basicObject);
                // Non-stream values such as graphics state or property dictionaries are wrapped as
                // a plain tree node.
                return new ResourceNode(document, basicObject);
            }
        }

        /// <summary>
        /// A named resource that is a plain dictionary (graphics state parameters, colour space, properties).
        /// </summary>
        class ResourceNode : PdfTreeNodeBase
        {
            internal ResourceNode(PdfDocument document, PdfBasicObject basicObject)
                : base(document, basicObject)
            {
            }
        }

        #endregion

    }
}
